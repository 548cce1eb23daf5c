/*
 * Keeps a process-wide dictionary of string keys to CacheItem entries, each with a lifetime in
 * seconds, guarded by one lock. Add stores or overwrites an entry, and Get returns its data or
 * default(T), evicting an entry whose IsValid check fails.
 */
using System;
using System.Collections.Generic;

namespace IxnoTec.Server.Cache
{
	public static class SqlCacheController
	{
		public static void Add(CacheKeyTime pair, object data)
		{
			Add(pair.Key, pair.LifeTime, data);
		}

		public static void Add(string key, ulong seconds, object data)
		{
			CacheItem item = new CacheItem(seconds, data);
			if (!SqlCacheController.Contains(key))
			{
				lock (_lock)
				{
					_cache[key] = item;
				}
			}
			else
			{
				lock (_lock)
				{
					_cache[key] = item;
				}
			}
		}

		public static bool Remove(string key)
		{
			lock (_lock)
			{
				return _cache.Remove(key);
			}
		}

		public static T Get<T>(CacheKeyTime pair)
		{
			return Get<T>(pair.Key);
		}

		/// <summary>
		/// Remove is called while _lock is already held, which works because C# lock is reentrant
		/// on the same thread. A stored value of another type makes the cast throw.
		/// </summary>
		public static T Get<T>(string key)
		{
			lock (_lock)
			{
				CacheItem cache_item = null;
				if (!_cache.TryGetValue(key, out cache_item))
				{
					return default(T);
				}

				if (!cache_item.IsValid())
				{
					Remove(key);
					return default(T);
				}

				return (T)cache_item.GetData();
			}
		}

		/// <summary>
		/// Returns true even for an expired entry, because only Get and IsValid check its lifetime.
		/// </summary>
		public static bool Contains(string key)
		{
			lock (_lock)
			{
				return _cache.ContainsKey(key);
			}
		}

		public static bool IsValid(string key)
		{
			lock (_lock)
			{
				if (!Contains(key))
					return false;
				return _cache[key].IsValid();
			}
		}

		static object _lock = new object();

		static Dictionary<string, CacheItem> _cache = new Dictionary<string, CacheItem>();
	}
}
