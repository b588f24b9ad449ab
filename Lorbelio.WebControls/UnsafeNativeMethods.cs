/*
 * Declares the IViewObject COM interface so that a COM object can be cast to it and asked to paint
 * itself onto a device context. The same interface identifier is also exposed as a Guid field.
 */
using System;
using System.Runtime.InteropServices;

namespace Lorbelio.WebControls
{
    /// <summary>
    /// COM interop that HtmlAnalysis uses to paint a browser's page into a bitmap.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        public static Guid IID_IViewObject = new Guid("0000010d-0000-0000-C000-000000000046");

        [ComImport, Guid("0000010d-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IViewObject
        {
            /// <summary>
            /// PreserveSig makes Draw return the HRESULT as an int instead of throwing on failure,
            /// so callers have to check the returned value themselves.
            /// </summary>
            [PreserveSig]
            int Draw(
                [MarshalAs(UnmanagedType.U4)] int dwDrawAspect,
                int lindex,
                IntPtr pvAspect,
                [In] NativeMethods.tagDVTARGETDEVICE ptd,
                IntPtr hdcTargetDev,
                IntPtr hdcDraw,
                [In] NativeMethods.COMRECT lprcBounds,
                [In] NativeMethods.COMRECT lprcWBounds,
                IntPtr pfnContinue,
                [In] int dwContinue);
        }
    }
}
