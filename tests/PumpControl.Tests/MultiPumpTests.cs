using System.IO;
using System.Linq;
using PumpControl.Models;
using PumpControllerStandIns;
using Xunit;
using static PumpControl.Commands.DeviceCommands;
using static PumpControl.Tests.TestSupport;

namespace PumpControl.Tests
{
    using Commands = PumpControl.Commands.DeviceCommands.Commands;

    public class MultiPumpTests
    {
        [Fact]
        public void CombinedDataIsLoggedToCsv_AndTheFileIsRenamedAndRotated()
        {
            var folder = NewDataFolder();
            UseOutputFolder();
            using (var pump = new GoesPump())
            {
                File.WriteAllText(Path.Combine(folder, "Settings.json"), "{\"DeviceSettings\":[{\"Enabled\":true,\"CommType\":1,\"IP\":\"127.0.0.1\",\"Port\":" + pump.Port + ",\"UnitID\":1,\"Group\":\"B\"}]}");
                var mpc = new MultiPumpControl();
                Assert.Single(mpc.Devices);
                mpc.Start();
                try
                {
                    WaitFor(() => mpc.MultiPumpData.FirstDeviceSettingsLoaded && mpc.Devices[0].DeviceData.CanControl, what: "first unit");
                    mpc.Devices[0].DeviceCommands.SendCommand(new CommandModel(Commands.StartEngine, CommandModes.SetAndRelease, 200));
                    mpc.Devices[0].DeviceCommands.SendCommand(new CommandModel(Commands.SetGear, (short)2));
                    WaitFor(() => mpc.MultiPumpData.PressureMaxB.Value == 2300 && mpc.MultiPumpData.PressureMax.Value == 2300, what: "combined pressure");
                    Assert.Equal(0, mpc.MultiPumpData.PressureMaxA.Value);
                    Assert.Equal("psi", mpc.MultiPumpData.PressureMax.Unit);

                    mpc.DataLogger.Start();
                    var first = mpc.DataLogger.Data.Filepath;
                    WaitFor(() => mpc.DataLogger.Data.DataRows >= 2, what: "logged rows");
                    var lines = ReadShared(first);
                    Assert.StartsWith("Datetime;Discharge Pressure Max;Discharge Pressure Avg;", lines[0]);
                    Assert.StartsWith("yyyy-MM-dd HH:mm:ss;psi;psi;bbl/min;bbl;", lines[1]);
                    Assert.Equal(20, lines[2].Split(';').Length - 1);
                    Assert.Equal("2300", lines[2].Split(';')[1]);
                    Assert.Equal("2300", lines[2].Split(';')[9]);

                    mpc.DataLogger.Restart("job1", startNewFile: false);
                    Assert.False(File.Exists(first));
                    Assert.True(File.Exists(Path.ChangeExtension(first, null) + "_job1.csv"));

                    System.Threading.Thread.Sleep(1100);
                    mpc.DataLogger.Restart("job2");
                    WaitFor(() => File.Exists(mpc.DataLogger.Data.Filepath) && mpc.DataLogger.Data.DataRows >= 1, what: "new file");
                    Assert.EndsWith("_job2.csv", mpc.DataLogger.Data.Filepath);
                    Assert.Equal(2, Directory.GetFiles(mpc.DataLogger.Data.Folder).Length);
                }
                finally
                {
                    mpc.Stop();
                }
            }
        }

        [Fact]
        public void DataLoggerStartsAfterAFailedCreate_AndAppendsWhenRestartedInTheSameSecond()
        {
            NewDataFolder();
            UseOutputFolder();
            var mpc = new MultiPumpControl();
            var logger = mpc.DataLogger;
            try
            {
                Directory.Delete(logger.Data.Folder);
                WaitFor(() => System.DateTime.Now.Millisecond < 300, what: "start of a second");
                logger.Start();
                Assert.False(File.Exists(logger.Data.Filepath));

                Directory.CreateDirectory(logger.Data.Folder);
                logger.Start();
                var path = logger.Data.Filepath;
                Assert.True(File.Exists(path));

                logger.Restart("");
                Assert.Equal(path, logger.Data.Filepath);
                WaitFor(() => logger.Data.Recording, what: "recording");
                var lines = ReadShared(path);
                Assert.StartsWith("Datetime;", lines[0]);
                Assert.True(lines.Length >= 3);
            }
            finally
            {
                mpc.Stop();
            }
        }

        private static string[] ReadShared(string path)
        {
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void SettingsJsonIsWrittenAndReadBack_MissingFileGivesDefaults()
        {
            NewDataFolder();
            Assert.Equal("http://localhost:7001", ApplicationSettings.Read().CloudApiBaseAddress);

            Assert.True(ApplicationSettings.Write(new AppSettings { Language = "de-DE", LicenseID = "L-1", CloudApiBaseAddress = "http://127.0.0.1:7002" }));
            var read = ApplicationSettings.Read();
            Assert.Equal("de-DE", read.Language);
            Assert.Equal("L-1", read.LicenseID);
            Assert.Equal("http://127.0.0.1:7002", read.CloudApiBaseAddress);

            ApplicationSettings.DataFolder = Path.Combine(ApplicationSettings.DataFolder, "missing");
            Assert.False(ApplicationSettings.Write(read));
        }

        [Fact]
        public void WithoutLicence_DatabaseLoggingWaits_AndWithoutServerTheDatabaseIsNotInstalled()
        {
            var folder = NewDataFolder();
            UseOutputFolder();
            ApplicationSettings.Write(new AppSettings { LicenseID = "L-1", DBConnectionString = "Server=127.0.0.1,1;Initial Catalog=x;Integrated Security=False;User=u;Password=p;Connection Timeout=2" });
            // A licence file that does not validate (no signature matches) loads nothing.
            File.WriteAllText(Path.Combine(folder, "License.json"), "{\"license_codes\":[]}");
            var mpc = new MultiPumpControl();
            Assert.False(mpc.License.IsLoaded);
            Assert.False(mpc.License.CloudExportIsValid);
            System.Threading.Thread.Sleep(1500);
            Assert.Equal(DbLoggerAndCloudData.DBStates.NotInstalled, mpc.DbLoggerAndCloud.Data.DBState);

            // Behind the licence check: the database initialisation finds no server.
            mpc.DbLoggerAndCloud.InitDbAndCloud().Wait();
            Assert.False(mpc.DbLoggerAndCloud.DB.Data.IsInstalled);
            Assert.Equal(DbLoggerAndCloudData.DBStates.NotInstalled, mpc.DbLoggerAndCloud.Data.DBState);
            Assert.False(mpc.DbLoggerAndCloud.Data.CloudAvailable);
        }
    }
}
