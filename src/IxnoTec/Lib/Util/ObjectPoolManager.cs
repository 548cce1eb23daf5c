/*
 * Reuses instances per prefab. Get hands out the first pooled item whose InUse is false, or
 * instantiates the prefab when none is free, then marks the item in use and calls OnCreate. Push
 * marks an item free and calls OnRemove. Items are never destroyed or dropped from the lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxnoTec.Lib.Util
{
	/// <summary>
	/// Пул объектов.
	/// </summary>
	public class ObjectPoolManager : MonoBehaviour
	{
		public static ObjectPoolManager Instance;

		protected Dictionary<GameObject, List<IPoolItem>> Pool;

		public void Awake()
		{
			Instance = this;
			Pool = new Dictionary<GameObject, List<IPoolItem>>();
		}
		/// <summary>
		/// Получить предмет из пула
		/// </summary>
		/// <param name="prefab"></param>
		/// <returns></returns>
		public IPoolItem Get(GameObject prefab)
		{
			if (!Pool.ContainsKey(prefab))
			{
				Pool.Add(prefab, new List<IPoolItem>());
			}

			List<IPoolItem> items = Pool[prefab];

			IPoolItem item = null;
			foreach (var poolItem in items)
			{
				if (!poolItem.InUse)
				{
					item = poolItem;
					break;
				}
			}

			if (item == null)
			{
				GameObject go = Instantiate(prefab);
				// The prefab must carry an IPoolItem component for the next lines to work.
				item = go.GetComponent<IPoolItem>();

				items.Add(item);
			}

			item.InUse = true;
			item.OnCreate();

			return item;
		}
		/// <summary>
		/// Положить предмет в пул
		/// </summary>
		/// <param name="prefab"></param>
		/// <param name="item"></param>
		public void Push(GameObject prefab, IPoolItem item)
		{
			item.InUse = false;
			item.OnRemove();
		}
	}
}
