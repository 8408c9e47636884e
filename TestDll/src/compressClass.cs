/*
 * Exposes file compression and decompression to COM callers by passing both paths to DotZLib, and
 * wraps a caller-supplied native function pointer as a ProcessDelegate.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A native function passed to SetDelegate must match this two-Int64 signature.
/// </summary>
public delegate void ProcessDelegate(Int64 ptr, Int64 len);

namespace TestDll
{
    public interface IalleliaClass
    {
        void compressxml(string orgf, string tof);
        void decompressxml(string orgf, string tof);
        void SetDelegate(Int64 ptr);
    }
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this class only through IalleliaClass.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class compressClass:IalleliaClass 
    {
        /// <summary>
        /// Stays null until SetDelegate runs; each later call replaces it.
        /// </summary>
        ProcessDelegate delProcess = null;
        public void compressxml(string orgf, string tof)
        {
            DelSole.DotZLibCompressor.DotZLib.Compress(orgf,tof);
        }

        public void decompressxml(string orgf, string tof)
        {
            DelSole.DotZLibCompressor.DotZLib.Decompress(orgf,tof);

        }
        public void SetDelegate(Int64 ptr)
        {
            
                // The 64-bit value becomes an IntPtr, the type GetDelegateForFunctionPointer
                // takes.
                IntPtr p = new IntPtr(ptr);
                 delProcess = (ProcessDelegate)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(
                  p, typeof(ProcessDelegate));
            
        }
    };
}
