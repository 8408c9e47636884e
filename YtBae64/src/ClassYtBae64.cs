/*
 * Converts a whole file to a Base64 string and writes Base64 text back to a file. It also keeps a
 * native function pointer wrapped as a ProcessDelegate.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace YtBae64
{
    public interface IYtBae64
    {
        string YtFiletobase64(string Fpath);
        
        void Ytbase64toFile(string Tofpath, string base64str);

        void SetDelegate(long ptr);
    }

    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach these methods only through IYtBae64.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class ClassYtBae64: IYtBae64
    {
        public string YtFiletobase64(string Fpath)
        {
            var buffer = File.ReadAllBytes(Fpath);
            return Convert.ToBase64String(buffer);
        }

        public void Ytbase64toFile(string Tofpath,string base64str)
        {
            // Invalid Base64 throws FormatException before any file is written, and an existing
            // file at the path is overwritten.
            byte[] buffer = Convert.FromBase64String(base64str);
            File.WriteAllBytes(Tofpath, buffer);
        }

        private ProcessDelegate delProcess = null;

        public void SetDelegate(Int64 ptr)
        {
            // The address must be a native function taking two 64-bit integers, so that it matches
            // ProcessDelegate.
            var p = new IntPtr(ptr);
            this.delProcess =
                (ProcessDelegate)Marshal.GetDelegateForFunctionPointer(p, typeof(ProcessDelegate));
        }
    }
}

public delegate void ProcessDelegate(long ptr, long len);
