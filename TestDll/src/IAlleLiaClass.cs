/*
 * Declares the members AlleLiaClass exposes, which are the only ones COM callers see.
 */
namespace TestDll
{
    public interface IAlleLiaClass
    {
        void compressxml(string orgf, string tof); 
        
        void decompressxml(string orgf, string tof);
        /// <summary>
        /// The implementation turns ptr into a native function pointer and marshals it to a
        /// ProcessDelegate.
        /// </summary>
        void SetDelegate(long ptr);
    }
}
