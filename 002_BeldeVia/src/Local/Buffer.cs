/*
 * Wraps a native buffer record (a 64-bit size and a data pointer) kept in a block of unmanaged
 * memory. The record is either filled by the native library or pointed at bytes owned by .NET. In
 * library mode, the constructor asks the library to initialize the block, and every reader
 * re-reads the record from that block before it uses size or data. In .NET mode, SetData fills the
 * local record copy, and reading Ptr writes that copy into the block. Dispose releases whatever
 * each mode acquired.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace BeldeVia.Local
{
    class Buffer : IDisposable
    {
        /// <summary>
        /// Hands the unmanaged block to the library for setup; the constructor calls this only in
        /// library mode.
        /// </summary>
        internal void InitBuffer(IntPtr ptr)
        {
            LibraryAccess.InitBuffer(ptr);
        }

        /// <summary>
        /// Called only from Dispose in library mode, while the block at ptr is still allocated.
        /// </summary>
        internal void FreeBuffer(IntPtr ptr)
        {
            LibraryAccess.FreeBuffer(ptr);
        }

        #region Fields
        bool libraryAllocation;
        /// <summary>
        /// Local copy of the record; in library mode the block at ptr is authoritative, in .NET
        /// mode this copy is.
        /// </summary>
        RALTEFEN_BUFFER buffer;
        IntPtr ptr = IntPtr.Zero;
        /// <summary>
        /// Holds the pin taken by SetData(byte[]) so the array cannot move while native code holds
        /// its address.
        /// </summary>
        System.Runtime.InteropServices.GCHandle handle;
        #endregion

        // specify if memory is allocated by the library or by .NET
        internal Buffer(bool libraryAllocation = true)
        {
            this.libraryAllocation = libraryAllocation;
            // The block is sized to the record and allocated in both modes.
            this.ptr = Marshal.AllocHGlobal(Marshal.SizeOf<RALTEFEN_BUFFER>(buffer));
            if (libraryAllocation)
                InitBuffer(ptr);
        }

        internal IntPtr Ptr
        {
            get
            {
                // update buffer prior to returning Ptr
                if (!libraryAllocation)
                    Marshal.StructureToPtr(buffer, ptr, false);
                
                return ptr;
            }
        }
        
        internal struct RALTEFEN_BUFFER
        {
            public long size;
            public IntPtr data;
        }
        
        internal string ToString()
        {
            // update buffer prior to dereferencing Ptr
            if (libraryAllocation)
                buffer = (RALTEFEN_BUFFER)Marshal.PtrToStructure(this.ptr, typeof(RALTEFEN_BUFFER));
            // The last byte is excluded from the decoded text, so a size of 6 decodes 5 bytes; a
            // size of 0 or 1 gives an empty string.
            if (buffer.size < 2)
                return "";
            byte[] o = new byte[(int)buffer.size - 1];
            Marshal.Copy(buffer.data, o, 0, o.Length);
            return Encoding.UTF8.GetString(o);
        }

        internal byte[] ToArray()
        {
            // update buffer prior to dereferencing Ptr
            if (libraryAllocation)
                buffer = (RALTEFEN_BUFFER)Marshal.PtrToStructure(this.ptr, typeof(RALTEFEN_BUFFER));
            var output = new byte[(int)buffer.size];
            Marshal.Copy(buffer.data, output, 0, (int)buffer.size);
            return output;
        }

        internal List<byte[]> ToChunkList(int chunkSize = 1024 * 1024 * 1024)
        {
            // update buffer prior to dereferencing Ptr
            if (libraryAllocation)
                buffer = (RALTEFEN_BUFFER)Marshal.PtrToStructure(this.ptr, typeof(RALTEFEN_BUFFER));

            var output = new List<byte[]>();

            // adjust chunk size if needed
            chunkSize = (int)Math.Min(chunkSize, buffer.size);

            // loop through buffer and add data to list
            var data = buffer.data;
            var remainingSize = buffer.size;
            while (remainingSize > 0)
            {
                var currChunkSize = (int)Math.Min(chunkSize, remainingSize);
                var chunk = new byte[currChunkSize];
                Marshal.Copy(data, chunk, 0, currChunkSize);
                output.Add(chunk);
                data = IntPtr.Add(data, currChunkSize);
                remainingSize -= currChunkSize;
            }
            return output;
        }

        internal void SetData(byte[] data)
        {
            // set pointer to data and length - memory allocated by .NET (pinned)
            if (!libraryAllocation)
            {
                // The pin lasts until Dispose frees the handle.
                handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                buffer.data = handle.AddrOfPinnedObject();
                buffer.size = data.Length;
            }
        }

        internal void SetData(System.IO.Stream stream, bool seekFromBegin=true)
        {
            // jump to the start of the stream (we always read the entire stream into the buffer)
            if (seekFromBegin)
                stream.Seek(0, System.IO.SeekOrigin.Begin);

            // set pointer to data and length - memory allocated by .NET (pinned)
            if (!libraryAllocation)
            {
                var streamLen = stream.Length;
                // Room for the whole stream is reserved up front; the loop copies 81920-byte reads
                // into it, advancing dataPtr by the count actually read.
                allocatedData = System.Runtime.InteropServices.Marshal.AllocHGlobal((IntPtr)streamLen);

                var dataPtr = allocatedData;
                byte[] buffer = new byte[81920];
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    Marshal.Copy(buffer, 0, dataPtr, count);
                    dataPtr = IntPtr.Add(dataPtr, count);
                }
                this.buffer.data = allocatedData;
                // Size comes from the stream length, not from the total of the reads.
                this.buffer.size = streamLen;
            }
        }

        #region IDisposable Members
        ~Buffer()
        {
            // Passing false skips every release step in Dispose, because all freeing sits in the
            // disposing branch.
            Dispose(false);
        }
        #endregion

        public Int64 GetSize()
        {
            // update buffer prior to dereferencing Ptr
            if (libraryAllocation)
                buffer = (RALTEFEN_BUFFER)Marshal.PtrToStructure(this.ptr, typeof(RALTEFEN_BUFFER));
            return buffer.size;
        }

        public IntPtr GetDataPtr()
        {
            // update buffer prior to dereferencing Ptr
            if (libraryAllocation)
                buffer = (RALTEFEN_BUFFER)Marshal.PtrToStructure(this.ptr, typeof(RALTEFEN_BUFFER));
            return buffer.data;
        }

#region IDisposable Members
        bool disposed;

        IntPtr allocatedData = IntPtr.Zero;
        // to modify this method, see
        // http://msdn.microsoft.com/en-us/library/b1yfkh5e(VS.71).aspx
        public void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops.
            if (disposed)
                return;

            if (disposing)
            {
                disposed = true;
                // The library buffer is freed before the block itself, because FreeBuffer still
                // reads the record at ptr.
                if (libraryAllocation)
                    FreeBuffer(ptr);
                if (handle.IsAllocated)
                    handle.Free();
                if (allocatedData != IntPtr.Zero)
                    Marshal.FreeHGlobal(allocatedData);
                  
                Marshal.FreeHGlobal(ptr);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Everything is already released, so the finalizer has no work left.
            GC.SuppressFinalize(this);
        }
#endregion
    }
}
