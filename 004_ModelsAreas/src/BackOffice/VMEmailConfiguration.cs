/*
 * Carries the email configuration editor for its back-office screen.
 */
using Models.Areas.BackOffice.EditorFor;

namespace Models.Areas.BackOffice
{
    public class VMEmailConfiguration
    {
        public EditorForEmailConfiguration Configuration { get; set; }
    }
}
