/*
 * Reads a PDF through PdfPig and returns its text, either joined into one string or as a
 * DocumentFile with one Page per PDF page. Both methods walk pages 1 through NumberOfPages,
 * extract each page in content order with ContentOrderTextExtractor, and strip accents when asked.
 * The open PdfDocument is kept for the object's whole life and released by Dispose.
 */
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;
using System;
using System.IO;
using System.Text;
using SeedworkInfrastructure.IO.Helpers;

namespace SeedworkInfrastructure.IO
{
    public class PdfFile : IFile, IDisposable
    {
        private readonly PdfDocument _pdfReader = null;

        #region Constructor
        public PdfFile(byte[] stream)
        {
            _pdfReader = PdfDocument.Open(stream);
        }

        public PdfFile(Stream stream)
        {
            _pdfReader = PdfDocument.Open(stream);
        }

        public PdfFile(string pdfPath)
        {
            _pdfReader= PdfDocument.Open(pdfPath);
        }
        #endregion

        public void Dispose()
        {
            // Callers that got this object as an IFile from FileFactory must cast it to
            // IDisposable to release the document.
            _pdfReader.Dispose();
        }

        public string GetContentText(bool removeDiacritics = true)
        {
            //See pdf read all the text from a pdf file
            // http://stackoverflow.com/questions/10664356/pdf-read-all-the-text-from-a-pdf-file
            StringBuilder docText= new StringBuilder();
            // PdfPig pages are 1-based, so the loop runs from 1 through NumberOfPages
            // inclusive.
            for (int pageNumber = 1; pageNumber <= _pdfReader.NumberOfPages; pageNumber++)
            {
                // Page texts are appended with no separator, so the last line of one page and the
                // first line of the next can run together.
                docText.Append(ContentOrderTextExtractor.GetText(_pdfReader.GetPage(pageNumber)));
            }

            return removeDiacritics ? DocumentHelper.RemoveDiacritics(docText.ToString()) : docText.ToString();
        }

        public DocumentFile GetDocumentFile(bool removeDiacritics = true)
        {
            DocumentFile documentFile = new DocumentFile();
            for (int pageNumber = 1; pageNumber <= _pdfReader.NumberOfPages; pageNumber++)
            {
                var text = ContentOrderTextExtractor.GetText(_pdfReader.GetPage(pageNumber));
                if (removeDiacritics)
                {
                    text = DocumentHelper.RemoveDiacritics(text);
                }
                var pageDocument = new DocumentFile.Page();
                pageDocument.PageNumber = pageNumber;
                // Trying "\r\n" first stops a CRLF from counting as two breaks.
                // StringSplitOptions.None keeps empty lines, so "a\n\nb\n" gives four lines: "a",
                // "", "b" and "". Line numbering restarts at 1 on each page.
                var items = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                for (int i = 0; i < items.Length; i++)
                {
                    var lineItem = new DocumentFile.Page.Line();
                    lineItem.LineNumber = i + 1;
                    lineItem.LineContent = items[i];
                    pageDocument.Lines.Add(lineItem);
                }

                documentFile.Pages.Add(pageDocument);
            }
            return documentFile;
        }
    }
}
