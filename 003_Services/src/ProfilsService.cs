/*
 * Builds and stores profile illustrations and passes profile reads and writes through to
 * DalProfils. Get maps rows into EntityProfils and gives each one a GetIllustration delegate bound
 * to GetIllustartion, so the entity can resolve its own picture URL. SaveIllustration writes three
 * prefixed copies (T1_, T2_, PR_) into the project's tipi_{projectId} thumbnail folder.
 * GetIllustartion later looks up a prefix plus the stored file name in that same folder, so the
 * two must agree on folder layout and prefixes for a saved picture to be found.
 */
using System.Collections.Generic;
using System.IO;
using Dal;
using Entities;

namespace Services
{
    using kernel;

    using galrovex;

    public static class ProfilsService
    {
        #region module website

        /// <summary>
        /// Falls back to the default picture when the prefixed file is absent. Example: projectId
        /// 5, prefix "T1_", Illustration "ab.png" checks THUMBNAIL_STORAGE_PATH +
        /// "tipi_5\T1_ab.png" and, if that file exists, returns "/thumbnails/tipi_5/T1_ab.png".
        /// </summary>
        public static string GetIllustartion(string prefix, int projectId, EntityProfils entityProfils)
        {
            var path = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";
            
            var link = "/Content/img/profil/default.png";
            if (File.Exists(path + prefix + entityProfils.Illustration))
            {
                link = "/thumbnails/tipi_" + projectId + "/" + prefix + entityProfils.Illustration;
            }

            return link;
        }


        /// <summary>
        /// Retrieves the profils for a given project and language.
        /// </summary>
        public static IEnumerable<EntityProfils> Get(int projectId, string language, string profilId = "")
        {
            var data = DalProfils.Get(projectId, language, profilId);

            var mapper = new Mapper<EntityProfils>();
            var profils = mapper.MapList(data);

            // The delegates are set on the mapped list in place, and that same list is returned.
            return MapDelegatesProfils(profils);
        }

        private static IEnumerable<EntityProfils> MapDelegatesProfils(List<EntityProfils> profils)
        {
            foreach (var profil in profils)
            {
                MapDelegateProfil(profil);
            }
            return profils;
        }

        public static EntityProfils MapDelegateProfil(EntityProfils profil)
        {
            if (profil != null)
            {
                // The entity calls back into GetIllustartion through this delegate instead of
                // holding a ready-made URL.
                profil.GetIllustration = GetIllustartion;
            }

            return profil;
        }

        public static IEnumerable<EntityPMember> GetUsersByProfil(string extendedPropertieKey, string profilId, int currentProjectId, int projectMemberId = 0)
        {
            var data = DalProfils.GetUsersByProfil(extendedPropertieKey, profilId, currentProjectId, projectMemberId);
            var mapper = new Mapper<EntityPMember>();
            return mapper.MapList(data);
        }


        /// <summary>
        /// Returns only the generated file name, not a path; the caller stores it as Illustration
        /// so GetIllustartion can find the T1_, T2_ and PR_ copies. The folder comes from
        /// entityProfils.ProjectId.
        /// </summary>
        public static string SaveIllustration(EntityProfils entityProfils, string path)
        {
            var repositoryPath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + entityProfils.ProjectId + "\\";
            Utils.CreateFolder(repositoryPath);

            string extension = path.Substring(path.LastIndexOf('.') + 1);
            
            // The name joins ProfilId, an MD5 of the source path plus Utils.GetSalt(8), and the
            // extension.
            string newIllustration = entityProfils.ProfilId + Utils.GetMD5(path + Utils.GetSalt(8)) + "." + extension;

            string smallPhotoPath = repositoryPath + "T1_" + newIllustration;
            string mediumPhotoPath = repositoryPath + "T2_" + newIllustration;
            string previewPhotoPath = repositoryPath + "PR_" + newIllustration;

            // An earlier file at the target is removed first because File.Copy without the
            // overwrite flag throws when the destination exists.
            if (File.Exists(smallPhotoPath))
            {
                File.Delete(smallPhotoPath);
            }

            File.Copy(path, smallPhotoPath);
            try
            {
                // Resizes in place; if it throws, the exception is dropped and the unresized copy
                // stays at the T1_ path.
                Utils.PrepareImage(smallPhotoPath, smallPhotoPath, CfgVar.IDEA_ILLUSTRATION_T1_WIDTH, CfgVar.IDEA_ILLUSTRATION_T1_HEIGHT);
            }
            catch { }
            if (File.Exists(mediumPhotoPath))
            {
                File.Delete(mediumPhotoPath);
            }

            File.Copy(path, mediumPhotoPath);
            try
            {
                Utils.PrepareImage(mediumPhotoPath, mediumPhotoPath, CfgVar.IDEA_ILLUSTRATION_T2_WIDTH, CfgVar.IDEA_ILLUSTRATION_T2_HEIGHT);
            }
            catch { }
            if (File.Exists(previewPhotoPath))
            {
                File.Delete(previewPhotoPath);
            }

            File.Copy(path, previewPhotoPath);
            // Unlike the two thumbnails, an exception here is not caught and reaches the caller
            // after the T1_ and T2_ files already exist.
            Utils.ResizeImage(previewPhotoPath, previewPhotoPath, CfgVar.PREVIEW_MAX_WIDTH, CfgVar.PREVIEW_MAX_HEIGHT);

            return newIllustration;
        }

        public static void Update(EntityProfils entityProfil)
        {
            DalProfils.Update(entityProfil.ProfilId, entityProfil.ProjectId, entityProfil.Title, entityProfil.Description, entityProfil.Illustration, entityProfil.SortOrder);
        }

        public static bool AddTranslation(string language, string translation, string profilId)
        {
            return DalProfils.AddTranslation(profilId, language, translation) > 0;
        }

        public static bool AddDescriptionTranslation(string language, string translation, string profilId)
        {
            return DalProfils.AddDescriptionTranslation(profilId, language, translation) > 0;
        }


        public static string GetTranslatedLabel(string profilId, string language)
        {
            return DalProfils.GetTranslatedLabel(profilId, language);
        }

        public static string GetTranslatedDescription(string profilId, string language)
        {
            return DalProfils.GetTranslatedDescription(profilId, language);
        }
        #endregion

    }
}
