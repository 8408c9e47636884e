/*
 * Gives COM clients bid and tender packing, a schema check of a bid file and a bid identifier
 * hash, each handed on to a helper. Packing goes to ObraVan.qdEncrypt.Encrypt, the check to
 * FileXSDCheck, and the hash to StringToUnicode and then ComFunction.GetMD5. SetDelegate only
 * stores a native callback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace NorbeNo
{
    using AlvorioXSDCheck;

    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach these
    /// methods only through IYtXceedCompressClass.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)] 
    public class ytXceedCompressClass : IYtXceedCompressClass
    {
        private ProcessDelegate delProcess = null;
        public ytXceedCompressClass()
        {
        }
        #region IYtXceedCompressClass 成员
        public void ZipToubiaoXML(string orgf, string tof)
        {
            // The bid and tender packers differ only in the last flag, true here and false for
            // tenders.
            ObraVan.qdEncrypt.Encrypt(orgf,tof,"ZIP_PASSWORD_PLACEHOLDER",true);
        }
        public void ZipZhaobiaoXML(string orgf, string tof)
        {
            ObraVan.qdEncrypt.Encrypt(orgf,tof,"ZIP_PASSWORD_PLACEHOLDER",false);
        }
        public void SetDelegate(long ptr)
        {
            IntPtr unmanaged = new IntPtr(ptr);
            // ptr must address a native function with ProcessDelegate's (long, long) signature.
            delProcess = (ProcessDelegate)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(unmanaged, typeof(ProcessDelegate));
        }

        private string StringToUnicode(string value)
        {
            //先把строка转为byte数组
            byte[] bytes = Encoding.Unicode.GetBytes(value);
            StringBuilder stringBuilder = new StringBuilder();
            // UTF-16 is little-endian, so bytes[i + 1] is the high byte; "中A" becomes
            // "u4e2du0041", and a surrogate pair gives two groups.
            for (int i = 0; i < bytes.Length; i += 2)
            {
                //取两个字符，每个字符都是右对齐
                stringBuilder.AppendFormat("u{0}{1}", bytes[i + 1].ToString("x").PadLeft(2, '0'), bytes[i].ToString("x").PadLeft(2, '0'));
            }
            return stringBuilder.ToString();
        }

        public string CheckToubiaoFileFormat(string aToubiaoXML, string aDiQuCode, string aProjectType, string aBiaoDuanType, string aFileType, string aZBTempCode)
        {
            string re = "";
            List<string> lstRe = new FileXSDCheck().CheckXSDFile(aToubiaoXML, aDiQuCode, aProjectType, aBiaoDuanType, aFileType, aZBTempCode, "", "", "", out re);
            // With no messages the result stays "0"; otherwise it is the messages joined by "|",
            // as in "m1|m2".
            string returnStr = lstRe.Count.ToString();
            for (int i = 0; i < lstRe.Count;i++ )
            {
                if (i == 0)
                    returnStr = lstRe[i];
                else
                    returnStr += "|" + lstRe[i];
            }
            return returnStr;
        }

        public string MD5Encrypt(string aMC,string aTbzj,string aFixStr)
        {
            string str1 = StringToUnicode(aMC);
            // The fixed text goes between the encoded name and aTbzj, so ("中A", "key", "FIX")
            // hashes "u4e2du0041FIXkey".
            return AlvorioTBTool.Bizlogic.ComFunction.GetMD5(str1 + aFixStr + aTbzj);
        }
        #endregion
    }
}

public delegate void ProcessDelegate(long ptr, long len);
