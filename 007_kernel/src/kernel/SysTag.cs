/*
 * A tag whose SysTagId and Label forward to the base TagId and Label and carry data-name
 * attributes; the two-argument constructor calls the base Load with "sys" as its third argument.
 */
namespace kernel
{
    public class SysTag : Tag
    {
        [Entities.DataNames("tag_id", "id")]
        public int SysTagId
        {
            get { return TagId; }
            set { TagId = value; }
        }

        [Entities.DataNames("label")]
        public string Label
        {
            get { return base.Label; }
            set { base.Label = value; }
        }

        public SysTag()
        {
        }

        public SysTag(int pSysTagId)
        {
            Load(pSysTagId);
        }

        public SysTag(int pProjectId, string pLabel)
        {
            Load(pProjectId, pLabel, "sys");
        }


    }
}
