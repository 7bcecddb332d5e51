/*
 * Chooses a file-type icon for an attachment extension and renders it as an img tag. Constructors
 * fill unsupplied values with defaults: size 32, alt "Icon", an empty DefaultIcon and extension
 * "*". GetUrl maps the extension to one icon file name inside Folder. GetHtml wraps that URL with
 * the size, class and alt text.
 */
using System;
using System.Security;
using System.Security.AccessControl;
using System.Web;

using kernel;
using galrovex;

namespace Services
{
    ///<summary>
    /// ServicesResicon est la classe representant les services liés aux piéces jointes d'une idée
    /// <para>Elle contient plusieurs informations : Folder, Extension, DefaultIcon, Alt, CssClass, Size, Url</para>
    ///</summary>
    [Serializable()]
    public class ServicesResicon
    {
        public string Folder
        {
            get;
            set;
        }
        public string Extension
        {
            get;
            set;
        }
        public string DefaultIcon
        {
            get;
            set;
        }
        public string Alt
        {
            get;
            set;
        }
        public string CssClass
        {
            get;
            set;
        }
        public int Size
        {
            get;
            set;
        }

        public ServicesResicon(string pFolder, string pExtension, int pSize, string pAlt, string pDefaultIcon)
        {
            Folder = pFolder;
            Extension = pExtension;
            Size = pSize;
            Alt = pAlt;
            DefaultIcon = pDefaultIcon;
        }

        public ServicesResicon(string pFolder, string pExtension, int pSize, string pAlt)
        {
            Folder = pFolder;
            Extension = pExtension;
            Size = pSize;
            Alt = pAlt;
            DefaultIcon = "";
        }

        public ServicesResicon(string pFolder, string pExtension, int pSize)
        {
            Folder = pFolder;
            Extension = pExtension;
            Size = pSize;
            Alt = "Icon";
            DefaultIcon = "";
        }

        /// <summary>
        /// Defaults are a 32-pixel size and "Icon" alt text. CssClass stays null, which GetHtml
        /// treats as no class.
        /// </summary>
        public ServicesResicon(string pFolder, string pExtension)
        {
            Folder = pFolder;
            Extension = pExtension;
            Size = 32;
            Alt = "Icon";
            DefaultIcon = "";
        }

        public ServicesResicon(string pFolder)
        {
            Folder = pFolder;
            // "*" is the extension used when none is given; unless a Utils check accepts it, it
            // ends on the default icon.
            Extension = "*";
            Size = 32;
            DefaultIcon = "";
            Alt = "Icon";
        }

        /// <summary>
        /// Retourne l'image de l'icon de type de piéce jointe
        /// </summary>
        ///<returns>L'URL de l'icon de type de doc</returns>
        public string GetUrl()
        {
            string ficname = "";
            string type = "";

            // Order matters here. The Utils category checks run before the raw extension is
            // considered, and only an extension that none of them accepts falls through as itself.
            if (Utils.IsImageExtension(Extension))
                type = "img";
            else if (Utils.IsVideoExtension(Extension))
                type = "vid";
            else if (Utils.IsDocExtension(Extension))
                type = "doc";
            else if (Utils.IsXlsExtension(Extension))
                type = "xls";
            else if (Utils.IsPptExtension(Extension))
                type = "ppt";
            else
                type = Extension;

            switch (type)
            {
                case "img":
                    ficname = "icon_img.png";
                    break;
                case "vid":
                    ficname = "icon_vid.png";
                    break;
                case "doc":
                    ficname = "icon_doc.png";
                    break;
                case "xls":
                    ficname = "icon_xls.png";
                    break;
                case "ppt":
                    ficname = "icon_ppt.png";
                    break;
                // This case is reached only by the raw extension, and the match is case-sensitive.
                // So "pdf" picks icon_pdf.png, while "PDF" falls to icon_default.png unless a
                // Utils check claims it.
                case "pdf":
                    ficname = "icon_pdf.png";
                    break;
                default:
                    ficname = "icon_default.png";
                    break;
            }

            // Folder is prepended with no separator, so it needs its own trailing slash: Folder
            // "/img/" with a pdf gives "/img/icon_pdf.png".
            return Folder + ficname;
        }

        ///<summary>
        /// Retourne l'image de l'icon de type de piéce jointe
        ///</summary>
        ///<returns>le code html de l'image</returns>
        public string GetHtml()
        {
            var _url = HttpUtility.HtmlAttributeEncode(GetUrl());
            // URL, class and alt are attribute-encoded. The class attribute is omitted when
            // CssClass is null or empty, and Size sets both width and height.
            return "<img src=\"" + _url + "\"" + (CssClass != "" && CssClass != null ? " class=\"" + HttpUtility.HtmlAttributeEncode(CssClass) + "\"" : "") + " width=\"" + Size.ToString() + "\" height=\"" + Size.ToString() + "\" alt=\"" + HttpUtility.HtmlAttributeEncode(Alt) + "\" />";
        }

    }
}
