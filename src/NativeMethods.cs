/*
 * Imports the Win32 SetParent function from user32.dll, which places a child window under a new
 * parent window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Levfier
{
    internal static class NativeMethods
    {
        [DllImport("user32.dll", EntryPoint = "SetParent")]
        public static extern IntPtr SetParent(IntPtr child, IntPtr newParent);
    }
}
