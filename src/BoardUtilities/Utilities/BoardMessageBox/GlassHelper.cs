/*
 * Lets a shown WPF window draw the Desktop Window Manager glass frame into its client area by
 * calling dwmapi.dll through P/Invoke. ExtendGlassFrame checks composition first, then takes the
 * window handle, clears both backgrounds and passes the margins.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace BoardUtilities
{
    /// <summary>
    /// Extends the Aero glass frame of a window into its client area (Desktop Window Manager, Windows only).
    /// </summary>
    public static class GlassHelper
    {
        /// <summary>
        /// Sequential layout matches the native MARGINS struct, so the field order Left, Right,
        /// Top, Bottom must stay as it is.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MARGINS
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;
        }

        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into a thrown exception instead of a return
        /// code.
        /// </summary>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        private static extern void DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS margins);

        [DllImport("dwmapi.dll", PreserveSig = false)]
        private static extern bool DwmIsCompositionEnabled();

        public static bool ExtendGlassFrame(Window window, Thickness margin)
        {
            // Without composition there is no glass, so the method returns false and changes
            // nothing.
            if (!DwmIsCompositionEnabled())
                return false;

            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            if (hwnd == IntPtr.Zero)
                throw new InvalidOperationException("The Window must be shown before extending glass.");

            // Set the background to transparent from both the WPF and Win32 perspectives
            window.Background = Brushes.Transparent;
            HwndSource.FromHwnd(hwnd).CompositionTarget.BackgroundColor = Colors.Transparent;

            // Margins are truncated from double to int, so 10.7 becomes 10.
            MARGINS margins = new MARGINS
            {
                Left = (int)margin.Left,
                Right = (int)margin.Right,
                Top = (int)margin.Top,
                Bottom = (int)margin.Bottom
            };
            DwmExtendFrameIntoClientArea(hwnd, ref margins);
            return true;
        }
    }
}
