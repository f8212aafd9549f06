using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using BeldeVia.Training;

namespace BeldeVia
{
    /// <summary>
    /// Control is the top layer of RalteFen's .NET wrapper. The control is the library's interface to the outside world.
    /// </summary>
    public abstract class Control : IControl
    {
        /// <summary>
        /// Rebuilt when null or when caching is off; always accessed under computeDevicesMutex.
        /// </summary>
        private List<IComputeDevice> computeDevices;
        private ILicense license;
        private readonly object computeDevicesMutex = new object();
        private readonly object licenseMutex = new object();

        public Control(ILibraryAccess libraryAccess)
        {
            LibraryAccess = libraryAccess;
        }

        public INameList<IWorkspace> Workspaces => GetWorkspaces();

        protected abstract INameList<IWorkspace> GetWorkspaces();

        /// <summary>
        /// The library access enables the programmer to directly call functions of the C-Library. The .NET wrapper provides
        /// all the constructs to write a complete VPT program. Therefore, this function is not needed. Use it only if you
        /// know what you are doing.
        /// </summary>
        public ILibraryAccess LibraryAccess { get; protected set; }
        
        /// <summary>
        /// The ImageCache is the buffer of all images that are handled by BeldeVia.
        /// It includes the loaded images and the training samples. The Image Cache 
        /// has not to be disposed manually.
        /// </summary>
        public IImageCache ImageCache { get; set; }
        
        /// <summary>
        /// Provides access to the compute devices.
        /// </summary>
        public List<IComputeDevice> ComputeDevices
        {
            get
            {
                lock (computeDevicesMutex)
                {
                    // With caching off, every read builds new ComputeDevice objects, so NVML
                    // handles are looked up again as well.
                    if (computeDevices == null || !LibraryAccess.UseCaching)
                    {
                        computeDevices = new List<IComputeDevice>();

                        // Read compute device XML information
                        var document = new XmlDocument();
                        var xml = LibraryAccess.ListComputeDevices();
                        document.LoadXml(xml);
                        // i is the position in document order and becomes xmlIndex, which can
                        // differ from the device's index attribute.
                        int i = 0;
                        foreach (XmlNode node in document.SelectNodes("//device"))
                        {
                            computeDevices.Add(new ComputeDevice(LibraryAccess, node as XmlElement, i++));
                        }
                    }
                    // The shared cached list is returned, so a caller that changes it changes the
                    // cache.
                    return computeDevices;
                }
            }
        }

        /// <summary>
        /// Provides read access all current log messages (no debug).
        /// </summary>
        public XmlDocument LogMessages
        {
            get
            {
                // The reader disposes the stream returned by the library.
                using (var sr = new StreamReader(LibraryAccess.GetLogMessages(false), Encoding.UTF8))
                {
                    var document = new XmlDocument();
                    document.AppendChild(document.CreateElement("log_messages"));
                    // A fragment accepts several top-level elements, which LoadXml would reject;
                    // wrapping them under log_messages yields a well-formed document.
                    var fragment = document.CreateDocumentFragment();
                    fragment.InnerXml = sr.ReadToEnd();
                    document.DocumentElement.AppendChild(fragment);
                    return document;
                }
            }
        }

        /// <summary>
        /// Provides read access all current log debug messages.
        /// </summary>
        public XmlDocument LogDebugMessages
        {
            get
            {
                using (var sr = new StreamReader(LibraryAccess.GetLogMessages(true), Encoding.UTF8))
                {
                    var document = new XmlDocument();
                    document.AppendChild(document.CreateElement("log_messages"));
                    var fragment = document.CreateDocumentFragment();
                    fragment.InnerXml = sr.ReadToEnd();
                    document.DocumentElement.AppendChild(fragment);
                    return document;
                }
            }
        }
        /// <summary>
        /// Provides read access to the sent log messages
        /// </summary>
        public XmlDocument LogMessagesFromStream(System.IO.Stream stream)
        {
            using (var sr = new StreamReader(LibraryAccess.ReadLogMessages(stream), Encoding.UTF8))
            {
                var document = new XmlDocument();
                document.AppendChild(document.CreateElement("log_messages"));
                var fragment = document.CreateDocumentFragment();
                fragment.InnerXml = sr.ReadToEnd();
                document.DocumentElement.AppendChild(fragment);
                return document;
            }
        }

        /// <summary>
        /// License details are saved in the License class.
        /// </summary>
        public ILicense License
        {
            get
            {
                lock (licenseMutex)
                {
                    // With caching off, the licence info is fetched and parsed again on every
                    // read.
                    if (license == null || !LibraryAccess.UseCaching)
                    {
                        license = new License(LibraryAccess);
                    }
                }

                return license;
            }
        }

        /// <summary>
        /// Provides the version of the C library.
        /// </summary>
        public IVersion CLibraryVersion
        {
            get
            {
                var document = new XmlDocument();
                document.LoadXml(LibraryAccess.Version());
                // Built anew on every read; no caching.
                return new Version(document.DocumentElement);
            }
        }

        /// <summary>
        /// Provides the version of the DotNET Wrapper
        /// </summary>
        public IVersion DotNETWrapperVersion => new Version(null);

        public void OptimizedGPUMemory(ulong value)
        {
            // Cached devices re-read the listing for their optimized memory values, so they see
            // this change without the cache being cleared.
            LibraryAccess.OptimizedGPUMemory(value);
        }

        public string ExecCommand(string commandName, string parameters = null)
        {
            return LibraryAccess.ExecCommand(commandName, parameters);
        }

        public byte[] ExecCommandGetByte(string commandName, string parameters = null)
        {
            return LibraryAccess.ExecCommandGetByte(commandName, parameters);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Managed members are released only on explicit Dispose; the finalizer passes false
            // and touches none of them.
            if (disposing)
            {
                LibraryAccess.Dispose();
                ImageCache?.Dispose();
            }
        }

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Control()
        {
            Dispose(false);
        }

        /// <summary>
        /// Method to initialize the library with specified mode and provided list of compute device IDs.
        /// </summary>
        /// <param name="mode">Defines the mode in which the compute devices are initialized. Must be <see cref="GpuMode"/>.</param>
        /// <param name="devicesList">The compute devices to use.</param>
        public void InitializeComputeDevices(Enum mode, List<int> devicesList)
        {
            // Any enum other than GpuMode throws. GpuMode.NoSupport skips the library call, yet still
            // clears the device cache below.
            if (mode is GpuMode GPUMode)
            {
                //GpuMode.NoSupport (no GPU) is not handed to the library: its initialization is skipped.
                if (GPUMode != GpuMode.NoSupport)
                {
                    LibraryAccess.InitializeComputeDevices((int)GPUMode, Helper.DeviceListToString(devicesList));
                }
            }
            else
            {
                throw new NotSupportedException(mode.GetType() + " is not valid");
            }
            // Clearing the cache makes the next ComputeDevices read reflect the initialised
            // devices, even with caching on.
            lock (computeDevicesMutex)
            {
                computeDevices = null;
            }
        }
        /// <summary>
        /// Method to stabilize the compute devices with the specified mode.
        /// </summary>
        /// <param name="mode">Defines the mode in which the compute devices are stabilized. Must be <see cref="StabilizeMode"/>.</param>
        public void StabilizeComputeDevices(Enum mode)
        {
            if (mode is StabilizeMode StabilizationMode)
            {
                // Unlike initialisation, stabilising leaves the cached device list in place.
                LibraryAccess.StabilizeComputeDevices((int)StabilizationMode);
            }
            else
            {
                throw new NotSupportedException(mode.GetType() + " is not valid");
            }
        }
    }
}
