namespace IxnoTec.Lib
{
	/// <summary>
	/// Событие
	/// </summary>
	public class Event
	{
		/// <summary>
		/// Событие
		/// </summary>
		public delegate void Handler();
		 
		/// <summary>
		/// Событие
		/// </summary>
		private Handler AnonymousEvent;
		public event Handler EventHandler
		{
			add
			{
				Handler currentEvent = AnonymousEvent;
				Handler newEvent;
				do
				{
					newEvent = currentEvent;
					currentEvent = System.Threading.Interlocked.CompareExchange(ref AnonymousEvent, (Handler)System.Delegate.Combine(newEvent, value), currentEvent);
				} while ((object)currentEvent != newEvent);
			}
			remove
			{
				Handler currentEvent = AnonymousEvent;
				Handler newEvent;
				do
				{
					newEvent = currentEvent;
					currentEvent = System.Threading.Interlocked.CompareExchange(ref AnonymousEvent, (Handler)System.Delegate.Remove(newEvent, value), currentEvent);
				} while ((object)currentEvent != newEvent);
			}
		}
		/// <summary>
		/// Вызвать событие
		/// </summary>
		public void Invoke()
		{
			if (AnonymousEvent != null) AnonymousEvent();
		}
		/// <summary>
		/// Зарегисрировать обработчик события
		/// </summary>
		/// <param name="handler"></param>
		public void AddListener(Handler handler)
		{
			EventHandler += handler;
		}
		/// <summary>
		/// Дерегистрировать обработчик события
		/// </summary>
		/// <param name="handler"></param>
		public void RemoveListener(Handler handler)
		{
			EventHandler -= handler;
		}
		/// <summary>
		/// Проверка на наличие обработчика события handler
		/// </summary>
		/// <param name="handler"></param>
		/// <returns></returns>
		public bool HasListener(Handler handler)
		{
			if (AnonymousEvent == null) return false;
			System.Delegate[] delegates = AnonymousEvent.GetInvocationList();
			for (int i = 0; i < delegates.Length; i++)
			{
				if (delegates[i] == handler)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Дерегистрация всех обработчиков события
		/// </summary>
		public void RemoveAllListeners()
		{
			if (AnonymousEvent == null) return;
			System.Delegate[] delegates = AnonymousEvent.GetInvocationList();
			for (int i = 0; i < delegates.Length; i++)
			{
				RemoveListener((Handler)delegates[i]);
			}
		}
	}

	public class Event<T>
	{
		/// <summary>
		/// Событие c одним аргументом
		/// </summary>
		/// <typeparam name="U"></typeparam>
		/// <param name="value"></param>
		public delegate void Handler<U>(U value)
			where U : T;
		/// <summary>
		/// Событие с одним аргументом
		/// </summary>
		private Handler<T> AnonymousEvent;
		public event Handler<T> EventHandler
		{
			add
			{
				Handler<T> currentEvent = AnonymousEvent;
				Handler<T> newEvent;
				do
				{
					newEvent = currentEvent;
					currentEvent = System.Threading.Interlocked.CompareExchange(ref AnonymousEvent, (Handler<T>)System.Delegate.Combine(newEvent, value), currentEvent);
				} while ((object)currentEvent != newEvent);
			}
			remove
			{
				Handler<T> currentEvent = AnonymousEvent;
				Handler<T> newEvent;
				do
				{
					newEvent = currentEvent;
					currentEvent = System.Threading.Interlocked.CompareExchange(ref AnonymousEvent, (Handler<T>)System.Delegate.Remove(newEvent, value), currentEvent);
				} while ((object)currentEvent != newEvent);
			}
		}
		/// <summary>
		/// Вызвать событие c одним аргументом
		/// </summary>
		/// <param name="value"></param>
		public void Invoke(T value)
		{
			if (AnonymousEvent != null) AnonymousEvent(value);
		}
		/// <summary>
		/// Зарегистрировать обработчик события c одним аргументом
		/// </summary>
		/// <param name="handler"></param>
		public void AddListener(Handler<T> handler)
		{
			EventHandler += handler;
		}
		/// <summary>
		/// Дерегистрировать обработчик события c одним аргументом
		/// </summary>
		/// <param name="handler"></param>
		public void RemoveListener(Handler<T> handler)
		{
			EventHandler -= handler;
		}
		/// <summary>
		/// Проверка на наличие обработчика события handler
		/// </summary>
		/// <param name="handler"></param>
		/// <returns></returns>
		public bool HasListener(Handler<T> handler)
		{
			if (AnonymousEvent == null) return false;
			System.Delegate[] delegates = AnonymousEvent.GetInvocationList();
			for (int i = 0; i < delegates.Length; i++)
			{
				if (delegates[i] == handler)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Дерегистрация всех обработчиков события
		/// </summary>
		public void RemoveAllListeners()
		{
			if (AnonymousEvent == null) return;
			System.Delegate[] delegates = AnonymousEvent.GetInvocationList();
			for (int i = 0; i < delegates.Length; i++)
			{
				RemoveListener((Handler<T>)delegates[i]);
			}
		}
	}

	public class Event<T0, T1>
	{
		/// <summary>
		/// Событие c двумя аргументами
		/// </summary>
		/// <typeparam name="U0"></typeparam>
		/// <typeparam name="U1"></typeparam>
		/// <param name="value"></param>
		/// <param name="value2"></param>
		public delegate void Handler<U0, U1>(U0 value, U1 value2)
			where U0 : T0
			where U1 : T1;
		/// <summary>
		/// Событие с двумя аргументами
		/// </summary>
		private Handler<T0, T1> AnonymousEvent;
		public event Handler<T0, T1> EventHandler
		{
			add
			{
				Handler<T0, T1> currentEvent = AnonymousEvent;
				Handler<T0, T1> newEvent;
				do
				{
					newEvent = currentEvent;
					currentEvent = System.Threading.Interlocked.CompareExchange(ref AnonymousEvent, (Handler<T0, T1>)System.Delegate.Combine(newEvent, value), currentEvent);
				} while ((object)currentEvent != newEvent);
			}
			remove
			{
				Handler<T0, T1> currentEvent = AnonymousEvent;
				Handler<T0, T1> newEvent;
				do
				{
					newEvent = currentEvent;
					currentEvent = System.Threading.Interlocked.CompareExchange(ref AnonymousEvent, (Handler<T0, T1>)System.Delegate.Remove(newEvent, value), currentEvent);
				} while ((object)currentEvent != newEvent);
			}
		}
		/// <summary>
		/// Вызвать событие c двумя аргументами
		/// </summary>
		/// <param name="value"></param>
		/// <param name="value2"></param>
		public void Invoke(T0 value, T1 value2)
		{
			if (AnonymousEvent != null) AnonymousEvent(value, value2);
		}
		/// <summary>
		/// Зарегистрировать обработчик события c двумя аргументами
		/// </summary>
		/// <param name="handler"></param>
		public void AddListener(Handler<T0, T1> handler)
		{
			EventHandler += handler;
		}
		/// <summary>
		/// Дерегистрировать обработчик события c двумя аргументами
		/// </summary>
		/// <param name="handler"></param>
		public void RemoveListener(Handler<T0, T1> handler)
		{
			EventHandler -= handler;
		}
		/// <summary>
		/// Проверка на наличие обработчика события handler
		/// </summary>
		/// <param name="handler"></param>
		/// <returns></returns>
		public bool HasListener(Handler<T0, T1> handler)
		{
			if (AnonymousEvent == null) return false;
			System.Delegate[] delegates = AnonymousEvent.GetInvocationList();
			for (int i = 0; i < delegates.Length; i++)
			{
				if (delegates[i] == handler)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Дерегистрация всех обработчиков события
		/// </summary>
		public void RemoveAllListeners()
		{
			if (AnonymousEvent == null) return;
			System.Delegate[] delegates = AnonymousEvent.GetInvocationList();
			for (int i = 0; i < delegates.Length; i++)
			{
				RemoveListener((Handler<T0, T1>)delegates[i]);
			}
		}
	}
}
