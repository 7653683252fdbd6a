/*
 * Keeps the compound list of the editor in step with shared UI state: it owns an observable
 * collection of row objects bound to a ListView, fills and clears it on request, and refreshes
 * each row's formatted text from a matching list of compound data. When the selection changes, it
 * looks up the selected compounds in every selected sample and publishes them to the UIManager
 * singleton. It then redraws the chart and applies the axis limits typed into the range boxes.
 * Selected positions can be saved and reapplied after the list is rebuilt. The selection handler
 * is suppressed during that replay so the views update once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Controls;
using System.ComponentModel;
using Arction.Wpf.Charting.Views.ViewXY;
namespace ComponentAnalysisEditor
{
	class WpfCompoundView : ICompoundView
	{
		/// <summary>
		/// While true, ListView_SelectionChanged returns at once; ApplyTempSelected sets it so that
		/// adding each saved item to the selection does not redraw the chart per item.
		/// </summary>
		private bool suppressSelectionChanged = false;
		/// <summary>
		/// コンポーネント一覧のListViewへの参照
		/// </summary>
		private ListView ListView { get; set; }
		/// <summary>
		/// リストビューと接続したデータ
		/// </summary>
		public ObservableCollection<CompoundViewData> Data { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="listView">コンポーネント一覧のListViewへの参照</param>
		public WpfCompoundView(ListView listView)
		{
			//リストビューの参照を保指定
			ListView = listView;

			//初期化
			Initialize();

			//コンポーネント一覧のDataをComponent List View Dataに接続する
			Data = new ObservableCollection<CompoundViewData>();
			// Rows bind through the DataContext, so later Add, RemoveAt and Clear calls on this
			// collection reach the list through its change notifications.
			ListView.DataContext = Data;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialize()
		{
			//コンポーネント一覧の選択イベントを登録する
			ListView.SelectionChanged += ListView_SelectionChanged;


			//チャートエディタのTextBox1に対象の名前を反映する
			if (UIManager.Instance.CurrentSelectedSamples != null)
			{
				// Runs before Data exists, so it touches only UIManager state; the name box shows
				// the first selected sample.
				UIManager.Instance.TextBox1.Text = UIManager.Instance.CurrentSelectedSamples[0].Name;
			}
		}

		/// <summary>
		/// コンポーネント一覧にコンポーネントを追加する
		/// </summary>
		/// <param name="compound">コンポーネント</param>
		public void AddCompoundToList(Compound compound)
		{
			// Each row takes only its Index and Id from the compound; its other columns stay unset
			// until UpdateCompoundListParam fills them.
			Data.Add(new CompoundViewData(compound));
		}

		/// <summary>
		/// コンポーネント一覧に複数のコンポーネントを追加する
		/// </summary>
		/// <param name="compounds">コンポーネント配列</param>
		public void AddRangeCompoundToList(Compound[] compounds)
		{
			foreach (Compound c in compounds)
			{
				Data.Add(new CompoundViewData(c));
			}
		}

		/// <summary>
		/// コンポーネント一覧からコンポーネントを削除する
		/// </summary>
		/// <param name="index">インデックス</param>
		public void RemoveCompoundFromList(int index)
		{
			Data.RemoveAt(index);
		}

		/// <summary>
		/// コンポーネント一覧からすべてのコンポーネントを削除する
		/// </summary>
		public void ClearCompoundList()
		{
			Data.Clear();
		}

		/// <summary>
		/// 文字列が数値かどうか判別
		/// </summary>
		/// <param name="text">判別する文字列</param>
		/// <returns>true:数値 / false:数値じゃない</returns>
		private bool IsNumeric(string text){
			double result;
			// Parses with the current culture; it only gates the double.Parse calls in the
			// selection handler, which use the same culture.
			return double.TryParse(text, out result);
		}

		/// <summary>
		/// コンポーネント一覧の選択が変更された時に呼び出される
		/// </summary>
		/// <param name="sender">呼び出し元オブジェクト</param>
		/// <param name="e">イベント</param>
		private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (suppressSelectionChanged)
			{
				return;
			}
			//表示を更新する
			UpdateViews();
			// Zoom to fit first, so any limits from the range boxes below override the fitted axes
			// instead of being replaced by them.
			UIManager.Instance.ChartSingle.ViewXY.ZoomToFit();
			// show_range1 , show_range2 , show_range3 の値を取得
			string minValue = UIManager.Instance.show_range1.Text;
			string maxValue = UIManager.Instance.show_range2.Text;
			string y_maxValue = UIManager.Instance.show_range3.Text;
			//横軸の最大、最小の設定
			
			if (IsNumeric(minValue) && IsNumeric(maxValue) && double.Parse(maxValue) > double.Parse(minValue)){
				// Both X limits are set only when both texts parse and max exceeds min; e.g. 2 and
				// 10 give an axis of 2..10, while 10 and 2 or a blank box keep the fitted range.
				UIManager.Instance.ChartSingle.ViewXY.XAxes[0].Minimum = double.Parse(minValue);
				UIManager.Instance.ChartSingle.ViewXY.XAxes[0].Maximum = double.Parse(maxValue);
			}
			//縦軸の最大の設定
			if (IsNumeric(y_maxValue)){
				// A positive value fixes the Y axis to 0..value with auto fit off, e.g. 500 gives
				// 0..500; zero, a negative or a non-numeric value turns auto fit back on.
				if (double.Parse(y_maxValue) > 0) {
					UIManager.Instance.ChartSingle.ViewXY.ZoomPanOptions.AutoYFit.Enabled = false;
					UIManager.Instance.ChartSingle.ViewXY.YAxes[0].SetRange(0, double.Parse(y_maxValue));
				} else {
					UIManager.Instance.ChartSingle.ViewXY.ZoomPanOptions.AutoYFit.Enabled = true;
				}
			}else {
				UIManager.Instance.ChartSingle.ViewXY.ZoomPanOptions.AutoYFit.Enabled = true;
			}
		}

		/// <summary>
		/// コンポーネント一覧のパラメータを更新する
		/// </summary>
		/// <param name="data">コンポーネントデータ</param>
		public void UpdateCompoundListParam(List<CompoundData> data)
		{
			// Digit count is read from the decimal box; unparsable text leaves 0 and values above
			// 9 are capped at 9. Negative values are raised to 0.
			int digitsDisplay = 0;
			int.TryParse(UIManager.Instance.decimal123.Text, out digitsDisplay);
			if (digitsDisplay > 9)
			{
				digitsDisplay = 9;
			}
			if (digitsDisplay < 0)
			{
				digitsDisplay = 0;
			}
			// Rows and data are matched by position, so data must hold at least Data.Count entries
			// in the same order as the rows.
			for (int i = 0; i < Data.Count; i++)
			{
				// Each multi-area column is joined from this one area list, one entry per area, so
				// AreaCount matches the entries shown in From, To and the rest.
				List<AreaData> displayAreas = GetDisplayAreas(data[i]);
				Data[i].From = FormatAreaValues(displayAreas, a => a.TimeFrom, digitsDisplay);
				Data[i].To = FormatAreaValues(displayAreas, a => a.TimeTo, digitsDisplay);
				// Integral, Height and Baseline are rounded to whole numbers whatever the digit
				// setting; times and widths use digitsDisplay.
				Data[i].Integral = FormatAreaValues(displayAreas, a => a.Integral, 0);
				Data[i].AreaCount = displayAreas.Count;
				Data[i].RT = FormatAreaValues(displayAreas, a => a.RT, digitsDisplay);
				Data[i].Height = FormatAreaValues(displayAreas, a => a.Maxvalue, 0);
				Data[i].Peak_Start = FormatAreaValues(displayAreas, a => a.RT_From, digitsDisplay);
				Data[i].Peak_End = FormatAreaValues(displayAreas, a => a.RT_To, digitsDisplay);
				Data[i].Peak_Width = FormatAreaValues(displayAreas, a => a.Peak_Width, digitsDisplay);
				Data[i].Baseline = FormatAreaValues(displayAreas, a => a.Baseline, 0);
				Data[i].Alignment = Math.Round(data[i].Alignment, digitsDisplay, MidpointRounding.AwayFromZero);
				Data[i].Comment = data[i].Comment;
				Data[i].Comment2 = data[i].Comment2;
				Data[i].Ja = FormatAreaStrings(displayAreas, a => a.Ja);
				// The combined state takes the highest-priority code among the areas and falls
				// back to the compound's own Ja when no area has a recognized code.
				Data[i].JaState = GetWorstJaState(displayAreas, data[i].Ja);
				Data[i].Q1 = data[i].Q1;
				Data[i].Q2 = data[i].Q2;
				Data[i].Q3 = data[i].Q3;
				Data[i].Chromato_color = data[i].Chromato_color;
				Data[i].Chromato_line = data[i].Chromato_line;
				Data[i].Smoothing = data[i].Smoothing;
				Data[i].ISTD = data[i].ISTD;
				Data[i].Samplename = data[i].Samplename;
				Data[i].Area_value = FormatAreaStrings(displayAreas, a => a.Area_value);
				Data[i].Intensity_threshold = FormatAreaStrings(displayAreas, a => a.Intensity_threshold);
				Data[i].Y_Alignment = data[i].Y_Alignment;
				Data[i].Calib = data[i].Calib;
				Data[i].IsChecked = data[i].IsChecked;
			}
			// Only IsChecked and Name raise PropertyChanged, so the ListView is refreshed here to
			// show every other column assigned above.
			ListView.Items.Refresh();
		}

		/// <summary>
		/// Returns the compound's area list capped at the configured maximum, e.g. 5 areas with a
		/// maximum of 3 give the first 3. With no areas, it builds one area from the compound's
		/// single-peak fields, but only when TimeTo exceeds TimeFrom. Otherwise the list is empty,
		/// every area column becomes an empty string and AreaCount is 0.
		/// </summary>
		private static List<AreaData> GetDisplayAreas(CompoundData data)
		{
			if (data.Areas != null && data.Areas.Count > 0)
			{
				int maxDisplayedAreas = CompoundData.GetConfiguredMaxAreaCount();
				if (data.Areas.Count > maxDisplayedAreas)
				{
					return data.Areas.GetRange(0, maxDisplayedAreas);
				}
				return data.Areas;
			}

			List<AreaData> areas = new List<AreaData>();
			if (data.TimeTo > data.TimeFrom)
			{
				areas.Add(new AreaData
				{
					TimeFrom = data.TimeFrom,
					TimeTo = data.TimeTo,
					Integral = data.Integral,
					RT = data.RT,
					Maxvalue = data.Maxvalue,
					RT_From = data.RT_From,
					RT_To = data.RT_To,
					RT_From_y = data.RT_From_y,
					RT_To_y = data.RT_To_y,
					Peak_Width = data.Peak_Width,
					Baseline = data.Baseline,
					Ja = data.Ja,
					Area_value = data.Area_value,
					Intensity_threshold = data.Intensity_threshold
				});
			}
			return areas;
		}

		/// <summary>
		/// Prefixes appear whenever the configured maximum is above 1, even for a compound with one
		/// area, so every row uses the same column format.
		/// </summary>
		private static bool ShouldPrefixAreaIndex()
		{
			return CompoundData.GetConfiguredMaxAreaCount() > 1;
		}

		/// <summary>
		/// Rounds each value half away from zero and prints it with invariant culture. E.g. RT
		/// values 1.2345 and 2.5 with 2 digits and a maximum above 1 give "1:1.23; 2:2.5"; with a
		/// maximum of 1 a single area prints as "1.23".
		/// </summary>
		private static string FormatAreaValues(List<AreaData> areas, Func<AreaData, double> selector, int digits)
		{
			if (areas == null || areas.Count == 0)
			{
				return "";
			}

			List<string> values = new List<string>();
			bool prefixIndex = ShouldPrefixAreaIndex();
			for (int i = 0; i < areas.Count; i++)
			{
				double value = Math.Round(selector(areas[i]), digits, MidpointRounding.AwayFromZero);
				string valueText = value.ToString(CultureInfo.InvariantCulture);
				values.Add(prefixIndex ? (i + 1).ToString(CultureInfo.InvariantCulture) + ":" + valueText : valueText);
			}
			return string.Join("; ", values);
		}

		/// <summary>
		/// Same layout as FormatAreaValues for text fields; a null value prints as an empty entry.
		/// </summary>
		private static string FormatAreaStrings(List<AreaData> areas, Func<AreaData, string> selector)
		{
			if (areas == null || areas.Count == 0)
			{
				return "";
			}

			List<string> values = new List<string>();
			bool prefixIndex = ShouldPrefixAreaIndex();
			for (int i = 0; i < areas.Count; i++)
			{
				string value = selector(areas[i]) ?? "";
				values.Add(prefixIndex ? (i + 1).ToString(CultureInfo.InvariantCulture) + ":" + value : value);
			}
			return string.Join("; ", values);
		}

		/// <summary>
		/// Priority runs "1", then "2", "3", "4", and a "1" ends the scan at once. E.g. areas with
		/// "4" and "2" give "2"; a null list or only other codes return fallback.
		/// </summary>
		private static string GetWorstJaState(List<AreaData> areas, string fallback)
		{
			bool hasTemp = false;
			bool hasTimeWindow = false;
			bool hasIntensity = false;
			if (areas != null)
			{
				foreach (var area in areas)
				{
					if (area.Ja == "1")
					{
						return "1";
					}
					if (area.Ja == "2")
					{
						hasTemp = true;
					}
					else if (area.Ja == "3")
					{
						hasTimeWindow = true;
					}
					else if (area.Ja == "4")
					{
						hasIntensity = true;
					}
				}
			}
			if (hasTemp)
			{
				return "2";
			}
			if (hasTimeWindow)
			{
				return "3";
			}
			if (hasIntensity)
			{
				return "4";
			}
			return fallback;
		}

		/// <summary>
		/// 表示を更新する
		/// </summary>
		private void UpdateViews()
		{
			//選択したクロマトグラムの情報をUIManagerのCurrentDisplayedCompoundにセットする
			UIManager.Instance.CurrentDisplayedCompound = null;


			// Compounds are gathered sample by sample, so two selected samples and two selected
			// rows give four entries in that order, and the displayed compound is the first
			// selected row of the first sample.
			if (UIManager.Instance.CurrentSelectedSamples != null)
			{
				if (ListView.SelectedItems.Count > 0)
				{
					//初期化する
					List<CompoundData> compounds = new List<CompoundData>();


					//選択されているすべてのCompoundDataの情報をUIManagerのCurrentCompoundsにセットする
					for (int j = 0; j < UIManager.Instance.CurrentSelectedSamples.Count; j++)
					{
						Sample sample = UIManager.Instance.CurrentSelectedSamples[j];
						for (int i = 0; i < ListView.SelectedItems.Count; i++)
						{
							try
							{
								// Rows point into each sample's Data by their Index; a lookup that
								// throws, such as an index past a shorter sample's list, is
								// skipped so the other samples still contribute.
								compounds.Add(sample.Data[((CompoundViewData)ListView.SelectedItems[i]).Index]);
							}
							catch
							{
							}
						}

						// The same list object is published on every pass, so after the loop it
						// holds the compounds from all samples.
						UIManager.Instance.CurrentSelectedCompounds = compounds;
					}

					// Stays null if every lookup above was skipped and compounds stayed empty.
					UIManager.Instance.CurrentDisplayedCompound = compounds.Count > 0 ? compounds[0] : null;
				}
				else
				{
					//UIManagerのCurrentCompoundをnullにする
					UIManager.Instance.CurrentSelectedCompounds = null;
				}
			}
			else
			{
				//UIManagerのCurrentCompoundsをnullにする
				UIManager.Instance.CurrentSelectedCompounds = null;
			}

			UIManager.Instance.UpdateChartSingle();


			//チャートエディタのTextBox1に対象の名前を反映する
			if (UIManager.Instance.CurrentSelectedSamples != null && UIManager.Instance.CurrentSelectedSamples.Count > 0)
			{
				UIManager.Instance.TextBox1.Text = UIManager.Instance.CurrentSelectedSamples[0].Name;
			}
		}

		/// <summary>
		/// 選択済みコンポーネントの一時変数保存
		/// </summary>
		public void SaveTmpSelected()
		{
			// Saves row positions, not compounds, so ApplyTempSelected reselects whatever rows sit
			// at those positions after the list is rebuilt.
			UIManager.Instance.SelectedCompoundIndicesTemp = new List<int>();
			foreach (CompoundViewData compound in ListView.SelectedItems)
			{
				UIManager.Instance.SelectedCompoundIndicesTemp.Add(ListView.Items.IndexOf(compound));
			}
		}

		/// <summary>
		/// 一時保存されている選択項目を適応する
		/// </summary>
		public void ApplyTempSelected()
		{
			suppressSelectionChanged = true;
			try
			{
				// A saved selection of 11 or more rows is dropped, and positions past the end of
				// the rebuilt list are skipped.
				if (UIManager.Instance.SelectedCompoundIndicesTemp != null && UIManager.Instance.SelectedCompoundIndicesTemp.Count < 11)
				{
					foreach (int index in UIManager.Instance.SelectedCompoundIndicesTemp)
					{
						if (index < ListView.Items.Count)
						{
							ListView.SelectedItems.Add(ListView.Items[index]);
						}
					}
				}
			}
			finally
			{
				// Reset in finally so an exception while selecting cannot leave the handler
				// disabled.
				suppressSelectionChanged = false;
			}
			UIManager.Instance.SelectedCompoundIndicesTemp = null;

			// One explicit update stands in for the per-item updates suppressed above; the saved
			// positions were cleared first so they are applied once.
			UpdateViews();
		}

		/// <summary>
		/// コンポーネントリストのデータ
		/// </summary>
		public class CompoundViewData
		{
			private bool _isChecked;
			private string _name;

			public event PropertyChangedEventHandler PropertyChanged;

			/// <summary>
			/// インデックス
			/// </summary>
			public int Index { get; set; }
			/// <summary>
			/// 核種名
			/// </summary>
			public string Id { get; set; }
			/// <summary>
			/// 開始時間
			/// </summary>
			public string From { get; set; }
			/// <summary>
			/// 終了時間
			/// </summary>
			public string To { get; set; }
			/// <summary>
			/// 面積
			/// </summary>
			public string Integral { get; set; }
			/// <summary>
			/// 表示済みエリア数
			/// </summary>
			public int AreaCount { get; set; }
			/// <summary>
			/// RT
			/// </summary>
			public string RT { get; set; }
			/// <summary>
			/// 縦軸以外の面積
			/// </summary>
			public string Height { get; set; }
			/// <summary>
			/// ベースライン始点時間
			/// </summary>
			public string Peak_Start { get; set; }
			/// <summary>
			/// ベースライン終点時間
			/// </summary>
			public string Peak_End { get; set; }
			/// <summary>
			/// ベースラインの長さ
			/// </summary>
			public string Peak_Width { get; set; }
			/// <summary>
			/// ベースラインの始点と終点のカウント
			/// </summary>
			public string Baseline { get; set; }
			public double Alignment { get; set; }
			/// <summary>
			/// 定量計算式
			/// </summary>
			public string Comment { get; set; }
			/// <summary>
			/// 補助定量計算式
			/// </summary>
			public string Comment2 { get; set; }
			/// <summary>
			/// 積分モード
			/// </summary>
			public string Ja { get; set; }
			public string JaState { get; set; }
			/// <summary>
			/// Quanti Ion: Q1
			/// </summary>
			public string Q1 { get; set; }
			/// <summary>
			/// Quanti Ion: Q2
			/// </summary>
			public string Q2 { get; set; }
			/// <summary>
			/// Quanti Ion: Q3
			/// </summary>
			public string Q3 { get; set; }
			/// <summary>
			/// 表示色
			/// </summary>
			public string Chromato_color { get; set; }
			/// <summary>
			/// 線の太さ
			/// </summary>
			public int Chromato_line { get; set; }
			/// <summary>
			/// 平滑化
			/// </summary>
			public int Smoothing { get; set; }
			/// <summary>
			/// 内部標準か
			/// </summary>
			public string ISTD { get; set; }
			/// <summary>
			/// キャリブレーション名
			/// </summary>
			public string Calib { get; set; }
			/// <summary>
			/// サンプル名（マルチサンプル表示用）
			/// </summary>
			public string Samplename { get; set; }
			/// <summary>
			/// ピーク面積
			/// </summary>
			public string Area_value { get; set; }
			/// <summary>
			/// Intensity Threshold
			/// </summary>
			public string Intensity_threshold { get; set; }
			/// <summary>
			/// 軸補正値
			/// </summary>
			public double Y_Alignment { get; set; }
			/// <summary>
			/// The compound this row was built from; only the constructor sets it.
			/// </summary>
			public Compound Compound { get; private set; }

			public CompoundViewData(Compound compound)
			{
				this.Compound = compound;
				this.Index = compound.Id;
				this.Id = compound.Name;
			}

			/// <summary>
			/// チェックボックスの状態
			/// </summary>
			public bool IsChecked
			{
				get { return _isChecked; }
				set
				{
					// Only a real change notifies and writes through. The new state goes to the
					// compound at this row's Index in the first selected sample only, and only
					// when that index lies inside its Data list.
					if (_isChecked != value)
					{
						_isChecked = value;
						PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
						// CompoundDataのチェック状態も更新
						var uiManager = UIManager.Instance;
						if (uiManager.CurrentSelectedSamples != null && uiManager.CurrentSelectedSamples.Count > 0)
						{
							Sample mainSample = uiManager.CurrentSelectedSamples[0];
							if (mainSample.Data != null && Index >= 0 && Index < mainSample.Data.Count)
							{
								mainSample.Data[Index].IsChecked = value;
							}
						}
					}
				}
			}
			/// <summary>
			/// 名前
			/// </summary>
			public string Name
			{
				get { return _name; }
				set
				{
					if (_name != value)
					{
						_name = value;
						PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
					}
				}
			}
		}
	}
}
