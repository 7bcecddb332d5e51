/*
 * Contact form submission holding identity, contact details, a free-text message and a few flags.
 * Each property's DataNames tag repeats its own property name.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;

namespace Entities
{
    public class EntityContactForm
    {
        [DataNames(new string[] { "Id" })]
        public int Id { get; set; }

        /// <summary>
        /// Nullable, so the absence of a project is kept as null rather than 0, and the same holds
        /// for CreationDate.
        /// </summary>
        [DataNames(new string[] { "ProjectId" })]
        public int? ProjectId { get; set; }

        [DataNames(new string[] { "CreationDate" })]
        public DateTime? CreationDate { get; set; }
        [DataNames(new string[] { "Gender" })]
        public String Gender { get; set; }
        [DataNames(new string[] { "LastName" })]
        public String LastName { get; set; }
        [DataNames(new string[] { "FirstName" })]
        public String FirstName { get; set; }
        [DataNames(new string[] { "Company" })]
        public String Company { get; set; }
        [DataNames(new string[] { "Function" })]
        public String Function { get; set; }
        [DataNames(new string[] { "Email" })]
        public String Email { get; set; }
        [DataNames(new string[] { "Phone" })]
        public String Phone { get; set; }
        [DataNames(new string[] { "CollaboratorsNumber" })]
        public String CollaboratorsNumber { get; set; }
        [DataNames(new string[] { "Subscruption" })]
        public String Subscruption { get; set; }
        /// <summary>
        /// Plain bool, unlike the nullable members above: an unset value reads as false and cannot
        /// be told apart from an explicit false. UrgentNeed works the same way.
        /// </summary>
        [DataNames(new string[] { "CommercialInfos" })]
        public bool CommercialInfos { get; set; }
        [DataNames(new string[] { "Message" })]
        public String Message { get; set; }
        [DataNames(new string[] { "UrgentNeed" })]
        public bool UrgentNeed { get; set; }
        /// <summary>
        /// Plain int, so it reads 0 until assigned.
        /// </summary>
        [DataNames(new string[] { "Type" })]
        public int Type { get; set; }
    }
}
