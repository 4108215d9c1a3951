/*
 * Mirrors the Win32 WINDOWPLACEMENT structure with sequential layout so native window functions
 * can use it, and marks it serializable.
 */
using System;
using System.Runtime.InteropServices;

namespace OrnamentWord.tool
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public SW showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }
}
