using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Arction.Wpf.BindableCharting;
using Arction.Wpf.BindableCharting.SeriesXY;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using NorvaDor.Dsmps.SerialCommunication.Contract.Events;
using Prism.Mvvm;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Models
{
    /// <summary>
    /// The device the module monitors, as its module description file describes it: signal channels with their
    /// pages, ASCII logs and the monitor buffer length. A received message sets the value of every channel whose
    /// protocol id it carries: the byte at the channel's position, times its scaling, plus its offset. A message
    /// that sets any value gives every channel a point of its current value (0 before its protocol's first message)
    /// at the time in seconds since Load, so that the view, which trims and scrolls by the first channel's points,
    /// takes every batch. The view is told through the callbacks it sets.
    /// </summary>
    public class UniversalModel : BindableBase, ISerialCommunicationModel
    {
        private readonly Stopwatch _clock = new Stopwatch();
        private List<SignalChannelType> _channelTypes = new List<SignalChannelType>();
        private decimal[] _values = new decimal[0];
        private string _projectName;

        public event EventHandler<MessageSendingArgs> MessageReadyForSending;
        public event EventHandler<ContentSendingArgs> SendMessage;

        /// <summary>
        /// Replaces the chart's series, one per signal channel.
        /// </summary>
        public Action<List<PointLineSeries>> ConfigInputPointsCallback { get; set; }

        /// <summary>
        /// Adds new points, one collection per signal channel in channel order.
        /// </summary>
        public Action<List<SeriesPointCollection>> AddInputPointsCallback { get; set; }

        /// <summary>
        /// Shows (true) or hides the series of the channel at the given index.
        /// </summary>
        public Action<int, bool> ChangeInputPointsPlotCallback { get; set; }

        public ObservableCollection<SignalChannel> SignalChannels { get; } = new ObservableCollection<SignalChannel>();

        public PageCollection Pages { get; } = new PageCollection();

        public ObservableCollection<AsciiLog> AsciiLogs { get; } = new ObservableCollection<AsciiLog>();

        /// <summary>
        /// How far back in X (seconds) the monitoring chart keeps points; none before a description is loaded.
        /// </summary>
        public int? MaxMonitorBufferLength { get; private set; }

        /// <summary>
        /// Reads a module description file (XML, namespace https://www.norvador.com/dsmps).
        /// </summary>
        public static Module ReadModule(string path)
        {
            using (var stream = File.OpenRead(path))
                return (Module)new XmlSerializer(typeof(Module)).Deserialize(stream);
        }

        public void Load(Module module)
        {
            _projectName = module.ProjectName;
            MaxMonitorBufferLength = module.MaxMonitorBufferLength;
            _channelTypes = (module.Status?.SignalChannels ?? new SignalChannelType[0]).OrderBy(c => c.SignalChannelIndex).ToList();
            _values = new decimal[_channelTypes.Count];

            SignalChannels.Clear();
            foreach (var channelType in _channelTypes)
            {
                var channel = new SignalChannel { Name = channelType.Name, Plot = channelType.Plot };
                var index = SignalChannels.Count;
                channel.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(SignalChannel.Plot))
                        ChangeInputPointsPlotCallback?.Invoke(index, channel.Plot);
                };
                SignalChannels.Add(channel);
            }

            foreach (var pageName in _channelTypes.Select(c => c.PageName).Where(n => !string.IsNullOrEmpty(n)).Distinct())
                if (!Pages.Contains(pageName))
                    Pages.Add(new Page { Name = pageName });

            foreach (var asciiLog in module.AsciiLogs ?? new AsciiLogType[0])
                AsciiLogs.Add(new AsciiLog { Name = asciiLog.Name });

            ConfigInputPointsCallback?.Invoke(_channelTypes.Select(c => new PointLineSeries { LineVisible = c.Plot }).ToList());
            _clock.Restart();
        }

        public void Refresh(List<ISerialMessage> messages)
        {
            if (_channelTypes.Count == 0)
                return;

            var points = _channelTypes.Select(c => new SeriesPointCollection()).ToList();
            foreach (var message in messages)
            {
                var x = _clock.Elapsed.TotalSeconds;
                var valueSet = false;
                for (var i = 0; i < _channelTypes.Count; i++)
                {
                    var channelType = _channelTypes[i];
                    if (channelType.ProtocolID != message.ProtocolId || channelType.PositionInMessage >= message.Content.Count)
                        continue;
                    _values[i] = message.Content[channelType.PositionInMessage] * channelType.Scaling + channelType.Offset;
                    valueSet = true;
                }
                if (valueSet)
                    for (var i = 0; i < _channelTypes.Count; i++)
                        points[i].Add(new SeriesPoint(x, (double)_values[i]));
            }

            if (points.Any(p => p.Count > 0))
                AddInputPointsCallback?.Invoke(points);
        }

        public string GetModelDescription()
        {
            return _projectName ?? "Universal Module";
        }
    }
}
