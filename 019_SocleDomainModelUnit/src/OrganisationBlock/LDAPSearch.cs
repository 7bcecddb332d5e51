/*
 * Carries the inputs for a directory lookup of an organisation, business unit or department,
 * together with the connection settings, and checks them before use. Validate gathers every
 * problem into one ValidationResult instead of stopping at the first, so a caller sees all missing
 * settings at once.
 */
using Seedwork.DomainModel.Business;

namespace Socle.DomainModel.Unit.OrganisationBlock
{
    public class LDAPSearch
    {
        public string OrganisationName { get; set; }
        public string BusinessUnitName { get; set; }
        public string DepartmentNumber { get; set; }
        public bool? LoadDepartments { get; set; }


        public int? ProjectId { get; set; }
        public string AccountUid { get; set; }
        public string AccountOu { get; set; }
        public string AccountPwd { get; set; }
        public int? AuthType { get; set; }
        public bool? IsSslACtive { get; set; }
        public string Path { get; set; }
        public int? Port { get; set; }
        public int? ProtocolVersion { get; set; }



        public LDAPSearch()
        {
        }

        /// <summary>
        /// Every connection field and OrganisationName must be set, while BusinessUnitName,
        /// DepartmentNumber and LoadDepartments are optional. Empty strings pass, since only null
        /// is tested.
        /// </summary>
        public ValidationResult Validate()
        {
            var validationResult = new ValidationResult();

            if (OrganisationName == null)
                validationResult.AddError("OrganisationName missing");
            if (!ProjectId.HasValue)
                validationResult.AddError("ProjectId missing");
            if (AccountUid == null)
                validationResult.AddError("AccountUid missing");
            if (AccountOu == null)
                validationResult.AddError("AccountOu missing");
            if (AccountPwd == null)
                validationResult.AddError("AccountPwd missing");
            if (!AuthType.HasValue)
                validationResult.AddError("AuthType missing");
            if (!IsSslACtive.HasValue)
                validationResult.AddError("IsSslACtive missing");
            if (Path == null)
                validationResult.AddError("Path missing");
            if (!Port.HasValue)
                validationResult.AddError("Port missing");
            if (!ProtocolVersion.HasValue)
                validationResult.AddError("ProtocolVersion missing");

            // A department is only accepted inside a business unit: DepartmentNumber "12" with no
            // BusinessUnitName is rejected, while a business unit without a department passes.
            if (DepartmentNumber != null && BusinessUnitName == null)
                validationResult.AddError("DepartmentNumber inconsistency");

            return validationResult;
        }
    }
}
