/*
 * Reads blacklisted IP addresses from a cached DataSet and adds new ones through DalBlackList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

using Dal.Badge;

using galrovex;

namespace Services
{
    public static class ServicesBlackList
    {
        public static IEnumerable<string> GetBlacklistedIps(DateTime creationDateDate)
        {
            // The cache key is fixed, so creationDateDate affects only the load that fills the
            // cache; later calls get the cached rows whatever date they pass, and Insert does not
            // update them.
            var datalist = CacheManager<DataSet>.Get("BlackListedIp", () => DalBlackList.GetBlacklistedIps(creationDateDate));
            return datalist.Tables[0].AsEnumerable().Select(x => x.Field<string>("ip"));
        }

        public static void Insert(string ip)
        {
            DalBlackList.Insert(ip);
        }
    }
}
