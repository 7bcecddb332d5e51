/*
 * Holds the settings for one Gravatar image: email, size, rating, default icon, alt text, CSS
 * class and a forced URL. Every constructor sets Email and Size through their setters, so the
 * lowercasing and the size limit apply from construction. CssClass and ForcedUrl are never set by
 * a constructor and start null.
 */
using System;
using System.Linq;

namespace Entities
{
    public class EntityGravatar
    {
        #region Membres

        private string _email;
        private int _size;

        #endregion

        #region Accesseurs

        public string Email
        {
            get
            {
                return this._email;
            }
            set
            {
                // Passes the value and an empty string to galrovex.Utils.Nvl, then lowercases the
                // result.
                this._email = galrovex.Utils.Nvl(value, "").ToLower();
            }
        }

        public string Rating { get; set; }

        public string DefaultIcon { get; set; }

        public string Alt { get; set; }

        public string CssClass { get; set; }

        public int Size
        {
            get
            {
                return this._size;
            }
            set
            {
                // Clamps to the range 1 to 512: zero or a negative value becomes 1, 600 becomes
                // 512, and 80 stays 80.
                this._size = Math.Min(512, Math.Max(1, value));
            }
        }

        public string ForcedUrl { get; set; }

        #endregion

        #region Constructeur

        public EntityGravatar(string pEmail, int pSize, string pRating, string pAlt, string pDefaultIcon)
        {
            this.Email = pEmail;
            this.Size = pSize;
            this.Rating = pRating;
            this.Alt = pAlt;
            this.DefaultIcon = pDefaultIcon;
        }

        public EntityGravatar(string pEmail, int pSize, string pRating, string pAlt)
        {
            this.Email = pEmail;
            this.Size = pSize;
            this.Rating = pRating;
            this.Alt = pAlt;
            this.DefaultIcon = "";
        }

        public EntityGravatar(string pEmail, int pSize)
        {
            this.Email = pEmail;
            this.Size = pSize;
            this.Rating = "G";
            this.Alt = "Provided by Gravatar.com";
            this.DefaultIcon = "";
        }

        /// <summary>
        /// Defaults to size 80, rating "G", an empty default icon and a fixed fallback email.
        /// </summary>
        public EntityGravatar()
        {
            this.Size = 80;
            this.Rating = "G";
            this.Email = "nomail@gmail.com";
            this.DefaultIcon = "";
            this.Alt = "Provided by Gravatar.com";

        }
        #endregion

    }
}
