using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;

namespace Seedwork.CrossCutting.Helpers
{
    /// <summary>
    /// Renders an HTML page into a PDF file named fileName + ".pdf" in storageLocation and returns
    /// the file's path. No caller passes style sheets: the list is taken and left unread.
    /// </summary>
    public static class PdfHelper
    {
        public static string Build(string html, List<string> styleSheets, string fileName, string storageLocation, bool landscape)
        {
            return BuildWithFooter(html, styleSheets, fileName, storageLocation, landscape, null, 0);
        }

        /// <summary>
        /// The footer is written at the bottom of every page, as text or as HTML; a width of 0 or
        /// less takes the width between the margins.
        /// </summary>
        public static string BuildWithFooter(string html, List<string> styleSheets, string fileName, string storageLocation, bool landscape, string footer, float footerWidth, bool footerAsHtml = false)
        {
            var styles = new StyleSheet();
            var path = Path.Combine(storageLocation, fileName + ".pdf");
            var document = new Document(landscape ? PageSize.A4.Rotate() : PageSize.A4, 36, 36, 36, string.IsNullOrEmpty(footer) ? 36 : 72);
            using (var stream = new FileStream(path, FileMode.Create))
            {
                var writer = PdfWriter.GetInstance(document, stream);
                if (!string.IsNullOrEmpty(footer))
                    writer.PageEvent = new Footer(footerAsHtml ? Parse(footer, styles) : new List<IElement> { new Phrase(footer) }, footerWidth);
                document.Open();
                foreach (var element in Parse(html, styles))
                    document.Add(element);
                document.Close();
            }
            return path;
        }

        private static IList<IElement> Parse(string html, StyleSheet styles)
        {
            using (var reader = new StringReader(html))
                return HtmlWorker.ParseToList(reader, styles);
        }

        private class Footer : PdfPageEventHelper
        {
            private readonly IList<IElement> _content;
            private readonly float _width;

            public Footer(IList<IElement> content, float width)
            {
                _content = content;
                _width = width;
            }

            public override void OnEndPage(PdfWriter writer, Document document)
            {
                var cell = new PdfPCell { Border = Rectangle.NO_BORDER };
                foreach (var element in _content)
                    cell.AddElement(element);
                var table = new PdfPTable(1) { TotalWidth = _width > 0 ? _width : document.Right - document.Left };
                table.AddCell(cell);
                table.WriteSelectedRows(0, -1, document.Left, document.Bottom - 4, writer.DirectContent);
            }
        }
    }
}
