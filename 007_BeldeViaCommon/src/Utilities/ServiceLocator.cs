using GalaSoft.MvvmLight.Ioc;
using System;

namespace BeldeVia.Common.Utilities
{
	using InvalidOperationException = System.InvalidOperationException;

	/// <summary>
	/// Basic class to define the service locator; currently a simple wrapper around SimpleIOC, but this can be extended in the future.
	/// </summary>
	public abstract class ServiceLocator
	{
		private static readonly object Mutex = new object();

		private static ServiceLocator _Instance;


		/// <summary>
		/// The main service locator instance to use.
		/// </summary>
		public static ServiceLocator Instance
		{
			get
			{
				// The lock only orders reads; the setter writes without it.
				lock (Mutex)
				{
					if (_Instance == null)
					{
						throw new InvalidOperationException("The Instance has not been initialized");
					}

					return _Instance;
				}
			}
			protected internal set
			{
				if (value == null)
				{
					throw new InvalidOperationException("The Instance cannot be initialized to null");
				}

				_Instance = value;
			}
		}

		public static bool IsInitialized
		{
			get
			{
				lock (Mutex)
				{
					return _Instance != null;
				}
			}
		}

		/// <summary>self explanatory.</summary>
		private SimpleIoc SimpleIoC { get; }

		protected ServiceLocator()
		{
			SimpleIoC = new SimpleIoc();
		}

		/// <summary>
		/// Retrievse an existing registered instance; this should be used MOST of the time.
		/// </summary>
		public T GetExistingInstance<T>() where T : class
		{
			return SimpleIoC.GetInstance<T>();
		}

		public T GetExistingInstanceOrDefault<T>() where T : class
		{
			// Checks registration first so an unregistered type returns null instead of the
			// exception GetInstance would raise.
			if (!SimpleIoC.IsRegistered<T>()) return default(T);
			return SimpleIoC.GetInstance<T>();
		}

		public T GetExistingInstance<T>(string key) where T : class
		{
			return SimpleIoC.GetInstance<T>(key);
		}

		/// <summary>
		/// Builds a fresh object each call without caching it, so later GetExistingInstance calls
		/// do not see it.
		/// </summary>
		public T GetNewInstance<T>() where T : class
		{
			return SimpleIoC.GetInstanceWithoutCaching<T>();
		}

		public T GetNewInstanceOrDefault<T>() where T : class
		{
			if (!SimpleIoC.IsRegistered<T>()) return default(T);
			return SimpleIoC.GetInstanceWithoutCaching<T>();
		}

		public T GetNewInstance<T>(string key) where T : class
		{
			return SimpleIoC.GetInstanceWithoutCaching<T>(key);
		}

		/// <summary>
		/// Registers a type as part of the service locator
		/// </summary>
		public void Register<T>() where T : class
		{
			SimpleIoC.Register<T>();
		}

		public void Register<T>(Func<T> tFactory) where T : class
		{
			SimpleIoC.Register(tFactory);
		}

		public void Register<T>(Func<T> tFactory, string key) where T : class
		{
			SimpleIoC.Register(tFactory, key);
		}

		public void Register<T1, T2>() where T1 : class where T2 : class, T1
		{
			SimpleIoC.Register<T1, T2>();
		}

		public void Unregister<T>() where T : class
		{
			SimpleIoC.Unregister<T>();
		}

		public void Unregister<T>(T instance) where T : class
		{
			SimpleIoC.Unregister(instance);
		}

		public void Unregister<T>(string key) where T : class
		{
			SimpleIoC.Unregister<T>(key);
		}

		/// <summary>
		/// Replace an existing type
		/// </summary>
		public void Replace<T>() where T : class
		{
			// Unregister runs first because registering a type that is already registered is
			// rejected by SimpleIoc.
			Unregister<T>();
			Register<T>();
		}

		public void Replace<T>(Func<T> tFactory) where T : class
		{
			Unregister<T>();
			Register(tFactory);
		}

		public void Replace<T>(Func<T> tFactory, string key) where T : class
		{
			Unregister<T>(key);
			Register(tFactory, key);
		}

		public bool IsRegistered<T>() where T : class
		{
			return SimpleIoC.IsRegistered<T>();
		}

		/// <summary>
		/// Clears every registration in this locator; the static Instance itself stays set.
		/// </summary>
		public void Reset()
		{
			SimpleIoC.Reset();
		}
	}
}
