/*
 * Renders HTML into an A4 PDF saved under the temporary document folder, and merges several PDF
 * files into one output file. getPdf builds the document with a tag-based stylesheet and attaches
 * ITextEventsPIF, so that every page gets the header logo, footer image and page number drawn by
 * those events. Doc2pdf returns an empty stream without reading its argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.html;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;
using galrovex;

namespace kernel
{
    public class Document_PDF
    {
        #region Document generation
        public static MemoryStream Doc2pdf(int pPMId)
        {
            MemoryStream returnStream = new MemoryStream();

            return returnStream;
        }

        #region Generation
        /// <summary>
        /// The document is A4 with margins of 50 left, 50 right, 150 top and 50 bottom. The
        /// 150-point top margin leaves room for the header logo, which the page events draw 30
        /// points below the top edge.
        /// </summary>
        private static string getPdf(string pHtml)
        {

            //Create document
            iTextSharp.text.Document oDocument = new iTextSharp.text.Document(PageSize.A4, 50, 50, 150, 50);
            MemoryStream returnStream = new MemoryStream();
            PdfWriter oPdfWriter = PdfWriter.GetInstance(oDocument, returnStream);

            //Html and PDF Styles
            StyleSheet styles = new StyleSheet();
            styles.LoadTagStyle("body", "size", "9pt");
            styles.LoadTagStyle("body", "font-weight", "normal");
            styles.LoadTagStyle("body", "color", "#000000");
            styles.LoadTagStyle("h1", "size", "12pt");
            styles.LoadTagStyle("h1", "font-weight", "bold");
            styles.LoadTagStyle("h1", "color", "#ffffff");
            styles.LoadTagStyle("span", "size", "10pt");
            styles.LoadTagStyle("h2", "size", "11pt");
            styles.LoadTagStyle("h2", "font-weight", "bold");
            styles.LoadTagStyle("h2", "color", "#ff5959");
            styles.LoadTagStyle("h3", "size", "10pt");
            styles.LoadTagStyle("h3", "font-weight", "bold");
            styles.LoadTagStyle("h3", "color", "#696969");
            styles.LoadTagStyle("h4", "size", "10pt");
            styles.LoadTagStyle("h4", "font-weight", "bold");
            styles.LoadTagStyle("ol", "indent", "15");
            styles.LoadTagStyle("ul", "indent", "15");
            styles.LoadTagStyle("h1", "margin-top", "20pt");

            //Header and footer
            ITextEventsPIF pdfEvents = new ITextEventsPIF();
            // The events must be attached before Open, because OnOpenDocument creates the font and
            // templates that OnEndPage and OnCloseDocument use.
            oPdfWriter.PageEvent = pdfEvents;

            //Let's build it
            oDocument.Open();
            oDocument.NewPage();
            // HtmlWorker turns the HTML into a flat list of elements, styled by tag name from the
            // stylesheet above.
            List<IElement> listForEbook = HtmlWorker.ParseToList(new StringReader(pHtml), styles);

            foreach (IElement item in listForEbook)
            {
                if (item is Paragraph)
                {

                    ((Paragraph)item).Alignment = Element.ALIGN_JUSTIFIED;
                    ((Paragraph)item).SetLeading(0, 1);
                }
                oDocument.Add(item);
            }
            // Close writes the PDF trailer and fires OnCloseDocument to fill in the page-count
            // template, so the bytes are complete only after this. The copy is taken with ToArray,
            // which still works on a closed MemoryStream.
            oDocument.Close();
            MemoryStream finalStream = new MemoryStream(returnStream.ToArray());

            //keep on local server
            string sFilename = Utils.Slugify(DateTime.Now.ToString("yyyyMMdd-hhmmss")) + ".pdf";

            // finalStream is your pdf file as stream
            using (FileStream fsOut = new FileStream(CfgVar.DOC_STORAGE_TEMPDIR + sFilename, FileMode.Create, FileAccess.Write))
            {
                finalStream.WriteTo(fsOut);
                fsOut.Close();
            }

            // Only the file name is returned; callers have to prefix DOC_STORAGE_TEMPDIR to reach
            // the file.
            return sFilename;

        }
        #endregion

        #region PDF Merge
        /// <summary>
        /// Appends every page of each input file, in list order, to a new file at pOutput, which
        /// FileMode.Create overwrites if it exists.
        /// </summary>
        public static void CombineMultiplePDFs(List<string> fileNames, string pOutput)
        {

            // step 1: creation of a document-object
            iTextSharp.text.Document document = new iTextSharp.text.Document();
            // step 2: we create a writer that listens to the document
            PdfCopy writer = new PdfCopy(document, new FileStream(pOutput, FileMode.Create));
            // step 3: we open the document
            document.Open();
            foreach (string fileName in fileNames)
            {
                // we create a reader for a certain document
                PdfReader reader = new PdfReader(fileName);
                // Named destinations are consolidated before copying so that internal links still
                // resolve in the merged file.
                reader.ConsolidateNamedDestinations();
                // step 4: we add content
                for (int i = 1; i <= reader.NumberOfPages; i++)
                {
                    PdfImportedPage page = writer.GetImportedPage(reader, i);
                    writer.AddPage(page);
                }
                reader.Close();
            }
            // step 5: we close the document and writer
            writer.Close();
            document.Close();
        }
        #endregion
        #endregion
    }

}
