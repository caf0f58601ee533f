// An example caller of MaximusCOMLib, run here on the stand-in driver of stubs/.
using System;
using MaximusCOMLib;
using MaximusDriverStub;
namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exactly two arguments are needed, the key image file and the firmware file; any
            // other count prints usage and returns 2.
            if (args.Length != 2)
            {
                Console.WriteLine("usage: mono Example.exe IMAGE FIRMWARE");
                return 2;
            }
            // Installed before the keyboard is created so that creating it gives this device,
            // which is kept to press keys, unplug and read back what was written.
            KeyboardDevice device = KeyboardDevice.Install();
            Keyboard keyboard = new Keyboard();
            // The handlers are kept in variables so that the same delegates can be removed with -=
            // at the end.
            _IKeyboardEvents_Event events = ComRuntime.Events(keyboard);
            _IKeyboardEvents_OnConnectEventHandler connected = () => Console.WriteLine("event: connected");
            _IKeyboardEvents_OnDisconnectEventHandler disconnected = () => Console.WriteLine("event: disconnected");
            _IKeyboardEvents_OnKeyDownEventHandler down = key => Console.WriteLine("event: key {0} down", key);
            _IKeyboardEvents_OnKeyUpEventHandler up = key => Console.WriteLine("event: key {0} up", key);
            events.OnConnect += connected;
            events.OnDisconnect += disconnected;
            events.OnKeyDown += down;
            events.OnKeyUp += up;

            // Connect comes first: the device refuses every write, drive and firmware call while
            // not connected, and Connect raises OnConnect to the handler above.
            keyboard.Connect();
            keyboard.WriteImageFromFile(0, args[0]);
            Console.WriteLine("key 0: image {0}", args[0]);
            keyboard.WriteKeyActionByVirtualKey(1, 0x41);
            Console.WriteLine("key 1: action virtual key 0x41");
            keyboard.WriteBrightness(80, true);
            Console.WriteLine("brightness 80, auto mode on");
            keyboard.WriteSleepModeDelay(300);
            Console.WriteLine("sleep-mode delay 300");
            keyboard.MountVDrive();
            Console.WriteLine("virtual drive mounted");
            keyboard.UnmountVDrive();
            Console.WriteLine("virtual drive unmounted");
            keyboard.UpgradeFirmwareFromFile(args[1]);
            Console.WriteLine("firmware upgraded from {0}", args[1]);
            // Each press raises OnKeyDown and then OnKeyUp to the handlers, for keys 0 and 1.
            device.Press(0);
            device.Press(1);
            try
            {
                // KeyCount is one past the last key index, so the device refuses this write and
                // the exception is printed instead of ending the program.
                keyboard.WriteKeyActionByVirtualKey((uint) MaximusConstants.KeyCount, 0x41);
            }
            catch (Exception e)
            {
                Console.WriteLine("key {0}: refused: {1}", (uint) MaximusConstants.KeyCount, e.Message);
            }
            // Unplugging raises OnDisconnect while the handlers are still attached.
            device.Unplug();

            events.OnConnect -= connected;
            events.OnDisconnect -= disconnected;
            events.OnKeyDown -= down;
            events.OnKeyUp -= up;
            ((IDisposable) events).Dispose();
            // Reads back the device's fields; key 0 holds the image file's bytes, hence the cast
            // to byte[].
            Console.WriteLine("the keyboard holds: key 0 an image of {0} bytes, key 1 virtual key 0x{1:X}, brightness {2} (auto mode {3}), sleep-mode delay {4}, virtual drive mounted: {5}, firmware of {6} bytes",
                ((byte[]) device.Images[0]).Length, device.Actions[1], device.Brightness, device.AutoBrightness, device.SleepModeDelay, device.VDriveMounted, device.Firmware.Length);
            return 0;
        }
    }
}
