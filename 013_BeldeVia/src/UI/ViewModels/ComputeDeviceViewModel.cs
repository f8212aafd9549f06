/*
 * Exposes the compute devices of a control and toggles optimized GPU memory on the devices whose
 * type is "cuda". Sizes are held in MiB and shifted to and from bytes by 20 bits. The toggle turns
 * the feature off when any such device has it on; otherwise it requests the desired size after
 * checking it against the smallest device memory. Failures are reported through an error box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Common.Utilities;
using BeldeVia.UI.Properties;

namespace BeldeVia.UI.ViewModels
{
    public class ComputeDeviceViewModel : ViewModelBase
    {
        private const ulong DefaultOptimizedMemoryValue = 2048;

        public ComputeDeviceViewModel(IControl control)
        {
            Devices = control.ComputeDevices;

            if (GpuDevices.Count() > 0)
            {
                // The first GPU's reported optimized size in bytes becomes MiB, e.g. 2147483648 >>
                // 20 = 2048; a result of 0 falls back to the 2048 default.
                DesiredOptimizedGpuMemorySize = GpuDevices.First().OptimizedGpuMemory >> 20;
                if (DesiredOptimizedGpuMemorySize == 0) DesiredOptimizedGpuMemorySize = DefaultOptimizedMemoryValue;
            }

            ToggleOptimizedGpuMemoryCommand = new RelayCommand(() =>
            {
                try
                {
                    if (UsingOptimizedGpuMemory)
                        control.OptimizedGPUMemory(0);
                    else
                    {
                        if (DesiredOptimizedGpuMemorySize > MemorySize)
                            throw new InvalidArgumentException(string.Format(Resources.NotEnoughMemory, DesiredOptimizedGpuMemorySize, MemorySize));
                        control.OptimizedGPUMemory(DesiredOptimizedGpuMemorySize << 20);
                    }
                }
                catch (System.Exception e)
                {
                    RaisePropertyChanged(nameof(GpuDevices));
                    RaisePropertyChanged(nameof(UsingOptimizedGpuMemory));

                    var message = e.Message;
                    // Keeps the innermost exception's message, which replaces each outer one in
                    // turn.
                    while (e.InnerException != null)
                    {
                        message = e.InnerException.Message;
                        e = e.InnerException;
                    }

                    if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IErrorMessageBoxService>())
                        ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(message, Resources.Error);
                }

                // Raised on success and failure alike so bound controls re-read state from the
                // devices.
                RaisePropertyChanged(nameof(GpuDevices));
                RaisePropertyChanged(nameof(UsingOptimizedGpuMemory));
                RaisePropertyChanged(nameof(OptimizedGpuMemoryAmount));

            }, () => GpuDevices.Count() > 0);
        }

        public IEnumerable<IComputeDevice> Devices { get; set; }

        public IEnumerable<IComputeDevice> GpuDevices => Devices.Where(d => d.Type == "cuda");

        public IRelayCommand ToggleOptimizedGpuMemoryCommand { get; internal set; }

        public bool UsingOptimizedGpuMemory => GpuDevices.Any(o => o.OptimizedGpuMemoryEnabled);

        public ulong OptimizedGpuMemoryAmount => GpuDevices.Count() == 0 ? 0 : GpuDevices.Min(o => o.OptimizedGpuMemory) >> 20;

        /// <summary>
        /// Smallest memory among all GPUs, so with 8192 and 4096 MiB devices a desired size of 6000
        /// is refused by the toggle.
        /// </summary>
        public ulong MemorySize => GpuDevices.Count() == 0 ? 0 : GpuDevices.Min(o => o.Memory) >> 20;

        public ulong DesiredOptimizedGpuMemorySize { get; set; }
    }
}
