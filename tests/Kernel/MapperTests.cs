/*
 * Feeds Mapper<SysTag> a one-row result table and checks that each column lands on its property:
 * tag_id and label by the data names that SysTag declares as aliases, and Weight by the property
 * name itself.
 */
using System.Data;
using kernel;
using kernel.Mapping;
using Xunit;

namespace Tests.Kernel
{
    public class MapperTests
    {
        [Fact]
        public void MapsAColumnByItsDataNamesAliasAndByThePropertyName()
        {
            var ds = new DataSet();
            DataTable table = ds.Tables.Add("Result");
            table.Columns.Add("tag_id", typeof(int));
            table.Columns.Add("label", typeof(string));
            table.Columns.Add("Weight", typeof(int));
            table.Rows.Add(7, "Onboarding", 3);

            SysTag tag = new Mapper<SysTag>().MapList(ds)[0];

            Assert.Equal(7, tag.SysTagId);
            Assert.Equal("Onboarding", tag.Label);
            Assert.Equal(3, tag.Weight);
        }
    }
}
