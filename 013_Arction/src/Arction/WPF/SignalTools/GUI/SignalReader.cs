/*
 * Wraps a non-visual signal reader, stored as this control's DataContext, and re-raises that
 * reader's five events as the control's own. Each private On method forwards one reader event to
 * this control's subscribers. When the data context changes, the handler unhooks those methods
 * from the old reader and asks it to stop, then hooks them onto the new reader.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Arction.WPF.SignalTools.GUI
{
	public partial class SignalReader : UserControl
	{
		public event DataGeneratedEventHandler DataGenerated;
		public event EndOfFileEventHandler EndOfFile;
		public event MarkerReadEventHandler MarkerRead;
		public event StartedEventHandler Started;
		public event StoppedEventHandler Stopped;
		[Browsable(true)]
		public Arction.WPF.SignalTools.SignalReader Reader
		{
			get
			{
				return base.DataContext as Arction.WPF.SignalTools.SignalReader;
			}
			set
			{
				base.DataContext = value;
			}
		}
		public SignalReader()
		{
			this.InitializeComponent();
		}
		private void OnStopped()
		{
			// The handler is copied to a local first so a subscriber removing itself between the
			// null check and the call cannot cause a null invocation.
			StoppedEventHandler handler = this.Stopped;
			if (handler != null)
			{
				handler();
			}
		}
		private void OnStarted(StartedEventArgs args)
		{
			StartedEventHandler handler = this.Started;
			if (handler != null)
			{
				handler(args);
			}
		}
		private void OnMarkerRead(MarkerReadEventArgs args)
		{
			MarkerReadEventHandler handler = this.MarkerRead;
			if (handler != null)
			{
				handler(args);
			}
		}
		private void OnEndOfFile()
		{
			EndOfFileEventHandler handler = this.EndOfFile;
			if (handler != null)
			{
				handler();
			}
		}
		private void OnDataGenerated(DataGeneratedEventArgs args)
		{
			DataGeneratedEventHandler handler = this.DataGenerated;
			if (handler != null)
			{
				handler(args);
			}
		}
		private void userControlSR_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Either value may be null or of another type; the as casts turn both cases into null.
			Arction.WPF.SignalTools.SignalReader signalReader = e.OldValue as Arction.WPF.SignalTools.SignalReader;
			Arction.WPF.SignalTools.SignalReader signalReader2 = e.NewValue as Arction.WPF.SignalTools.SignalReader;
			// With no new reader, the control only detaches from the old one and leaves nothing
			// attached.
			if (signalReader2 == null)
			{
				if (signalReader != null)
				{
					signalReader.DataGenerated -= new DataGeneratedEventHandler(this.OnDataGenerated);
					signalReader.EndOfFile -= new EndOfFileEventHandler(this.OnEndOfFile);
					signalReader.MarkerRead -= new MarkerReadEventHandler(this.OnMarkerRead);
					signalReader.Started -= new StartedEventHandler(this.OnStarted);
					signalReader.Stopped -= new StoppedEventHandler(this.OnStopped);
					signalReader.StopRequest();
				}
			}
			else
			{
				if (signalReader != null)
				{
					signalReader.DataGenerated -= new DataGeneratedEventHandler(this.OnDataGenerated);
					signalReader.EndOfFile -= new EndOfFileEventHandler(this.OnEndOfFile);
					signalReader.MarkerRead -= new MarkerReadEventHandler(this.OnMarkerRead);
					signalReader.Started -= new StartedEventHandler(this.OnStarted);
					signalReader.Stopped -= new StoppedEventHandler(this.OnStopped);
					// The old reader is stopped before the new one is hooked up, so only one
					// reader's events are relayed at a time.
					signalReader.StopRequest();
				}
				signalReader2.DataGenerated += new DataGeneratedEventHandler(this.OnDataGenerated);
				signalReader2.EndOfFile += new EndOfFileEventHandler(this.OnEndOfFile);
				signalReader2.MarkerRead += new MarkerReadEventHandler(this.OnMarkerRead);
				signalReader2.Started += new StartedEventHandler(this.OnStarted);
				signalReader2.Stopped += new StoppedEventHandler(this.OnStopped);
			}
		}
	}
}
