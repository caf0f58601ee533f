using System;
using System.Collections.Generic;
using System.IO;
using MaximusCOMLib;
using MaximusDriverStub;
using Xunit;

// Mono's object-creation table is one per process: each test installs its own device.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MaximusProvider.Tests
{
    public class KeyboardTests
    {
        private readonly KeyboardDevice device = KeyboardDevice.Install();
        /// <summary>
        /// Field initializers run in textual order, so the device is installed before this keyboard
        /// is created and creating it gives that device.
        /// </summary>
        private readonly Keyboard keyboard = new Keyboard();
        private readonly List<string> heard = new List<string>();

        [Fact]
        public void ConnectAndUnplugRaiseTheirEvents()
        {
            _IKeyboardEvents_Event events = ComRuntime.Events(this.keyboard);
            events.OnConnect += () => this.heard.Add("connect");
            events.OnDisconnect += () => this.heard.Add("disconnect");
            this.keyboard.Connect();
            Assert.True(this.device.Connected);
            this.device.Unplug();
            // The order shows OnConnect came from Connect before Unplug raised OnDisconnect.
            Assert.Equal(new[] { "connect", "disconnect" }, this.heard);
            ((IDisposable) events).Dispose();
        }

        [Fact]
        public void KeyPressesReachTheHandlersUntilRemovedOrDisposed()
        {
            _IKeyboardEvents_Event events = ComRuntime.Events(this.keyboard);
            _IKeyboardEvents_OnKeyDownEventHandler down = key => this.heard.Add("down " + key);
            _IKeyboardEvents_OnKeyUpEventHandler up = key => this.heard.Add("up " + key);
            events.OnKeyDown += down;
            events.OnKeyUp += up;
            this.device.Press(3);
            this.device.Press(112);
            // Each press gives its down before its up, and presses arrive in the order made.
            Assert.Equal(new[] { "down 3", "up 3", "down 112", "up 112" }, this.heard);

            this.heard.Clear();
            events.OnKeyDown -= down;
            // With the down handler removed, key 5 gives only its up.
            this.device.Press(5);
            events.OnKeyUp -= up;
            // With both handlers removed, key 6 gives nothing; re-adding the up handler brings key
            // 7's up back.
            this.device.Press(6);
            events.OnKeyUp += up;
            this.device.Press(7);
            Assert.Equal(new[] { "up 5", "up 7" }, this.heard);

            this.heard.Clear();
            // A handler is re-added just before the provider is disposed; after Dispose, key 8
            // reaches no handler at all.
            events.OnKeyDown += down;
            ((IDisposable) events).Dispose();
            this.device.Press(8);
            Assert.Empty(this.heard);
        }

        [Fact]
        public void ImagesGoOnTheirKeys()
        {
            // A KeyboardClass made here also gives this.device, since Install registered the
            // device for KeyboardClass creation.
            KeyboardClass keyboard = new KeyboardClass();
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            keyboard.Connect();
            keyboard.WriteImageFromFile(0, file);
            keyboard.WriteImageFromHbitmap(1, 0x101);
            keyboard.WriteImageFromHbitmapAndDeleteObject(2, 0x102);
            keyboard.WriteIPictureDisp(3, new Picture(0x103, 48, 48));
            // Deleting the file is harmless here: WriteImageFromFile has already read its bytes
            // into the device.
            File.Delete(file);
            Assert.Equal(new byte[] { 1, 2, 3 }, this.device.Images[0]);
            Assert.Equal(new object[] { 0x101, 0x102, 0x103 }, new[] { this.device.Images[1], this.device.Images[2], this.device.Images[3] });
            // Only the DeleteObject write marks its handle as taken; key 3 stored the picture's
            // Handle, 0x103.
            Assert.Equal(new[] { false, false, true, false }, new[] { this.device.HandlesTaken[0], this.device.HandlesTaken[1], this.device.HandlesTaken[2], this.device.HandlesTaken[3] });
        }

        [Fact]
        public void ActionsSettingsDriveAndFirmwareReachTheKeyboard()
        {
            this.keyboard.Connect();
            this.keyboard.WriteKeyActionByVirtualKey(112, 0x41);
            Assert.Equal(0x41, this.device.Actions[112]);
            this.keyboard.WriteBrightness(70, true);
            Assert.Equal(70u, this.device.Brightness);
            Assert.True(this.device.AutoBrightness);
            this.keyboard.WriteSleepModeDelay(30);
            Assert.Equal(30u, this.device.SleepModeDelay);
            this.keyboard.WriteSleepModeDelay((uint) MaximusConstants.SleepModeDelayInfinite);
            // The device stores the delay unchanged, so the constant arrives as its number.
            Assert.Equal(9999u, this.device.SleepModeDelay);
            this.keyboard.MountVDrive();
            Assert.True(this.device.VDriveMounted);
            this.keyboard.UnmountVDrive();
            Assert.False(this.device.VDriveMounted);

            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 4, 5 });
            this.keyboard.UpgradeFirmwareFromFile(file);
            File.Delete(file);
            Assert.Equal(new byte[] { 4, 5 }, this.device.Firmware);
            byte[] buffer = { 9, 8, 7, 6 };
            // ref buffer[0] passes the first byte's address; the device pins it and copies
            // buffer_size bytes from there.
            this.keyboard.UpgradeFirmwareFromBuffer(ref buffer[0], (uint) buffer.Length);
            Assert.Equal(buffer, this.device.Firmware);
        }

        [Fact]
        public void RefusedWritesReachTheCaller()
        {
            // Before Connect the device refuses writes.
            Assert.ThrowsAny<Exception>(() => this.keyboard.WriteBrightness(50, false));
            this.keyboard.Connect();
            Assert.ThrowsAny<Exception>(() => this.keyboard.WriteKeyActionByVirtualKey((uint) MaximusConstants.KeyCount, 0x41));
            // The missing file fails in File.ReadAllBytes before WriteImage runs, so key 0 stays
            // null.
            Assert.ThrowsAny<Exception>(() => this.keyboard.WriteImageFromFile(0, "/nonexistent/key.png"));
            Assert.Null(this.device.Images[0]);
        }
    }
}
