/*
 * Service subclass of the bean activity entity; Update writes the inherited fields through
 * DalSpocBeanActivity, keyed by ActivityId, and returns the DAL's int result.
 */
using Dal;
using Dal.Spoc;
using Entities;
using kernel;
using galrovex;

namespace Services
{
    public class ServicesSpocBeanActivity : EntitySpocBeanActivity
    {
        public int Update()
        {
            return Dal.Spoc.DalSpocBeanActivity.Update(Title, Description, ExternalLink, Illustration, CreationDate, AuthorId,
                BeanId, Position, ActivityId);
        }

        public string GetHtmlExport()
        {
            return "A FAIRE";
        }
    }
}
