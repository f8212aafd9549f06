/*
 * Wraps an image structure kept in unmanaged memory at ptr so it can act as a RawImage, and lets
 * several wrappers share one native image. An image can come from a file path, from a stream
 * through the nested factory, or from another IImage. A LibraryImage source is shared by copying
 * its pointer and registering on its ReferenceCounter. Any other source has its interleaved buffer
 * or its planes described to the native side. Size and format properties read the cached
 * nativeStruct, which GetImage refreshes from ptr. The shared counter reports approximate pixel
 * bytes to the garbage collector, and the last holder to dispose frees the native image while the
 * library handle is non-zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

using BeldeVia.Local.Properties;

namespace BeldeVia.Local
{
	public class LibraryImage : RawImage, IDisposable
	{
		/// <summary>
		/// Sequential layout keeps the fields in declared order, which the copies to and from ptr
		/// through PtrToStructure and StructureToPtr rely on.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		struct RALTEFEN_IMAGE
		{
			public uint width;
			public uint height;
			public uint channels;
			public IntPtr data;
			/// <summary>
			/// 0 means 8-bit, and ChannelDepth reads any other value as 16-bit; channel_depth + 1
			/// is used as bytes per sample in the memory-pressure formulas.
			/// </summary>
			public uint channel_depth;
			/// <summary>
			/// Row stride in bytes, which may exceed width * channels * bytes per sample when rows
			/// are padded.
			/// </summary>
			public uint step;
		};

		/// <summary>
		/// Managed copy of the struct at ptr; it is stale after native calls write to ptr until it
		/// is re-read, as at 50 and 216.
		/// </summary>
		RALTEFEN_IMAGE nativeStruct;
		IntPtr ptr;

		IImageLock imageLock;
		/// <summary>
		/// Shared by every wrapper of the same ptr; it is internal so the factory can set its
		/// pressure.
		/// </summary>
		internal ReferenceCounter referenceCounter;
		bool disposed;

		internal LibraryImage(ImageFormat serializationFormatHint = ImageFormat.Auto)
		{
			// Allocates only the struct itself, not pixel storage; InitImage prepares it before a
			// load or create call fills it.
			ptr = Marshal.AllocHGlobal(Marshal.SizeOf<RALTEFEN_IMAGE>(nativeStruct));
			LibraryAccess.InitImage(ptr);
			referenceCounter = new ReferenceCounter();
			SerializationFormatHint = serializationFormatHint;
		}


		/// <summary>
		/// Generates a new image by loading it from the specified location.
		/// </summary>
		/// <param name="path">The location of the image file to be loaded.</param>
		public LibraryImage(string path) : this(ImageFormat.Auto)
		{
			Library.Check(Library.raltefen_load_image(path, Ptr));

			// The native load filled the struct at ptr, so it is copied back before the sizes are
			// read.
			nativeStruct = (RALTEFEN_IMAGE)Marshal.PtrToStructure(ptr, typeof(RALTEFEN_IMAGE));
			// Example: 640x480 with 3 channels at 8 bits gives 640*480*3*(0+1) = 921600 bytes.
			referenceCounter.MemoryPressure = nativeStruct.height * nativeStruct.width * nativeStruct.channels * (nativeStruct.channel_depth + 1) ;
		}

		internal LibraryImage(IImage image)
		{
			if (image is LibraryImage)
			{
				LibraryImage copyFrom = image as LibraryImage;
				// No allocation here; both wrappers point at the same native struct and pixels.
				ptr = copyFrom.ptr;
				nativeStruct = copyFrom.nativeStruct;

                SerializationFormatHint = copyFrom.SerializationFormatHint;
                Transparency = nativeStruct.channels == 4;

				referenceCounter = copyFrom.referenceCounter;
				// Raising the count keeps the native image alive until every sharing wrapper has
				// been disposed.
				referenceCounter.Register();
			}
			else
			{
				ptr = Marshal.AllocHGlobal(Marshal.SizeOf<RALTEFEN_IMAGE>(nativeStruct));
				LibraryAccess.InitImage(ptr);
				referenceCounter = new ReferenceCounter();
				
				// The lock stays in a field and is disposed only in Dispose.
				imageLock = image.Lock;
				nativeStruct.width = (uint)image.Width;
				nativeStruct.height = (uint)image.Height;
				nativeStruct.channels = (uint)image.Channels;
				nativeStruct.channel_depth = (uint)image.ChannelDepth;

				// A single-channel planar lock falls through to the interleaved path and uses
				// PixelData.
				if(imageLock is IPlanarImageLock && nativeStruct.channels > 1)
				{
					IPlanarImageLock planarData = imageLock as IPlanarImageLock;
					
					IntPtr[] data = planarData.PixelDatas;
					int[] steps = planarData.Steps;

					// Every plane must use steps[0]; for example, steps {100, 100, 104} throw.
					if(steps.ToList().FindAll(o => o != steps[0]).Count != 0)
						throw new NotSupportedException(Resources.Error_AllChannelsMustHaveSameStep);

					// The plane count sets how many pointers are passed; the remaining slots get
					// IntPtr.Zero.
					switch(data.Length)
					{
						case 2:
							LibraryAccess.CreateImage(ptr, (uint)image.Width, (uint)image.Height, (uint)steps[0], image.ChannelDepth, data[0], data[1], IntPtr.Zero, IntPtr.Zero);
							break;
						case 3:
							LibraryAccess.CreateImage(ptr, (uint)image.Width, (uint)image.Height, (uint)steps[0], image.ChannelDepth, data[0], data[1], data[2], IntPtr.Zero);
							break;
						case 4:
							LibraryAccess.CreateImage(ptr, (uint)image.Width, (uint)image.Height, (uint)steps[0], image.ChannelDepth, data[0], data[1], data[2], data[3]);
							break;
					}
				}
				else
				{
					// The struct points straight at the source's pixels, so the red/blue swap
					// below writes into the source's own buffer.
					nativeStruct.data = imageLock.PixelData;

					// In RGB mode we switch red and blue to create an image in BGR order which is the native imaging format of RalteFenVisionSuite.
					if (image.RGBOrder == ImageRGBOrder.RGB)
					{
						switch (image.ChannelDepth)
						{
							case ImageChannelDepth.Depth8:
								unsafe
								{
									byte* pixelData = (byte*)nativeStruct.data;
									byte temp = 0;
									int channels = image.Channels;
									// Each row starts at its step and only its width*channels bytes
									// are swapped, so padding past them is left alone. Example:
									// Width 9, Step 30 swaps at 0, 3, ... 24, then at 30, 33, ... 54.
									int step = imageLock.Step / ((int)ImageChannelDepth.Depth8 + 1);

									for (int y = 0; y < image.Height; y++)
									for (int i = y * step; i < y * step + image.Width * channels; i += channels)
									{
										// Swaps the first and third samples of each pixel; a
										// fourth channel stays in place.
										temp = pixelData[i + 2];
										pixelData[i + 2] = pixelData[i];
										pixelData[i] = temp;
									}
								}
								break;
							case ImageChannelDepth.Depth16:
								unsafe
								{
									short* pixelData = (short*)nativeStruct.data;
									short temp = 0;
									int channels = image.Channels;
									// Step is in bytes, so dividing by 2 turns it into a count of
									// 16-bit elements; only width*channels of each row are swapped.
									// Example: Width 9, Step 60 swaps at 0, 3, ... 24, then at 30.
									int step = imageLock.Step / ((int)ImageChannelDepth.Depth16 + 1);

									for (int y = 0; y < image.Height; y++)
									for (int i = y * step; i < y * step + image.Width * channels; i += channels)
									{
										temp = pixelData[i + 2];
										pixelData[i + 2] = pixelData[i];
										pixelData[i] = temp;
									}
								}
								break;
							// Other depths are left unswapped.
							default:
								break;
						}
					}
					nativeStruct.step = (uint)imageLock.Step;
					// Writes the filled struct into ptr so native calls see the wrapped buffer and
					// its step.
					Marshal.StructureToPtr(nativeStruct, ptr, false);
				}
			}

			// For a shared image this sets the counter's existing pressure again; the setter
			// removes the old amount first, so the total is not doubled.
			referenceCounter.MemoryPressure = nativeStruct.height * nativeStruct.width * nativeStruct.channels * (nativeStruct.channel_depth + 1);
		}

		internal IntPtr Ptr
		{
			get { return ptr; }
		}

		public override int Width
		{
			get { return (int)nativeStruct.width; }
		}

		public override int Height
		{
			get { return (int)nativeStruct.height; }
		}

		public override int Channels
		{
			get { return (int)nativeStruct.channels; }
		}

		public override ImageChannelDepth ChannelDepth
		{
			get
			{
				if (nativeStruct.channel_depth == 0)
				{
					return ImageChannelDepth.Depth8;
				}
				else
				{
					return ImageChannelDepth.Depth16;
				}
			}
		}

		protected override IntPtr Data
		{
			get { return nativeStruct.data; }
		}

		protected override int Step
		{
			get { return (int)nativeStruct.step; }
		}

		public IImageLock Lock
		{
			get { throw new NotSupportedException(); }
		}

		internal IImage GetImage()
		{
			// Native calls may have written into ptr since the last copy, so the struct is re-read
			// first; zero width or height yields null.
			nativeStruct = (RALTEFEN_IMAGE)Marshal.PtrToStructure(ptr, typeof(RALTEFEN_IMAGE));
            if (nativeStruct.width == 0 || nativeStruct.height == 0)
                return null;
			// The result shares ptr and registers on the same counter.
			return new LibraryImage((IImage)this);
		}

		public void NativeCopy(uint channels_step, IntPtr[] channels)
		{
			// Channels chooses how many entries of channels are read, so the array must hold at
			// least that many.
			switch (Channels)
			{
				case 1:
					LibraryAccess.CreatePlanarImage(ptr, channels_step, channels[0], IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
					break;
				case 2:
					LibraryAccess.CreatePlanarImage(ptr, channels_step, channels[0], channels[1], IntPtr.Zero, IntPtr.Zero);
					break;
				case 3:
					LibraryAccess.CreatePlanarImage(ptr, channels_step, channels[0], channels[1], channels[2], IntPtr.Zero);
					break;
				case 4:
					LibraryAccess.CreatePlanarImage(ptr, channels_step, channels[0], channels[1], channels[2], channels[3]);
					break;
				default:
					throw new NotSupportedException(Resources.Error_UnsupportedNumberOfChannels);
			}
		}

		internal class ReferenceCounter
		{
			long pressure;
			object mutex = new object();
			/// <summary>
			/// Starts at 1, for the wrapper that created the counter.
			/// </summary>
			internal int count = 1;

			internal ReferenceCounter() { }

			internal int Count
			{
				get
				{
					lock (mutex)
					{
						return count;
					}
				}
			}
			internal void Register()
			{
				lock (mutex)
					++count;
			}
			internal int DeRegister()
			{
				lock (mutex)
					return --count;
			}
			internal long MemoryPressure
			{
				get { return pressure; }
				set 
				{
					lock (mutex)
					{
						// Swaps the old amount for the new one, so each counter reports only one
						// amount. Example: setting 921600 and then 0 removes 921600 and adds
						// nothing.
						if (pressure > 0)
							GC.RemoveMemoryPressure(pressure);

						if (value > 0)
							GC.AddMemoryPressure(value);

						pressure = value;
					}
				}
			}
		}

		#region Dispose
		private void Dispose(bool isFinalizer)
		{
			// Each instance gives up its hold once, however often it is disposed.
			if (disposed)
				return;
			disposed = true;
			// Only the last holder frees the native memory. The Library.Handle check skips freeing
			// once the native library handle is zero. The decrement hands back the count it left, so
			// two holders disposed at once never both see zero.
			if (referenceCounter.DeRegister() == 0)
            {
                if (Library.Handle != IntPtr.Zero)
                {
                    referenceCounter.MemoryPressure = 0;
                    LibraryAccess.FreeImage(ptr);
                    Marshal.FreeHGlobal(ptr);
                    nativeStruct.data = IntPtr.Zero;
                    base.Dispose();
                }
			}

			// Each instance disposes its own lock, whatever the shared count.
			if (imageLock != null)
				imageLock.Dispose();

			GC.SuppressFinalize(this);
		}

		public void Dispose()
		{
			Dispose(false);
		}

		/// <summary>
		/// An exception escaping a finalizer would end the process, so it is caught and only
		/// printed to debug output.
		/// </summary>
		~LibraryImage()
		{
			try
			{
				Dispose(true);
			}
			catch (Exception e)
			{
                Debug.Print("Problems disposing in finalizer");
                Debug.Print(e.ToString());
                Debug.Print(e.StackTrace);
            }
		}
		#endregion

		class ImageFactory : IImageFactory
		{
			public IImage Load(Stream stream, ImageFormat hint)
			{
                try
                {
                    // An empty memory stream returns null before any native memory is allocated.
                    if (stream is MemoryStream && stream.Length == 0)
                        return null;

                    LibraryImage image = new LibraryImage();
				    using (Buffer buffer = new Buffer(false))
				    {
					    // ToArray copies a MemoryStream's whole contents whatever its Position;
					    // other streams are read from their current position.
					    if (stream is MemoryStream)
						    buffer.SetData((stream as MemoryStream).ToArray());
						else
						{
							using (MemoryStream s = new MemoryStream())
                            {
								stream.CopyTo(s);
								buffer.SetData(s.ToArray());
                            }
						}
						Library.Check(Library.raltefen_load_image_from_memory(buffer.Ptr, (uint)hint, image.Ptr));
						// Same byte count as the constructors' formula, taken here from the
						// properties.
						image.referenceCounter.MemoryPressure = (image.Height * image.Width * image.Channels) * (image.ChannelDepth == ImageChannelDepth.Depth8 ? 1 : 2);
				    }
				    return image;
                }
                catch (ArgumentException)
                {
                    return null;
                }
			}
		}

		public static IImageFactory Factory
		{
			// Each read returns a new factory.
			get { return new ImageFactory(); }
		}

		public override void Save(Stream stream, ImageFormat imageFormat)
		{
			using (Buffer buffer = new Buffer(true))
			{
				// The native side encodes into the buffer, and its bytes are then written at the
				// stream's current position.
				Library.Check(Library.raltefen_save_image_to_memory(Ptr, buffer.Ptr, (uint)imageFormat));
				byte[] bytes = buffer.ToArray();
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
