using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.WPF.SignalTools;
using Xunit;

namespace Arction.SignalTools.Tests
{
    public class SignalGeneratorTests
    {
        /// <summary>
        /// SignalGenerator's constructor cannot run here: its noise table reads its button image under a name from
        /// the hidden string table (GetObject(null) throws). The generator is given the state its constructor
        /// leaves and generation reads; its licence flag stays unset (block generation does not ask for it).
        /// </summary>
        private static SignalGenerator NewGenerator(uint rate, int cores)
        {
            var g = (SignalGenerator)FormatterServices.GetUninitializedObject(typeof(SignalGenerator));
            GC.SuppressFinalize(g);
            g.syncRoot = new object();
            g.m_listSlaves = new List<SignalGenerator>();
            g.m_dFactor = 1;
            g.m_uiSamplingFrequency = rate;
            g.m_bMultiCoreProcessing = true;
            typeof(SignalGenerator).GetField("m_iCoreCount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(g, cores);
            g.m_listWaveFormSineComponents = new List<SineComponent>();
            g.m_listWaveFormSquareComponents = new List<SquareComponent>();
            g.m_listWaveFormTriangleComponents = new List<TriangleComponent>();
            g.m_listWaveFormRandomNoiseComponents = new List<RandomNoiseComponent>();
            g.m_listFrequencySweepSineComponents = new List<FrequencySineSweepComponent>();
            g.m_listAmplitudeSweepSineComponents = new List<AmplitudeSineSweepComponent>();
            return g;
        }

        [Fact]
        public void TwoChannelSineAndSweepBlockHasTheExpectedSamples()
        {
            SignalGenerator master = NewGenerator(1000, 3);
            master.WaveFormSines.Add(new SineComponent { Amplitude = 2, Frequency = 50, Offset = 0.5 });
            SignalGenerator slave = NewGenerator(1000, 3);
            slave.WaveFormFrequencySineSweeps.Add(new FrequencySineSweepComponent { Amplitude = 1, FrequencyFrom = 10, FrequencyTo = 110, DurationMs = 1000 });
            slave.WaveFormSines.Add(new SineComponent { Enabled = false });
            master._AddSlave(slave);

            double[][] block = master.GenerateBlock(1000);

            Assert.Equal(2, block.Length);
            Assert.Equal(1000, block[0].Length);
            Assert.Equal(1000, block[1].Length);
            for (int i = 0; i < 1000; i++)
            {
                double t = (i + 1) * (1.0 / 1000);
                double rel = t % 1.0;
                Assert.Equal(0.5 + 2 * Math.Sin(2 * Math.PI * 50 * t), block[0][i], 1e-9);
                Assert.Equal(Math.Sin(Math.PI * 100 * rel * rel + 2 * Math.PI * 10 * rel), block[1][i], 1e-9);
            }
        }

        [Fact]
        public void SquareTriangleAndNoiseFollowTheirSettingsAcrossChunks()
        {
            SignalGenerator g = NewGenerator(1000, 4);
            g.WaveFormSquares.Add(new SquareComponent { Amplitude = 1, Frequency = 10, Symmetry = 0.25 });
            g.WaveFormRandomNoises.Add(new RandomNoiseComponent { Amplitude = 0.1, Offset = 5 });
            g.WaveFormAmplitudeSineSweeps.Add(new AmplitudeSineSweepComponent { Enabled = false });

            double[] y = g.GenerateBlock(1000)[0];

            for (int i = 0; i < 1000; i++)
            {
                double phase = ((i + 1) * (1.0 / 1000)) % (1.0 / 10);
                double square = phase < 0.25 / 10 ? 1 : -1;
                Assert.InRange(y[i] - square - 5, -0.1, 0.1);
            }

            SignalGenerator t = NewGenerator(1000, 4);
            t.WaveFormTriangles.Add(new TriangleComponent { Amplitude = 1, Frequency = 10, Symmetry = 0.5 });
            double[] tri = t.GenerateBlock(100)[0];
            Assert.Equal(0.0, tri[49], 1e-9);
            Assert.Equal(0.0, tri[99], 1e-9);
            Assert.Equal(1.0, tri[24], 1e-9);
            Assert.Equal(-1.0, tri[74], 1e-9);
        }

        [Fact]
        public void SamplesPastIntMaxValueKeepTheirTimeStamps()
        {
            SignalGenerator g = NewGenerator(1000, 2);
            g.WaveFormSines.Add(new SineComponent { Amplitude = 1, Frequency = 0.3, Offset = 0 });

            // The count of a continuous run that has generated int.MaxValue samples already.
            object[] args = { 4, (long)int.MaxValue, 1.0 / 1000 };
            double[] y = (double[])typeof(SignalGenerator).GetMethod("_ComputeNextWaveformSamples", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(g, args);

            for (int i = 0; i < 4; i++)
                Assert.Equal(Math.Sin(2 * Math.PI * 0.3 * ((int.MaxValue + 1L + i) / 1000.0)), y[i], 1e-6);
            Assert.Equal(int.MaxValue + 4L, (long)args[1]);
        }

        [Fact]
        public void ASlaveGivenAnotherMasterLeavesTheOldOne()
        {
            SignalGenerator first = NewGenerator(1000, 1);
            SignalGenerator second = NewGenerator(1000, 1);
            SignalGenerator slave = NewGenerator(1000, 1);
            foreach (string button in new[] { "toolStripButtonStart", "toolStripButtonStop" })
                typeof(SignalGenerator).GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(slave, new ToolStripButton());

            slave.MasterGenerator = first;
            slave.MasterGenerator = second;

            Assert.Same(second, slave.MasterGenerator);
            Assert.Single(first.GenerateBlock(10));
            Assert.Equal(2, second.GenerateBlock(10).Length);
        }
    }
}
