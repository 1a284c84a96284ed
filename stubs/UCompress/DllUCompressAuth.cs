// Stand-in for the outside native helper DLL UCompress, which can't be had here: only the two members UExif.SetDateTime calls.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace UCompress
{
    public static class DllUCompressAuth
    {
        /// <summary>
        /// Allocates Size bytes of unmanaged memory and returns the pointer.
        /// </summary>
        public static unsafe sbyte* @new(uint Size)
        {
            return (sbyte*)Marshal.AllocHGlobal((int)Size).ToPointer();
        }

        /// <summary>
        /// Converts the UTF-16 string at WideCharStr (Count characters, or up to and including its
        /// terminating NUL when Count is -1) into the code page CodePage (0: the system's default),
        /// writes at most BufferSize bytes into MultiByteStr and returns the number written.
        /// </summary>
        public static unsafe int WideCharToMultiByte(uint CodePage, uint Flags, void* WideCharStr, int Count,
            sbyte* MultiByteStr, int BufferSize, int DefaultChar, int UsedDefaultChar)
        {
            char* chars = (char*)WideCharStr;
            if (Count == -1)
            {
                Count = 1;
                while (chars[Count - 1] != '\0')
                {
                    Count++;
                }
            }
            Encoding encoding = CodePage == 0 ? Encoding.Default : Encoding.GetEncoding((int)CodePage);
            byte[] bytes = encoding.GetBytes(new string(chars, 0, Count));
            int written = Math.Min(bytes.Length, BufferSize);
            Marshal.Copy(bytes, 0, (IntPtr)MultiByteStr, written);
            return written;
        }
    }
}
