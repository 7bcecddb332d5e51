/*
 * Numbers contact form kinds from Master as 1 through DownloadWhitePaper as 5, so 0 names no
 * member.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.Presentation.EditorFor
{
    public enum ContactFormType
    {
        Master = 1,
        Contact,
        Newsletter,
        DownloadDocument,
        DownloadWhitePaper
    }
}
