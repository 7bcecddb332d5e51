/*
 * Fills Badge objects from the first row of the "Result" table of a DataSet and reads a badge id,
 * doing nothing unless Utils.IsDataSetValid accepts the DataSet.
 */
using System.Data;
using galrovex;

namespace kernel.Mappers
{
    public static class MapperBadge
    {
        public static void Badge(Badge badge, DataSet ds)
        {
			if (Utils.IsDataSetValid(ds)) {
				// Text columns go through Utils.Nvl with "" and are cast to string.
				badge.Label = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["label"], "");
				badge.ImageSrc = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["imagesrc"], "");

				badge.Verb = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["Verb"], "");
				badge.Object_Type = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["object_type"], "");
                badge.Description = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["descr"], "");

				// Numeric and flag columns are assigned only when not DBNull, so the badge keeps
				// its earlier value otherwise.
				if (ds.Tables["Result"].Rows[0]["tag_id"] != System.DBNull.Value) {
					badge.TagId = int.Parse(ds.Tables["Result"].Rows[0]["tag_id"].ToString());
				}
				if (ds.Tables["Result"].Rows[0]["consumer_id"] != System.DBNull.Value) {
					badge.ConsumerId = int.Parse(ds.Tables["Result"].Rows[0]["consumer_id"].ToString());
				}
				if (ds.Tables["Result"].Rows[0]["is_external"] != System.DBNull.Value) {
                    // bool.Parse accepts only "True" or "False" text, in any case.
                    badge.IsExternal = bool.Parse(ds.Tables["Result"].Rows[0]["is_external"].ToString());
				}

                badge.ExtId = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["ext_id"], "");
			}
        }        

		public static int BadgeId(DataSet ds)
		{
			// 0 is returned when the DataSet is not valid.
			int badgeId = 0;
			if (Utils.IsDataSetValid(ds)) {				
				badgeId = int.Parse(ds.Tables["Result"].Rows[0]["badge_id"].ToString());
			}
			return badgeId;
		}
    }
}
