using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using EvtaTix.Ascent.Device.DeviceSimulation;
using EvtaTix.Ascent.Device.Enums;
using EvtaTix.Ascent.Device.VWFA.Events;
using EvtaTix.Ascent.Device.VWFA.Zephyr;
using EvtaTix.Data;
using EvtaTix.Data.Repository;
using Xunit;

namespace EvtaTix.Tests
{
    /// <summary>
    /// The testing screen's device pipeline (TestingViewModel.ConnectAsync and its packet handlers,
    /// which need WPF): connect, sample, record the ECG into a blob, save it to the disk repository
    /// and read it back.
    /// </summary>
    public class DevicePipelineTests : IDisposable
    {
        private static readonly short[] Ramp = Enumerable.Range(0, 63).Select(i => (short)(i * 16)).ToArray();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "evtatix-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldDirectory = Environment.CurrentDirectory;

        public DevicePipelineTests()
        {
            // The disk repository writes <visit>.biohar into the current directory.
            Directory.CreateDirectory(_folder);
            Environment.CurrentDirectory = _folder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDirectory;
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void RecordsFromSimulator()
        {
            using (var recording = new Recording(new ZephyrHeartRateSimulator(), _folder))
            {
                Assert.Equal(VWFAErrorId.NoError, recording.Connect());
                Assert.True(recording.WaitFor(() => recording.HeartRates.Count > 0 && recording.Blob.EcgSamples.Count >= 2 * 63));

                // The simulator's defaults: 60 bpm, battery 8 %, 63-sample ECG packets around a 511 baseline.
                Assert.Equal(8, recording.Battery);
                lock (recording.Blob)
                {
                    Assert.All(recording.HeartRates, hr => Assert.Equal(60, hr));
                    Assert.Equal(0, recording.Blob.EcgSamples.Count % 63);
                    Assert.All(recording.Blob.EcgSamples, s => Assert.InRange(s, (short)100, (short)700));
                }
                AssertRecordingReadsBack(recording.Blob, 4711);
            }
        }

        [Fact]
        public void RecordsFromSerialSensor()
        {
            var sensor = new ZephyrSerialSensor(ZephyrSerialSensor.GeneralPacket(72, 85), ZephyrSerialSensor.EcgPacket(Ramp));
            using (var recording = new Recording(sensor, _folder))
            {
                Assert.Equal(VWFAErrorId.NoError, recording.Connect());
                Assert.True(recording.WaitFor(() => recording.HeartRates.Count > 1 && recording.Blob.EcgSamples.Count >= 3 * 63));

                lock (recording.Blob) Assert.All(recording.HeartRates, hr => Assert.Equal(72, hr));
                Assert.Equal(85, recording.Battery);
                AssertSamplesAreRamps(recording.Blob);
                AssertRecordingReadsBack(recording.Blob, 12);
            }
        }

        [Fact]
        public void BadPacketIsReportedAndSamplingGoesOn()
        {
            byte[] corrupted = ZephyrSerialSensor.EcgPacket(Ramp);
            corrupted[20] ^= 0xFF; // the CRC no longer matches the payload
            var sensor = new ZephyrSerialSensor(ZephyrSerialSensor.GeneralPacket(72, 85), ZephyrSerialSensor.EcgPacket(Ramp), corrupted);
            using (var recording = new Recording(sensor, _folder))
            {
                Assert.Equal(VWFAErrorId.NoError, recording.Connect());
                Assert.True(recording.WaitFor(() => recording.Errors.Contains(VWFAErrorId.PacketCheckSumError)));
                int samplesAtError = recording.Blob.EcgSamples.Count;
                Assert.True(recording.WaitFor(() => recording.Blob.EcgSamples.Count >= samplesAtError + 2 * 63));

                // The damaged packet never reaches the recording.
                AssertSamplesAreRamps(recording.Blob);
            }
        }

        [Fact]
        public void NoPacketIsParsedAfterSamplingStops()
        {
            var sensor = new ZephyrSerialSensor(ZephyrSerialSensor.GeneralPacket(72, 85));
            using (var recording = new Recording(sensor, _folder))
            {
                // The caller parses the queued packets itself.
                Assert.Equal(VWFAErrorId.NoError, recording.Connect(callDataPendingEvents: true));
                Assert.True(recording.WaitFor(() => { recording.ProcessPendingDataPackets(1); return recording.HeartRates.Count == 1; }));
                Thread.Sleep(300);

                recording.StopSampling();
                recording.ProcessPendingDataPackets(100);
                lock (recording.Blob) Assert.Single(recording.HeartRates);
            }
        }

        [Fact]
        public void MistakesTheCodeChecks()
        {
            // No serial port behind the configured COM port.
            var bootstrap = new ZephyrHeartRateBootstrap { ComPort = 250, LoggingFolderPath = _folder };
            Assert.Equal(VWFAErrorId.CannotOpenComPort, bootstrap.Connect(true, CancellationToken.None));
            Assert.False(bootstrap.IsConnected);

            // A damaged or foreign recording file.
            var blob = new EcgBlobObject { EcgSamples = Ramp.ToList() }.ToBlob();
            Assert.Throws<InvalidDataException>(() => EcgBlobObject.FromBlob(blob.Take(blob.Length - 1).ToArray()));
            blob[0] = (byte)'X';
            Assert.Throws<InvalidDataException>(() => EcgBlobObject.FromBlob(blob));

            // A visit with no recording on disk.
            Assert.Null(new DiskEcgDataRepository().GetEcg(99).EcgData);
        }

        private static void AssertSamplesAreRamps(EcgBlobObject blob)
        {
            lock (blob)
            {
                Assert.NotEmpty(blob.EcgSamples);
                Assert.Equal(0, blob.EcgSamples.Count % 63);
                for (int i = 0; i < blob.EcgSamples.Count; i += 63)
                {
                    Assert.Equal(Ramp, blob.EcgSamples.Skip(i).Take(63));
                }
            }
        }

        /// <summary>
        /// Takes a snapshot, saves the recording as the testing screen does and reads it back as the
        /// review screen does.
        /// </summary>
        private static void AssertRecordingReadsBack(EcgBlobObject blob, int visitId)
        {
            byte[] bytes;
            List<short> samples;
            lock (blob)
            {
                blob.Snapshots.Add(new EcgSnapshotInfo { SampleIndex = blob.EcgSamples.Count, SnapshotType = EcgSnapshotType.StartExercise, HeartRate = 72 });
                bytes = blob.ToBlob();
                samples = blob.EcgSamples.ToList();
            }
            var repository = new DiskEcgDataRepository();
            repository.PutEcgDataBlob(visitId, bytes);

            PatientEcgRecord record = repository.GetEcg(visitId);
            Assert.Equal(visitId, record.PatVisitID);
            EcgBlobObject read = EcgBlobObject.FromBlob(record.EcgData);
            Assert.Equal(samples, read.EcgSamples);
            Assert.Equal(252, read.EcgSampleRate);
            var snapshot = Assert.Single(read.Snapshots);
            Assert.Equal(samples.Count, snapshot.SampleIndex);
            Assert.Equal(EcgSnapshotType.StartExercise, snapshot.SnapshotType);
            Assert.Equal(72, snapshot.HeartRate);
        }

        /// <summary>
        /// Connects in the order TestingViewModel.ConnectAsync does and records like its packet
        /// handlers while recording.
        /// </summary>
        private sealed class Recording : IDisposable
        {
            private readonly BaseDeviceSimulator _sensor;
            private readonly ZephyrHeartRateBootstrap _bootstrap;
            private VWFAZephyrEvtaTix _vwfa;

            public Recording(BaseDeviceSimulator sensor, string logFolder)
            {
                _sensor = sensor;
                _sensor.Connect(0, 0);
                _bootstrap = new ZephyrHeartRateBootstrap { ComPort = 0, DeviceSimulator = sensor, LoggingFolderPath = logFolder };
            }

            public EcgBlobObject Blob { get; } = new EcgBlobObject();
            public List<short> HeartRates { get; } = new List<short>();
            public List<VWFAErrorId> Errors { get; } = new List<VWFAErrorId>();
            public int Battery { get; private set; }

            public VWFAErrorId Connect(bool callDataPendingEvents = false)
            {
                var token = CancellationToken.None;
                VWFAErrorId error = _bootstrap.Connect(true, token);
                if (error != VWFAErrorId.NoError) return error;
                _vwfa = new VWFAZephyrEvtaTix(_bootstrap);
                error = _vwfa.Connect(token);
                if (error != VWFAErrorId.NoError) return error;
                error = _vwfa.Ping(token);
                if (error != VWFAErrorId.NoError) return error;
                error = _vwfa.StartSampling(callDataPendingEvents);
                if (error != VWFAErrorId.NoError) return error;
                _vwfa.GeneralDataPacket += HandleGeneralData;
                _vwfa.EcgDataPacket += HandleEcgData;
                _vwfa.SampleLoopErrorEvent += HandleError;
                return VWFAErrorId.NoError;
            }

            public void ProcessPendingDataPackets(int count) => _vwfa.ProcessPendingDataPackets(count);

            public void StopSampling() => _vwfa.StopSampling();

            public bool WaitFor(Func<bool> condition)
            {
                for (DateTime end = DateTime.UtcNow.AddSeconds(15); DateTime.UtcNow < end; Thread.Sleep(20))
                {
                    lock (Blob)
                    {
                        if (condition()) return true;
                    }
                }
                return false;
            }

            private void HandleGeneralData(object sender, GeneralData args)
            {
                lock (Blob)
                {
                    HeartRates.Add(args.HeartRate);
                    Battery = args.BatteryPercent;
                }
            }

            private void HandleEcgData(object sender, EcgData args)
            {
                lock (Blob) Blob.EcgSamples.AddRange(args.EcgPoints);
            }

            private void HandleError(object sender, DeviceErrorVWFAEventArgs args)
            {
                lock (Blob) Errors.Add(args.Error);
            }

            public void Dispose()
            {
                if (_vwfa != null)
                {
                    _vwfa.GeneralDataPacket -= HandleGeneralData;
                    _vwfa.EcgDataPacket -= HandleEcgData;
                    _vwfa.SampleLoopErrorEvent -= HandleError;
                    _vwfa.StopSampling();
                    _vwfa.Disconnect(true);
                }
                _bootstrap.Disconnect();
                _sensor.Disconnect();
            }
        }
    }
}
