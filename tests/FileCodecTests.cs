/*
 * Round-trip tests for both zlib compressors and the Base64 codec, run on a repetitive UTF-8 XML
 * sample written to fresh temp folders.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Tests
{
    public class FileCodecTests
    {
        /// <summary>
        /// "&lt;bid&gt;投标&lt;/bid&gt;" inserted 200 times gives input repetitive enough that any
        /// real compression must shrink it.
        /// </summary>
        static readonly byte[] Source = Encoding.UTF8.GetBytes(new StringBuilder().Insert(0, "<bid>投标</bid>", 200).ToString());

        static void CompressRoundTrip(Action<string, string> compress, Action<string, string> decompress)
        {
            string dir = TempFolder.Create();
            string orgf = Path.Combine(dir, "a.xml"), packed = Path.Combine(dir, "a.z"), back = Path.Combine(dir, "b.xml");
            File.WriteAllBytes(orgf, Source);
            compress(orgf, packed);
            decompress(packed, back);
            // Both checks are needed, because a plain copy would pass the equality check alone.
            Assert.True(new FileInfo(packed).Length < Source.Length);
            Assert.Equal(Source, File.ReadAllBytes(back));
        }

        [Fact]
        public void AlleLiaClassCompressesAndDecompresses()
        {
            TestDll.IAlleLiaClass com = new TestDll.AlleLiaClass();
            CompressRoundTrip(com.compressxml, com.decompressxml);
        }

        [Fact]
        public void CompressClassCompressesAndDecompresses()
        {
            // This is TestDll.compressClass, a different class from the NorbeNo.compressClass used
            // in the other tests.
            TestDll.IalleliaClass com = new TestDll.compressClass();
            CompressRoundTrip(com.compressxml, com.decompressxml);
        }

        [Fact]
        public void Base64RoundTripsAndRejectsBadText()
        {
            YtBae64.IYtBae64 com = new YtBae64.ClassYtBae64();
            string dir = TempFolder.Create();
            File.WriteAllBytes(Path.Combine(dir, "a.xml"), Source);
            string text = com.YtFiletobase64(Path.Combine(dir, "a.xml"));
            // Ytbase64toFile takes the target path first and the Base64 text second.
            com.Ytbase64toFile(Path.Combine(dir, "b.xml"), text);
            Assert.Equal(Convert.ToBase64String(Source), text);
            Assert.Equal(Source, File.ReadAllBytes(Path.Combine(dir, "b.xml")));
            // Text that is not Base64 must surface as FormatException.
            Assert.Throws<FormatException>(() => com.Ytbase64toFile(Path.Combine(dir, "c.xml"), "not base64!"));
        }
    }
}
