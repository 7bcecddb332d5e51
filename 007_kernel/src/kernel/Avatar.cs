/*
 * Resolves an avatar URL for an email address. A member with a custom avatar gets their stored
 * file; anyone else gets the URL built by the galrovex.Gravatar base class. The constructor only
 * fills the base properties, and GetUrl repeats the member lookup on every call.
 */
using System.Net.Mail;

namespace kernel
{
    [System.Serializable]
    public class Avatar: galrovex.Gravatar
    {
        public Avatar(string pEmail, int pSize, string pRating, string pAlt, string pDefaultIcon)
        {
            this.Email = pEmail;
            this.Size = pSize;
            this.Rating = pRating;
            this.Alt = pAlt;
            this.DefaultIcon = pDefaultIcon;
        }

        public override string GetUrl()
        {
            bool customAvatar = false;
            string fileAvatar = "";

            int memberId = SQLUtils.GetMemberIdFromEmail(this.Email);
            if (memberId > 0)
            {
                Member member = new Member(memberId);
                customAvatar = member.CustomAvatar;
                fileAvatar = member.AvatarFileName;
            }

            if (customAvatar)
            {
                // Values that already hold a scheme or the /avatars/ folder are returned as
                // stored, compared case-insensitively. A bare name such as me.png becomes
                // /avatars/me.png.
                if ((fileAvatar.ToLower().Contains("http:")) || (fileAvatar.ToLower().Contains("https:")) || (fileAvatar.ToLower().Contains("/avatars/")))
                {
                    return fileAvatar;
                }
                else
                {
                    return "/avatars/" + fileAvatar;
                }
            }
            else
            {
                return base.GetUrl();
            }
        }

    }
}
