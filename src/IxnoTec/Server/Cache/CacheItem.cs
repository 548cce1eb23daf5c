/*
 * Defines the cache's parts: CacheKeyTime pairs a key with a lifetime in seconds, ConstantNames
 * holds the predefined keys, and CacheItem wraps stored data together with its creation time. A
 * caller checks IsValid before using GetData; an item expires once its lifetime has passed since
 * it was constructed.
 */
using System;

namespace IxnoTec.Server.Cache
{
    /// <summary>
    /// Time of valid for cache item in seconds
    /// </summary>
    public static class ConstantNames
    {
        /// <summary>
        /// 86400 seconds is 24 hours, so each of these entries stays valid for one day after it is
        /// cached.
        /// </summary>
        public static readonly CacheKeyTime AllCategories = new CacheKeyTime("ALL_CATEGORIES", 86400);
        public static readonly CacheKeyTime FreeAvatars = new CacheKeyTime("FREE_AVATARS", 86400);
        public static readonly CacheKeyTime AllBoosters = new CacheKeyTime("ALL_BOOSTERS", 86400);
        public static readonly CacheKeyTime News = new CacheKeyTime("NEWS", 86400);
    }
    /// <summary>
    /// Object contained in the cache
    /// </summary>
    public sealed class CacheItem
    {   
        private ulong _lifetime;
        private object _data;
        /// <summary>
        /// Set when the object is constructed, so the lifetime counts from creation, not from the
        /// last read.
        /// </summary>
        private DateTime _created = DateTime.Now;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="seconds">lifetime</param>
        /// <param name="data">object</param>
        public CacheItem(ulong seconds, object data)
        {
            _lifetime = seconds;
            _data = data;
        }

        /// <summary>
        /// Return object contained in cache
        /// </summary>
        /// <returns></returns>
        public object GetData()
        {
            return _data;
        }

        /// <summary>
        /// Is valid object
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Valid while the current time is before creation plus lifetime; for example, an item
            // created at 10:00:00 with 86400 seconds stays valid until just before 10:00:00 the
            // next day. A lifetime of 0 is already expired when checked, and a lifetime large
            // enough to pass DateTime.MaxValue makes AddSeconds throw ArgumentOutOfRangeException.
            return DateTime.Now < _created.AddSeconds(_lifetime);
        }
    }
    /// <summary>
    /// Structure contains key with lifetime(seconds) at cache
    /// </summary>
    public struct CacheKeyTime
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="lifeTime">secconds</param>
        public CacheKeyTime(string key, ulong lifeTime)
        {
            Key = key;
            LifeTime = lifeTime;
        }

        /// <summary>
        /// Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Lifetime
        /// </summary>
        public ulong LifeTime { get; set; }
    }
}
