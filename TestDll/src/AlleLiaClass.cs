using System;
using System.Runtime.InteropServices;
using DelSole.DotZLibCompressor;

namespace TestDll
{
    /// <summary>
    /// With ClassInterfaceType.None, COM callers see only the members of IAlleLiaClass, so any new
    /// public method must be added there too.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AlleLiaClass : IAlleLiaClass
    {
        #region IAlleLiaClass Members

        public void compressxml(string orgf, string tof)
        {
            DotZLib.Compress(orgf, tof);
        }

        public void decompressxml(string orgf, string tof)
        {
            DotZLib.Decompress(orgf, tof);
        }
        ProcessDelegate delProcess = null;
        /// <summary>
        /// The pointer arrives as a 64-bit long so it fits on either platform width; IntPtr then
        /// narrows it.
        /// </summary>
        public void SetDelegate(long ptr)
        {
            IntPtr method = new IntPtr(ptr);

            // marshal this to our desired delegate
            delProcess = (ProcessDelegate)Marshal.GetDelegateForFunctionPointer(method, typeof(ProcessDelegate));
        }
        #endregion
    }
}
