namespace IxnoTec.Lib.Util
{
	/// <summary>
	/// Предмет пула объектов (ObjectPoolManager).
	/// </summary>
	public interface IPoolItem
	{
		bool InUse { get; set; }

		void OnCreate();

		void OnRemove();
	}
}
