/*
 * Picks an icon image for a file extension and renders it as an img tag. GetUrl sorts the
 * extension into a broad type through the Utils checks, maps that type to a fixed file name and
 * prefixes Folder. GetHtml wraps that URL with Size, Alt and an optional CssClass.
 */
using System;
using galrovex;

namespace kernel
{
    [Serializable()]
    public class ResIcon
    {
        public string Folder { get; set; }
        public string Extension { get; set; }
        public string DefaultIcon { get; set; }
        public string Alt { get; set; }
        public string CssClass { get; set; }
        public int Size { get; set; }

        /// <summary>
        /// The shorter constructors fill whatever they omit with Size 32, Alt "Icon" and an empty
        /// DefaultIcon; the one-argument form also sets Extension to "*".
        /// </summary>
        public ResIcon(string pFolder, string pExtension, int pSize, string pAlt, string pDefaultIcon)
        {
            Folder = pFolder;
            Extension = pExtension;
            Size = pSize;
            Alt = pAlt;
            DefaultIcon = pDefaultIcon;
        }

        public ResIcon(string pFolder, string pExtension, int pSize, string pAlt)
        {
            Folder = pFolder;
            Extension = pExtension;
            Size = pSize;
            Alt = pAlt;
            DefaultIcon = "";
        }

        public ResIcon(string pFolder, string pExtension, int pSize)
        {
            Folder = pFolder;
            Extension = pExtension;
            Size = pSize;
            Alt = "Icon";
            DefaultIcon = "";
        }

        public ResIcon(string pFolder, string pExtension)
        {
            Folder = pFolder;
            Extension = pExtension;
            Size = 32;
            Alt = "Icon";
            DefaultIcon = "";
        }

        public ResIcon(string pFolder)
        {
            Folder = pFolder;
            Extension = "*";
            Size = 32;
            DefaultIcon = "";
            Alt = "Icon";
        }

        public string GetUrl()
        {
            string icon;

            string gicon;

            // The checks run in the order image, video, doc, xls, ppt, and the first match wins.
            // An extension that none of them accepts passes through as is, so the switch can only
            // match it as "pdf".
            if (Utils.IsImageExtension(Extension))
                gicon = "img";
            else
                if (Utils.IsVideoExtension(Extension))
                    gicon = "vid";
                else
                    if (Utils.IsDocExtension(Extension))
                        gicon = "doc";
                    else
                        if (Utils.IsXlsExtension(Extension))
                            gicon = "xls";
                        else
                            if (Utils.IsPptExtension(Extension))
                                gicon = "ppt";
                            else
                                gicon = Extension;

            switch (gicon)
            {
                case "img":
                    icon = "icon_img.png";
                    break;
                case "vid":
                    icon = "icon_vid.png";
                    break;
                case "doc":
                    icon = "icon_doc.png";
                    break;
                case "xls":
                    icon = "icon_xls.png";
                    break;
                case "ppt":
                    icon = "icon_ppt.png";
                    break;
                case "pdf":
                    icon = "icon_pdf.png";
                    break;
                default:
                    icon = "icon_default.png";
                    break;
            }

            // Folder is joined with no separator, so it must end with one: Folder "/icons/" and an
            // extension that no check accepts give "/icons/icon_default.png".
            return Folder + icon;
        }

        public string GetHtml()
        {
            string iconUrl = GetUrl();

            // CssClass is emitted only when it is neither null nor empty, and Size fills both
            // width and height, so Size 16 gives width="16" height="16".
            string html = "<img src=\"" + iconUrl + "\"" +
                ((CssClass != "" && CssClass != null) ? (" class=\"" + CssClass + "\"") : "") +
                " width=\"" + Size.ToString() + "\" height=\"" + Size.ToString() +
                "\" alt=\"" + Alt + "\" />";

            return html;
        }
    }
}
