// Stand-in for the parts of Windows' CLR and OLE that Mono lacks here: joining a COM class's events to the
// provider that its event interface names, and an OLE picture (IPictureDisp) over a bitmap handle.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using MaximusCOMLib;
using stdole;
namespace MaximusDriverStub
{
    public static class ComRuntime
    {
        // Creates, for the keyboard, the event provider that the ComEventInterface attribute names, as the CLR
        // does on Windows; the caller disposes it when done.
        public static _IKeyboardEvents_Event Events(object keyboard)
        {
            ComEventInterfaceAttribute events = (ComEventInterfaceAttribute) Attribute.GetCustomAttribute(typeof(_IKeyboardEvents_Event), typeof(ComEventInterfaceAttribute));
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return (_IKeyboardEvents_Event) Activator.CreateInstance(events.EventProvider, flags, null, new object[] { keyboard }, null);
        }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class Picture : IPictureDisp
    {
        public Picture(int handle, int width, int height)
        {
            this.Handle = handle;
            this.Width = width;
            this.Height = height;
        }

        public int Handle { get; private set; }
        public int hPal { get; set; }
        public short Type { get { return 1; } }
        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Render throws in this stub, whereas an OLE picture draws its bitmap into the given
        /// device context.
        /// </summary>
        public void Render(int hdc, int x, int y, int cx, int cy, int xSrc, int ySrc, int cxSrc, int cySrc, IntPtr prcWBounds)
        {
            throw new NotImplementedException();
        }
    }
}
