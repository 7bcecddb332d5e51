/*
 * Builds documents in memory and reads them back through FileFactory.CreateFile, checking both the
 * page and line model from GetDocumentFile and the flat text from GetContentText. PDFs are written
 * with PdfPig's builder. Text files are raw bytes that start with a byte order mark, so the tests
 * show which encoding the mark selects.
 */
using System.Linq;
using System.Text;
using SeedworkInfrastructure.IO;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Tests.IO
{
    public class FileFactoryTests
    {
        /// <summary>
        /// Makes one 595 by 842 point page per string, with the text drawn once at a fixed point in
        /// 12-point Helvetica, so each page reads back as a single line.
        /// </summary>
        static byte[] Pdf(params string[] pages)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (var text in pages)
                builder.AddPage(595, 842).AddText(text, 12, new PdfPoint(50, 700), font);
            return builder.Build();
        }

        [Fact]
        public void ReadsThePagesOfAPdfDocument()
        {
            using (var file = (PdfFile)FileFactory.CreateFile(Pdf("Premiere page", "Seconde page"), "pdf"))
            {
                var document = file.GetDocumentFile();
                Assert.Equal(new[] { 1, 2 }, document.Pages.Select(p => p.PageNumber));
                Assert.Equal("Seconde page", document.Pages[1].Lines[0].LineContent);
                // The expected text joins the two pages with no separator.
                Assert.Equal("Premiere pageSeconde page", file.GetContentText());
            }
        }

        [Fact]
        public void ReadsATextDocumentLineByLineWithoutItsMarkOrAccents()
        {
            var bytes = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes("café\r\n\r\nfin")).ToArray();
            var file = FileFactory.CreateFile(bytes, "txt");

            var lines = file.GetDocumentFile().Pages.Single().Lines;
            // The expected lines lose the mark and the accent, and the blank line between CR LF
            // pairs is kept, so the last line is number 3.
            Assert.Equal(new[] { "cafe", "", "fin" }, lines.Select(l => l.LineContent));
            Assert.Equal(3, lines.Last().LineNumber);
            // With false, the text keeps its accent and its CR LF breaks as decoded.
            Assert.Equal("café\r\n\r\nfin", file.GetContentText(false));
        }

        [Fact]
        public void DecodesBigEndianUnicodeByItsMark()
        {
            var bytes = Encoding.BigEndianUnicode.GetPreamble().Concat(Encoding.BigEndianUnicode.GetBytes("texte")).ToArray();
            Assert.Equal("texte", FileFactory.CreateFile(bytes, "txt").GetContentText());
        }
    }
}
