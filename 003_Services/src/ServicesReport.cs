/*
 * Holds a project id set at construction together with a settable Xml string; it carries no logic.
 */
using kernel;

namespace Services
{
    public class ServicesReport
    {
        public int ProjectId
        {
            get;
            set;
        }
        public string Xml
        {
            get;
            set;
        }

        public ServicesReport(int pProjectId)
        {
            this.ProjectId = pProjectId;
        }

    }
}
