/*
 * Extends the spoc session section entity and adds a static call that returns DalSpoc's DataSet of
 * every section, unmapped.
 */
using Dal.Spoc;
using Entities;
using galrovex;
using System.Data;

namespace kernel.session
{
    public class SpocSessionSection : EntitySpocSessionSection
    {
        public SpocSessionSection()
        {

        }

        public static DataSet GetAllSpocSessionSection()
        {
            return DalSpoc.GetAllSpocSessionSection();
        }
    }
}
