/*
 * Holds the managed shapes of two COM structures passed to IViewObject.Draw. Both are
 * sequential-layout classes, so the marshaller lays out their fields in declaration order.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace Lorbelio.WebControls
{
    /// <summary>
    /// Native structures passed to UnsafeNativeMethods.IViewObject.
    /// </summary>
    internal static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        public class COMRECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// Converts position and size into edge coordinates. For example, a Rectangle at (10,
            /// 20) of size 30×40 gives left 10, top 20, right 40 and bottom 60.
            /// </summary>
            public COMRECT(Rectangle r)
            {
                left = r.X;
                top = r.Y;
                right = r.Right;
                bottom = r.Bottom;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public class tagDVTARGETDEVICE
        {
            [MarshalAs(UnmanagedType.U4)]
            public int tdSize;
            [MarshalAs(UnmanagedType.U2)]
            public short tdDriverNameOffset;
            [MarshalAs(UnmanagedType.U2)]
            public short tdDeviceNameOffset;
            [MarshalAs(UnmanagedType.U2)]
            public short tdPortNameOffset;
            [MarshalAs(UnmanagedType.U2)]
            public short tdExtDevmodeOffset;
        }
    }
}
