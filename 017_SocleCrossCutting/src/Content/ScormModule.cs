/*
 * Reads a SCORM package: it opens the zip, parses imsmanifest.xml into resource, organization and
 * lesson lists plus a schema version, and can extract the whole archive into a folder. The public
 * constructor does the parsing. It hands each top-level manifest section to a loader that appends
 * to the shared lists. The archive stays open after construction so ExtractTo can use it, so the
 * caller must Dispose the module afterwards. MediaPath, built from the first organization and the
 * zip name, decides where ExtractTo writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace Socle.CrossCutting.Content
{

    public class ScormModuleResource
    {
        public string Identifier { get; private set; }
        public string Href { get; private set; }
        internal ScormModuleResource(string identifier, string href)
        {
            this.Identifier = identifier;
            this.Href = href;
        }
    }

    public class ScormModuleOrganization
    {
        public string Identifier { get; private set; }
        public string Title { get; private set; }

        public List<ScormModuleLesson> Lessons { get; private set; }
        internal ScormModuleOrganization(string identifier, string title)
        {
            this.Identifier = identifier;
            this.Lessons = new List<ScormModuleLesson>();
            // Title stays null when the manifest title is missing or empty.
            if (!string.IsNullOrEmpty(title))
            {
                this.Title = title;
            }
        }
    }

    public class ScormModuleLesson
    {
        public string Identifier { get; private set; }
        public string Parameter { get; private set; }
        public string Title { get; private set; }
        internal ScormModuleLesson(string identifier)
        {
            this.Identifier = identifier;
        }
        internal ScormModuleLesson(string identifier, string parameter)
            : this(identifier)
        {
            // An empty parameters attribute is stored as null, not as an empty string.
            if (!string.IsNullOrEmpty(parameter))
            {
                this.Parameter = parameter;
            }
        }

        /// <summary>
        /// Called once per title child, so the last non-empty title wins.
        /// </summary>
        internal void SetTitle(string title)
        {
            if (!string.IsNullOrEmpty(title))
            {
                this.Title = title;
            }
        }
    }

    public class ScormModule : IDisposable
    {
        private ZipArchive _zipArchive;
        public string Version { get; private set; }
        public string ZipPath { get; private set; }
        /// <summary>
        /// Example: organization "ORG1" and zip "C:\in\course.zip" give "ORG1\course". First()
        /// throws if no organization was parsed.
        /// </summary>
        public string MediaPath
        {
            get
            {
                return Path.Combine(Organizations.First().Identifier, Path.GetFileNameWithoutExtension(ZipPath));
            }
        }

        public List<ScormModuleResource> Resources { get; private set; }
        public List<ScormModuleOrganization> Organizations { get; private set; }

        private ScormModule()
        {
            this.Resources = new List<ScormModuleResource>();
            this.Organizations = new List<ScormModuleOrganization>();
        }


        public void Dispose()
        {
            // Nulling the field makes a second Dispose call do nothing.
            if (_zipArchive != null)
            {
                _zipArchive.Dispose();
            }
            _zipArchive = null;
        }

        public ScormModule(string zipPath)
            : this()
        {
            this.ZipPath = zipPath;
            _zipArchive = ZipFile.OpenRead(zipPath);
            // Requires imsmanifest.xml at the archive root. Sections are matched by local name, so
            // namespaced manifests still match, and unknown sections are skipped.
            using (var manifest = _zipArchive.GetEntry("imsmanifest.xml").Open())
            {
                var xDoc = XDocument.Load(manifest);
                foreach (var xmlElement in xDoc.Root.Elements())
                {
                    switch (xmlElement.Name.LocalName)
                    {
                        case "resources":
                            LoadResourceNode(xmlElement);
                            break;
                        case "metadata":
                            LoadMetaDataNode(xmlElement);
                            break;
                        case "organizations":
                            LoadOrganizationNode(xmlElement);
                            break;
                    }
                }
            }
        }

        public void ExtractTo(string basePathToExtract)
        {
            string extractPath = Path.Combine(basePathToExtract, this.MediaPath);
            // Stops an organization identifier such as "..\x" from sending the extraction outside
            // the base folder.
            if (!IsInsideFolder(basePathToExtract, extractPath))
            {
                throw new InvalidDataException("The package media path does not resolve to a folder inside the extraction folder.");
            }
            // Deleting the old folder first removes stale files, and the extract call never meets
            // existing files.
            if (Directory.Exists(extractPath))
            {
                Directory.Delete(extractPath, true);
            }
            Directory.CreateDirectory(extractPath);
            _zipArchive.ExtractToDirectory(extractPath);
        }

        private static bool IsInsideFolder(string basePath, string path)
        {
            // An empty base resolves to the current directory.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            // The trailing separator keeps "C:\data2\x" from passing as inside "C:\data". Example:
            // base "C:\data" becomes "C:\data\", and "C:\data\ORG1\course" passes.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            // Case-insensitive, so "c:\DATA\..." also counts as inside "C:\data\".
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        private void LoadResourceNode(XElement xmlElement)
        {
            foreach (var xe in xmlElement.Elements().Where(item => item.Name.LocalName == "resource"))
            {
                var identifier = xe.Attribute("identifier")?.Value;
                var href = xe.Attribute("href")?.Value;

                // Resources missing either attribute are dropped.
                if (!string.IsNullOrEmpty(identifier) && !string.IsNullOrEmpty(href))
                {
                    this.Resources.Add(new ScormModuleResource(identifier, href));
                }
            }
        }

        private void LoadMetaDataNode(XElement xmlElement)
        {
            // Version stays null when no schemaversion child exists.
            this.Version = xmlElement.Elements().FirstOrDefault(item => item.Name.LocalName == "schemaversion")?.Value;
        }

        private void LoadOrganizationNode(XElement xmlElement)
        {
            foreach (var xe in xmlElement.Elements().Where(item => item.Name.LocalName == "organization"))
            {
                // The identifier attribute is required here, unlike item attributes, which are
                // read null-safely.
                var identifier = xe.Attribute("identifier").Value;
                var title = xe.Elements().FirstOrDefault(item => item.Name.LocalName == "title")?.Value;

                var organization = new ScormModuleOrganization(identifier, title);

                // Lessons come from direct items and one nested level, flattened into a single
                // list in document order, parent before its children.
                foreach (var xeItem in xe.Elements().Where(item => item.Name.LocalName == "item"))
                {
                    var lessonIdentifier = xeItem.Attribute("identifierref")?.Value;
                    // An item without identifierref adds no lesson, but its sub-items are still
                    // read below.
                    if (!string.IsNullOrEmpty(lessonIdentifier))
                    {
                        var parameters = xeItem.Attribute("parameters")?.Value;
                        var lesson = new ScormModuleLesson(lessonIdentifier, parameters);
                        foreach (var xeTitle in xeItem.Elements().Where(item => item.Name.LocalName == "title"))
                        {
                            lesson.SetTitle(xeTitle.Value);
                        }

                        organization.Lessons.Add(lesson);
                    }

                    foreach (var xeSubItem in xeItem.Elements().Where(item => item.Name.LocalName == "item"))
                    {
                        var item = xeSubItem.Attribute("identifierref")?.Value;
                        if (!string.IsNullOrEmpty(item))
                        {
                            // Sub-lessons are built without parameters, even if the sub-item has a
                            // parameters attribute.
                            var subLesson = new ScormModuleLesson(item);
                            foreach (var xeTitle in xeSubItem.Elements().Where(cur => cur.Name.LocalName == "title"))
                            {
                                subLesson.SetTitle(xeTitle.Value);
                            }
                            organization.Lessons.Add(subLesson);
                        }
                    }
                }

                this.Organizations.Add(organization);
            }
        }

    }
}
