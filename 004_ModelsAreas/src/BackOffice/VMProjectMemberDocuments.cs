/*
 * Pairs a file uploader with the project member it serves.
 */
using System.ComponentModel.DataAnnotations;
using Models.Areas.Shared;
using Services;
using Entities;

namespace Models.Areas.BackOffice
{
    public class VMProjectMemberDocuments
    {
        
        public VMFineUploader Uploader { get; set; }
        /// <summary>
        /// The name is kept as spelled, since binding goes by property name.
        /// </summary>
        public int ProjectMmeberId { get; set; }
    }
}
