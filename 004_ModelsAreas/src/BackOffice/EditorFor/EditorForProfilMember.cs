/*
 * Collects the profile editor's inputs around an EntityProfils: title, sort order, rich text
 * description, illustration and translations.
 */
using Entities;
using Models.Areas.Shared;
using System.Web;
using System.Web.Mvc;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForProfilMember
    {
        public VMTitle ProfilTitle { get; set; }
        public EntityProfils Profil { get; set; }
        public VMTextBox ProfilId { get; set; }

        /// <summary>
        /// AllowHtml lets the rich text description bind even though it posts markup.
        /// </summary>
        [AllowHtml]
        public VMCkeditor Description { get; set; }

        public VMStudioConnector Illustration { get; set; }

        public VMTranslation Translations { get; set; }

        public VMTextBox Title { get; set; }
        public VMTextBox SortOrder { get; set; }
    }

}
