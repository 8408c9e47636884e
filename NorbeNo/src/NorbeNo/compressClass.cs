/*
 * Exposes a COM-visible class, through its interface, that hands a source and target path to
 * qdEncrypt.Encrypt, keeps a native callback as a managed delegate, and builds an ID by hashing a
 * hex-escaped name joined with two other strings.
 */
using System;
using System.Text;
using ObraVan;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using AlvorioTBTool.Bizlogic;

namespace NorbeNo
{
    public interface IalleliaClass
    {
        void zipxml(string orgf, string tof);

        void SetDelegate(long ptr);

        //创建投标ID
        string MD5Encrypt(string aMC, string aTbzj, string aFixStr);


    }

    /// <summary>
    /// ClassInterfaceType.None makes COM callers reach these members only through IalleliaClass.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class compressClass : IalleliaClass
    {
        #region "MD5验签"

        private ProcessDelegate delProcess = null;
        public void zipxml(string orgf, string tof)
        {
            qdEncrypt.Encrypt(orgf, tof, "ENCRYPTION_KEY_PLACEHOLDER", true);
        }

        public void SetDelegate(long ptr)
        {
            System.IntPtr ip = new System.IntPtr(ptr);
            // The pointer must refer to a native function whose signature matches ProcessDelegate.
            delProcess = (ProcessDelegate)Marshal.GetDelegateForFunctionPointer(ip, typeof(ProcessDelegate));
        }

        #region "MD5验签，创建投标ID"
        //ChangeCodeToUnicode
        private String StringToUnicode(String value)
        {
            byte[] btValues = Encoding.Unicode.GetBytes(value);
            StringBuilder strUnicode = new StringBuilder();
            // UTF-16 gives two little-endian bytes per code unit, so the high byte sits at
            // intCount + 1; for "A" the bytes 41 00 give "u0041".
            for (int intCount = 0; intCount < btValues.Length; intCount += 2)
            {
                strUnicode.AppendFormat("u{0}{1}", btValues[intCount + 1].ToString("x").PadLeft(2, '0'), btValues[intCount].ToString("x").PadLeft(2, '0'));
            }
            return strUnicode.ToString();
        }


        //创建投标ID
        public string MD5Encrypt(string aMC, string aTbzj, string aFixStr)
        {
            //投标文件ID
            string TbFileId;

            //将投标单位名称转成编码值
            String UnicodeResult = StringToUnicode(aMC);

            //MD5加密
            TbFileId = ComFunction.GetMD5(UnicodeResult + aFixStr + aTbzj);

            return TbFileId;
        }



        #endregion

        #endregion
    }
}
