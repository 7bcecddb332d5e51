/*
 * Service type that only adds an empty constructor to the email template entity.
 */
using Entities;

namespace Services
{
    public class ServicesEmailTemplate : EntityEmailTemplate
    {
        public ServicesEmailTemplate()
        {
        }         
    }
}
