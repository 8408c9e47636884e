using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace AlvorioXSDCheck
{
    public class FileXSDCheck
    {
        /// <summary>
        /// Validates the bid file at aToubiaoXML against XSD/aDiQuCode_aProjectType_aBiaoDuanType_aFileType.xsd
        /// beside this assembly. Returns the validation messages, or the parse error of a file that is not
        /// well-formed; an empty list means the file passes.
        /// </summary>
        public List<string> CheckXSDFile(string aToubiaoXML, string aDiQuCode, string aProjectType, string aBiaoDuanType, string aFileType, string aZBTempCode, string aReserve1, string aReserve2, string aReserve3, out string re)
        {
            re = "";
            List<string> lstRe = new List<string>();
            string xsdFile = Path.Combine(Path.GetDirectoryName(new Uri(typeof(FileXSDCheck).Assembly.CodeBase).LocalPath), "XSD",
                aDiQuCode + "_" + aProjectType + "_" + aBiaoDuanType + "_" + aFileType + ".xsd");
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(null, xsdFile);
            settings.ValidationEventHandler += (sender, e) => lstRe.Add(e.Message);
            try
            {
                using (XmlReader reader = XmlReader.Create(aToubiaoXML, settings))
                {
                    while (reader.Read()) { }
                }
            }
            catch (XmlException ex)
            {
                lstRe.Add(ex.Message);
            }
            return lstRe;
        }
    }
}
