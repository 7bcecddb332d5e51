using System;
using System.Collections.Generic;
using System.Web;
using Dal;
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Services;

namespace Business
{
    /// <summary>
    /// The back office's save of a project member from its editor. It lives here in the web
    /// application and not with the Services in 003, because EditorForProjectMember is a 004
    /// Models.Areas view model and 004 already references 003.
    /// </summary>
    public static class BusinessProjectMember
    {
        /// <summary>
        /// Creates the member from the editor (names, email, culture) with a password nobody knows,
        /// adds it to the project, and stores its gender, job and the account validation digit and
        /// token as ext props of the new project member. The request and list are not used.
        /// </summary>
        public static EntityPMember Save(EditorForProjectMember editor, HttpRequestBase request, List<object> files, EntityProject project)
        {
            int memberId = DalMember.MemberSignUp(editor.Email.Value, editor.FirstName.Value, editor.LastName.Value, string.Empty, Guid.NewGuid().ToString("N"));
            var member = ServicesMember.Get(memberId, false);
            member.Culture = editor.Culture;
            ServicesMember.Update(member);

            int pMemberId = ServicesProject.AddMember(memberId, project.ProjectId);
            if (!string.IsNullOrEmpty(editor.Gender?.Value))
                ServicesPMember.SetExtProp("Gender", editor.Gender.Value, pMemberId);
            if (!string.IsNullOrEmpty(editor.Jobs?.Value))
                ServicesPMember.SetExtProp("Job", editor.Jobs.Value, pMemberId);
            ServicesPMember.SetExtProp("SYS_AccountValidationDigit", editor.Digit, pMemberId);
            ServicesPMember.SetExtProp("SYS_AccountValidationToken", editor.Token, pMemberId);

            return ServicesPMember.GetWithoutCache(pMemberId);
        }
    }
}
