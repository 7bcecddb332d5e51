/*
 * Bean-related entity whose Update writes its inherited fields through DalSpocBeanRelated, keyed
 * by RelatedId.
 */
using Dal;
using Entities;

namespace Services
{
    public class ServicesSpocBeanRelated : EntitySpocBeanRelated
    {
        public int Update()
        {
            return Dal.Spoc.DalSpocBeanRelated.Update(Title,Illustration, CreationDate, AuthorId,
                BeanId, Position, IdeaId, RelatedId);
        }
    }
}
