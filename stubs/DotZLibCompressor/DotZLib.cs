// Stand-in for the DotZLibCompressor library, which is not served by any registry: only the two
// members that TestDll calls, handing the zlib work on to SharpZipLib.
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace DelSole.DotZLibCompressor
{
    public static class DotZLib
    {
        /// <summary>Writes the file at source zlib-compressed to target.</summary>
        public static void Compress(string source, string target)
        {
            using (FileStream input = File.OpenRead(source))
            using (DeflaterOutputStream output = new DeflaterOutputStream(File.Create(target)))
            {
                input.CopyTo(output);
            }
        }

        /// <summary>Reads a file written by Compress and writes the original bytes to target.</summary>
        public static void Decompress(string source, string target)
        {
            using (InflaterInputStream input = new InflaterInputStream(File.OpenRead(source)))
            using (FileStream output = File.Create(target))
            {
                input.CopyTo(output);
            }
        }
    }
}
