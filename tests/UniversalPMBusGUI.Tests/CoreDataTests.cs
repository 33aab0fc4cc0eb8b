/*
 * Run on CoreFixture's temporary folder and cleanup. The first test checks that XDb records
 * survive closing and reopening and can be found by lambda or by a string condition. The second
 * encodes values in three PMBus data formats and decodes them back against known byte pairs. The
 * third checks what each Parse helper returns for given numbers.
 */
using UniversalPMBusGUI.AccessRights;
using UniversalPMBusGUI.EDITORSection;
using UniversalPMBusGUI.XDb;
using Xunit;

namespace UniversalPMBusGUI.Tests
{
    public class CoreDataTests : CoreFixture
    {
        [Fact]
        public void XDbSavesSearchesAndDeletes()
        {
            InTemp();
            // The name is relative, so after InTemp the file is created in Temp.
            XDbBase.OpenDb("names.xml");
            Assert.True(XDbBase.DbIsEmpty);
            new AdvanceDatabaseDefaultName { defaultName = "a", History = "h" }.Save();
            new AdvanceDatabaseDefaultName { defaultName = "b", History = "h" }.Save();
            Assert.False(XDbBase.DbIsEmpty);
            Assert.Equal("b", Assert.Single(XDbBase.Search<AdvanceDatabaseDefaultName>(x => x.defaultName == "b")).defaultName);
            // A string condition matches on History, which both saved records share.
            Assert.Equal(2, XDbBase.Search<AdvanceDatabaseDefaultName>("History='h'").Count);
            AdvanceDatabaseDefaultName a = XDbBase.GetSingle<AdvanceDatabaseDefaultName>("defaultName='a'");
            Assert.Equal("a", a.defaultName);
            a.Delete();
            // Closing and reopening shows the delete of "a" was written to the file, not just kept
            // in memory.
            XDbBase.CloseDb();
            XDbBase.OpenDb("names.xml");
            AdvanceDatabaseDefaultName b = Assert.Single(XDbBase.Search<AdvanceDatabaseDefaultName>(x => true));
            Assert.Equal("b", b.defaultName);
            b.Delete();
            Assert.True(XDbBase.DbIsEmpty);
        }

        /// <summary>
        /// LINEAR example: 0xD310 has top five bits 11010 = 26, so exponent 26 - 32 = -6. Its low
        /// 11 bits are 0x310 = 784, and 784 × 2^-6 = 12.25. For -0.5, 0xB600 gives exponent -10 and
        /// mantissa 0x600 - 0x800 = -512.
        /// </summary>
        [Theory]
        [InlineData("LINEAR", 12.25, 0x10, 0xD3)]
        [InlineData("LINEAR", -0.5, 0x00, 0xB6)]
        [InlineData("LINEAR", -10.5, 0x60, 0xD5)]
        [InlineData("LINEAR_VOUT", 12.0, 0x00, 0x18)]
        [InlineData("DIRECT", 12.3, 0x9C, 0x09)]
        [InlineData("DIRECT", 0.29, 0x3A, 0x00)]
        public void DataFormatConversionBothWays(string mode, double x, byte lo, byte hi)
        {
            // DIRECT with m = 2, b = 0, R = 2 stores Y = 200 × X: 12.3 gives 2460 = 0x099C, and
            // 0.29 gives 58 = 0x3A.
            DataFormat format = mode == "LINEAR" ? new Linear()
                : mode == "DIRECT" ? new Direct(DataFormat.DIRECT, new Coefficients(2, 0, 2), new Coefficients(2, 0, 2))
                : (DataFormat)new LinearVout { Exponent = -9 };
            Assert.Equal(new byte[] { lo, hi }, DataFormatConversion.Convert(x, format));
            // Decoding is compared to nine decimal places, because the DIRECT division gives a
            // rounded double.
            Assert.Equal(x, DataFormatConversion.Convert(new byte[] { lo, hi }, format), 9);
        }

        [Theory]
        [InlineData("group", 7, "SELECT")]
        [InlineData("category", -1, "SELECT")]
        [InlineData("format", 9, "SELECT")]
        [InlineData("access", 4, "CONFADMIN")]
        [InlineData("transaction", 6, "READ_WORD")]
        public void ParseHelpersMapUnknownValues(string helper, int value, string expected)
        {
            // Transaction.Parse takes the number as text. The other helpers take the int.
            object parsed = helper == "group" ? (object)AdvGroup.Parse(value)
                : helper == "category" ? (object)AdvCategory.Parse(value)
                : helper == "format" ? (object)AdvDataFormat.Parse(value)
                : helper == "access" ? (object)AccessSecurity.Parse(value)
                : (object)Transaction.Parse(value.ToString());
            Assert.Equal(expected, parsed.ToString());
        }
    }
}
