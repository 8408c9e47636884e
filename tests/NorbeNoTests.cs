/*
 * Tests the bid identifier hash and the bid file schema check of the NorbeNo COM classes, through
 * their interfaces.
 */
using System.IO;
using System.Xml;
using NorbeNo;
using Xunit;

namespace Tests
{
    public class NorbeNoTests
    {
        [Fact]
        public void BidIdIsMd5OfUnicodeNameFixedTextAndKey()
        {
            IYtXceedCompressClass xceed = new ytXceedCompressClass();
            NorbeNo.IalleliaClass compress = new NorbeNo.compressClass();
            Assert.Equal("f2d942309fed9d99464f0698ae5b6bcd", xceed.MD5Encrypt("中A", "key", "FIX"));
            // Both classes must give the same hash for the same inputs.
            Assert.Equal("f2d942309fed9d99464f0698ae5b6bcd", compress.MD5Encrypt("中A", "key", "FIX"));
        }

        static string Check(string xml)
        {
            string path = Path.Combine(TempFolder.Create(), "bid.xml");
            File.WriteAllText(path, xml);
            // These codes select XSD\000000_01_01_TB.xsd beside the assembly, and aZBTempCode is
            // passed empty.
            return new ytXceedCompressClass().CheckToubiaoFileFormat(path, "000000", "01", "01", "TB", "");
        }

        [Fact]
        public void ValidBidFilePasses()
        {
            // A file with no messages yields the count "0", not an empty string.
            Assert.Equal("0", Check("<TouBiaoFile><TouBiaoRen>甲公司</TouBiaoRen><TouBiaoZongJia>1200.50</TouBiaoZongJia></TouBiaoFile>"));
        }

        [Fact]
        public void EveryValidationErrorIsReported()
        {
            // The two violations come back as two "|"-separated messages, in document order.
            string[] errors = Check("<TouBiaoFile><TouBiaoRen></TouBiaoRen><TouBiaoZongJia>abc</TouBiaoZongJia></TouBiaoFile>").Split('|');
            Assert.Equal(2, errors.Length);
            Assert.Contains("TouBiaoRen", errors[0]);
            Assert.Contains("TouBiaoZongJia", errors[1]);
        }

        [Fact]
        public void MalformedBidFileGivesItsParseError()
        {
            string broken = "<TouBiaoFile><TouBiaoRen>a</TouBiaoFile>";
            XmlException parse = Assert.Throws<XmlException>(() => new XmlDocument().LoadXml(broken));
            // The parse error is caught and returned as its bare message, the same text that
            // XmlDocument reports for this input.
            Assert.Equal(parse.Message, Check(broken));
        }
    }
}
