// Stand-in for the Optimus Maximus keyboard and its COM driver: it keeps what is written to the keyboard and
// raises the keyboard's events; it is not a model of the hardware. Install registers it as the object that
// creating a KeyboardClass gives, through Mono's object-creation table (Mono has no CoCreateInstance here).
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using MaximusCOMLib;
using stdole;
namespace MaximusDriverStub
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class KeyboardDevice : IKeyboard, IConnectionPointContainer
    {
        private const int KeyCount = (int) MaximusConstants.KeyCount;
        private readonly IntPtr point = connection_point_create();
        public bool Connected;
        // Per key: the image file's bytes, or the handle of the bitmap or picture; and whether the keyboard
        // took the handle to delete it.
        public readonly object[] Images = new object[KeyCount];
        public readonly bool[] HandlesTaken = new bool[KeyCount];
        public readonly ushort[] Actions = new ushort[KeyCount];
        public uint Brightness;
        public bool AutoBrightness;
        public uint SleepModeDelay;
        public bool VDriveMounted;
        public byte[] Firmware;

        public static KeyboardDevice Install()
        {
            KeyboardDevice device = new KeyboardDevice();
            FieldInfo field = typeof(ExtensibleClassFactory).GetField("hashtable", BindingFlags.NonPublic | BindingFlags.Static);
            ((Hashtable) field.GetValue(null))[typeof(KeyboardClass)] = new ObjectCreationDelegate(aggregator => Marshal.GetIUnknownForObject(device));
            return device;
        }

        public void Connect()
        {
            this.Connected = true;
            this.Raise(sink => sink.OnConnect());
        }

        public void Press(uint key_index)
        {
            this.Raise(sink => sink.OnKeyDown(key_index));
            this.Raise(sink => sink.OnKeyUp(key_index));
        }

        public void Unplug()
        {
            this.Connected = false;
            this.Raise(sink => sink.OnDisconnect());
        }

        public void WriteImageFromFile(uint key_index, string file_path)
        {
            this.WriteImage(key_index, File.ReadAllBytes(file_path), false);
        }

        public void WriteImageFromHbitmap(uint key_index, int hbitmap)
        {
            this.WriteImage(key_index, hbitmap, false);
        }

        public void WriteImageFromHbitmapAndDeleteObject(uint key_index, int hbitmap)
        {
            this.WriteImage(key_index, hbitmap, true);
        }

        public void WriteIPictureDisp(uint key_index, IPictureDisp picture)
        {
            this.WriteImage(key_index, picture.Handle, false);
        }

        public void WriteKeyActionByVirtualKey(uint key_index, ushort virtual_key)
        {
            this.CheckKey(key_index);
            this.Actions[key_index] = virtual_key;
        }

        public void UnmountVDrive()
        {
            this.CheckConnected();
            this.VDriveMounted = false;
        }

        public void MountVDrive()
        {
            this.CheckConnected();
            this.VDriveMounted = true;
        }

        public void UpgradeFirmwareFromFile(string file_path)
        {
            this.CheckConnected();
            this.Firmware = File.ReadAllBytes(file_path);
        }

        public unsafe void UpgradeFirmwareFromBuffer(ref byte buffer, uint buffer_size)
        {
            this.CheckConnected();
            this.Firmware = new byte[buffer_size];
            fixed (byte* bytes = &buffer)
            {
                Marshal.Copy((IntPtr) bytes, this.Firmware, 0, (int) buffer_size);
            }
        }

        public void WriteSleepModeDelay(uint delay)
        {
            this.CheckConnected();
            this.SleepModeDelay = delay;
        }

        public void WriteBrightness(uint brightness, bool auto_mode)
        {
            this.CheckConnected();
            this.Brightness = brightness;
            this.AutoBrightness = auto_mode;
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IKeyboardEvents).GUID)
            {
                // An unknown interface gives ArgumentException in this stub, while a COM
                // connection-point container reports it with CONNECT_E_NOCONNECTION.
                throw new ArgumentException("The keyboard has no connection point for " + riid);
            }
            ppCP = (IConnectionPoint) Marshal.GetObjectForIUnknown(this.point);
        }

        /// <summary>
        /// This stub throws, unlike a COM connection-point container, which gives an enumerator
        /// over its connection points.
        /// </summary>
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        private void WriteImage(uint key_index, object image, bool handle_taken)
        {
            this.CheckKey(key_index);
            this.Images[key_index] = image;
            this.HandlesTaken[key_index] = handle_taken;
        }

        private void CheckKey(uint key_index)
        {
            this.CheckConnected();
            if (key_index >= KeyCount)
            {
                throw new ArgumentOutOfRangeException("key_index", key_index, "The keyboard has " + KeyCount + " keys.");
            }
        }

        private void CheckConnected()
        {
            if (!this.Connected)
            {
                throw new InvalidOperationException("The keyboard is not connected.");
            }
        }

        private void Raise(Action<_IKeyboardEvents> raise)
        {
            IntPtr[] sinks = new IntPtr[64];
            int count = connection_point_sinks(this.point, sinks, sinks.Length);
            for (int i = 0; i < count; i++)
            {
                raise((_IKeyboardEvents) Marshal.GetObjectForIUnknown(sinks[i]));
            }
        }

        [DllImport("connection_point")]
        private static extern IntPtr connection_point_create();

        [DllImport("connection_point")]
        private static extern int connection_point_sinks(IntPtr point, [Out] IntPtr[] sinks, int max);
    }
}
