/*
 * Builds article entities from stored message data and manages the image files behind an article's
 * illustration. Reads go through the message data layer and a generic mapper, and MapDelegate then
 * attaches lookup delegates so an article can fetch its keywords, themes, documents, comments and
 * illustration URL through itself. Create and Clone build on ServicesMessage: an article is a
 * message flagged as an article, saved, notified and then reread. Illustration files live in one
 * folder per project, as four copies named BIG, SMALL, PR and DET followed by one shared base
 * name, which the article keeps in its Illustration property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using System.IO;
using System.Web;
using kernel;
using galrovex;

using Entities;
using Dal.Message;

namespace Services
{
    public static class ServicesArticle
    {
        /// <summary>
        /// Loads the message row, maps it to an article and attaches delegates; if the mapper
        /// yields null, null is returned because MapDelegate skips a null article.
        /// </summary>
        public static EntityArticle Get(int messageId)
        {
            var ds = DalMessage.Load(messageId);
            var mapper = new Mapper<EntityArticle>();
            return MapDelegate(mapper.MapRow(ds));
        }

        /// <summary>
        /// Same mapping as Get, applied to every row of the project's article query; MapDelegates
        /// iterates the list, so it needs a non-null list.
        /// </summary>
        public static IEnumerable<EntityArticle> GetAll(int projectId)
        {
            var ds = DalMessage.GetAllArticle(projectId);
            var mapper = new Mapper<EntityArticle>();
            return MapDelegates(mapper.MapList(ds));
        }

        /// <summary>
        /// The message is created with resource id 0 and the Article type. The article and
        /// highlight flags are set afterwards, so the message is saved again before Notify. It is
        /// then reread by id, so the returned entity carries the stored values and its delegates.
        /// </summary>
        public static EntityArticle Create(int projectId, int authorId, string title, string content, bool allowComments, string destinationType, int destinationId, bool isHighlighted)
        {
            var newMessage = ServicesMessage.Create(projectId, authorId, title, content, allowComments, destinationType, destinationId, 0, kernel.Enums.MessageType.Article);
            newMessage.IsArticle = true;
            newMessage.IsHighlighted = isHighlighted;           
            ServicesMessage.Save(newMessage);
            ServicesMessage.Notify(newMessage);
            return Get(newMessage.MessageId);
        }

        /// <summary>
        /// Builds the folder as storage path + "tipi_" + project id + backslash; for project 12
        /// that is the ...tipi_12\ folder. Nothing happens when Illustration is null or empty, and
        /// each variant is deleted only if it exists.
        /// </summary>
        public static void DeleteIllusFiles(EntityArticle article)
        {
            string path = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + article.ProjectId + "\\";

            if (!string.IsNullOrEmpty(article.Illustration))
            {
                if (File.Exists(path + "BIG" + article.Illustration)) File.Delete(path + "BIG" + article.Illustration);
                if (File.Exists(path + "SMALL" + article.Illustration)) File.Delete(path + "SMALL" + article.Illustration);
                if (File.Exists(path + "PR" + article.Illustration)) File.Delete(path + "PR" + article.Illustration);
                if (File.Exists(path + "DET" + article.Illustration)) File.Delete(path + "DET" + article.Illustration);
            }
        }

        /// <summary>
        /// Writes four resized copies of srcImage into the project folder and returns the base name
        /// they share. The base name is ArticleId followed by an MD5 of the source path plus a
        /// salt, then the extension. For article 7 and source a.png, this gives 7&lt;hash&gt;.png
        /// and the files BIG7&lt;hash&gt;.png, SMALL7&lt;hash&gt;.png, PR7&lt;hash&gt;.png and
        /// DET7&lt;hash&gt;.png.
        /// </summary>
        public static string SaveIllustration(EntityArticle article, string srcImage)
        {
            string destinationPath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + article.ProjectId + "\\";

            Utils.CreateFolder(destinationPath);

            // Takes the text after the last dot, so "pic.jpeg" gives "jpeg". With no dot,
            // LastIndexOf returns -1, the start index becomes 0, and the whole path is used.
            string extension = srcImage.Substring(srcImage.LastIndexOf(".") + 1);

            string randomName = article.ArticleId + Utils.GetMD5(srcImage + Utils.GetSalt(8)) + "." + extension;

            string file1 = destinationPath + "BIG" + randomName;
            string file2 = destinationPath + "SMALL" + randomName;
            string file3 = destinationPath + "PR" + randomName;
            string file4 = destinationPath + "DET" + randomName;

            // File.Copy without the overwrite flag throws if the target exists, so any earlier
            // file with this name is removed first.
            if (File.Exists(file1)) File.Delete(file1);

            File.Copy(srcImage, file1);
            try
            {
                // Resizes the copy in place to the BIG dimensions. Any exception is ignored, and
                // the BIG file then holds the unresized copy.
                Utils.PrepareImage(file1,file1, CfgVar.ILLUSTRATION_WIDTH_BIG, CfgVar.ILLUSTRATION_HEIGHT_BIG);
            }
            catch (Exception)
            {
            }

            if (File.Exists(file2)) File.Delete(file2);

            File.Copy(srcImage, file2);
            try
            {
                // Same handling as BIG, with the SMALL dimensions.
                Utils.PrepareImage(file2, file2, CfgVar.ILLUSTRATION_WIDTH_SMALL, CfgVar.ILLUSTRATION_HEIGHT_SMALL);
            }
            catch (Exception)
            {
            }

            if (File.Exists(file3)) File.Delete(file3);

            // Unlike the other sizes, a failure resizing the preview propagates to the caller,
            // after the new BIG, SMALL and PR files are removed; the old variants are kept.
            File.Copy(srcImage, file3);

            try
            {
                // Do not strictly match sizes for preview images, always preserve proportions
                Utils.ResizeImage(file3, file3
                    , CfgVar.PREVIEW_MAX_WIDTH, CfgVar.PREVIEW_MAX_HEIGHT);
            }
            catch (Exception)
            {
                if (File.Exists(file1)) File.Delete(file1);
                if (File.Exists(file2)) File.Delete(file2);
                if (File.Exists(file3)) File.Delete(file3);
                throw;
            }

            if (File.Exists(file4)) File.Delete(file4);

            // The DET variant follows the BIG and SMALL pattern: a resize failure is ignored.
            File.Copy(srcImage, file4);

            try
            {
                Utils.PrepareImage(file4, file4, CfgVar.ILLUSTRATION_WIDTH_DETAILS, CfgVar.ILLUSTRATION_HEIGHT_DETAILS);
            }
            catch (Exception)
            {
            }
            
            // The old variants are deleted only after the new ones are written; the caller must
            // store the returned name, or the article will point at deleted files.
            DeleteIllusFiles(article);

            // Only the base name is returned, without prefix or folder; GetIllustration and
            // DeleteIllusFiles add both back.
            return randomName;
        }

        /// <summary>
        /// Duplicate an article and all its information (tags, previews, illustrations, extended properties, etc)
        /// </summary>
        /// <param name="articleId">The original article</param>
        /// <param name="projectMemberId">The project member ID for the duplicated article</param>
        /// <param name="titlePrefix">A prefix to apply to the title of the duplicated article</param>
        /// <param name="duplicateIllustration">Defines whether or not to duplicate the illustration (actually physical files are duplicated)</param>
        public static int Clone(int articleId, int projectMemberId, string titlePrefix, bool duplicateIllustration, string lng)
        {
            // Get returns null for an unknown id, and the property reads in the next line would
            // then throw.
            EntityMessage originalMessage = ServicesArticle.Get(articleId);
            EntityMessage newMessage = ServicesArticle.Create(originalMessage.ProjectId, projectMemberId, titlePrefix + originalMessage.Title, originalMessage.Content, originalMessage.AllowComments, originalMessage.DestinationType, originalMessage.DestinationId, originalMessage.IsHighlighted);
            // Create has already saved and notified the new message, so a -1 here leaves that
            // message in place without the copied data.
            if (newMessage == null || newMessage.MessageId <= 0) return -1;

            foreach (EntityTag tag in ServicesMessage.GetTags(originalMessage.MessageId))
            {
                ServicesMessage.AddTag(tag.TagId, newMessage.MessageId);
            }

            // System tags are attached through the same AddTag call as ordinary tags.
            foreach (EntitySysTag tag in ServicesMessage.GetSystemTags(originalMessage.MessageId))
            {
                ServicesMessage.AddTag(tag.TagId, newMessage.MessageId);
            }

            foreach (EntityTag category in ServicesMessage.GetCategories(originalMessage.MessageId))
            {
                ServicesMessage.AddCategory(category.TagId, newMessage.MessageId);
            }

            // Extended properties are duplicated
            foreach (EntityExtPropDef extPropDef in ServicesProject.GetExtPropDef(originalMessage.ProjectId))
            {
                // Only properties defined for the project are read, and empty or null values are
                // not copied.
                string value = ServicesMessage.GetExtProp(extPropDef.Key, originalMessage.MessageId);
                if (!string.IsNullOrEmpty(value))
                {
                    ServicesMessage.SetExtProp(extPropDef.Key, value, newMessage.MessageId);
                }
            }

            // This runs after the extended-property loop, so an explicit lng replaces any value
            // the loop copied under that key.
            if (!string.IsNullOrEmpty(lng))
            {
                ServicesMessage.SetExtProp("lng", lng, newMessage.MessageId);
            }
            else
            {
                // If not specified, language is duplicated
                string language = ServicesMessage.GetExtProp("lng", originalMessage.MessageId);
                if (!string.IsNullOrEmpty(language)) ServicesMessage.SetExtProp("lng", language, newMessage.MessageId);
            }

            foreach (EntityDocument doc in ServicesMessage.GetDocuments(originalMessage.MessageId, 0))
            {
                // Documents are linked to the new article by id rather than copied, so both
                // articles refer to the same documents.
                ServicesDocument.LinkTo("article", newMessage.MessageId, doc.DocumentId);
            }
            foreach (EntityList dest in ServicesMessage.GetDestination(originalMessage.MessageId))
            {
                ServicesMessage.AddDestination(dest.ListId, newMessage.MessageId);
            }

            if (duplicateIllustration)
            {
                string path = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + originalMessage.ProjectId + "\\";
                // Without a SMALL file, the clone keeps the original name, and both articles then
                // point at the same files.
                string newName = originalMessage.Illustration;
                if (File.Exists(path + "SMALL" + originalMessage.Illustration))
                {
                    newName = "copy_" + originalMessage.Illustration;
                    // Adds "copy_" until no SMALL file has that name: "7ab.png" becomes
                    // "copy_7ab.png", then "copy_copy_7ab.png" if that one is taken. Only SMALL is
                    // checked when choosing the name.
                    while(File.Exists(path + "SMALL" + newName))
                    {
                        newName = "copy_" + newName;
                    }

                    foreach (string qualifier in new string[] { "BIG", "SMALL", "DET", "PR" })
                    {
                        if (!File.Exists(path + qualifier + newName))
                        {
                            // Copies each variant that is missing under the new name; File.Copy
                            // throws if the original lacks that variant.
                            File.Copy(path + qualifier + originalMessage.Illustration, path + qualifier + newName);
                        }
                    }
                }
                newMessage.Illustration = newName;
            }
            else
            {
                newMessage.Illustration = originalMessage.Illustration;
            }

            // Create saved the message before any illustration was set, so this save stores the
            // illustration name on the clone.
            ServicesMessage.Save(newMessage);

            return newMessage.MessageId;
        }

		#region private methods
        /// <summary>
        /// Returns the same instance with its delegates set, and passes null through. The
        /// illustration delegate is this class's GetIllustration, which reloads the article on each
        /// call.
        /// </summary>
        public static EntityArticle MapDelegate(EntityArticle message)
        {
            if (message != null)
            {
                message.GetIllustration = GetIllustration;
                message.GetOrganizations = ServicesMessage.GetOrganizations;
                message.GetThemes = ServicesMessage.GetCategories;
                message.GetKeywords = ServicesMessage.GetTags;
                message.GetDestinations = ServicesMessage.GetDestination;
                message.GetDocuments = ServicesMessage.GetDocuments;
                message.GetSystemTags = ServicesMessage.GetSystemTags;
                message.GetExtProps = ServicesMessage.GetExtProps;
                message.GetComments = ServicesMessage.GetComments;
                message.GetOrganizationByListId = ServicesOrganisation.GetByListId;
            }
            return message;
        }

        /// <summary>
        /// Returns a URL for one illustration variant, with the version number added as a query
        /// string. T1_, T2_ and PR_ become BIG, SMALL and PR; any other prefix, such as "DET", is
        /// used as given. For prefix T2_, project 5 and illustration x.png, the result is
        /// /thumbnails/tipi_5/SMALLx.png?v=... when the file exists.
        /// </summary>
        public static string GetIllustration(string prefix, int projectId, int messageId)
        {
            switch (prefix)
            {
                case "T1_":
                    prefix = prefix = "BIG" ;
                    break;
                case "T2_":
                    prefix = prefix = "SMALL";
                    break;
                case "PR_":
                    prefix = prefix = "PR";
                    break;
            }

            string defaultPath = "/images/thumbnails/" + prefix + "default.jpg";
            string path = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";
            // The article is reloaded by messageId to read its Illustration, while projectId only
            // picks the folder.
            EntityMessage message = ServicesArticle.Get(messageId);
            // With an empty Illustration, illu is just the prefix, for example "SMALL". The
            // default image is then returned unless a file with that bare name exists.
            string illu = prefix + message.Illustration;

            // For a local request whose file is missing on this machine, an absolute link on the
            // current project's URL is returned instead of the default image.
            if (!File.Exists(path + illu)
                && HttpContext.Current != null 
                && HttpContext.Current.Request != null 
                && HttpContext.Current.Request.IsLocal)
            {
                return Common.CurrentProject.Url + "//thumbnails/tipi_" + projectId + "/" + illu + "?v=" + Common.Version;
            }
            else
            {
                if (!File.Exists(path + illu))
                    return defaultPath + "?v=" + Common.Version;
                else
                    return "/thumbnails/tipi_" + projectId + "/" + illu + "?v=" + Common.Version;
            }
        }

        public static List<EntityArticle> MapDelegates(List<EntityArticle> messages)
        {
            foreach(EntityArticle a in messages)
            {
                MapDelegate(a);
            }
            return messages;
        }

        /// <summary>
        /// Uses reflection to copy every writable article property whose name also exists on
        /// EntityMessage. Values are assigned as they are, so reference-type properties end up
        /// shared by both objects.
        /// </summary>
        public static EntityMessage GetMessageFromArticle(EntityArticle article)
        {
            EntityMessage message = new EntityMessage();
            article.GetType().GetProperties().ToList().ForEach(property =>
            {
                if (message.GetType().GetProperty(property.Name) != null && property.CanWrite)
                {
                    object value = article.GetType().GetProperty(property.Name).GetValue(article, null);
                    message.GetType().GetProperty(property.Name).SetValue(message, value, null);
                }
            });

            return message;
        }

        /// <summary>
        /// Produces one message per article, in the same order.
        /// </summary>
        public static List<EntityMessage> GetMessagesFromArticles(List<EntityArticle> articles)
        {
            List<EntityMessage> messages = new List<EntityMessage>();
            articles.ForEach(x => {
                messages.Add(ServicesArticle.GetMessageFromArticle(x));
            });
            return messages;
        }

		#endregion
    }
}
