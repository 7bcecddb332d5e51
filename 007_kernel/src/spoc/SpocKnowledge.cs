using System;
using System.Data;
using System.Xml;

using Dal.Spoc;
using kernel;
using galrovex;

namespace spoc
{

    /// <summary>
    /// Business object for a knowledge card in a section: loads and saves its row, manages its T1
    /// illustration on disk and exports it as XML.
    /// </summary>
    public class SpocKnowledge : Entities.EntitySpocKnowledge
    {

        #region Constructor

        /// <summary>
        /// Constructeur vide
        /// </summary>
        public SpocKnowledge()
        {

        }// public SpocKnowledge()


        /// <summary>
        /// Constructeur avec chargement des informations
        /// </summary>
        /// <param name="pKnowledgeId"></param>
        public SpocKnowledge(int pKnowledgeId)
        {
            // Load errors are swallowed, so a failed load leaves the fields at their defaults.
            try
            {
                this.Load(pKnowledgeId);
            }
            catch (Exception)
            {

            }

        }// public SpocKnowledge(int pKnowledgeId)



        #endregion


        #region Methodes




        /// <summary>
        /// charge une Knowledge depuis la base
        /// </summary>
        /// <param name="pKnowledgeId"></param>
        /// <returns></returns>
        public new int Load(int pKnowledgeId)
        {
            // KnowledgeId is set even if no row comes back, and the method always returns 1.
            KnowledgeId = pKnowledgeId;

            DataSet oDSInfo = DalSpocKnowledge.Load(pKnowledgeId);

            if (Utils.IsDataSetValid(oDSInfo))
            {
                // Null columns are skipped, so the properties keep their previous values.
                if (oDSInfo.Tables["Result"].Rows[0]["section_id"] != DBNull.Value)
                    SectionId = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["section_id"].ToString());

                if (oDSInfo.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
                    AuthorId = Int32.Parse(oDSInfo.Tables["Result"].Rows[0]["author_id"].ToString());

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
        /// Crée un SpocKnowledge 
        /// </summary>
        /// <param name="pSectionId"></param>
        /// <param name="pAuthorId"></param>
        /// <param name="pTitle"></param>
        /// <returns></returns>
        public int Create(int pSectionId, int pAuthorId, string pTitle)
        {
            int nResult = 1;
            // pTitle must not be null.
            string tmpTitle = pTitle.Trim();

            if (tmpTitle == "")
            {
                nResult = -1;
            }

            // Création du knowledge
            if (nResult > 0)
            {
                // The untrimmed title goes to the data layer; the trimmed title is written by the
                // Update after reload.
                nResult = DalSpocKnowledge.Create(pSectionId, pAuthorId, pTitle);

                if (nResult > 0)
                {
                    // Reload first, since Update writes every field.
                    Load(nResult);

                    Title = tmpTitle;
                    Update();
                }
            }

            return (nResult);
        }

        /// <summary>
        /// Mise à jour d'un BeanKnowledge
        /// </summary>
        /// <returns></returns>
        public int Update()
        {
            // Writes the full row from memory; the object must be loaded first.
            return DalSpocKnowledge.Update(base.Title, base.Illustration, base.CreationDate, base.AuthorId, base.SectionId, base.KnowledgeId);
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
            return DalSpocKnowledge.Delete(KnowledgeId);
        }


        /// <summary>
        /// supprime les illustrations
        /// </summary>
        public void DeleteIllusFiles()
        {
            string sPrefixThumbnailer;

            //on recupere les informations necessaires
            Spoc spoc = new Spoc(new SpocSection(SectionId).SpocId);

            int nProjectId = spoc.ProjectId;

            // The project comes from SectionId, through the section and then its Spoc, so
            // SectionId must be set.
            sPrefixThumbnailer = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + nProjectId + "\\";            

            // Only T1 is ever written by SaveIllustration, but all three prefixes are removed,
            // each failure being ignored separately.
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
            Spoc spoc = new Spoc(new SpocSection(SectionId).SpocId);

            int nProjectId = spoc.ProjectId;

            sPrefixThumbnailer = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + nProjectId + "\\";

            // On vérifie que le dossier existe sinon, on le crée
            galrovex.Utils.CreateFolder(sPrefixThumbnailer);

            // Conserve l'extension de l'image copiée pour l'écrire dans le bean
            string extImage = pSrcImage.Substring((pSrcImage.LastIndexOf(".") + 1));

            // Création du nom du fichier de l'image d'illustration
            string illusName = KnowledgeId.ToString() + galrovex.Utils.GetMD5(pSrcImage + galrovex.Utils.GetSalt(8)) + "." + extImage;

            // Knowledge items keep only a T1 thumbnail.
            string idea_img_t1 = sPrefixThumbnailer + "T1_" + illusName;

            // On supprime l'ancienne illustration si elle existe
            DeleteIllusFiles();

            // Création de l'image de type T1
            if (System.IO.File.Exists(idea_img_t1))
                System.IO.File.Delete(idea_img_t1);

            // Throws if the source is missing, after the old files are already gone.
            System.IO.File.Copy(pSrcImage, idea_img_t1);

            // A failed resize leaves the original image as T1.
            try
            {
                galrovex.Utils.PrepareImage(idea_img_t1, idea_img_t1, CfgVar.SPOC_KNOWLEDGE_ILLUSTRATION_T1_WIDTH, CfgVar.SPOC_KNOWLEDGE_ILLUSTRATION_T1_HEIGHT);
            }
            catch (Exception)
            {
            }            

            Illustration = illusName;
            Update();
        }

        /// <summary>
        /// Retourne l'illustration d'un knowledge
        /// </summary>
        /// <param name="pPrefix"></param>
        /// <returns></returns>
        public string GetIllustration(string pPrefix, int projectId)
        {
            // An Illustration that already points to media or to an absolute URL is returned as
            // is, with no file check.
            if(!String.IsNullOrEmpty(Illustration) && Illustration.ToLower().Contains("/media/"))
            {
                return Illustration.Trim();
            }
            else if(!String.IsNullOrEmpty(Illustration) && (Illustration.Contains("http://") || Illustration.Contains("https://")))
            {
                return Illustration.Trim();
            }
            else
            {
                string sDefaultIllustration;
                string sIllustrationAddress;
                string sPrefixThumbnailer;

                //on recupere les informations necessaires
                Spoc spoc = new Spoc(new SpocSection(SectionId).SpocId);

                int nBeanProjectId = spoc.ProjectId;

                sDefaultIllustration = "/images/spoc/" + pPrefix + "default.jpg";
                sPrefixThumbnailer = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + nBeanProjectId + "\\";

                string image = pPrefix + Illustration;

                // When the item belongs to another project of COMMUNITY kind, the shared URL is
                // returned without checking the file on disk.
                if(spoc.ProjectId != projectId)
                {
                    Project current = new Project(spoc.ProjectId);
                    if(current.Kind == kernel.Enums.ProjectKind.COMMUNITY) 
                    {
                        return CfgVar.SHARE_PATH + "/thumbnails/tipi_" + nBeanProjectId + "/" + image;
                    }
                }

                //si le fichier existe, l'adresse est mise a jour
                if (System.IO.File.Exists(sPrefixThumbnailer + image))
                {
                    sIllustrationAddress = "/thumbnails/tipi_" + nBeanProjectId + "/" + image;
                }
                else
                {
                    sIllustrationAddress = sDefaultIllustration;
                }

                return sIllustrationAddress;
            }            
        }


        /// <param name="pPmId"></param>
        /// <param name="pSessionId"></param>
        /// <returns></returns>
        public int SetPMKnowledge(int pPmId, int pSessionId)
        {
            // Links this knowledge to pPmId for session pSessionId; returns the data layer result.
            return (DalSpocKnowledge.SetPMKnowledge(pPmId, pSessionId, KnowledgeId));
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
            // Création du noeud "Knowledge"
            XmlElement eltKnowledge = pDoc.CreateElement("Knowledge");

            // Ajout des attributs
            eltKnowledge.SetAttribute("KnowledgeId", KnowledgeId.ToString());
            eltKnowledge.SetAttribute("AuthorName", AuthorFName + ' ' + AuthorLName);
            eltKnowledge.SetAttribute("AuthorId", AuthorId.ToString());

            // Maps the author id through PMember to the member used for avatars.
            Member oMember = new Member(new PMember(AuthorId).MemberId);
            eltKnowledge.SetAttribute("AuthorAvatar_24", oMember.GetAvatarUrl(24));
            eltKnowledge.SetAttribute("AuthorAvatar_50", oMember.GetAvatarUrl(50));
            eltKnowledge.SetAttribute("AuthorAvatar_80", oMember.GetAvatarUrl(80));

            eltKnowledge.SetAttribute("CreationDate", CreationDate.ToString());

            // Création du noeud "title"
            XmlElement eltTitle = pDoc.CreateElement("Title");

            // Création de la section "CDATA"
            XmlCDataSection cdataTitle = pDoc.CreateCDataSection(Title);

            // Ajout de la section "CDATA" au noeud "title"
            eltTitle.AppendChild(cdataTitle);

            // Ajout du noeud "title" à la déclinaison
            eltKnowledge.AppendChild(eltTitle);

            // Ajout de la déclinaison la liste
            return eltKnowledge;
        }

        #endregion
    }

}
