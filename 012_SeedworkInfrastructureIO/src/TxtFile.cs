/*
 * Reads plain text, given either as a string or as bytes decoded by their leading byte order mark,
 * and returns it whole or as a DocumentFile holding one page. GetDocumentFile builds on
 * GetContentText, so accent stripping happens before lines are split.
 */
using System;
using System.Text;
using SeedworkInfrastructure.IO.Helpers;

namespace SeedworkInfrastructure.IO
{
    public class TxtFile : IFile
    {
        private readonly string _text = null;

        public TxtFile(string text)
        {
            this._text = text;
        }
        public TxtFile(byte[] stream)
        {
            // The encoding comes from a leading byte order mark; the mark itself is not text.
            Encoding encoding = DocumentHelper.GetFileEncoding(stream);
            // TrimStart removes every leading U+FEFF, not just one, because the decoded string can
            // keep the mark as a character.
            this._text = encoding.GetString(stream).TrimStart('\uFEFF');
        }

        public string GetContentText(bool removeDiacritics = true)
        {
            return removeDiacritics ? DocumentHelper.RemoveDiacritics(_text) : _text;
        }

        public DocumentFile GetDocumentFile(bool removeDiacritics = true)
        {
            var fileText = GetContentText(removeDiacritics);

            //See C# split string with regex expression:
            //http://stackoverflow.com/questions/4847492/c-sharp-split-string-with-regex-expression

            //See c# - SplitOptions.RemoveEmptyEntries Then why empty string in array ? 
            // http://stackoverflow.com/questions/26432884/splitoptions-removeemptyentries-then-why-empty-string-in-array
            DocumentFile documentFile = new DocumentFile();
            var firstPage = new DocumentFile.Page();
            // Plain text has no pages, so everything goes on page 1. Splitting works as in
            // PdfFile, so an empty text still yields one line, numbered 1, with empty content.
            firstPage.PageNumber = 1;
            var items = fileText.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            for (int i = 0; i < items.Length; i++)
            {
                var lineItem = new DocumentFile.Page.Line();
                lineItem.LineNumber = i + 1;
                lineItem.LineContent = items[i];
                firstPage.Lines.Add(lineItem);
            }

            documentFile.Pages.Add(firstPage);
            return documentFile;
        }
    }
}
