/*
 * Tests that each packer writes a password zip with one entry holding the source bytes. The zip
 * sits between a 256-byte head and a 256-byte tail, and their content depends on the source size.
 * A further test checks that packing again replaces the target.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using NorbeNo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The packer takes only drive-letter paths; here "C:\bid\..." is a plain file name in a temp
    /// folder made current, so these tests share one class and never run at the same time.
    /// </summary>
    public class PackTests : IDisposable
    {
        readonly string oldFolder = Directory.GetCurrentDirectory();

        public PackTests()
        {
            // Each test gets a new folder, so the C:\bid and C:\out names never meet files from
            // another test.
            Directory.SetCurrentDirectory(TempFolder.Create());
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldFolder);
        }

        static byte[] Source(int size)
        {
            byte[] data = new byte[size];
            // Seeding with the size makes equal sizes give equal bytes, so two packs in one test
            // see identical input.
            new Random(size).NextBytes(data);
            return data;
        }

        static byte[] Pack(string job, byte[] source)
        {
            // The tender packer reads a file whose name has an extra "s"; every packer is given
            // the folder, not the file.
            File.WriteAllBytes(job == "tender" ? @"C:\bid\EflexsLabelBar.ocx" : @"C:\bid\EflexLabelBar.ocx", source);
            if (job == "zipxml")
                ((NorbeNo.IalleliaClass)new NorbeNo.compressClass()).zipxml(@"C:\bid", @"C:\out\bid.zip");
            else if (job == "tender")
                ((IYtXceedCompressClass)new ytXceedCompressClass()).ZipZhaobiaoXML(@"C:\bid", @"C:\out\bid.zip");
            else
                ((IYtXceedCompressClass)new ytXceedCompressClass()).ZipToubiaoXML(@"C:\bid", @"C:\out\bid.zip");
            return File.ReadAllBytes(@"C:\out\bid.zip");
        }

        static byte[] Inner(byte[] packed)
        {
            // Drops a 256-byte head and a 256-byte tail, so a 1000-byte file leaves bytes 256 to
            // 743, which is 488 bytes of zip.
            return packed.Skip(256).Take(packed.Length - 512).ToArray();
        }

        static byte[] Unzip(byte[] zip, string password)
        {
            using (ZipFile file = new ZipFile(new MemoryStream(zip)))
            {
                file.Password = password;
                // Password must be set before the entry stream is opened.
                Assert.Equal(1, file.Count);
                MemoryStream content = new MemoryStream();
                file.GetInputStream(file[0]).CopyTo(content);
                return content.ToArray();
            }
        }

        [Theory]
        [InlineData("bid", "ZIP_PASSWORD_PLACEHOLDER")]
        [InlineData("tender", "ZIP_PASSWORD_PLACEHOLDER")]
        [InlineData("zipxml", "ENCRYPTION_KEY_PLACEHOLDER")]
        public void PackedFileIsPasswordZipBetweenPadding(string job, string password)
        {
            byte[] source = Source(1000);
            Assert.Equal(source, Unzip(Inner(Pack(job, source)), password));
        }

        static byte[] Repeat(byte[] slice)
        {
            return slice.Concat(slice).Concat(slice).Concat(slice).ToArray();
        }

        [Theory]
        [InlineData(300)]
        [InlineData(100)]
        [InlineData(10)]
        public void PaddingDependsOnSourceSize(int size)
        {
            byte[] source = Source(size);
            byte[] packed = Pack("bid", source);
            byte[] zip = Inner(packed);
            byte[] head, tail;
            // Above 256 bytes of source, the head is the zip's first 256 bytes and the tail is the
            // 256 bytes before its last byte.
            if (size > 256)
            {
                head = zip.Take(256).ToArray();
                tail = zip.Skip(zip.Length - 257).Take(256).ToArray();
            }
            else if (size >= 64)
            {
                // From 64 to 256 bytes, 64-byte slices taken at the same places are each written
                // four times to fill 256.
                head = Repeat(zip.Take(64).ToArray());
                tail = Repeat(zip.Skip(zip.Length - 65).Take(64).ToArray());
            }
            else
            {
                // Under 64 bytes the source is zero-filled to 64 and repeated four times at both
                // ends, so size 10 gives 10 source bytes and 54 zeros, four times.
                head = tail = Repeat(source.Concat(new byte[64 - size]).ToArray());
            }
            Assert.Equal(head, packed.Take(256).ToArray());
            Assert.Equal(tail, packed.Skip(packed.Length - 256).ToArray());
            Assert.Equal(source, Unzip(zip, "ZIP_PASSWORD_PLACEHOLDER"));
        }

        [Fact]
        public void PackingAgainReplacesTheTarget()
        {
            byte[] source = Source(1000);
            int first = Pack("bid", source).Length;
            byte[] again = Pack("bid", source);
            // An equal length shows that the second pack replaced the file and did not append to
            // it.
            Assert.Equal(first, again.Length);
            Assert.Equal(source, Unzip(Inner(again), "ZIP_PASSWORD_PLACEHOLDER"));
        }
    }
}
