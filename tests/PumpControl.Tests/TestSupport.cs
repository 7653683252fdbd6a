using System;
using System.IO;
using System.Threading;
using PumpControl;
using PumpControl.Models;
using Xunit;

namespace PumpControl.Tests
{
    internal static class TestSupport
    {
        /// <summary>
        /// The tables (Files/, Units/) are read relative to the working directory.
        /// </summary>
        public static void UseOutputFolder()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "mpc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            ApplicationSettings.DataFolder = folder;
            return folder;
        }

        public static Device NewDevice(DeviceSettings.CommTypes commType, int port = 0, string portName = "", MultiPumpSettings settings = null)
        {
            UseOutputFolder();
            var deviceSettings = new DeviceSettings { Enabled = true, CommType = commType, IP = "127.0.0.1", Port = port, PortName = portName };
            return new Device(deviceSettings, settings ?? new MultiPumpSettings(), new LicenseData(), new System.Collections.Generic.List<norlenia.HandleCAN>());
        }

        public static void WaitFor(Func<bool> condition, int timeoutMs = 10000, string what = "condition")
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }
    }
}
