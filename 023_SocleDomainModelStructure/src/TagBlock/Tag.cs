/*
 * Base of all tag kinds, with project-scoped fields and thumbnail links built from the
 * illustration name. It adjusts Weight when a tag is added or removed, and its Validate collects
 * the missing required fields.
 */
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Configuration;

namespace Socle.DomainModel.Structure.TagBlock
{
    public abstract class Tag : Entity<Tag>
    {
        /// <summary>
        /// Read once from the "Domain" app setting, then shared by every tag's thumbnail links.
        /// </summary>
        private static string DomainName = ConfigurationManager.AppSettings["Domain"];

        public virtual int? ProjectId { get; set; }
        public virtual int? Weight { get; set; }
        public virtual string Label { get; set; }
        public virtual string Description { get; set; }
        public virtual DateTime? CreationDate { get; set; }
        public virtual int? Sort { get; set; }
        public virtual string ExternalId { get; set; }
        public virtual string Illustration { get; set; }

        public string ThumbnailUrl { get { return GetThumbnailUrl("T1"); } }
        public string ThumbnailBigUrl { get { return GetThumbnailUrl("T2"); } }
        public string ThumbnailPreviewUrl { get { return GetThumbnailUrl("PR"); } }

        private string GetThumbnailUrl(string typeThumbnail)
        {
            // With ProjectId 7, Illustration "a.png" and type "T1", the link is
            // "{Domain}/thumbnails/tipi_7/T1_a.png"; a null ProjectId leaves the folder as
            // "tipi_".
            string folderIllustration = $"tipi_{ProjectId}";
            string fileIllustration = $"{typeThumbnail}_{Illustration}";
            return $"{DomainName}/thumbnails/{folderIllustration}/{fileIllustration}";
        }

        public Tag() : base() { }

        /// <summary>
        /// Function for redefine a step
        /// </summary>
        public virtual void IsAdded()
        {
            // Sets Weight to 1 only when it is null; an existing weight, even 0, is kept.
            Weight = Weight.GetValueOrDefault(1);
        }

        /// <summary>
        /// Function for redefine a step
        /// </summary>
        public virtual void IsRemoved()
        {
            // A null Weight becomes 0 and a negative one is raised to 0 (-4 gives 0), while a
            // positive value such as 5 stays unchanged.
            Weight = Math.Max(0, Weight.GetValueOrDefault(-1));
        }

        public ValidationResult Validate()
        {
            var validationResult = new ValidationResult();
            if (!this.CreationDate.HasValue)
            {
                validationResult.AddError("CreationDate is missing");
            }
            if (!this.ProjectId.HasValue)
            {
                validationResult.AddError("ProjectId is missing");
            }
            if (this.Label == null)
            {
                validationResult.AddError("Label is missing");
            }
            return validationResult;
        }
    }
}
