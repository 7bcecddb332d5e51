/*
 * Loads, creates and updates organizations, mostly by passing calls through to DalOrganisation and
 * mapping the returned DataSet into EntityOrganization objects with Mapper. It also manages
 * translations, extended properties, revocation, destination lists, stored illustration images and
 * collaborator lookups. Get also runs MapDelegate, so the returned entity can fetch its own
 * extended properties later through GetExtProps. Create needs Get, SaveOrganizationDestination and
 * Update to run in that order. SaveIllustration writes three prefixed copies of an image and
 * returns the bare file name, which GetIllustration later joins with a prefix to build a web path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Dal;
using Dal.Project;
using Entities;
using kernel;
using kernel.Enums;
using galrovex;
using Cls = kernel.CfgVar;

namespace Services
{
    public class ServicesOrganisation
    {
        /// <summary>
        /// Loads one organization in the current culture and attaches the extended-property loader
        /// through MapDelegate, so callers can read properties on demand without a second service
        /// call.
        /// </summary>
        public static EntityOrganization Get(int organizationId)
        {
            var ds = DalOrganisation.Load(organizationId, Common.CurrentCulture);
            var mapper = new Mapper<EntityOrganization>();
            return MapDelegate(mapper.MapRow(ds));
        }

        /// <summary>
        /// Sets the GetExtProps delegate so the entity can load its own extended properties by id
        /// later. A null organization is returned unchanged, so a failed load passes through
        /// without error.
        /// </summary>
        public static EntityOrganization MapDelegate(EntityOrganization organization)
        {
            if (organization != null)
            {
                organization.GetExtProps = GetExtProps;
            }
            return organization;
        }

        /// <summary>
        /// Attaches the delegate to each item in place and returns the same sequence object, not a
        /// copy.
        /// </summary>
        public static IEnumerable<EntityOrganization> MapDelegates(IEnumerable<EntityOrganization> organizations)
        {
            foreach (var organization in organizations)
                MapDelegate(organization);

            return organizations;
        }


        /// <summary>
        /// Loads the extended properties in Common.CurrentCulture; this is the method that
        /// MapDelegate installs on each entity.
        /// </summary>
        public static List<EntityExtentedProperty> GetExtProps(int organizationId)
        {
            var ds = DalOrganisation.GetExtProps(organizationId, Common.CurrentCulture);
            var mapper = new Mapper<EntityExtentedProperty>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Unlike Get, the language comes from the caller and the result is not passed through
        /// MapDelegate.
        /// </summary>
        public static EntityOrganization GetByExtId(string extId, int projectId, string lng)
        {
            var dsResult = DalOrganisation.LoadByExtId(projectId, extId, lng);

            var mapper = new Mapper<EntityOrganization>();
            return mapper.MapRow(dsResult);
        }

        /// <summary>
        /// Looks up the organization that owns a destination list. As with GetByExtId, the result
        /// is not passed through MapDelegate.
        /// </summary>
        public static EntityOrganization GetByListId(int listId)
        {
            var dsResult = DalOrganisation.LoadByListId(listId, Common.CurrentCulture);

            var mapper = new Mapper<EntityOrganization>();
            return mapper.MapRow(dsResult);
        }

        /// <summary>
        /// isLowest and returnEmptyOrg go to the data layer unchanged; by default it asks for the
        /// lowest level and leaves empty organizations out.
        /// </summary>
        public static List<EntityOrganization> GetAllOrganisations(bool isLowest = true, bool returnEmptyOrg = false)
        {
            var ds = DalOrganisation.GetAllOrganisations(isLowest, returnEmptyOrg);
            var mapper = new Mapper<EntityOrganization>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Ajout des inscrits à un projet dans le dest des organizations (incluant les enfants)
        /// </summary>
        /// <param name="organizationId">Organization to populate</param>
        /// <param name="authorId">PMember in charge</param>
        /// <returns></returns>
        public static bool GenerateProjectMembersDestination(int organizationId, int authorId)
        {
            return DalOrganisation.GenerateProjectMembersDestination(organizationId, authorId);
        }

        /// <summary>
        /// Gives the data layer both the new and the previous organization ids, so it can rebuild
        /// destinations after the organization has moved.
        /// </summary>
        public static bool GenerateProjectMembersDestinationParentChange(int organizationId, int oldOrganizationId, int authorId)
        {
            return DalOrganisation.GenerateProjectMembersDestinationParentChange(organizationId, oldOrganizationId, authorId);
        }

        /// <summary>
        /// Returns null when the insert gives no positive id. Otherwise it reloads the row, applies
        /// the optional sort and parent, links a new destination list and saves everything with one
        /// Update.
        /// </summary>
        public static EntityOrganization Create(int projectId, string label, int pmId, int pSortCat = -1, int pParentId = -1)
        {
            var organizationId = DalOrganisation.Create(projectId, label);
            EntityOrganization organization = null;
            if (organizationId > 0)
            {
                organization = Get(organizationId);
                // The optional values default to -1, so only positive ones replace what the
                // freshly loaded row holds.
                if (pSortCat > 0)
                {
                    organization.SortOrg = pSortCat;
                }
                if (pParentId > 0)
                {
                    organization.ParentOrganisationId = pParentId;
                }
                // The destination list is named from the id, e.g. organization 42 gets list
                // "ORGANIZATION-42". It has to be created after the insert because the name needs
                // that id.
                var lst = SaveOrganizationDestination(projectId, pmId, organizationId);
                if (lst != null)
                {
                    organization.ListId = lst.ListId;
                }
                // The sort, parent and list id exist only on the in-memory entity until this call
                // writes them back.
                Update(organization);
            }
            return organization;
        }

        /// <summary>
        /// Creates a list labelled "ORGANIZATION-&lt;id&gt;" with a matching description, so Create
        /// can store its ListId on the organization.
        /// </summary>
        public static EntityList SaveOrganizationDestination(int projectId, int authorId, int organizationId)
        {
            return ServicesList.Create(projectId, authorId, "ORGANIZATION-" + organizationId, "Destination for Organization " + organizationId, true);
        }

        public static int Update(EntityOrganization organization)
        {
            return DalOrganisation.Update(organization);
        }

        /// <summary>
        /// Copies the source image three times into the project thumbnail folder and returns only
        /// the generated file name, without the T1_, T2_ or PR_ prefix.
        /// </summary>
        public static String SaveIllustration(string pSrcImage, int organizationId, int projectId)
        {
            string s_fileDirName = Cls.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";
            Utils.CreateFolder(s_fileDirName);
            // The extension is the text after the last dot. For organization 42 and "logo.png" the
            // name is "42", then the MD5 of the path plus an 8-character salt, then ".png". The
            // salt makes each upload get a fresh name.
            string[] extension = pSrcImage.Split(new char[] { '.' });
            string s_filename = organizationId + Utils.GetMD5(pSrcImage + Utils.GetSalt(8)) + "." + extension[extension.Length - 1];

            // cropping image in small format
            string dstt = s_fileDirName + "T1_" + s_filename;
            // File.Copy without overwrite throws if the target already exists, so any old copy is
            // deleted first.
            if (File.Exists(dstt)) File.Delete(dstt);
            File.Copy(pSrcImage, dstt);
            // If cropping fails, the error is swallowed and the uncropped copy stays under the T1_
            // name.
            try
            {
                Utils.PrepareImage(dstt, dstt, Cls.IDEA_ILLUSTRATION_T1_WIDTH, Cls.IDEA_ILLUSTRATION_T1_HEIGHT);
            }
            catch (Exception)
            { }


            // cropping image in medium format
            string dstt2 = s_fileDirName + "T2_" + s_filename;
            if (File.Exists(dstt2)) File.Delete(dstt2);
            File.Copy(pSrcImage, dstt2);
            try
            {
                Utils.PrepareImage(dstt2, dstt2, Cls.IDEA_ILLUSTRATION_T2_WIDTH, Cls.IDEA_ILLUSTRATION_T2_HEIGHT);
            }
            catch (Exception)
            { }
            // cropping image in preview format
            string dst = s_fileDirName + "PR_" + s_filename;
            if (File.Exists(dst)) File.Delete(dst);
            File.Copy(pSrcImage, dst);
            // Unlike the two crops, the preview resize is not wrapped in try/catch, so a failure
            // here reaches the caller after the T1_ and T2_ files are already written.
            Utils.ResizeImage(dst, dst, Cls.PREVIEW_MAX_WIDTH, Cls.PREVIEW_MAX_HEIGHT);
            return s_filename;
        }

        /// <summary>
        /// Checks the file on disk but returns a web path. For prefix "T1_", project 7 and
        /// Illustration "42abc.png" the result is "/thumbnails/tipi_7/T1_42abc.png"; if that file
        /// is missing, the default T2_ image path is returned whatever the prefix.
        /// </summary>
        public static String GetIllustration(string pPrefix, int projectId, EntityOrganization organization)
        {
            var defaultIllustration = "T2_default.jpg";
            string repository = Cls.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";
            var filename = pPrefix + organization.Illustration;

            if (!File.Exists(repository + filename))
            {
                return "/images/thumbnails/" + defaultIllustration;
            }

            return "/thumbnails/tipi_" + projectId + "/" + filename;
        }

        /// <summary>
        /// Returns an empty string when the data layer gives no valid DataSet. Otherwise it returns
        /// the first column of the first row of the "result" table. The language goes to the data
        /// layer as the first argument.
        /// </summary>
        public static string GetTranslatedLabel(int organizationId, string pLng)
        {
            string rawTrans = "";
            DataSet ds = DalOrganisation.GetTranslatedLabel(pLng, organizationId);
            if (Utils.IsDataSetValid(ds))
            {
                rawTrans = ds.Tables["result"].Rows[0][0].ToString();
            }

            return rawTrans;
        }

        public static int AddTranslation(string pLng, string pTranslation, int organizationId)
        {
            return DalOrganisation.AddTranslation(pLng, pTranslation, organizationId);
        }

        /// <summary>
        /// Works like GetTranslatedLabel but for the description text: it returns an empty string
        /// when nothing valid comes back.
        /// </summary>
        public static string GetTranslatedDescr(string pLng, int organizationId)
        {
            string rawTrans = "";
            var ds = DalOrganisation.GetTranslatedDescr(pLng, organizationId);
            if (Utils.IsDataSetValid(ds))
            {
                rawTrans = ds.Tables["result"].Rows[0][0].ToString();
            }

            return rawTrans;
        }

        public static int AddDescrTranslation(string pLng, string pTranslation, int organizationId)
        {
            return DalOrganisation.AddDescrTranslation(pLng, pTranslation, organizationId);
        }

        /// <summary>
        /// Reads a single extended property by key, as opposed to GetExtProps, which maps the whole
        /// list.
        /// </summary>
        public static string GetExtProp(string pKey, int organizationId)
        {
            return DalOrganisation.GetExtProp(pKey, organizationId);
        }

        #region Extended properties methods

        /**
         * Sets an extended property value
         */
        public static void SetExtProp(int OrganizationId, string Key, string Value)
        {
            // The data layer takes key, value and id in that order, which differs from the order
            // of this method's parameters.
            DalOrganisation.SetExtProp(Key, Value, OrganizationId);
        }

		/**
		 * Delete an extended property value
		 */
		public static void DropExtProp(string pKey, int organizationId)
		{
			DalOrganisation.DropExtProp(pKey, organizationId);
		}

        #endregion

        public static void Revoke(int organizationId)
        {
            DalOrganisation.Revoke(organizationId);
        }

        public static void UnRevoke(int organizationId)
        {
            DalOrganisation.UnRevoke(organizationId);
        }

        /// <summary>
        /// role and returnDisabled stay null unless the caller sets them, and are passed to
        /// DalProject in that state. The result is mapped to project members without attaching
        /// delegates.
        /// </summary>
        public static List<EntityPMember> GetMemberFromRole(int organisationId, int IsLowest, int projectId, OrganizationMemberRole? role = null, bool? returnDisabled = null)
        {
            var mapper = new Mapper<EntityPMember>();
            return mapper.MapList(DalProject.GetPMembersFromOrganisation(organisationId, IsLowest, projectId, role, returnDisabled));
        }

        /// <summary>
        /// Retrieve the direct children of an organization
        /// </summary>
        /// <param name="orgId">Id of the organisation whose children must be fetched</param>
        /// <param name="lng">SQL formated culture string identifier</param>
        /// <returns></returns>
        public static List<EntityOrganization> GetChildren(int orgId, string lng = "fr-FR")
        {
            // Unlike Get, the culture here comes from the lng parameter, which defaults to "fr-FR"
            // rather than Common.CurrentCulture.
            var ds = DalOrganisation.GetChildren(orgId, lng);
            var mapper = new Mapper<EntityOrganization>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Queries a table-valued function with the member id and turns the first table's pm_id
        /// column into ints. The Select is lazy and runs over the DataTable that is already filled.
        /// </summary>
        public static IEnumerable<int> GetCollaboratorForOrganizationInChargeOf(int projectMemberId)
        {
            var dataset = Common.ExecuteDataSet(string.Format("select pm_id from GetCollaboratorForOrganizationInChargeOf({0})", projectMemberId)).Tables[0];
            return dataset.AsEnumerable().Select(x => x.Field<int>("pm_id"));
        }

        public static IEnumerable<int> GetEnabledCollaboratorForOrganizationInChargeOf(int projectMemberId)
        {
            // Same query shape as GetCollaboratorForOrganizationInChargeOf, but it calls a
            // different database function.
            var dataset = Common.ExecuteDataSet(string.Format("select pm_id from GetEnabledCollaboratorForOrganizationInChargeOf({0})", projectMemberId)).Tables[0];
            return dataset.AsEnumerable().Select(x => x.Field<int>("pm_id"));
        }

        public static IEnumerable<EntityPMember> GetCollaboratorWithInformationForOrganizationInChargeOf(int projectMemberId)
        {
            // Selects only the listed columns, maps them to project members and attaches their
            // delegates through ServicesPMember.MapDelegates.
            var dataset = Common.ExecuteDataSet(string.Format("select pm_id,fname,lname,email,project_id,member_id from GetCollaboratorWithInfoForOrganizationInChargeOf({0})", projectMemberId));
            var mapper = new Mapper<EntityPMember>();
            return ServicesPMember.MapDelegates(mapper.MapList(dataset));
        }

        /// <summary>
        /// Fill in the destination between a project member and its organization and all its children
        /// </summary>
        /// <param name="projectMemberId">Project member id</param>
        /// <param name="organizationId">Organization id</param>
        /// <param name="add">true to add this project member, otherwise false to remove him</param>
        public static void SaveProjectMemberToChildOrganizationDestination(int projectMemberId, int organizationId, bool add, int authorId)
        {
            // add picks between adding and removing the member; the data layer applies the change
            // to the organization and its children.
            DalOrganisation.SaveProjectMemberToChildOrganizationDestination(projectMemberId, organizationId, add, authorId);
        }

        public static IEnumerable<int> GetCollaboratorForSupervisor(int projectMemberId)
        {
            var dataset = Common.ExecuteDataSet(string.Format("select pm_id from GetCollaboratorForSupervisor({0})", projectMemberId)).Tables[0];
            return dataset.AsEnumerable().Select(x => x.Field<int>("pm_id"));
        }

        public static IEnumerable<EntityPMember> GetCollaboratorWithInformationForSupervisor(int projectMemberId)
        {
            var dataset = Common.ExecuteDataSet(string.Format("select pm_id,fname,lname,email,project_id,member_id from GetCollaboratorWithInformationForSupervisor({0})", projectMemberId));
            var mapper = new Mapper<EntityPMember>();
            return ServicesPMember.MapDelegates(mapper.MapList(dataset));
        }

        /// <summary>
        /// With useLike the data layer is asked for a pattern match on the value instead of an
        /// exact match.
        /// </summary>
        public static List<EntityOrganization> GetOrganizationsByExtProp(string key, string value, bool useLike = false)
        {
            var ds = DalOrganisation.GetOrganizationsByExtProp(key, value, useLike);
            var mapper = new Mapper<EntityOrganization>();
            return mapper.MapList(ds);
        }
    }
}
