/*
 * Picks a reader for raw bytes: only the exact, case-sensitive "pdf" gives PdfFile, while "PDF",
 * ".pdf" or anything else gives TxtFile.
 */
namespace SeedworkInfrastructure.IO
{
    public static class FileFactory
    {
        public static IFile CreateFile(byte[] buffer, string documentExtension)
        {
            if (documentExtension == "pdf")
            {
                return new PdfFile(buffer);
            }
            else
            {
                return new TxtFile(buffer);
            }
        }
    }
}
