/*
 * Declares the user32 window-placement functions that MainWindow uses to restore its saved
 * position at start and to record it when closing.
 */
using System;
using System.Runtime.InteropServices;

//よく使うメソッドをラップしたようなもの

namespace OrnamentWord.tool
{
    /// <summary>
    /// P/Invoke functions
    /// </summary>
    public class NativeMethods
    {
        /// <summary>
        /// The structure is passed by reference and must have its length field set before the call.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetWindowPlacement(
          IntPtr hWnd,
          [In] ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        public static extern bool GetWindowPlacement(
          IntPtr hWnd,
          out WINDOWPLACEMENT lpwndpl);
    }
}
