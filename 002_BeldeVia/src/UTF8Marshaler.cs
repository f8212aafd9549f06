/*
 * Custom marshaler that turns managed strings into NUL-terminated UTF-8 blocks on the unmanaged
 * heap and reads such blocks back; CleanUpNativeData releases blocks with FreeHGlobal, matching
 * the AllocHGlobal used here.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BeldeVia
{
	/// <summary>
	/// Passes strings to the engine as NUL-terminated UTF-8; the delegates name it by string in MarshalType.
	/// </summary>
	internal class UTF8Marshaler : ICustomMarshaler
	{
		static readonly UTF8Marshaler instance = new UTF8Marshaler();

		/// <summary>
		/// The cookie is ignored; one stateless instance serves every call.
		/// </summary>
		public static ICustomMarshaler GetInstance(string cookie) { return instance; }

		public IntPtr MarshalManagedToNative(object managedObj)
		{
			if (managedObj == null)
				return IntPtr.Zero;
			if (!(managedObj is string text))
				throw new MarshalDirectiveException(Local.Properties.Resources.UTF8MarshalerMustBeUsedOnAString);
			var bytes = Encoding.UTF8.GetBytes(text);
			// One byte more than the encoded text, for the terminator; "é" encodes to 2 bytes, so
			// 3 are allocated.
			var ptr = Marshal.AllocHGlobal(bytes.Length + 1);
			Marshal.Copy(bytes, 0, ptr, bytes.Length);
			Marshal.WriteByte(ptr, bytes.Length, 0);
			return ptr;
		}

		public object MarshalNativeToManaged(IntPtr pNativeData)
		{
			if (pNativeData == IntPtr.Zero)
				return null;
			int length = 0;
			// Length is the count of bytes before the first zero; nothing after it is read.
			while (Marshal.ReadByte(pNativeData, length) != 0)
				length++;
			var bytes = new byte[length];
			Marshal.Copy(pNativeData, bytes, 0, length);
			return Encoding.UTF8.GetString(bytes);
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
			if (pNativeData != IntPtr.Zero)
				Marshal.FreeHGlobal(pNativeData);
		}

		public void CleanUpManagedData(object managedObj) { }

		public int GetNativeDataSize() { return -1; }
	}
}
