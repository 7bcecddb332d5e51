/*
 * Builds a Gravatar image address and an HTML img tag for an email address, using the size,
 * rating, alt text and optional default-icon settings that the constructors fill in. GetUrl
 * returns ForcedUrl when one is set and otherwise hashes Email into a gravatar.com address.
 * GetHtml escapes that address, the CSS class and the alt text for attribute use, then picks one
 * of two markup shapes depending on ForcedUrl.
 */
using System;
using System.Net;

namespace galrovex
{
	[Serializable]
	public class Gravatar : Entities.EntityGravatar
    {
		public Gravatar(string pEmail, int pSize, string pRating, string pAlt, string pDefaultIcon) 
		{
			Email		= pEmail;
			Size		= pSize;
			Rating		= pRating;
			Alt			= pAlt;
			DefaultIcon	= pDefaultIcon;
		}

		public Gravatar(string pEmail, int pSize, string pRating, string pAlt)
		{
			Email		= pEmail;
			Size		= pSize;
			Rating		= pRating;
			Alt			= pAlt;
			DefaultIcon	= "";
		}
		
		public Gravatar(string pEmail, int pSize)
		{
			Email		= pEmail;
			Size		= pSize;
			Rating		= "G";
			Alt			= "Provided by Gravatar.com";
			DefaultIcon	= "";
		}
		
		
        /// <summary>
        /// The parameterless form sets size 80, rating "G" and a placeholder email, so GetUrl still
        /// produces a complete address.
        /// </summary>
        public Gravatar()
        {
			Size		= 80;
			Rating		= "G";
			Email		= "nomail@example.com";
			DefaultIcon	= "";
			Alt			= "Provided by Gravatar.com";
        }

        /// <summary>
        /// Get a URI to the gravatar. You can use this URI in your own image HTML tags.
        /// </summary>
        /// <returns>A URI string to the Gravatar.</returns>
        public virtual string GetUrl()
        {
			if (! string.IsNullOrEmpty(ForcedUrl))
			{
				return ForcedUrl;
			}
			string vGravatarPath = Utils.GetMD5(Email, "utf-8");
            // The separators are already HTML-escaped as "&amp;", so this URL is meant for direct
            // insertion into markup.
            string vQueryParam = "?r=" + Rating.ToLower() + "&amp;s=" + Size.ToString();
            if (DefaultIcon!="")
            {
				vQueryParam += "&amp;d=" + DefaultIcon;
			}
            return "https://www.gravatar.com/avatar/" + vGravatarPath.ToLower() + vQueryParam;
        }
		
		public string GetHtml()
		{
			string retVal;
			string vUrl = EscapeUrlAttribute(this.GetUrl());
			string vCssClass = WebUtility.HtmlEncode(this.CssClass);
			string vAlt = WebUtility.HtmlEncode(this.Alt);
			// With a forced URL the image sits in a div sized Size by Size pixels and has no width
			// or height attributes; otherwise the img tag carries them itself.
			if (! string.IsNullOrEmpty(ForcedUrl))
			{
				retVal = "<div style=\"height:"+Size.ToString()+"px; width:"+Size.ToString()+"px;\">"
							+ "<img src=\"" + vUrl +"\" error=\"Avatar.ReplaceMyBrokenImage(this)\" class=\"avatarHandler " + vCssClass +"\" alt=\"" + vAlt +"\" />" 
							+ "</div>";
			}
			else
			{
				retVal 
					= "<img src=\"" + vUrl +"\" error=\"Avatar.ReplaceMyBrokenImage(this)\" class=\"avatarHandler " + vCssClass +"\" "
						+ "width=\"" + Size.ToString() +"\" height=\"" + Size.ToString() +"\" alt=\"" + vAlt +"\" />"; 
			}
			return retVal;
		}

		private static string EscapeUrlAttribute(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;
			// Ampersands are left alone so that the "&amp;" separators already placed by GetUrl
			// are not escaped a second time.
			return value.Replace("\"", "&quot;").Replace("'", "&#39;").Replace("<", "&lt;").Replace(">", "&gt;");
		}        
    }
}
