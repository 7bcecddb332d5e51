/*
 * Holds an instructor check that ignores its arguments and always returns false.
 */
using Newtonsoft.Json;
using Dal.Spoc;
using System.Web;
using galrovex;

namespace spoc
{
    public class beanValidation
    {

        public bool instructor(int pIdeaId, int pMemberId, int pSessionId)
        {
            return false;
        }
    }
}
