using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.Wpf.BindableCharting.SeriesXY;
using NorvaDor.Dsmps.Desktop.UniversalModule.Models;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using Xunit;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Tests
{
    /// <summary>
    /// The monitoring job behind the chart: channels from a module description, received messages turned into
    /// scaled points per channel, a channel switched off.
    /// </summary>
    public class UniversalModelTests
    {
        private class Message : ISerialMessage
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public int ProtocolId { get; set; }
            public List<byte> Content { get; set; }
            public Dictionary<CRCValidation, bool> CRCTypeValue => null;
            public DateTime CreatedAt => DateTime.Now;
            public byte[] GetAsByteArray() => null;
        }

        [Fact]
        public void MessagesBecomeScaledPointsOfTheirChannels()
        {
            var module = UniversalModel.ReadModule(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Module.xml"));
            var model = new UniversalModel();
            List<SeriesPointCollection> points = null;
            var plots = new List<Tuple<int, bool>>();
            model.AddInputPointsCallback = p => points = p;
            model.ChangeInputPointsPlotCallback = (i, plot) => plots.Add(Tuple.Create(i, plot));

            model.Load(module);
            model.Refresh(new List<ISerialMessage>
            {
                new Message { ProtocolId = 130, Content = new List<byte> { 10, 20 } },
                new Message { ProtocolId = 131, Content = new List<byte> { 7 } },
            });
            model.SignalChannels[1].Plot = false;

            Assert.Equal(500, model.MaxMonitorBufferLength);
            Assert.Equal(new[] { "Voltages" }, new[] { model.Pages[0].Name });
            Assert.Equal(new[] { 10 * 0.5 + 1 }, points[0].ConvertAll(p => p.Y));
            Assert.Equal(new[] { 20 * 2.0 }, points[1].ConvertAll(p => p.Y));
            Assert.Equal(Tuple.Create(1, false), Assert.Single(plots));
        }

        [Fact]
        public void AChannelOfAnotherProtocolReachesTheViewWithTheFirstChannelsTime()
        {
            var module = new Module
            {
                MaxMonitorBufferLength = 60,
                Status = new ModuleStatus
                {
                    SignalChannels = new[]
                    {
                        new SignalChannelType { Name = "U1", Scaling = 1, SignalChannelIndex = 0, PositionInMessage = 0, ProtocolID = 130, Plot = true },
                        new SignalChannelType { Name = "T", Scaling = 0.5m, Offset = -20, SignalChannelIndex = 1, PositionInMessage = 1, ProtocolID = 131, Plot = false },
                    },
                },
            };
            var model = new UniversalModel();
            var batches = new List<List<SeriesPointCollection>>();
            model.AddInputPointsCallback = batches.Add;
            model.Load(module);

            model.Refresh(new List<ISerialMessage> { new Message { ProtocolId = 131, Content = new List<byte> { 0, 100 } } });
            model.Refresh(new List<ISerialMessage> { new Message { ProtocolId = 130, Content = new List<byte> { 12 } } });

            // The view drops a batch without a point of the first channel and takes X from it: the first channel
            // holds its value (0 before its first message), the hidden temperature channel keeps its points.
            Assert.Equal(new[] { 0.0, 12 }, batches.ConvertAll(b => Assert.Single(b[0]).Y));
            Assert.Equal(new[] { 30.0, 30 }, batches.ConvertAll(b => Assert.Single(b[1]).Y));
            Assert.All(batches, b => Assert.Equal(b[0][0].X, b[1][0].X));
        }
    }
}
