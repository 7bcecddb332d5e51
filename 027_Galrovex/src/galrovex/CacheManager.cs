using System;
using System.Runtime.Caching;
using System.Web;

namespace galrovex
{
    /// <summary>
    /// Application cache, keyed by string only: an entry added through CacheManager&lt;DataSet&gt; can
    /// be removed through CacheManager&lt;string&gt;. Entries expire after the given minutes.
    /// With perSession true the key is private to the current user's session.
    /// </summary>
    public static class CacheManager<T>
    {
        private static ObjectCache Cache
        {
            get { return MemoryCache.Default; }
        }

        private static string Key(string key, bool perSession)
        {
            if (perSession && HttpContext.Current != null && HttpContext.Current.Session != null)
                return HttpContext.Current.Session.SessionID + "_" + key;
            return key;
        }

        /// <summary>
        /// The cached value, or the loader's result, which is cached when it is not null.
        /// </summary>
        public static T Get(string key, Func<T> loader, int minutes = 5, bool perSession = false)
        {
            object value = Cache.Get(Key(key, perSession));
            if (value is T)
                return (T)value;

            T loaded = loader();
            if (loaded != null)
                Add(Key(key, perSession), loaded, minutes);
            return loaded;
        }

        /// <summary>
        /// The cached value, or default(T) when there is none.
        /// </summary>
        public static T GetOnly(string key, bool perSession = false)
        {
            object value = Cache.Get(Key(key, perSession));
            return value is T ? (T)value : default(T);
        }

        public static void Add(string key, object value, int minutes)
        {
            Cache.Set(key, value, DateTimeOffset.Now.AddMinutes(minutes));
        }

        public static void Remove(string key)
        {
            Cache.Remove(key);
        }
    }
}
