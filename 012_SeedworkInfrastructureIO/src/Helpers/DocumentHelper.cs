/*
 * Provides text helpers for the readers: stripping accent marks, finding every occurrence of a
 * substring, and picking a text encoding from a file's leading bytes. PdfFile and TxtFile call
 * RemoveDiacritics when asked to strip accents, and TxtFile calls GetFileEncoding before decoding
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SeedworkInfrastructure.IO.Helpers
{
    //See C#: Using IndexOf to Find All Occurrences of a Word
    //http://www.dotnetperls.com/indexof-word
    //See How to remove Diacritics using C#
    //http://codereview.stackexchange.com/questions/8964/how-to-remove-diacritics-using-c
    //http://stackoverflow.com/questions/6200591/how-to-remove-diacritics-??accents-from-a-string-in-net
    public static class DocumentHelper
    {
        internal static string RemoveDiacritics(String source)
        {
            // Decomposition splits an accented letter into a base letter plus a combining mark, so
            // "é" becomes "e" followed by U+0301. The loop then drops that mark as a
            // NonSpacingMark. The result is left decomposed, not recomposed, and a null source
            // throws here.
            string normalizedString = source.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                Char c = normalizedString[i];
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);
            }

            return stringBuilder.ToString();
        }

        internal static IEnumerable<Int32> AllIndexesOf(String source, String value)
        {
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException("the string to find may not be empty", "value");
            // The search resumes past the whole match, so matches never overlap: "aaaa" searched
            // for "aa" yields 0 and 2, not 0, 1 and 2. Because this is an iterator, the
            // empty-value check runs only once enumeration starts.
            for (int index = 0; ; index += value.Length)
            {
                index = source.IndexOf(value, index);
                if (index == -1)
                    break;
                yield return index;
            }
        }

        //http://stackoverflow.com/questions/3825390/effective-way-to-find-any-files-encoding
        public static System.Text.Encoding GetFileEncoding(byte[] file)
        {
            //获得文件编码格式
            if (file.Length >= 3 && file[0] == 0xef && file[1] == 0xbb && file[2] == 0xbf)
            {
                return System.Text.Encoding.UTF8;
            }
            else if (file.Length >= 2 && file[0] == 0xfe && file[1] == 0xff)
            {
                // Bytes FE FF mark big-endian UTF-16.
                return System.Text.Encoding.BigEndianUnicode;
            }
            else if (file.Length >= 4 && file[0] == 0 && file[1] == 0 && file[2] == 0xfe && file[3] == 0xff)
            {
                // The UTF-32 big-endian mark 00 00 FE FF.
                return new System.Text.UTF32Encoding(true, true);
            }
            else if (file.Length >= 3 && file[0] == 0x2b && file[1] == 0x2f && file[2] == 0x76)
            {
                // Only the leading bytes are checked. The length tests keep short or empty arrays
                // from being read past their end, and any unmatched start falls to
                // Encoding.Default below.
                return System.Text.Encoding.UTF7;
            }
            else
                return System.Text.Encoding.Default;
        }
    }
}
