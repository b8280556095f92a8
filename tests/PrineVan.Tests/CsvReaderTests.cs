/*
 * Tests feed UTF-8 text through a MemoryStream to a CsvReader that treats the first line as a
 * header. They enumerate the rows as string arrays and cover quoted fields, column counts checked
 * against the header, and stray quotes.
 */
using System.IO;
using System.Linq;
using System.Text;
using PrineVan.Mobile.Hub.DataAccess;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// The reader of the reference-data CSV the hub sends for each model.
    /// </summary>
    public class CsvReaderTests
    {
        private static CsvReader Read(string text)
        {
            // With IncludesHeader set, the header line is not returned as a row, which is why the
            // first test counts two rows.
            return new CsvReader(new MemoryStream(Encoding.UTF8.GetBytes(text))) { IncludesHeader = true };
        }

        [Fact]
        public void QuotedFieldsKeepCommasLineBreaksAndDoubledQuotes()
        {
            // The input mixes \r\n and \n line ends. The second row has an empty Code, and its
            // quoted Title holds doubled quotes and a \r\n.
            var rows = Read("Id,Code,Title\r\n31,OSHA,\"OSHA, federal\"\n40,,\"Say \"\"hi\"\"\r\nthere\"\r\n").ToList();

            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "31", "OSHA", "OSHA, federal" }, rows[0]);
            Assert.Equal(new[] { "40", "", "Say \"hi\"\r\nthere" }, rows[1]);
            // A last line without a line break keeps its empty last field.
            Assert.Equal(new[] { "1", "" }, Read("Id,Code\n1,").Single());
        }

        [Fact]
        public void ARowWithAnotherColumnCountThanTheHeaderIsRejected()
        {
            // ToList inside the lambda reads every row, so the error surfaces within the
            // assertion.
            Assert.Throws<CsvReader.CsvParseException>(() => Read("Id,Code,Title\n31,OSHA\n").ToList());
            Assert.Throws<CsvReader.CsvParseException>(() => Read("Id,Code\n31,OSHA,extra").ToList());
        }

        [Fact]
        public void ABareQuoteInAnUnquotedFieldIsRejected()
        {
            Assert.Throws<CsvReader.CsvParseException>(() => Read("Id,Title\n1,Say \"hi\"\n").ToList());
        }
    }
}
