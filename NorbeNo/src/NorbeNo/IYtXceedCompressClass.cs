/*
 * Declares five members an implementer must supply: two path-to-path zip methods, a setter taking
 * a long, and two methods returning strings built from string arguments.
 */
namespace NorbeNo
{
    public interface IYtXceedCompressClass
    {
        void ZipToubiaoXML(string orgf, string tof);
        void ZipZhaobiaoXML(string orgf, string tof);
        void SetDelegate(long ptr);
        string CheckToubiaoFileFormat(string aToubiaoXML, string aDiQuCode, string aProjectType, string aBiaoDuanType, string aFileType, string aZBTempCode);
        string MD5Encrypt(string aMC, string aTbzj, string aFixStr);
    }

}
