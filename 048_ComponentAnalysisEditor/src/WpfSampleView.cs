/*
 * Shows the loaded samples in a ListView bound to an observable collection and turns their
 * selection into shared UIManager state. On each selection change it saves the compound selection
 * and publishes the selected samples. It then clears the compound selection, rebuilds the compound
 * list, reapplies the saved compound selection, refreshes its parameters and redraws the chart, in
 * that order. Dropped files are read one at a time into DataManager, with progress in the status
 * text, and a context menu deletes the selected samples.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using static System.Console;
using System.IO;
using System.Threading.Tasks;

namespace ComponentAnalysisEditor
{
	class WpfSampleView : ISampleView
	{
		/// <summary>
		/// Set while the selection is changed in code so the handler does not run for each item;
		/// the caller then runs UpdateViews once.
		/// </summary>
		private bool suppressSelectionChanged = false;
		private ListView ListView { get; set; }
		public ObservableCollection<Sample> Data { get; private set; }
		private ContextMenu contextMenu = new ContextMenu();

		public WpfSampleView(ListView listView)
		{
			ListView = listView;
			Initialize();
			Data = new ObservableCollection<Sample>();
			ListView.DataContext = Data;
		}

		private void Initialize()
		{
			ListView.SelectionChanged += ListView_SelectionChanged;
			ListView.DragEnter += DragEnter;
			ListView.Drop += DragDrop;

			MenuItem toolStripMenuItem1 = new MenuItem();
			toolStripMenuItem1.Header = ComponentAnalysisEditor.Properties.Resources.Delete;
			toolStripMenuItem1.Click += ToolStripMenuItemDelete_Click;
			contextMenu.Items.Add(toolStripMenuItem1);
			ListView.ContextMenu = contextMenu;
		}

		public void AddSampleToList(Sample sample)
		{
			Data.Add(sample);
		}

		public void RemoveSmapleFromList(int index)
		{
			Data.RemoveAt(index);
		}

		public void ClearSampleList()
		{
			Data.Clear();
		}

		public void SelectAllSamples()
		{
			// The compound selection is saved before the sample selection changes, so UpdateViews
			// can restore it after the compound list is rebuilt.
			UIManager.Instance.SaveCompoundTempSelected();
			suppressSelectionChanged = true;
			try
			{
				ListView.SelectedItems.Clear();
				foreach (Sample sample in ListView.Items)
				{
					ListView.SelectedItems.Add(sample);
				}
			}
			finally
			{
				suppressSelectionChanged = false;
			}
			UpdateViews();
		}

		public void ClearSampleSelection()
		{
			UIManager.Instance.SaveCompoundTempSelected();
			suppressSelectionChanged = true;
			try
			{
				ListView.SelectedItems.Clear();
			}
			finally
			{
				suppressSelectionChanged = false;
			}
			UpdateViews();
		}

		private void ToolStripMenuItemDelete_Click(object sender, EventArgs e)
		{
			// The selected samples are copied out first, so removal works from a fixed list, and
			// the sample list is refreshed once after all removals.
			List<Sample> list = new List<Sample>();
			for (int i = 0; i < ListView.SelectedItems.Count; i++)
			{
				list.Add((Sample)ListView.SelectedItems[i]);
			}
			foreach (Sample item in list)
			{
				DataManager.Instance.RemoveSample(item);
			}
			UIManager.Instance.UpdateSampleList();
		}

		private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (suppressSelectionChanged)
			{
				return;
			}

			UIManager.Instance.SaveCompoundTempSelected();

			UpdateViews();
		}

		private void UpdateViews()
		{
			if (ListView.SelectedItems.Count > 0)
			{
				List<Sample> list = new List<Sample>();
				for (int i = 0; i < ListView.SelectedItems.Count; i++)
				{
					list.Add((Sample)ListView.SelectedItems[i]);
				}
				UIManager.Instance.CurrentSelectedSamples = list;
			}
			else
			{
				UIManager.Instance.CurrentSelectedSamples = null;
			}
			// The compound selection is cleared before UpdateCompoundList, and
			// ApplyCompoundTempSelected must follow it so the saved positions land on the rebuilt
			// rows.
			UIManager.Instance.CurrentSelectedCompounds = null;
			UIManager.Instance.CurrentDisplayedCompound = null;
			UIManager.Instance.UpdateCompoundList();
			UIManager.Instance.ApplyCompoundTempSelected();
			UIManager.Instance.UpdateCompoundListParam();
			UIManager.Instance.UpdateChartSingle();
		}

		private void DragEnter(object sender, System.Windows.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
			{
				e.Effects = System.Windows.DragDropEffects.All;
			}
			else
			{
				e.Effects = System.Windows.DragDropEffects.None;
			}
		}

		private async void DragDrop(object sender, System.Windows.DragEventArgs e)
		{
			WriteLine("DragDrop");
			string[] files = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop, false);

			if (files == null || files.Length == 0) return;

			int loadedCount = 0;
			int failedCount = 0;

			UIManager.Instance.SetOperationStatus("Loading samples... 0/" + files.Length);
			// Each short delay hands control back to the dispatcher so the status text can repaint
			// between files, since each file is read on the UI thread.
			await Task.Delay(1);

			for (int i = 0; i < files.Length; i++)
			{
				string fileName = files[i];
				WriteLine(fileName);

				UIManager.Instance.SetOperationStatus("Loading sample " + (i + 1) + "/" + files.Length + ": " + Path.GetFileName(fileName));
				await Task.Delay(1);

				// A null result counts as a failed file; the rest still load, and a single message
				// box reports the failure count at the end.
				Sample s = DataFactory.Instance.ReadSample(fileName);
				if (s != null)
				{
					DataManager.Instance.AddSample(s);
					loadedCount++;
					UIManager.Instance.SetOperationStatus("Loaded samples: " + loadedCount + "/" + files.Length);
				}
				else
				{
					failedCount++;
					UIManager.Instance.SetOperationStatus("Loaded samples: " + loadedCount + "/" + files.Length + ", Failed: " + failedCount);
				}
				await Task.Delay(1);
			}

			UIManager.Instance.UpdateSampleList();

			if (failedCount > 0)
			{
				System.Windows.MessageBox.Show(
					ComponentAnalysisEditor.Properties.Resources.InvalidData + Environment.NewLine +
					"Failed: " + failedCount + "/" + files.Length,
					ComponentAnalysisEditor.Properties.Resources.Error,
					System.Windows.MessageBoxButton.OK,
					System.Windows.MessageBoxImage.Error);
			}

			UIManager.Instance.SetOperationStatus("Ready");
		}
	}
}
