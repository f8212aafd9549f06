using BeldeVia.Common;
using static BeldeVia.Common.Dongle;
using BeldeVia.Local.Properties;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BeldeVia.Local
{
	/// <summary>
	/// An instance of this class has to be created before any other framework function can be used.
	/// The destruction of this instance has to be the last function called of the framework.
	/// </summary>
	public abstract class Control : BeldeVia.Control
	{
		internal const ProductCode TrainingProductCode = ProductCode.NET; 
		internal const ProductCode RuntimeProductCode = ProductCode.Local;

		internal static int initializationCount = 0; 
		static readonly object initializationMut = new object();

		internal abstract BeldeVia.Common.Dongle.ProductCode getEncryptionProductCode();

		internal LibraryAccess LibraryAccess { get; private set; }

		bool initialized;

		#region helper functions

		protected Control(LibraryAccess libraryAccess, GpuMode gpuMode, List<int> gpuDevices, bool activateDebugLogging, CudaLoadMode cudaLoadMode)
			 : base(libraryAccess)
		{
			LibraryAccess = libraryAccess;

			// A null device list is treated as empty.
			if (gpuDevices == null)
			{
				gpuDevices = new List<int>();
			}

			// The shared count and the native library are set up and torn down under one lock, so
			// only the first controller loads and initializes, and only the last one disposed
			// deinitializes.
			lock (initializationMut)
			{
				if (initializationCount == 0)
				{
					// Perform software license check
					if (!RuntimeInformation.ProcessArchitecture.Equals(Architecture.Arm64) &&
						 !Dongle.Instance.TestRalteFenProductCode(getEncryptionProductCode()))
					{
						// A training licence missing while a runtime licence is present gets its
						// own message, telling the user only runtime use is licensed.
						if (getEncryptionProductCode() == ProductCode.NET && Dongle.Instance.TestRalteFenProductCode(ProductCode.Local))
							throw new LicenseException(Resources.Error_LicenseRuntime);
						else
							throw new LicenseException(Resources.Error_License);
					}

					#region Native Initialization

					Library.Load(gpuMode);

					Library.InitFunctionPointers();
					LibraryAccess.Initialize(-1, "", activateDebugLogging, cudaLoadMode);

					#endregion Native Initialization

					#region First time call section

					// calls which need to be made only the first (and only) time of Control class creation,
					// because the api is threadsafe

					try
					{
						// Don't initialize compute devices for CPU mode
						if (gpuMode != GpuMode.NoSupport)
						{
							LibraryAccess.InitializeComputeDevices((int)gpuMode, Helper.DeviceListToString(gpuDevices), null);
						}
					}
					catch (Exception initException)
					{
						// Device setup failed after the library was initialized; deinitialize
						// here, because the count stays zero and no Dispose of this instance will
						// do it.
						LibraryAccess.Deinitialize();
						throw initException;
					}

					#endregion First time call section
				}

				LibraryAccess = libraryAccess;
				++initializationCount;
				initialized = true;
			}
		}

		internal void Deinitialize()
		{
			LibraryAccess.Deinitialize();
		}

		protected override void Dispose(bool disposing)
		{
			// Only an instance that finished its constructor took part in the count, so a
			// constructor that threw never decrements it.
			if (disposing && initialized)
			{
				lock (initializationMut)
				{
					--initializationCount;
					if (initializationCount == 0)
					{
						Deinitialize();
					}
				}
			}
			base.Dispose(disposing);
		}

		public void GlobalConfig(string options) { LibraryAccess.GlobalConfig(options); }

		public void OptimizedGPUMemory(UInt64 MemorySize) { LibraryAccess.OptimizedGPUMemory(MemorySize); }

		public void OptimizedGPUMemoryMaxBinSize(UInt64 size) { GlobalConfig("optimized_gpu_memory_max_bin_size=" + size); }
	}
	#endregion helper functions
}
