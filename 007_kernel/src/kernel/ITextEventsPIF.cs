/*
 * Page events for the PDFs built in Document_PDF. OnOpenDocument prepares a Helvetica font, the
 * writer's direct content and two templates. OnEndPage draws the configured footer image and
 * places the header template near the bottom-left, then draws the configured logo as a one-cell
 * table near the top. OnCloseDocument writes the page count into that template, and because a
 * template is shared, every page shows the same final number. If OnOpenDocument fails, its fields
 * stay null and the later events fail when they use them.
 */
using System;
using System.Configuration;
using iTextSharp.text;
using iTextSharp.text.pdf;
using galrovex;

namespace kernel
{
    /// <summary>
    /// http://itextsharp.sourceforge.net/event/index.html
    /// </summary>
    public class ITextEventsPIF : PdfPageEventHelper
    {
        // This is the contentbyte object of the writer
        private PdfContentByte oContentByte;
        // we will put the final number of pages in a template
        private PdfTemplate oHeaderTemplate;
        private PdfTemplate oFooterTemplate;

        // this is the header text

        private string _header;
        public string Header
        {
            get { return _header; }
            set { _header = value; }
        }

        //this is the BaseFont we are going to use for the header / footer
        private BaseFont oBaseFont;

        DateTime oPrintTime = DateTime.Now;


        public override void OnOpenDocument(PdfWriter pWriter, iTextSharp.text.Document pDocument)
        {
            try
            {
                oPrintTime = DateTime.Now;
                // The font is created once per document and reused when the page number is written
                // at close.
                oBaseFont = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
                oContentByte = pWriter.DirectContent;
                oHeaderTemplate = oContentByte.CreateTemplate(100, 100);
                oFooterTemplate = oContentByte.CreateTemplate(50, 50);
            }
            catch (DocumentException)
            {
            }
            catch (System.IO.IOException)
            {
            }
        }

        public override void OnEndPage(PdfWriter pWriter, iTextSharp.text.Document pDocument)
        {
            //Header
            base.OnEndPage(pWriter, pDocument);
            var printTitleFont = new Font(Font.HELVETICA, 10, Font.BOLD, BaseColor.Black);
            var printParagraphFont = new Font(Font.HELVETICA, 8, Font.NORMAL, BaseColor.Black);
            var headerTitleFont = new Font(Font.HELVETICA, 12, Font.BOLD, BaseColor.Black);

            //Footer Image
            var footerImage = string.Empty;
            try
            {
                footerImage = ConfigurationManager.AppSettings["PIF_FOOTER"];
            }
            catch (Exception)
            {
            }
            // A missing PIF_FOOTER setting comes back as null, and the footer image is then
            // skipped.
            if (!string.IsNullOrEmpty(footerImage))
            {
                var imgfooter = Image.GetInstance(footerImage);
                // The image is placed at its natural size with its lower-left corner 4 points
                // above the page's lower-left corner.
                imgfooter.SetAbsolutePosition(0, 4);
                oContentByte.AddImage(imgfooter);
            }

            #region Page Number
            // The template is still empty when each page ends; it receives its text only in
            // OnCloseDocument. GetBottom(10) puts it 10 points above the page bottom, at x = 25.
            oContentByte.AddTemplate(oHeaderTemplate, 25, pDocument.PageSize.GetBottom(10));
            #endregion

            //Print header
            var pdftable2 = new PdfPTable(1);
            var pdftablecell2 = new PdfPCell();
            var got = string.Empty;
            try
            {
                got = ConfigurationManager.AppSettings["PIF_HEADER_LOGO"];
            }
            catch (Exception)
            {
            }

            // Without a PIF_HEADER_LOGO setting the header cell stays empty, but the table is
            // still written.
            if (!string.IsNullOrEmpty(got))
            {
                var gopngImage = Image.GetInstance(got);

                pdftablecell2.AddElement(gopngImage);
            }


            pdftablecell2.HorizontalAlignment = Rectangle.ALIGN_CENTER;
            pdftablecell2.Border = 0;
            pdftable2.AddCell(pdftablecell2);
            // WriteSelectedRows draws at an absolute position and needs TotalWidth; 100 points are
            // taken off for the side margins.
            pdftable2.TotalWidth = pDocument.PageSize.Width - 100f;
            pdftable2.WidthPercentage = 100;
            pdftable2.HorizontalAlignment = Rectangle.ALIGN_CENTER;
            float[] widths2 = new float[] { 150f };
            pdftable2.SetWidths(widths2);
            // Rows 0 to -1 mean all rows; the table's top-left corner sits at x = 40, 30 points
            // below the top edge.
            pdftable2.WriteSelectedRows(0, -1, 40f, pDocument.PageSize.Height - 30f, pWriter.DirectContent);
        }

        public override void OnCloseDocument(PdfWriter writer, iTextSharp.text.Document document)
        {
            base.OnCloseDocument(writer, document);

            oHeaderTemplate.BeginText();

            oHeaderTemplate.SetFontAndSize(oBaseFont, 8);
            oHeaderTemplate.SetTextMatrix(0, 0);

            // PageNumber minus 1 is used because by close it has moved past the last page.
            oHeaderTemplate.ShowText((writer.PageNumber - 1).ToString());
            oHeaderTemplate.EndText();

        }
    }
}
