using System;
using System.Runtime.InteropServices;

namespace Example
{
    /// <summary>
    /// Does the native host's part: creates each class, hands it a native callback by SetDelegate,
    /// then runs the job that the command line names through the interface a COM client binds to.
    /// </summary>
    static class Program
    {
        [DllImport("libc")]
        static extern IntPtr dlsym(IntPtr handle, string symbol);

        static void Main(string[] args)
        {
            // The address of libc's abs stands in for the host's native callback.
            long callback = dlsym(IntPtr.Zero, "abs").ToInt64();
            TestDll.IAlleLiaClass zlib = new TestDll.AlleLiaClass();
            YtBae64.IYtBae64 base64 = new YtBae64.ClassYtBae64();
            TestDll.ITestClass2 underline = new TestDll.UnderlineWorkbookFormatter();
            NorbeNo.IYtXceedCompressClass xceed = new NorbeNo.ytXceedCompressClass();
            NorbeNo.IalleliaClass bid = new NorbeNo.compressClass();
            zlib.SetDelegate(callback);
            base64.SetDelegate(callback);
            underline.SetDelegate(callback);
            xceed.SetDelegate(callback);
            bid.SetDelegate(callback);

            switch (args.Length > 0 ? args[0] : "")
            {
                case "compress": zlib.compressxml(args[1], args[2]); break;
                case "decompress": zlib.decompressxml(args[1], args[2]); break;
                case "tobase64": Console.WriteLine(base64.YtFiletobase64(args[1])); break;
                case "frombase64": base64.Ytbase64toFile(args[1], args[2]); break;
                case "underline": underline.YourProcedure(args[1]); break;
                case "packbid": xceed.ZipToubiaoXML(args[1], args[2]); break;
                case "packtender": xceed.ZipZhaobiaoXML(args[1], args[2]); break;
                case "zipxml": bid.zipxml(args[1], args[2]); break;
                case "bidid": Console.WriteLine(xceed.MD5Encrypt(args[1], args[2], args[3])); break;
                case "check": Console.WriteLine(xceed.CheckToubiaoFileFormat(args[1], args[2], args[3], args[4], args[5], args[6])); break;
                default: Console.WriteLine("verbs: compress decompress tobase64 frombase64 underline packbid packtender zipxml bidid check"); break;
            }
        }
    }
}
