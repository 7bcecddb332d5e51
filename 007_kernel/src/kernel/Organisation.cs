/*
 * Manages organisations. Static loaders map the first row of a DalOrganisation query onto a new
 * Organisation through Mapper, and instance methods forward changes, translations, extended
 * properties and revocation to DalOrganisation by OrganizationId. Create chains several steps
 * after the insert: a reload, then an optional sort order, parent and mailing list. Illustration
 * files live in a per-project folder under three prefixes, and SaveIllustration removes the old
 * set before writing the new one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dal;
using Dal.Project;
using Entities;
using kernel.Enums;
using log4net;
using kernel.Mapping;
using galrovex;

namespace kernel
{
    public class Organisation : Entities.EntityOrganization
    {
        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public Organisation()
        { }

        /// <summary>
        /// Chargement à partir d'un Id d'organisation.
        /// </summary>
        public static Organisation Get(int organizationId)
        {
            // Loads with the en-US language code. Mapper returns null when the query yields no
            // row.
            DataSet ds = DalOrganisation.Load(organizationId,"en-US");
            kernel.Mapping.Mapper<Organisation> objMapper = new Mapper<Organisation>();
            Organisation objOrg = objMapper.MapRow(ds);
            return objOrg;
        }

        public static Organisation LoadByExtId(string extId, int projectId)
        {
            // The arguments go in as project, external id, then the fr-FR language code; no row
            // gives null.
            DataSet ds = DalOrganisation.LoadByExtId(projectId, extId, "fr-FR");
            kernel.Mapping.Mapper<Organisation> objMapper = new Mapper<Organisation>();
            Organisation objOrg = objMapper.MapRow(ds);
            return objOrg;
        }

        public Organisation Create(int projectId, string label, int pmId=-1, int pSortCat = -1, int pParentId=-1)
        {
            int organizationId = DalOrganisation.Create(projectId, label);
            // Stays null when the insert returns an id of zero or less, and that null is what
            // Create returns.
            Organisation organisation = null;

            if (organizationId > 0)
            {
                // The new record is reloaded so the returned object carries the stored values
                // rather than the arguments.
                organisation = Get(organizationId);
                if (pSortCat > 0)
                {
                    organisation.SortOrg = pSortCat;
                    Update(organisation);
                }

                if (pParentId > 0)
                {
                    SetParent(pParentId, organizationId);
                }

                // création d'une liste de diffusion
                if (pmId > 0)
                {
                    kernel.List objList = new kernel.List();
                    // The list is named after the new organisation id, e.g. ORGANIZATION-42, and
                    // its id is written back with a second update.
                    int pListeDiffusionId = objList.Create(projectId, pmId, "ORGANIZATION-" + organizationId.ToString(), "Destination for Organization " + organizationId.ToString(), true);
                    organisation.ListId = pListeDiffusionId;
                    organisation.Update();
                }
            }

            return organisation;
        }

        public int SetParent(int pNewParentId, int organizationId)
        {
            return DalOrganisation.SetParent(pNewParentId, organizationId);
        }

        public int Update(Organisation organization=null)
        {
            // With no argument the instance itself is saved. This lets Create save the freshly
            // loaded object from any instance.
            return DalOrganisation.Update(organization == null ? this : organization);
        }

        public bool Drop()
        {
            return DalOrganisation.Drop(this.OrganizationId);
        }

        public void SaveIllustration(String pSrcImage)
        {
            string FilePath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + ProjectId.ToString() + "\\";
            Utils.CreateFolder(FilePath);

            string Ext;
            // The extension is whatever follows the last dot, e.g. jpg for photo.jpg.
            Ext = pSrcImage.Substring(pSrcImage.LastIndexOf(".") + 1);

            // A random salt makes the MD5 part differ on each call, so re-uploading the same file
            // gives a new name.
            string FileName = OrganizationId.ToString() + Utils.GetMD5(pSrcImage + Utils.GetSalt(8)) + "." + Ext;

            #region Create T, CT, PR Files

            // thumnail
            string Target1 = FilePath + "T1_" + FileName;
            // central thumbnail
            string Target2 = FilePath + "T2_" + FileName;
            // preview
            string Target3 = FilePath + "PR_" + FileName;

            // Runs while Illustration still names the previous image, so those three files are
            // removed before Illustration is replaced below.
            DeleteIllusFiles();

            if (System.IO.File.Exists(Target1))
            {
                System.IO.File.Delete(Target1);
            }
            System.IO.File.Copy(pSrcImage, Target1);
            // Resize failures for the two thumbnails are swallowed, which leaves the unprocessed
            // copy in place. A ResizeImage failure for the preview is not caught.
            try
            {
                Utils.PrepareImage(Target1, Target1, CfgVar.IDEA_ILLUSTRATION_T1_WIDTH, CfgVar.IDEA_ILLUSTRATION_T1_HEIGHT);
            }
            catch (System.Exception)
            {

            }

            if (System.IO.File.Exists(Target2))
            {
                System.IO.File.Delete(Target2);
            }
            System.IO.File.Copy(pSrcImage, Target2);
            try
            {
                Utils.PrepareImage(Target2, Target2, CfgVar.IDEA_ILLUSTRATION_T2_WIDTH, CfgVar.IDEA_ILLUSTRATION_T2_HEIGHT);
            }
            catch (System.Exception)
            {

            }

            if (System.IO.File.Exists(Target3))
            {
                System.IO.File.Delete(Target3);
            }
            System.IO.File.Copy(pSrcImage, Target3);
            Utils.ResizeImage(Target3, Target3, CfgVar.PREVIEW_MAX_WIDTH, CfgVar.PREVIEW_MAX_HEIGHT);

            // Only the property is set here; Update must be called to store the new file name.
            this.Illustration = FileName;
            #endregion
        }

        public void DeleteIllusFiles()
        {
            string FilePath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + ProjectId.ToString() + "\\";
            // remove the image if it exists

            if (!string.IsNullOrEmpty(this.Illustration))
            {
                // Each delete swallows its own error, so one missing file does not stop the
                // others.
                try { System.IO.File.Delete(FilePath + "T1_" + Illustration); }
                catch (System.Exception) { }

                try { System.IO.File.Delete(FilePath + "T2_" + Illustration); }
                catch (System.Exception) { }

                try { System.IO.File.Delete(FilePath + "PR_" + Illustration); }
                catch (System.Exception) { }
            }

        }

        #region Decli table
                // Public methods

        // For organizationLabel
        public String GetTranslatedLabel(String pLng)
        {
            String Result = "";
            DataSet ds = DalOrganisation.GetTranslatedLabel(pLng, OrganizationId);

            if (Utils.IsDataSetValid(ds))
            {
                // The translation is the first column of the first row; an invalid result gives an
                // empty string.
                Result = ds.Tables["result"].Rows[0][0].ToString();
            }
            return Result;
        }

        public int AddTranslation(String pLng, String pTranslation)
        {
            return DalOrganisation.AddTranslation(pLng, pTranslation, OrganizationId);
        }

        // For organizationDescr
        public String GetTranslatedDescr(String pLng)
        {
            String Result = "";
            DataSet ds = DalOrganisation.GetTranslatedDescr(pLng, OrganizationId);

            if (Utils.IsDataSetValid(ds))
            {
                Result = ds.Tables["result"].Rows[0][0].ToString();
            }
            return Result;
        }

        public int AddDescrTranslation(String pLng, String pTranslation)
        {
            return DalOrganisation.AddDescrTranslation(pLng, pTranslation, OrganizationId);
        }
        #endregion

        public DataSet GetParentFullPath(String pLng="")
        {
            return DalOrganisation.GetParentFullPath(pLng, this.ProjectId, this.OrganizationId);
        }


        #region extprop

        public string GetExtProp(string pKey)
        {
            return DalOrganisation.GetExtProp(pKey, this.OrganizationId);
        }

        public void SetExtProp(string pKey, string pValue)
        {
            DalOrganisation.SetExtProp(pKey, pValue, this.OrganizationId);
        }

        public void DropExtProp(string pKey)
        {
            DalOrganisation.DropExtProp(pKey, this.OrganizationId);
        }

        #endregion

        public void Revoke()
        {
            DalOrganisation.Revoke(this.OrganizationId);
        }

        public void UnRevoke()
        {
            DalOrganisation.UnRevoke(this.OrganizationId);
        }


        public static List<PMember> GetMemberFromRole(int organisationId, int IsLowest,int projectId , OrganizationMemberRole role)
        {
            Mapper<PMember> objMapper = new Mapper<PMember>();
            // All members of the organisation are loaded and mapped first, then filtered in memory
            // on the role's integer value.
            var list = objMapper.MapList(DalProject.GetPMembersFromOrganisation(organisationId,IsLowest,projectId, null,null)).Where( pmem => { return pmem.role == (int)role; }).ToList();

            return list;
        }

    }
}
