/*
 * Resolves the avatar image URL for a member and can render it as an img tag. The member is looked
 * up by email, and a stored avatar file name becomes an absolute, /avatars/ or project-relative
 * URL. A missing or placeholder avatar falls back to a default image. Most results carry a ?v=
 * suffix with Common.Version.
 */
using System;
using System.Linq;
using System.Web;

using Entities;
using kernel;

namespace Services
{
    [System.Serializable]
    public static class ServicesGravatar
    {
        private static string GetUrl(EntityGravatar gravatar, string defaultUrl = "")
        {
            // Fallback image, which a non-empty defaultUrl replaces. When no member matches the
            // email, avatarURL stays empty and this value is returned without the version suffix.
            string fullUrl = "/content/img/avatar_user.png";

            if (!string.IsNullOrEmpty(defaultUrl))
                fullUrl = defaultUrl;

            string avatarURL = "";
            EntityMember member = ServicesMember.GetByEmail(gravatar.Email);
            if (member.MemberId > 0)
            {
                avatarURL = member.AvatarFileName;
                // A blank file name or the stock placeholder both mean the member has no avatar of
                // their own.
                if (string.IsNullOrWhiteSpace(avatarURL) || avatarURL.Contains("avatar_user.png"))
                {
                    return fullUrl + "?v=" + Common.Version;
                }
            }

            if (!string.IsNullOrWhiteSpace(avatarURL))
            {
                if (HttpContext.Current != null && HttpContext.Current.Request != null)
                {
                    // On local requests a relative file name is resolved against the current
                    // project's URL, as in the project URL plus "/" plus "me.png".
                    if (HttpContext.Current.Request.IsLocal)
                    {
                        if (!avatarURL.ToLower().Contains("http:") && !avatarURL.ToLower().Contains("https:"))
                        {
                            return Common.CurrentProject.Url + "/" + avatarURL + "?v=" + Common.Version;
                        }
                    }
                }

                // Absolute URLs and paths containing /avatars/ or /media/ are kept as they are;
                // this check is case-insensitive and matches anywhere in the string. Any other
                // name gets the /avatars/ prefix, so "me.png" becomes "/avatars/me.png?v=" plus
                // Common.Version.
                if (avatarURL.ToLower().Contains("http:") || avatarURL.ToLower().Contains("https:") || avatarURL.ToLower().Contains("/avatars/".ToLower()) || avatarURL.ToLower().Contains("/media/".ToLower()))
                {
                    fullUrl = avatarURL + "?v=" + Common.Version;
                }
                else
                {
                    fullUrl = "/avatars/" + avatarURL + "?v=" + Common.Version;
                }
            }

            return fullUrl;
        }

        private static string GetHtml(EntityGravatar gravatar)
        {
            // URL, class and alt text are attribute-encoded before concatenation. With a ForcedUrl
            // set, the img sits inside a div sized by Size and gets no width or height attributes;
            // otherwise the img carries them itself. The class attribute is left out when CssClass
            // is null or empty.
            string fullUrl = HttpUtility.HtmlAttributeEncode(GetUrl(gravatar));
            string cssClass = HttpUtility.HtmlAttributeEncode(gravatar.CssClass);
            string alt = HttpUtility.HtmlAttributeEncode(gravatar.Alt);
            string html;
            if (!string.IsNullOrEmpty(gravatar.ForcedUrl))
                html = "<div style=\"height:" + gravatar.Size.ToString() + "px; width:" + gravatar.Size.ToString() + "px;\"><img src=\"" + fullUrl + "\"" + (gravatar.CssClass != "" && gravatar.CssClass != null ? " class=\"" + cssClass + "\"" : "") + " alt=\"" + alt + "\" /></div>";
            else
                html = "<img src=\"" + fullUrl + "\"" + (gravatar.CssClass != "" && gravatar.CssClass != null ? " class=\"" + cssClass + "\"" : "") + " width=\"" + gravatar.Size.ToString() + "\" height=\"" + gravatar.Size.ToString() + "\" alt=\"" + alt + "\" />";
            return html;
        }

        public static string GetGravatarUrl(EntityMember member, string defaultUrl = "")
        {
            if (member != null)
            {
                // Of the values given here, GetUrl reads only the email.
                EntityGravatar gravatar = new EntityGravatar(member.Email, 44, "G", member.FirstName + ' ' + member.LastName, CfgVar.GRAVATE_DEFAULTICON_LIB);
                return GetUrl(gravatar, defaultUrl);
            }

            // A null member yields an empty string rather than a default image.
            return "";
        }

        public static string GetAvatarUrl(int memberId)
        {

            // Non-positive ids return an empty string without any member lookup.
            if (memberId <= 0)
                return "";

            return GetGravatarUrl(ServicesMember.Get(memberId), "/content/img/avatar_user.png");

        }
    }
}
