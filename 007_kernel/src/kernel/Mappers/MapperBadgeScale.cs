/*
 * Copies scale bounds, label and CSS class from the first "Result" row into a BadgeScale when
 * Utils.IsDataSetValid accepts the DataSet.
 */
using System.Data;
using galrovex;

namespace kernel.Mappers
{
    public static class MapperBadgeScale
    {
        public static void BadgeScale(BadgeScale obj, DataSet ds)
        {
			if (Utils.IsDataSetValid(ds)) {
				// DBNull bounds are skipped and leave the existing values in place.
				if (ds.Tables["Result"].Rows[0]["Scale_Value_Min"] != System.DBNull.Value) {
					obj.Scale_Value_Min = int.Parse(ds.Tables["Result"].Rows[0]["Scale_Value_Min"].ToString());
				}
				if (ds.Tables["Result"].Rows[0]["Scale_Value_Max"] != System.DBNull.Value) {
					obj.Scale_Value_Max = int.Parse(ds.Tables["Result"].Rows[0]["Scale_Value_Max"].ToString());
				}
                obj.Scale_Label = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["Scale_Label"], "");
                obj.CssClass = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["CssClass"], "");
			}
        }
    }
}
