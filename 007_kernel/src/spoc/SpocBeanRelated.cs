using System;
using System.Data;
using System.Xml;

using Dal.Spoc;
using kernel;
using galrovex;

namespace spoc
{

    /// <summary>
    /// Business object for a related idea attached to a bean: loads and saves its row, manages its
    /// three illustration files on disk and exports it as XML.
    /// </summary>
    public class SpocBeanRelated : Entities.EntitySpocBeanRelated
    {

        #region Constructor

        /// <summary>
        /// Constructeur vide
        /// </summary>
        public SpocBeanRelated()
        {

        }// public SpocBeanRelated()


        /// <summary>
        /// Constructeur avec chargement des informations
        /// </summary>
        /// <param name="pRelatedId"></param>
        public SpocBeanRelated(int pRelatedId)
        {
            // Any exception thrown while loading is swallowed, so an instance built with a bad id
            // keeps RelatedId set but the other fields at their defaults.
            try
            {
                this.Load(pRelatedId);
            }
            catch (Exception)
            {

            }

        }// public SpocBeanRelated(int pRelatedId)

        #endregion


        #region Methodes


        /// <summary>
        /// Charge un SpocBeanRelated depuis la base
        /// </summary>
        /// <param name="pRelatedId"></param>
        /// <returns></returns>
        public new int Load(int pRelatedId)
        {
            // RelatedId is set before the query, so it stays set even when no row is found.
            RelatedId = pRelatedId;

            DataSet oDSInfo = DalSpocBeanRelated.Load(pRelatedId);

            // When the data set is not valid, nothing but RelatedId changes and the method still
            // returns 1.
            if (Utils.IsDataSetValid(oDSInfo))
            {
                // Each nullable column is parsed only when not DBNull, so a null column leaves the
                // property at its previous value.
                if (oDSInfo.Tables["Result"].Rows[0]["bean_id"] != DBNull.Value)
                    BeanId = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["bean_id"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
                    AuthorId = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["author_id"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["idea_id"] != DBNull.Value)
                    IdeaId = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["idea_id"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["position"] != DBNull.Value)
                    Position = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["position"].ToString());

                // String columns fall back to an empty string when null.
                Title = (string)Utils.Nvl(oDSInfo.Tables["Result"].Rows[0]["title"], "");

                if (oDSInfo.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(oDSInfo.Tables["Result"].Rows[0]["cdate"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["creationage"] != DBNull.Value)
                    CreationAge = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["creationage"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["mdate"] != DBNull.Value)
                    LastModificationDate = DateTime.Parse(oDSInfo.Tables["Result"].Rows[0]["mdate"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["lastmodificationage"] != DBNull.Value)
                    LastModificationAge = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["lastmodificationage"].ToString());

                AuthorFName = (string)Utils.Nvl(oDSInfo.Tables["Result"].Rows[0]["fname"], "");

                AuthorLName = (string)Utils.Nvl(oDSInfo.Tables["Result"].Rows[0]["lname"], "");

                AuthorEmail = (string)Utils.Nvl(oDSInfo.Tables["Result"].Rows[0]["email"], "");

                Illustration = (string)Utils.Nvl(oDSInfo.Tables["Result"].Rows[0]["illustration"], string.Empty);
            }

            return 1;
        }

        /// <summary>
        /// Crée un BeanSpocRelated 
        /// </summary>
        /// <param name="pBeanId"></param>
        /// <param name="pAuthorId"></param>
        /// <param name="pTitle"></param>
        /// <returns></returns>
        public int Create(int pBeanId, int pAuthorId, string pTitle)
        {
            // Result codes: -1 for an empty or blank title, otherwise whatever the data layer
            // returns; a positive value is the new id.
            int nResult = 1;
            // pTitle must not be null: Trim would throw.
            string tmpTitle = pTitle.Trim();

            if (tmpTitle == "")
            {
                nResult = -1;
            }

            // Création du Related
            if (nResult > 0)
            {
                // The untrimmed title is sent to the data layer; the trimmed one is saved by the
                // Update below.
                nResult = DalSpocBeanRelated.Create(pBeanId, pAuthorId, pTitle);

                if (nResult > 0)
                {
                    // Reload so that the fields set by the database, such as dates and author
                    // name, are present before the update.
                    Load(nResult);

                    Title = tmpTitle;
                    // Update writes every field, so it must run after Load or it would overwrite
                    // the row with defaults.
                    this.Update();
                }
            }

            return (nResult);
        }

        /// <summary>
        /// Mise à jour d'un BeanRelated
        /// </summary>
        /// <returns></returns>
        public int Update()
        {
            // Update writes the full row from the in-memory fields; any field not loaded is saved
            // as its default.
            return DalSpocBeanRelated.Update(base.Title, base.Illustration, base.CreationDate, base.AuthorId, base.BeanId, base.Position, base.IdeaId, base.RelatedId);
        }

        /// <summary>
        /// Suppression
        /// </summary>
        /// <returns></returns>
        public int Delete()
        {
            //suppression de l'illustration du disque
            DeleteIllusFiles();

            // Suppression de la base
            return DalSpocBeanRelated.Delete(RelatedId);
        }


        /// <summary>
        /// supprime les illustrations
        /// </summary>
        public void DeleteIllusFiles()
        {
            // Thumbnails live under THUMBNAIL_STORAGE_PATH in a folder named "tipi_" plus the
            // project id of the bean, for example tipi_12\.
            string sPrefixThumbnailer;

            //on recupere les informations necessaires
            Spoc spoc = new Spoc(BeanId);

            int nProjectId = spoc.ProjectId;

            // The project is found through the Spoc of BeanId, so BeanId must be set before this
            // is called.
            sPrefixThumbnailer = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + nProjectId + "\\";

            // Nothing is deleted when there is no illustration. Each of the T1, T2 and PR files is
            // deleted in its own try, so a failure on one does not stop the others.
            if (!String.IsNullOrEmpty(Illustration))
            {
                //si l'ancienne image est trouve, elle est supprimee
                try
                {
                    System.IO.File.Delete(sPrefixThumbnailer + "T1_" + Illustration);
                }
                catch (Exception)
                {
                }

                //si l'ancienne image est trouve, elle est supprimee
                try
                {
                    System.IO.File.Delete(sPrefixThumbnailer + "T2_" + Illustration);


                }
                catch (Exception)
                {
                }

                //si l'ancienne image est trouve, elle est supprimee
                try
                {
                    System.IO.File.Delete(sPrefixThumbnailer + "PR_" + Illustration);
                }
                catch (Exception)
                {
                }

            }

        }


        /// <summary>
        /// sauvegarde l'image d'illustration
        /// </summary>
        /// <param name="pSrcImage"></param>
        public void SaveIllustration(string pSrcImage)
        {
            string sPrefixThumbnailer;

            //on recupere les informations necessaires
            Spoc spoc = new Spoc(BeanId);

            int nProjectId = spoc.ProjectId;

            // Same folder as DeleteIllusFiles; the two must stay in step or old files are left
            // behind.
            sPrefixThumbnailer = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + nProjectId + "\\";

            // On vérifie que le dossier existe sinon, on le crée
            galrovex.Utils.CreateFolder(sPrefixThumbnailer);

            // Conserve l'extension de l'image copiée pour l'écrire dans le bean
            string extImage = pSrcImage.Substring((pSrcImage.LastIndexOf(".") + 1));

            // Création du nom du fichier de l'image d'illustration
            string illusName = RelatedId.ToString() + galrovex.Utils.GetMD5(pSrcImage + galrovex.Utils.GetSalt(8)) + "." + extImage;

            // The file name is RelatedId, then an MD5 of the source path plus an 8-character salt,
            // then the source extension. The salt gives a new name on each upload, so a cached
            // older image is not reused.
            string idea_img_t1 = sPrefixThumbnailer + "T1_" + illusName;
            string idea_img_t2 = sPrefixThumbnailer + "T2_" + illusName;
            string multimedia_img_t2 = sPrefixThumbnailer + "PR_" + illusName;

            // On supprime l'ancienne illustration si elle existe
            DeleteIllusFiles();

            // Création de l'image de type T1
            if (System.IO.File.Exists(idea_img_t1))
                System.IO.File.Delete(idea_img_t1);

            // Copy throws if the source is missing; the old files have already been deleted by
            // then, and the Illustration field is not yet changed.
            System.IO.File.Copy(pSrcImage, idea_img_t1);

            // A failed T1 resize is ignored, which leaves the unresized copy in place.
            try
            {
                galrovex.Utils.PrepareImage(idea_img_t1, idea_img_t1, CfgVar.IDEA_ILLUSTRATION_T1_WIDTH, CfgVar.IDEA_ILLUSTRATION_T1_HEIGHT);
            }
            catch (Exception)
            {
            }

            // Création de l'image de type T2
            if (System.IO.File.Exists(idea_img_t2))
                System.IO.File.Delete(idea_img_t2);

            System.IO.File.Copy(pSrcImage, idea_img_t2);

            try
            {
                galrovex.Utils.PrepareImage(idea_img_t2, idea_img_t2, CfgVar.IDEA_ILLUSTRATION_T2_WIDTH, CfgVar.IDEA_ILLUSTRATION_T2_HEIGHT);
            }
            catch (Exception)
            {
            }

            // Création de l'image de type preview
            if (System.IO.File.Exists(multimedia_img_t2))
                System.IO.File.Delete(multimedia_img_t2);

            // The preview resize is not in a try, so a failure here stops before Illustration is
            // saved.
            System.IO.File.Copy(pSrcImage, multimedia_img_t2);
            galrovex.Utils.ResizeImage(multimedia_img_t2, multimedia_img_t2, CfgVar.PREVIEW_MAX_WIDTH, CfgVar.PREVIEW_MAX_HEIGHT);

            // The database is updated only after all three files are written.
            Illustration = illusName;
            Update();
        }

        /// <summary>
        /// Retourne l'illustration d'une related
        /// </summary>
        /// <param name="pPrefix"></param>
        /// <returns></returns>
        public string GetIllustration(string pPrefix)
        {
            string sDefaultIllustration;
            string sIllustrationAddress;
            string sPrefixThumbnailer;

            //on recupere les informations necessaires
            Spoc spoc = new Spoc(BeanId);

            int nBeanProjectId = spoc.ProjectId;

            // pPrefix is both the thumbnail type prefix and the prefix of the default image, for
            // example "T1_" gives /images/spoc/T1_default.jpg.
            sDefaultIllustration = "/images/spoc/" + pPrefix + "default.jpg";
            sPrefixThumbnailer = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + nBeanProjectId + "\\";

            string image = pPrefix + Illustration;

            //si le fichier existe, l'adresse est mise a jour
            if (System.IO.File.Exists(sPrefixThumbnailer + image))
            {
                // Public URL that maps to the storage folder above.
                sIllustrationAddress = "/thumbnails/tipi_" + nBeanProjectId + "/" + image;
            }
            else
            {
                sIllustrationAddress = sDefaultIllustration;
            }


            return sIllustrationAddress;
        }

        /// <summary>
        /// Retourne le html à pour l'export de la spoc
        /// </summary>
        /// <returns></returns>
        public string GetHtmlExport()
        {
            // Returns a fixed placeholder string.
            return "A FAIRE";
        }

        /// <summary>
        /// Retourne l'export XML de la déclinaison
        /// </summary>
        /// <returns></returns>
        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            // Création du noeud "Related"
            XmlElement eltRelated = pDoc.CreateElement("Related");

            // Ajout des attributs
            eltRelated.SetAttribute("RelatedId", RelatedId.ToString());
            // With no author name loaded this gives a single space.
            eltRelated.SetAttribute("AuthorName", AuthorFName + ' ' + AuthorLName);
            eltRelated.SetAttribute("AuthorId", AuthorId.ToString());

            // Author id is mapped to a member through PMember to build the avatar URLs.
            Member oMember = new Member(new PMember(AuthorId).MemberId);
            eltRelated.SetAttribute("AuthorAvatar_24", oMember.GetAvatarUrl(24));
            eltRelated.SetAttribute("AuthorAvatar_50", oMember.GetAvatarUrl(50));
            eltRelated.SetAttribute("AuthorAvatar_80", oMember.GetAvatarUrl(80));

            // Written with the current culture format.
            eltRelated.SetAttribute("CreationDate", CreationDate.ToString());

            // Création du noeud "title"
            XmlElement eltTitle = pDoc.CreateElement("Title");

            // Création de la section "CDATA"
            XmlCDataSection cdataTitle = pDoc.CreateCDataSection(Title);

            // Ajout de la section "CDATA" au noeud "title"
            eltTitle.AppendChild(cdataTitle);

            // Ajout du noeud "title" à la déclinaison
            eltRelated.AppendChild(eltTitle);

            // Ajout de la déclinaison la liste
            return eltRelated;
        }



        #endregion
    }

}
