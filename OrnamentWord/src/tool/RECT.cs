/*
 * Sequential integer structs in the shape of the Win32 POINT and RECT types, marked Serializable
 * so values that contain them can be serialized.
 */
using System;

namespace OrnamentWord.tool
{
    [Serializable]
    public struct POINT //構造体
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

    }
    [Serializable]
    public struct RECT //構造体
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public RECT(int left, int top, int right, int bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

    }
}
