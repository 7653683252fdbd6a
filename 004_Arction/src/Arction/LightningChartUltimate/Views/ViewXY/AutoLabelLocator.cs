/*
 * Places the titles of XY series, constant lines, bands, polygons and line collections so that
 * they avoid plotted data, data crossing points, fixed rectangles and each other, then emits
 * render data for them. Callers register title records, fixed rectangles and series outlines, and
 * each change raises a recalculate flag. CalculateLocations does the work only when that flag is
 * set or the stored candidates are unusable. It builds candidate pixel centres for each item type,
 * filters them, converts them to axis values, may order them by distance from other titles'
 * candidates on worker threads, applies the first, and then moves overlapping titles.
 * SetSecondaryTitlePositions and SetGlobalTitlePositions later read the chosen positions to build
 * title, shadow and background render data, while locks on the list, each record and the outline
 * dictionary guard the state the worker threads share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Threading;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.SeriesXY;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views.ViewXY {

	/// <summary>
	/// Automatic titles placement.
	/// </summary>
	[Serializable()]
	[TypeConverterAttribute(typeof(GeneralTypeConverter))]
	[Description("Automatic titles placement.")]
	public partial class AutoLabelLocator : ChartNode {

		#region Internal variables ------------------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Backup of sub items.
		/// </summary>
		[NonSerialized]
		internal List<SWITitleLocationData> m_listTitleLocationData;

		/// <summary>
		/// Amount of sub items.
		/// </summary>
		int m_iCountListItems = 0;

		/// <summary>
		/// List of items known to be non-movable in title auto location context (other titles, polygons).
		/// </summary>
		[NonSerialized]
		List<SWINonMovableRectangleData> m_listNonMovableRectData;

		/// <summary>
		/// Amount of sub items.
		/// </summary>
		int m_iCountNonMovableItems = 0;

		/// <summary>
		/// Non movable data for title location automatization. Filled in during title location candidate calculation. 
		/// </summary>
		[NonSerialized]
		Dictionary<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY, PointFloat[]> m_listNonMovableData;

		/// <summary>
		/// Recalculate title locations.
		/// </summary>
		internal bool m_bRecalculate = true;

		/// <summary>
		/// X scrolling happened, affecting the X secondary scaling.  
		/// </summary>
		internal bool m_bXAxisScrolling = false;

		/// <summary>
		/// Backing field of Enabled. Nothing in this class reads it; only the property getter does.
		/// </summary>
		internal bool m_bEnableSeriesTitleAutoPlacement = false;

		/// <summary>
		/// Destination seen at the end of the last CalculateLocations call. A switch away from
		/// Screen since then forces recalculation, and AreSecondaryTitleLocationsValid treats any
		/// change of destination as invalid candidates.
		/// </summary>
		internal GPDestination m_prevGDIDestination;

		#endregion


		#region Public member variables -------------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Enable crossing point search. Disabling this increases performance, but decreases quality, if data seems to overlap visually.
		/// </summary>
		bool m_bSearchCrossingPoint = true;

		/// <summary>
		/// Enable checking of label overlap with series data. Disabling this increases performance, but decreases quality.
		/// </summary>
		bool m_bCheckSeriesDataOverlapping = true;

		/// <summary>
		/// Maximum number of candidate locations for title. Reducing this would result faster location calculation.
		/// </summary>
		uint m_uMaxLocationCandidates = 50;

		/// <summary>
		/// Enable auto location with maximum distance calculation. If not applied, speeds things up a bit.
		/// </summary>
		bool m_bCalculateMaxDistance = true;

		/// <summary>
		/// Use the locations of series titles as given by the forms designer. If turned off, overlapping might happen since auto location will place them wherever necessary based on data..
		/// </summary>
		internal bool m_bUseSeriesTitleLocationsFromForm = true;


		#endregion


		#region Public subitems ----------------------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Enable automatic series title placement.
		/// </summary>
		[DefaultValue(false), Description("Enable automatic series title placement.")]
		public bool Enabled { 
			// The getter and setter below only store the flag and raise ChildPropertyChanged; they
			// do not set m_bRecalculate.
			get {
				return m_bEnableSeriesTitleAutoPlacement;
			} 
			set {
				m_bEnableSeriesTitleAutoPlacement = value;
				// Notifies the chart node tree with this node as both sender and changed child, an
				// empty property name and a zero argument; every setter here uses the same call.
				ChildPropertyChanged(this, this, 0, "");
			} 
		}

		/// <summary>
		/// Enable crossing point search. Disabling this increases performance, but decreases quality, if data seems to overlap visually.
		/// </summary>
		[DefaultValue(true), Description("Enable crossing point search. Disabling this increases performance, but decreases quality, if data seems to overlap visually.")]
		public bool SearchCrossingPoint {
			// Read in CalculateSerieDataLocations, where it decides whether crossing points
			// between series outlines are gathered and used to prune candidates.
			get {
				return m_bSearchCrossingPoint;
			} 
			set {
				m_bSearchCrossingPoint = value;
				// The flag takes effect at the next location pass, because this setter does not
				// raise m_bRecalculate.
				ChildPropertyChanged(this, this, 0, "");
			} 
		}

		/// <summary>
		/// Enable checking of label overlap with series data. Disabling this increases performance, but decreases quality.
		/// </summary>
		[DefaultValue(true), Description("Enable checking of label overlap with series data. Disabling this increases performance, but decreases quality.")]
		public bool CheckSeriesDataOverlapping {
			// Read in CalculateSerieDataLocations to decide whether CutAwayIfOverlapsWithData runs
			// for each outline.
			get {
				return m_bCheckSeriesDataOverlapping;
			} 
			set {
				m_bCheckSeriesDataOverlapping = value;
				ChildPropertyChanged(this, this, 0, "");
			} 
		}

		/// <summary>
		/// Maximum number of candidate locations for title. Reducing this would result faster location calculation.
		/// </summary>
		[DefaultValue(typeof(uint), "50"), Description("Maximum number of candidate locations for title. Reducing this would result faster location calculation.")]
		public uint MaxLocationCandidates {
			// Read by CheckOverlappingDefault as the threshold for thinning candidates, and by the
			// polygon generator as its initial list capacity.
			get {
				return m_uMaxLocationCandidates;
			} 
			set {
				// Zero is ignored and the previous value kept, because CheckOverlappingDefault
				// divides by this value; the change notification is still raised.
				if (0 < value) {
					m_uMaxLocationCandidates = value;
				}

				ChildPropertyChanged(this, this, 0, "");
			} 
		}

		/// <summary>
		/// Enable auto location with maximum distance calculation. If not applied, speeds things up a bit.
		/// </summary>
		[DefaultValue(true), Description("Enable auto location with maximum distance calculation. If not applied, speeds things up a bit.")]
		public bool CalculateMaxDistance {
			// When false, CalculateMaxDistances is skipped and each title keeps the candidate
			// order its generator produced.
			get {
				return m_bCalculateMaxDistance;
			} 
			set {
				m_bCalculateMaxDistance = value;
				// Unlike the other setters, this one also marks the locations for recalculation,
				// so the new candidate ordering is applied at the next CalculateLocations call.
				m_bRecalculate = true;
				ChildPropertyChanged(this, this, 0, "");
			} 
		}

		/// <summary>
		/// Use the locations of series titles as given by the forms designer. If turned off, overlapping might happen since auto location will place them wherever necessary based on data..
		/// </summary>
		[DefaultValue(true), Description("Use series title locations as shown on form. May cause minor overlapping.")]
		public bool UseSeriesTitleLocationsFromForm {
			// Used in AreSecondaryTitleLocationsValid, CalculateMaxDistances and
			// SetGlobalTitlePositions to prefer stored value coordinates over freshly computed
			// ones.
			get {
				return m_bUseSeriesTitleLocationsFromForm;
			} 
			set {
				m_bUseSeriesTitleLocationsFromForm = value;
				ChildPropertyChanged(this, this, 0, "");
			} 
		}

		#endregion


		#region Constructors, initialization --------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Creates a new instance of AutoLabelLocator.
		/// </summary>
		public AutoLabelLocator() {
			// Creates the three working collections, which are not serialized.
			Init();
		}

		/// <summary>
		/// Creates a new instance of AutoLabelLocator
		/// </summary>
		/// <param name="owner">Actual "parent" object which is owner.</param>
		public AutoLabelLocator(ViewXY owner)
			: base(owner) {

			Init();
		}

		/// <summary>
		/// Creates the title list, the fixed-rectangle list and the per-series outline dictionary.
		/// It is called again from SetSubNodeOwners after deserialization, because non-serialized
		/// fields arrive as null.
		/// </summary>
		private void Init() {
			this.m_listTitleLocationData = new List<SWITitleLocationData>(50);
			this.m_listNonMovableRectData = new List<SWINonMovableRectangleData>(0);
			this.m_listNonMovableData = new Dictionary<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY, PointFloat[]>(20);
		}

		/// <summary>
		/// Runs after deserialization; it only reassigns owners, and that path rebuilds the working
		/// collections.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context) {
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Set subnode owners.
		/// </summary>
		[Description("Set subnode owners.")]
		public override bool SetSubNodeOwners(IChartNode ownerNode) {
			// Init is called only when the title list is null, so during ordinary owner changes
			// the existing records survive.
			bool backValue = base.SetSubNodeOwners(ownerNode);
			if (this.m_listTitleLocationData == null) {
				Init();
			}
			return backValue;
		}


		#endregion


		#region Public methods ----------------------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Clear secondary title locations.
		/// </summary>
		internal void ClearTitleLocations() {
			// The title list doubles as the lock object for the whole location pass, so clearing
			// cannot interleave with CalculateLocations or AppendTitleLocationData.
			lock (this.m_listTitleLocationData) {

				this.m_listTitleLocationData.Clear();
				this.m_iCountListItems = 0;
				this.m_listNonMovableData.Clear();

				// With the count already zero, this reset pass only clears the outline dictionary
				// again; Reset then does the same and raises the recalculate flag.
				CalculateSecondaryTitleLocations(true);
				this.m_bRecalculate = true;
				Reset();
			}
		}

		/// <summary>
		/// Clear secondary title locations.
		/// </summary>
		internal void ClearTitleLocationsX() {
			// Same as ClearTitleLocations but uses the non-reset pass and does not call Reset.
			lock (this.m_listTitleLocationData) {

				this.m_listTitleLocationData.Clear();
				this.m_iCountListItems = 0;
				this.m_listNonMovableData.Clear();

				CalculateSecondaryTitleLocations(false);
				this.m_bRecalculate = true;

			}
		}

		/// <summary>
		/// Clear non movable rects data;
		/// </summary>
		internal void ClearNonMovableRects() {
			// No lock is taken here, unlike the title list; the fixed-rectangle list is read by
			// CheckOverlappingDefault on worker threads.
			this.m_listNonMovableRectData.Clear();
			this.m_iCountNonMovableItems = 0;

			this.m_bRecalculate = true;
		}

		/// <summary>
		/// Appends title location data, or updates the location of an already appended item.
		/// </summary>
		/// <param name="data">Title location data.</param>
		internal void AppendTitleLocationData(SWITitleLocationData data) {
			lock (this.m_listTitleLocationData) {

				// Records are matched by reference to their source item; a record whose item is
				// null never matches and is always appended.
				int ind = -1;
				for (int i = 0; i < m_iCountListItems; i++) {
					if (data.m_source.m_item != null && data.m_source.m_item == m_listTitleLocationData[i].m_source.m_item) {
						ind = i;
						break;
					}
				}

				// A new record is appended and m_iCountListItems grows with it, because every loop
				// in this class iterates up to that count rather than the list's Count.
				if (ind < 0) {
					m_listTitleLocationData.Add(data);
					m_iCountListItems += 1;
					this.m_bRecalculate = true;
				} else {
					// For an existing record, only the centre coordinates are copied over and the
					// recalculate flag is left unchanged.
					m_listTitleLocationData[ind].m_source.m_pointCenterCoords = data.m_source.m_pointCenterCoords;
				}

			}
		}

		/// <summary>
		/// Appends a non movable item.
		/// </summary>
		/// <param name="rectData">Non movable item.</param>
		internal void AppendNonMovableData(SWINonMovableRectangleData rectData) {
			// Appended without a duplicate check, so registering the same rectangle twice makes
			// candidate filtering test it twice.
			m_listNonMovableRectData.Add(rectData);
			m_iCountNonMovableItems += 1;
			this.m_bRecalculate = true;
		}

		/// <summary>
		/// Appends non movable items.
		/// </summary>
		/// <param name="rectDataList">Non movable items.</param>
		internal void AppendNonMovableData(List<SWINonMovableRectangleData> rectDataList) {
			// A null or empty list is ignored and leaves the recalculate flag unchanged.
			if (rectDataList != null && 0 < rectDataList.Count) {
				this.m_listNonMovableRectData.AddRange(rectDataList);
				this.m_iCountNonMovableItems += rectDataList.Count;
				this.m_bRecalculate = true;
			}
		}

		/// <summary>
		/// Add series outline to non movable data.
		/// </summary>
		/// <param name="series">Series.</param>
		internal void AppendLineSeriesData(PointLineSeriesBase series) {

			// A null result, such as an unbound axis, leaves any earlier outline of this series in
			// place.
			PointFloat[] points = GetJustSeriesPointsAsFromLeftToRight(series);
			if (points == null) {
				return;
			}

			// Removal before Add replaces an earlier outline, since Dictionary.Add throws on a
			// duplicate key.
			if (m_listNonMovableData.ContainsKey(series)) {
				m_listNonMovableData.Remove(series);
			}

			m_listNonMovableData.Add(series, points);
			this.m_bRecalculate = true;
		}

		/// <summary>
		/// Add series outline to non movable data.
		/// </summary>
		/// <param name="lineCollection">Line collection.</param>
		internal void AppendLineSeriesData(LineCollection lineCollection) {

			// Same flow as the series overload; the collection's segments are turned into pixel
			// point pairs.
			PointFloat[] points = GetJustSeriesPointsAsFromLeftToRight(lineCollection);
			if (points == null) {
				return;
			}

			if (m_listNonMovableData.ContainsKey(lineCollection)) {
				m_listNonMovableData.Remove(lineCollection);
			}

			m_listNonMovableData.Add(lineCollection, points);
			this.m_bRecalculate = true;
		}

		/// <summary>
		/// Calculates secondary title locations. Normally done automatically. Doesn't draw anything.
		/// </summary>
		public void CalculateLocations() {
			// Without a chart and its XY view there are no axes or margins to work with, so
			// nothing is done.
			if (this.m_chart == null || this.m_chart.m_viewXY == null) {
				return;
			}

			// The whole pass runs under the list lock; the worker threads started below take only
			// per-record and dictionary locks, so they do not deadlock against it.
			lock (this.m_listTitleLocationData) {

				// Leaving the screen destination, for example to render an image or print,
				// invalidates the pixel candidates computed for the screen.
				if (this.m_prevGDIDestination == GPDestination.Screen && this.m_chart.CurrentDestination != GPDestination.Screen) {
					this.m_bRecalculate = true;
				}

				// Counts records that have no candidate array. If that equals the record count,
				// recalculation is forced; with zero records the counts are both zero, so the flag
				// is set and the work is then skipped for lack of records.
				if (this.m_listTitleLocationData != null) {
					int count = 0;
					{
						for (int i = 0; i < m_iCountListItems; i++) {
							if (this.m_listTitleLocationData[i].m_listPointCoords == null) {
								count++;
							}
						}
					}

					// Zero calculated locations - don't even try to display any.
					if (count == m_iCountListItems) {
						m_bRecalculate = true;
					}
				}

				// The flag is cleared at the end only, so any exception in the pass leaves it set
				// for the next call.
				if (m_bRecalculate) {

					// Candidates are regenerated only when the X axis has scrolled, the
					// destination left Screen, or some record fails validation.
					// AreSecondaryTitleLocationsValid also writes the first usable candidate into
					// a record it accepts, so this loop has side effects even when nothing is
					// regenerated.
					if (this.m_listTitleLocationData != null && 0 < m_iCountListItems) {

						// Need to update the locations after X scrolling event - must reset the locations to base.
						bool needToUpdateLocations = this.m_bXAxisScrolling || this.m_prevGDIDestination == GPDestination.Screen && this.m_chart.CurrentDestination != GPDestination.Screen;
						// The loop keeps going after the first invalid record, so every record
						// gets its validation side effect.
						if (needToUpdateLocations == false) {
							for (int i = 0; i < m_iCountListItems; i++) {
								if (AreSecondaryTitleLocationsValid(this.m_listTitleLocationData[i]) == false) {
									needToUpdateLocations = true;
								}
							}
						}
						// Order matters: the non-reset pass drops all candidate arrays and
						// unlocked value coordinates, and CalculateSerieDataLocations then
						// rebuilds them on worker threads.
						if (needToUpdateLocations) {
							this.CalculateSecondaryTitleLocations(false);

							// Find candidates of non-movable places 
							CalculateSerieDataLocations();
						}

						// The distance ordering must run after candidates exist and before the
						// first candidate is applied, because ApplyFirstCandidateLocations takes
						// index 0.
						if (needToUpdateLocations && this.m_bCalculateMaxDistance) {
							CalculateMaxDistances();
						}

						// Each record now gets value index 0, which after sorting is the candidate
						// farthest from the other titles' candidates.
						if (needToUpdateLocations) {
							ApplyFirstCandidateLocations();
						}

						// Manage overlapping for each item
						List<SWITitleLocationData> itemsOverlappingWithOthers = FindOverlappingItems();
						// Resolved records are removed in place and c stays put; unresolved ones
						// advance c, so the loop ends after one attempt per record. A record that
						// finds no free spot keeps its first candidate.
						int c = 0;
						while (0 < itemsOverlappingWithOthers.Count && c < itemsOverlappingWithOthers.Count) {
							if (ResolveOverlapping(itemsOverlappingWithOthers[c])) {
								itemsOverlappingWithOthers.RemoveAt(c);
							} else {
								c++;
							}
						}
					}

					// Cleared even when there were no records, so the next call runs only if
					// something raises the flag again or every record lacks candidates.
					m_bRecalculate = false;
				}

				// Stored after the pass so the next call can detect a change of destination.
				m_prevGDIDestination = this.m_chart.CurrentDestination;
			}
		}

		/// <summary>
		/// Reset all calculated locations for recalculation.
		/// </summary>
		public void Reset() {
			// Every record is reset, not just its candidates, and the outline dictionary is
			// cleared; the next CalculateLocations call rebuilds everything.
			this.CalculateSecondaryTitleLocations(true);
			this.m_bRecalculate = true;
		}

		/// <summary>
		/// Regenerates one record's candidates immediately, outside the list lock and without
		/// raising the recalculate flag.
		/// </summary>
		internal void CalculateSecondaryTitleLocations(SWITitleLocationData data) {
			// Find all possible locations for a secondary title
			CheckOverlappingDefault(data);
		}

		#endregion


		#region Private support methods ---------------------------------------------------------------------------------------

		/// <summary>
		/// Calculate secondary title locations.
		/// </summary>
		private void CalculateSecondaryTitleLocations(bool reset) {
			// Outlines are always dropped because the candidate generators add them back.
			m_listNonMovableData.Clear();

			for (int i = 0; i < m_iCountListItems; i++) {
				SWITitleLocationData data = m_listTitleLocationData[i];
				// A reset clears the record's whole calculation. Otherwise only candidates and the
				// chosen index are cleared, and value coordinates are set to NaN unless the title
				// has auto position locked.
				if (reset) {
					data.ResetTitleLocationCalculation();
				}
				else {
					// The record lock guards the candidate array, which worker threads read and
					// replace.
					lock (data) {
						data.m_listPointCoords = null;
					}
					data.m_iIndexCandidateForTitlePos = -1;
					
					// Only SeriesTitle and PolygonSeriesTitle carry a lock flag; titles of any
					// other type keep their value coordinates here.
					TitleBase titlebase = data.m_source.m_title;
					if (titlebase is SeriesTitle) {
						SeriesTitle seriesTitle = ((object)titlebase as SeriesTitle);
						if (seriesTitle.m_bLockAutoPosition == false) {
							data.m_pointFValueCoords = new PointDouble2D(double.NaN, double.NaN);
						}
					}
					else if (titlebase is PolygonSeriesTitle) {
						PolygonSeriesTitle polySerTitle = ((object)titlebase as PolygonSeriesTitle);
						if (polySerTitle.m_bLockAutoPosition == false) {
							data.m_pointFValueCoords = new PointDouble2D(double.NaN, double.NaN);
						}
					}
				}
			}
		}

		/// <summary>
		/// Orders the candidate locations of each title by distance from the candidates of the other titles.
		/// </summary>
		private void CalculateMaxDistances() {
			// With designer locations in use on screen under GDI rendering, sorting is skipped
			// once the first record already has value coordinates. Index 0 must exist, which
			// CalculateLocations ensures by checking the count first.
			if (this.m_bUseSeriesTitleLocationsFromForm && this.m_chart.CurrentDestination == GPDestination.Screen) {
				if (this.m_chart.m_bTriggerGDIRender || this.m_chart.m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering) {
					if (double.IsNaN(m_listTitleLocationData[0].m_pointFValueCoords.X) == false) {
						return;
					}
				}
			}

			// Splits the records into contiguous index ranges, one per thread; each ThreadRange's
			// end is exclusive.
			ArrayProcessThreadInfo[] rarrayInfo = ChartTools.DivideArrayForThreads(this.m_iCountListItems, this.m_chart.GetThreadCount());

			// All threads run SortCandidatesByDistance over disjoint ranges and are joined before
			// returning, so the caller sees every sort finished.
			ParameterizedThreadStart pfunc = new ParameterizedThreadStart(SortCandidatesByDistance);
			int threadCount = rarrayInfo.Length;
			Thread[] threadArray = new Thread[threadCount];
			for (int i = 0; i < threadCount; i++) {
				// Create the thread
				Thread thread = new Thread(pfunc);
				threadArray[i] = thread;
				// Start it immediately
				thread.Start(new ThreadRange(rarrayInfo[i].StartIndex, rarrayInfo[i].StartIndex + rarrayInfo[i].Count));
			}

			// Join all the threads
			for (int i = 0; i < threadCount; i++) {
				threadArray[i].Join();
			}
		}

		/// <summary>
		/// Sorts the candidate locations of the titles in the given range.
		/// </summary>
		/// <param name="param">Index range.</param>
		private void SortCandidatesByDistance(object param) {
			// Each thread reorders only the records in its own range but reads the candidates of
			// all other records, which is why each record is locked while it is sorted.
			ThreadRange range = (ThreadRange)param;

			// EndIndex is exclusive; it is clamped to the last valid index in case the range
			// overshoots the record count.
			int max = range.EndIndex - 1;
			if (this.m_iCountListItems <= max) {
				max = this.m_iCountListItems - 1;
			}

			for (int ind = range.StartIndex; ind <= max; ind++) {
				lock (m_listTitleLocationData[ind]) {

					if (m_listTitleLocationData[ind].m_listPointCoords != null && m_listTitleLocationData[ind].m_listPointCoordsFValue != null) {

						PointFloat[] points = m_listTitleLocationData[ind].m_listPointCoords;
						PointDouble2D[] pointsFValue = m_listTitleLocationData[ind].m_listPointCoordsFValue;

						// Candidates are kept in a circular doubly linked list over their indices,
						// so removing the chosen one each round costs constant time.
						int numPoints = points.Length;
						PointFloat[] sortedPoints = new PointFloat[numPoints];
						PointDouble2D[] sortedPointsFValue = new PointDouble2D[numPoints];

						// For 4 candidates, next is 1,2,3,0 and prev is 3,0,1,2 after the
						// wrap-around fix below.
						int[] next = new int[numPoints];
						int[] prev = new int[numPoints];

						for (int i = 0; i < numPoints; i++) {
							next[i] = i + 1;
							prev[i] = i - 1;
						}

						// These two assignments close the chain into a ring. An array of a single
						// candidate skips the loop below and is left unchanged.
						next[numPoints - 1] = 0;
						prev[0] = numPoints - 1;

						float min;

						// The sorted arrays are filled from the back: each round takes the
						// remaining candidate nearest to any candidate of another title and places
						// it at index ii. The farthest candidates therefore end up at the front.
						int ii = numPoints - 1;
						int minInd = -1;

						int start = 0;

						// Example with three candidates A, B, C where B is nearest to another
						// title: B goes to index 2, then the nearer of A and C goes to index 1,
						// and the last remaining one goes to index 0.
						for (; 0 < ii; ii--) {
							min = float.MaxValue;
							// Squared distances are compared, so no square root is needed.
							for (int j = 0; j < m_iCountListItems; j++) {
								if (ind != j && m_listTitleLocationData[j].m_listPointCoords != null) {
									PointFloat[] points2 = m_listTitleLocationData[j].m_listPointCoords;

									int num2 = points2.Length;
									for (int k = 0; k < num2; k++) {
										PointFloat point = points2[k];
										float px = point.X;
										float py = point.Y;

										// Walks the whole ring of remaining candidates starting
										// from the last removal's successor; the do-while returns
										// start to where it began.
										int start2 = start;
										do {
											PointFloat val = points[start];
											float dx = px - val.X;
											float dy = py - val.Y;
											float dis = dx * dx + dy * dy;
											if (dis < min) {
												minInd = start;
												min = dis;
											}
											start = next[start];
										} while (start != start2);
									}
								}
							}

							// minInd stays -1 only when no other title has candidates, and then
							// the original order is kept.
							if (minInd == -1) {
								break;
							} else {
								// Candidates and their axis-value twins are moved together so the
								// same index stays valid in both arrays.
								sortedPoints[ii] = points[minInd];
								sortedPointsFValue[ii] = pointsFValue[minInd];

								// At ii equal to 1 two candidates remain, so the chosen one is not
								// unlinked; start then moves to the other one, which is placed at
								// index 0.
								if (1 < ii) {
									int next2 = next[minInd];
									int prev2 = prev[minInd];
									prev[next2] = prev2;
									next[prev2] = next2;
								}

								// The next search starts from the successor, which is still in the
								// ring.
								start = next[minInd];
							}
						}

						// The sorted arrays replace the record's arrays only after a full pass, so
						// an early break leaves them unchanged.
						if (minInd != -1) {

							sortedPoints[0] = points[start];
							sortedPointsFValue[0] = pointsFValue[start];

							m_listTitleLocationData[ind].m_listPointCoords = sortedPoints;
							m_listTitleLocationData[ind].m_listPointCoordsFValue = sortedPointsFValue;
						}
					}
				}
			}
		}

		/// <summary>
		/// Picks the first candidate location that doesn't overlap with other titles.
		/// </summary>
		/// <param name="data">Title location data.</param>
		/// <returns>True if a non-overlapping location was found.</returns>
		private bool ResolveOverlapping(SWITitleLocationData data) {

			// Tries each value-space candidate in order and keeps the first that no other title
			// overlaps. Without value candidates the record is left untouched and false is
			// returned.
			if (data.m_listPointCoordsFValue != null && 0 < data.m_listPointCoordsFValue.Length) {

				int numPoints = data.m_listPointCoordsFValue.Length;
				// m_pointCoords is overwritten on each try because ItemOverLappsWithThis tests the
				// record at its current position.
				for (int i = 0; i < numPoints; i++) {
					data.m_pointCoords = data.m_listPointCoordsFValue[i];

					if (IsItemOverlappingWithOthers(data) == false) {
						data.m_iIndexCandidateForTitlePos = i;
						return true;
					}
				}

				// None of results valid - get first one of list...
				data.m_iIndexCandidateForTitlePos = 0;
				// With no free candidate, the title falls back to index 0, which after sorting is
				// the one farthest from other titles.
				data.m_pointCoords = data.m_listPointCoordsFValue[0];
			}

			return false;
		}

		/// <summary>
		/// Checks if title overlaps with any other title.
		/// </summary>
		/// <param name="data">Title location data.</param>
		/// <returns>True if overlapping.</returns>
		private bool IsItemOverlappingWithOthers(SWITitleLocationData data) {
			
			// Compares against every record except this one, matching by reference, so two
			// distinct records at the same place still count as overlapping.
			for (int i = 0; i < m_iCountListItems; i++) {
				SWITitleLocationData other = m_listTitleLocationData[i];

				// Reference comparison skips the record itself.
				if (Object.ReferenceEquals(data, other) == false) {
					if (data.ItemOverLappsWithThis(other)) {
						return true;
					}
				}
			}

			return false;
		}

		private List<SWITitleLocationData> FindOverlappingItems() {
			// Tests every ordered pair, so each overlap is seen from both sides; both records go
			// into the result once, the IndexOf checks dropping duplicates.
			List<SWITitleLocationData> overlappingItems = new List<SWITitleLocationData>(m_iCountListItems);
			for (int i = 0; i < m_iCountListItems; i++) {
				SWITitleLocationData titleLocData = m_listTitleLocationData[i];

				// Roughly n squared overlap tests for n titles.
				for (int j = 0; j < m_iCountListItems; j++) {
					if (i != j && titleLocData.ItemOverLappsWithThis(m_listTitleLocationData[j])) {
						// The result keeps the order in which records were first found, which is
						// the order ResolveOverlapping processes them.
						if (overlappingItems.IndexOf(titleLocData) < 0) {
							overlappingItems.Add(titleLocData);
						}
						if (overlappingItems.IndexOf(m_listTitleLocationData[j]) < 0) {
							overlappingItems.Add(m_listTitleLocationData[j]);
						}
					}
				}
			}

			return overlappingItems;
		}

		/// <summary>
		/// Sets each title to its first candidate location.
		/// </summary>
		private void ApplyFirstCandidateLocations() {
			// Sets each record's current position to its first value-space candidate; records
			// lacking either array keep their old position.
			for (int i = 0; i < m_iCountListItems; i++) {
				SWITitleLocationData data = m_listTitleLocationData[i];
			
				// The record lock keeps worker threads from swapping the arrays between the null
				// check and the read.
				lock (data) {

					// The pixel array is checked as well, although only the value array is read.
					if (m_listTitleLocationData[i].m_listPointCoords != null && m_listTitleLocationData[i].m_listPointCoordsFValue != null) {
						m_listTitleLocationData[i].m_pointCoords = m_listTitleLocationData[i].m_listPointCoordsFValue[0];
					}
				}
			}
		}

		/// <summary>
		/// Calculates candidate locations and filters them against series data and crossing points.
		/// </summary>
		private void CalculateSerieDataLocations() {

			// Worker threads run RefreshData over disjoint index ranges. Each regenerates
			// candidates only for records that fail validation, and as a side effect adds series
			// outlines to the shared dictionary.
			ParameterizedThreadStart pfunc = new ParameterizedThreadStart(RefreshData);

			// Uses the same splitting as CalculateMaxDistances; the threads are joined before the
			// outlines are read below.
			ArrayProcessThreadInfo[] rarrayInfo = ChartTools.DivideArrayForThreads(this.m_iCountListItems, this.m_chart.GetThreadCount());

			int threadCount = rarrayInfo.Length;
			Thread[] threadArray = new Thread[threadCount];
			for (int i = 0; i < threadCount; i++) {
				// Create the thread
				Thread thread = new Thread(pfunc);
				threadArray[i] = thread;
				// Start it immediately
				thread.Start(new ThreadRange(rarrayInfo[i].StartIndex, rarrayInfo[i].StartIndex + rarrayInfo[i].Count));
			}

			// Join all the threads
			for (int i = 0; i < threadCount; i++) {
				threadArray[i].Join();
			}

			// For all titles
			List<PointFloat> possibleCrossingPoints = new List<PointFloat>(50);
			// For each record, candidates are pruned against every registered outline, and
			// crossing points between every pair of distinct outlines are gathered into one shared
			// list.
			for (int i = 0; i < m_iCountListItems; i++) {
				
				SWITitleLocationData data = m_listTitleLocationData[i];
				// The list lock is taken before the record lock, the same order CalculateLocations
				// already holds it in, so the nesting cannot deadlock with that caller.
				lock (this.m_listTitleLocationData) {
					lock (data) {

						// Find all non-movable lines
						foreach (KeyValuePair<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY, PointFloat[]> dataSet in m_listNonMovableData) {
							// Here we are testing the locations of just the series data
							if (this.m_bCheckSeriesDataOverlapping && data.m_listPointCoords != null && 1 < data.m_listPointCoords.Length) {
								// Requires more than one candidate; CutAwayIfOverlapsWithData
								// reads index 0 and keeps at least one candidate.
								CutAwayIfOverlapsWithData(dataSet.Key, data, dataSet.Value);
							}

							// Each unordered pair of outlines is visited in both orders, and the
							// crossing points are gathered again for every record; the IndexOf
							// check keeps the list free of repeats.
							if (this.m_bSearchCrossingPoint) {
								foreach (KeyValuePair<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY, PointFloat[]> anothDataSet in m_listNonMovableData) {
									// Comparing an outline with itself is skipped.
									if (object.ReferenceEquals(dataSet.Key, anothDataSet.Key) == false) {
										List<PointFloat> crossingPoints = CalculateDataCrossingPoints(dataSet.Value, anothDataSet.Value);
										foreach (PointFloat point in crossingPoints) {
											// Linear duplicate check on a list that grows with the
											// number of crossings.
											if (possibleCrossingPoints.IndexOf(point) < 0) {
												possibleCrossingPoints.Add(point);
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// Keep titles away from data crossing points.
			if (this.m_bSearchCrossingPoint && 0 < possibleCrossingPoints.Count) {
				// Runs only after all records are pruned and all crossing points are known,
				// because the points come from every outline pair.
				for (int i = 0; i < m_iCountListItems; i++) {
					SWITitleLocationData data = m_listTitleLocationData[i];
					lock (data) {
						// Drops candidates that have a crossing point within twice the title size,
						// unless that would drop them all.
						TestTitleOverlapping(possibleCrossingPoints, data);

						// No holes? Remove	
						if (data.m_listPointCoords != null && data.m_listPointCoords.Length < 1) {
							// Reached only for an existing empty candidate array, since
							// TestTitleOverlapping never writes an empty one.
							data.ResetTitleLocationCalculation();
						}
					}
				}
			}

			// Update value coordinates for all.
			for (int i = 0; i < m_iCountListItems; i++) {
				// The pruning above replaced the pixel arrays, so value coordinates are recomputed
				// to keep both arrays index-aligned.
				CalculateTitleValueCoords(m_listTitleLocationData[i]);
			}
		}

		/// <summary>
		/// Thread body for CalculateSerieDataLocations; it regenerates candidates for each invalid
		/// record in its range.
		/// </summary>
		private void RefreshData(object param) {
			ThreadRange dataRange = (ThreadRange)param;
			// EndIndex is exclusive and may exceed the record count, so it is clamped to the last
			// valid index.
			int end = dataRange.EndIndex - 1;
			if (m_iCountListItems <= end) {
				end = m_iCountListItems - 1;
			}
			
			// Ranges are disjoint, so no two threads regenerate the same record.
			for (int ind = dataRange.StartIndex; ind <= end; ind++) {
				SWITitleLocationData data = m_listTitleLocationData[ind];
				
				// Validation may already pick a usable candidate for the record, and then nothing
				// is regenerated.
				if (AreSecondaryTitleLocationsValid(data) == false) {
					CheckOverlappingDefault(data);
				}
			}
		}

		/// <summary>
		/// Builds the candidate list for one record from its source item's type, thins it, filters
		/// it against fixed rectangles, and stores pixel and value coordinates.
		/// </summary>
		private void CheckOverlappingDefault(SWITitleLocationData data) {
			// Clears the record's earlier calculation before new candidates are built.
			data.ResetTitleLocationCalculation();

			// The item's type picks the generator; the order of these tests matters when an item
			// matches more than one type, and an item of an unlisted type gets no candidates.
			List<PointFloat> possibleCrossingPartPoints = null;
			// The line-like series types all go through the same point-line path, which places
			// candidates along the series polyline.
			if (data.m_source.m_item is PointLineSeries) {
				possibleCrossingPartPoints = CalculateSecondaryTitlePotentialLocationsForPointLineSeries(data, data.m_source.m_item as PointLineSeries);
			}
			else if (data.m_source.m_item is FreeformPointLineSeries) {
				possibleCrossingPartPoints = CalculateSecondaryTitlePotentialLocationsForPointLineSeries(data, data.m_source.m_item as FreeformPointLineSeries);
			}
			else if (data.m_source.m_item is HighLowSeriesBase) {
				possibleCrossingPartPoints = CalculateSecondaryTitlePotentialLocationsForPointLineSeries(data, data.m_source.m_item as HighLowSeriesBase);
			}
			else if (data.m_source.m_item is SampleDataSeries) {
				possibleCrossingPartPoints = CalculateSecondaryTitlePotentialLocationsForPointLineSeries(data, data.m_source.m_item as SampleDataSeries);
			}
			else if (data.m_source.m_item is BarSeries) {
				possibleCrossingPartPoints = CalculateSecondaryTitlePotentialLocationsForBarSeries(data, data.m_source.m_item as BarSeries);
			}
			else if (data.m_source.m_item is PolygonSeries) {
				possibleCrossingPartPoints = CalculateSecondaryTitlePotentialLocationsForPolygonSeries(data, data.m_source.m_item as PolygonSeries);
			}
			else if (data.m_source.m_item is ConstantLine) {
				possibleCrossingPartPoints = CalculateSecondaryTitlePotentialLocationsForConstantLine(data, data.m_source.m_item as ConstantLine);
			}
			else if (data.m_source.m_item is Band) {
				possibleCrossingPartPoints = CalculateSecondaryTitlePotentialLocationsForBand(data, data.m_source.m_item as Band);
			}
			else if (data.m_source.m_item is LineCollection) {
				possibleCrossingPartPoints = CalculateSecondaryTitlePotentialLocationsForLineCollection(data, data.m_source.m_item as LineCollection);
			}

			// Null comes from the line-like generators when no pixel points can be produced; the
			// record then keeps the null candidates left by the reset.
			if (possibleCrossingPartPoints == null) {
				return;
			}

			// Too many candidates - take evenly spaced subset.
			int numCandidates = possibleCrossingPartPoints.Count;
			// Thinning keeps every step-th candidate. For 130 candidates and a maximum of 50, step
			// is 2 and 65 candidates remain, so the result can exceed the maximum by up to nearly
			// double.
			if ((int)this.m_uMaxLocationCandidates < numCandidates) {
				int maxCandidates = (int)m_uMaxLocationCandidates;
				// Integer division; the check below guards step against falling under one, though
				// the enclosing test already keeps it at least one.
				int step = numCandidates / maxCandidates;
				if (step < 1)
					step = 1;

				List<PointFloat> candidates = new List<PointFloat>(maxCandidates);
				int cc = 0;
				// Keeps indices 0, step, 2·step and so on, so the first candidate always survives.
				while (cc < numCandidates) {
					candidates.Add(possibleCrossingPartPoints[cc]);
					cc += step;
				}

				possibleCrossingPartPoints = candidates;
			}

			// Filter positions for overlaps.
			float tw = data.m_source.m_size.Width;
			// The title's unrotated size sets the box tested at each candidate centre.
			float th = data.m_source.m_size.Height;
			numCandidates = possibleCrossingPartPoints.Count;
			// Filtering runs only when there are both candidates and registered fixed rectangles.
			if (0 < numCandidates && 0 < m_iCountNonMovableItems) {
				// The first candidate is saved so that a title blocked everywhere still gets one
				// position.
				PointFloat savedCandidatePos = new PointFloat(possibleCrossingPartPoints[0].X,
															  possibleCrossingPartPoints[0].Y);

				for (int i = 0; i < numCandidates; i++) {
					// Box centred on the candidate; for a 40 by 10 title at (100, 50) it spans
					// (80, 45) to (120, 55) after integer truncation.
					Rectangle candidateBox = new Rectangle((int)(possibleCrossingPartPoints[i].X - tw / 2),
														   (int)(possibleCrossingPartPoints[i].Y - th / 2),
														   (int)tw,
														   (int)th);

					// The first intersecting rectangle removes the candidate; i and the count are
					// stepped back so the next candidate, now at index i, is not skipped.
					for (int j = 0; j < m_iCountNonMovableItems; j++) {
						if (RectIntersects(candidateBox, m_listNonMovableRectData[j])) {
							possibleCrossingPartPoints.RemoveAt(i);
							i--;
							numCandidates--;
							break;
						}
					}
				}

				// If every candidate was blocked, the saved first one is restored.
				if (numCandidates == 0) {
					possibleCrossingPartPoints.Add(savedCandidatePos);
				}
			}

			// Published under the record lock because other threads read this array.
			lock (data) {
				data.m_listPointCoords = possibleCrossingPartPoints.ToArray();
			}

			// Fills the value-space twin array so indices match the pixel candidates.
			this.CalculateTitleValueCoords(data);
		}

		/// <summary>
		/// Converts the candidate pixel locations of a title into axis values.
		/// </summary>
		/// <param name="data">Title location data.</param>
		internal void CalculateTitleValueCoords(SWITitleLocationData data) {
			// Without an owner no conversion is possible; a null record is ignored.
			if (this.m_owner == null || data == null) {
				return;
			}

			// Cleared before the lock and before any early return, so a record without candidates
			// or axes ends with no value array rather than a stale one.
			data.m_listPointCoordsFValue = null;

			// The pixel array is read under the record lock while other threads may replace it.
			lock (data) {
				if (data.m_listPointCoords == null) {
					return;
				}

				AxisY axisY = data.m_axisY;
				AxisX axisX = data.m_axisX;
				// Axes are resolved on demand. The check is repeated after resolving, so axes
				// that stay unresolved still return here.
				if (axisY == null || axisX == null) {
					data.ResolveAxes();
					axisY = data.m_axisY;
					axisX = data.m_axisX;
				}
				if (axisY == null || axisX == null) {
					return;
				}

				// Each pixel candidate becomes an axis value pair at the same index.
				PointFloat[] points = data.m_listPointCoords;
				int numPoints = points.Length;
				PointDouble2D[] valuePoints = new PointDouble2D[numPoints];

				float top;
				float height;
				// Y conversion uses the Y axis's graph segment, so stacked segments map within
				// their own vertical band.
				axisY.GetGraphSegmentTopAndHeight(out top, out height);

				for (int i = 0; i < numPoints; i++) {
					PointFloat point = points[i];
					double valueX;
					// X is truncated to an integer pixel before conversion, so sub-pixel offsets
					// are lost.
					axisX.CoordToValue((int)point.X, out valueX, false);
					valuePoints[i].X = valueX;
					// Y keeps the float pixel and is converted inside the segment bounds fetched
					// above.
					valuePoints[i].Y = axisY.CoordToValueInSegment(point.Y, top, height);
				}

				// Stored only after all points are converted, so readers never see a partly filled
				// array.
				data.m_listPointCoordsFValue = valuePoints;
			}
		}

		/// <summary>
		/// Checks if a candidate box intersects with a non movable item.
		/// </summary>
		/// <param name="candidateBox">Candidate box.</param>
		/// <param name="item">Non movable item.</param>
		/// <returns>True if intersecting.</returns>
		private bool RectIntersects(Rectangle candidateBox, SWINonMovableRectangleData item) {
			// Any angle that is not a whole multiple of 360 degrees, including negative ones,
			// counts as rotated and gets the corner-based test; the unrotated case uses a plain
			// rectangle intersection.
			if (item.m_rotationAngleDegrees % 360d != 0d) {
				// The fixed item's drawn rectangle is rotated about its own centre to get its four
				// corners.
				Rectangle itemRect = item.m_title.m_rectDraw;
				float centerX = (itemRect.Left + itemRect.Right) / 2f;
				float centerY = (itemRect.Top + itemRect.Bottom) / 2f;
				float halfWidth = itemRect.Width / 2;
				float halfHeight = itemRect.Height / 2;
				double angle = MathRoutines.DegreesAsRadians(item.m_rotationAngleDegrees);

				// Each corner offset from the centre is rotated and then shifted back by the
				// centre.
				PointFloat rotated = ChartTools.Rotate(new PointFloat(-halfWidth, -halfHeight), angle);
				PointFloat itemTopLeft = new PointFloat(rotated.X + centerX, rotated.Y + centerY);
				rotated = ChartTools.Rotate(new PointFloat(-halfWidth, halfHeight), angle);
				PointFloat itemBottomLeft = new PointFloat(rotated.X + centerX, rotated.Y + centerY);
				rotated = ChartTools.Rotate(new PointFloat(halfWidth, -halfHeight), angle);
				PointFloat itemTopRight = new PointFloat(rotated.X + centerX, rotated.Y + centerY);
				rotated = ChartTools.Rotate(new PointFloat(halfWidth, halfHeight), angle);
				PointFloat itemBottomRight = new PointFloat(rotated.X + centerX, rotated.Y + centerY);

				PointFloat boxTopLeft = new PointFloat(candidateBox.Left, candidateBox.Top);
				PointFloat boxTopRight = new PointFloat(candidateBox.Right, candidateBox.Top);
				PointFloat boxBottomLeft = new PointFloat(candidateBox.Left, candidateBox.Bottom);
				PointFloat boxBottomRight = new PointFloat(candidateBox.Right, candidateBox.Bottom);

				// Edge pairs: top, left, bottom and right of the candidate box, matched against
				// the same edges of the rotated item.
				PointFloat[] boxEdgeStarts = new PointFloat[] { boxTopLeft, boxTopLeft, boxBottomLeft, boxTopRight };
				PointFloat[] boxEdgeEnds = new PointFloat[] { boxTopRight, boxBottomLeft, boxBottomRight, boxBottomRight };
				PointFloat[] itemEdgeStarts = new PointFloat[] { itemTopLeft, itemTopLeft, itemTopRight, itemBottomLeft };
				PointFloat[] itemEdgeEnds = new PointFloat[] { itemTopRight, itemBottomLeft, itemBottomRight, itemBottomRight };

				PointFloat intersection;
				// Every box edge is tested against every item edge, sixteen tests in all, and the
				// first crossing reports an intersection.
				for (int b = 0; b < boxEdgeStarts.Length; b++) {
					for (int k = 0; k < itemEdgeStarts.Length; k++) {
						if (ChartTools.LineIntersection(boxEdgeStarts[b], boxEdgeEnds[b], itemEdgeStarts[k], itemEdgeEnds[k], out intersection)) {
							return true;
						}
					}
				}

				return false;
			}

			// Unrotated items use their drawn rectangle; an item without a title never blocks a
			// candidate.
			if (item.m_title != null && candidateBox.IntersectsWith(item.m_title.m_rectDraw)) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Draws rectangles at all candidate locations of a title.
		/// </summary>
		/// <param name="data">Title location data.</param>
		/// <param name="color">Rectangle color.</param>
		private void DrawCandidateRectangles(SWITitleLocationData data, Color color) {
			// Draws one rectangle at each candidate centre using the title's size. The record must
			// have a candidate array, as it is read without a null check.
			lock (data) {
				for (int i = 0; i < data.m_listPointCoords.Length; i++) {
					float width = data.m_source.m_size.Width;
					float height = data.m_source.m_size.Height;
					RectangleF rect = new RectangleF(data.m_listPointCoords[i].X - width / 2f, data.m_listPointCoords[i].Y - height / 2f, width, height);
					var rectangle = this.m_chart.m_rd.CreateRectangle(rect, 0d, color, color);
					this.m_chart.m_rd.DrawRectangle(rectangle);
				}
			}
		}

		/// <summary>
		/// Removes candidate locations that are too close to data crossing points.
		/// </summary>
		/// <param name="crossingPoints">Data crossing points.</param>
		/// <param name="data">Title location data.</param>
		private void TestTitleOverlapping(List<PointFloat> crossingPoints, SWITitleLocationData data) {
			// Nothing to filter when the record has no candidates.
			if (data.m_listPointCoords == null || data.m_listPointCoords.Length < 1) {
				return;
			}

			// Works on a copy so the record's array stays intact if every candidate would be
			// removed.
			List<PointFloat> acceptedPoints = new List<PointFloat>(data.m_listPointCoords);
			int crossingCount = crossingPoints.Count;
			int acceptedCount = acceptedPoints.Count;

			// For each crossing point, every still-accepted candidate that lies too close is
			// removed; j is stepped back after a removal so the shifted element is tested.
			for (int i = 0; i < crossingCount; i++) {
				for (int j = 0; j < acceptedCount; j++) {
					if (IsFarFromCrossingPoint(data, acceptedPoints[j], crossingPoints[i]) == false) {
						acceptedPoints.RemoveAt(j);
						acceptedCount--;
						j--;
					}
				}
			}

			// Only a non-empty result replaces the array, so a title surrounded by crossings keeps
			// its earlier candidates.
			if (0 < acceptedPoints.Count) {
				data.m_listPointCoords = acceptedPoints.ToArray();
			}
		}

		/// <summary>
		/// A candidate is too close when the crossing point lies inside a box twice the title's
		/// width and height on each side of it. With a 40 by 10 title at (100, 50), any crossing in
		/// x 20..180 and y 30..70 counts as near.
		/// </summary>
		private bool IsFarFromCrossingPoint(SWITitleLocationData data, PointFloat candidate, PointFloat crossingPoint) {
			float width = data.m_source.m_size.Width;
			float height = data.m_source.m_size.Height;

			// The bounds are inclusive, so a crossing exactly on the box edge also counts as near.
			if (candidate.X - 2f * width <= crossingPoint.X && crossingPoint.X <= candidate.X + 2f * width &&
				candidate.Y - 2f * height <= crossingPoint.Y && crossingPoint.Y <= candidate.Y + 2f * height) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Finds points where two polylines cross.
		/// </summary>
		private List<PointFloat> CalculateDataCrossingPoints(PointFloat[] firstPoints, PointFloat[] secondPoints) {
			// Each polyline is treated as consecutive segments, and every segment of one is tested
			// against every segment of the other.
			List<PointFloat> crossingPoints = new List<PointFloat>(50);
			PointFloat intersection;

			// An array with fewer than two points yields no segments, so the loops below do not
			// run.
			int lastFirst = firstPoints.Length - 1;
			int lastSecond = secondPoints.Length - 1;

			// The four continue tests below skip a pair when one segment lies wholly left, above,
			// right or below the other; the comparisons are strict, so touching bounds still go on
			// to the exact test.
			for (int i = 0; i < lastFirst; i++) {
				PointFloat a1 = firstPoints[i];
				PointFloat a2 = firstPoints[i + 1];

				for (int j = 0; j < lastSecond; j++) {
					PointFloat b1 = secondPoints[j];
					PointFloat b2 = secondPoints[j + 1];

					// Skip segment pairs whose bounds are apart.
					if (a1.X < b1.X && a1.X < b2.X && a2.X < b1.X && a2.X < b2.X) {
						continue;
					}
					if (a1.Y < b1.Y && a1.Y < b2.Y && a2.Y < b1.Y && a2.Y < b2.Y) {
						continue;
					}
					if (b1.X < a1.X && b2.X < a1.X && b1.X < a2.X && b2.X < a2.X) {
						continue;
					}
					if (b1.Y < a1.Y && b2.Y < a1.Y && b1.Y < a2.Y && b2.Y < a2.Y) {
						continue;
					}

					// Only real intersections are kept; equal points found twice are stored once.
					if (ChartTools.LineIntersection(a1, a2, b1, b2, out intersection) && crossingPoints.IndexOf(intersection) < 0) {
						crossingPoints.Add(intersection);
					}
				}
			}

			return crossingPoints;
		}

		/// <summary>
		/// Builds a grid of candidates inside the band's drawn areas, spaced by a quarter of the
		/// rotated title's bounding box.
		/// </summary>
		private List<PointFloat> CalculateSecondaryTitlePotentialLocationsForBand(SWITitleLocationData data, Band band) {
			// The angle is reduced modulo 360 before converting to radians; rotation does not
			// depend on the reduction, but it keeps the value small.
			double angle = MathRoutines.DegreesAsRadians(data.m_source.m_rotationAngleDegrees % 360d);
			float width = data.m_source.m_size.Width;
			float height = data.m_source.m_size.Height;
			List<PointFloat> candidates = new List<PointFloat>(100);

			// Corners of the title centred at the origin; rotating them and taking their extents
			// gives the axis-aligned size the title covers. For a 40 by 10 title at 90 degrees
			// this gives about 10 by 40.
			PointFloat[] corners = new PointFloat[4];
			corners[0] = ChartTools.Rotate(new PointFloat(-width / 2f, -height / 2f), angle);
			corners[1] = ChartTools.Rotate(new PointFloat(width / 2f, -height / 2f), angle);
			corners[2] = ChartTools.Rotate(new PointFloat(width / 2f, height / 2f), angle);
			corners[3] = ChartTools.Rotate(new PointFloat(-width / 2f, height / 2f), angle);

			// Running extremes of the rotated corners, starting from the opposite float limits so
			// the first corner sets them.
			float maxX = float.MinValue, minX = float.MaxValue, maxY = float.MinValue, minY = float.MaxValue;
			for (int i = 0, c = corners.Length; i < c; i++) {
				if (corners[i].X > maxX) {
					maxX = corners[i].X;
				}
				if (corners[i].X < minX) {
					minX = corners[i].X;
				}
				if (corners[i].Y > maxY) {
					maxY = corners[i].Y;
				}
				if (corners[i].Y < minY) {
					minY = corners[i].Y;
				}
			}

			// Size of the rotated title
			width = maxX - minX;
			height = maxY - minY;

			// The border width is truncated to whole pixels and used as an inset, but only for
			// X-bound bands.
			int margin = (int)band.m_fBorderWidth;
			// An X-bound band has two drawn areas and both get candidates; a Y-bound band has one
			// area and no inset.
			if (band.m_enumBinding == AxisBinding.XAxis) {
				AddBandAreaCandidates(candidates, band.m_rectXBindingArea1, margin, width, height);
				AddBandAreaCandidates(candidates, band.m_rectXBindingArea2, margin, width, height);
			}
			else {
				// The Y-bound area is passed with a zero margin.
				AddBandAreaCandidates(candidates, band.m_rectYBindingArea, 0, width, height);
			}

			return candidates;
		}

		/// <summary>
		/// Fills an inset rectangle with candidate centres so the whole title stays inside.
		/// Example: area from 0 to 100 wide with margin 0 and width 20 gives x = 10, 15, and so on
		/// up to 85, which is 16 columns.
		/// </summary>
		private static void AddBandAreaCandidates(List<PointFloat> candidates, RectangleF area, int margin, float width, float height) {
			// An empty or inverted area adds nothing.
			if (0f < area.Width && 0f < area.Height) {
				int left = (int)area.Left + margin;
				int top = (int)area.Top + margin;
				int right = (int)area.Right - margin;
				int bottom = (int)area.Bottom - margin;

				// Starting half a title in from each edge and stopping before the far half-title
				// keeps every box inside the area; the quarter-size step makes neighbouring
				// candidates overlap.
				for (float x = left + width / 2f; x < right - width / 2f; x += width / 4f) {
					for (float y = top + height / 2f; y < bottom - height / 2f; y += height / 4f) {
						candidates.Add(new PointFloat(x, y));
					}
				}
			}
		}

		/// <summary>
		/// Builds one row of candidates just above the line and one just below, each stepping by
		/// one title width across the plot.
		/// </summary>
		private List<PointFloat> CalculateSecondaryTitlePotentialLocationsForConstantLine(SWITitleLocationData data, ConstantLine line) {
			List<PointFloat> candidates = new List<PointFloat>(50);
			Rectangle lineRect = line.m_rectLine;
			int width = (int)data.m_source.m_size.Width;
			int height = (int)data.m_source.m_size.Height;

			// Rows stop half a title before the right margin; the left end is fixed at the left
			// margin plus half a width.
			int maxX = this.m_chart.m_iRenderWidth - this.m_chart.m_viewXY.m_iMarginRight - width / 2;
			int minY = this.m_chart.m_viewXY.m_iMarginTop + height;
			int maxY = this.m_chart.m_iRenderHeight - this.m_chart.m_viewXY.m_iMarginBottom - height;

			// A row above is allowed when the line's top is below the top margin plus one title
			// height and above the bottom margin. With a render height of 400, margins of 20 and
			// 30 and a 10-pixel title, the top must lie strictly between 30 and 370.
			bool fitsAbove = minY < lineRect.Top && lineRect.Top < maxY + height;
			bool fitsBelow = minY - height < lineRect.Bottom && lineRect.Bottom < maxY;
			int yAbove = lineRect.Top - height / 2;
			int yBelow = lineRect.Bottom + height / 2;

			// Candidate centres sit half a title above the line's top, so the box's lower edge
			// touches the line.
			if (fitsAbove) {
				int x = this.m_chart.m_viewXY.m_iMarginLeft + width / 2;
				while (x < maxX) {
					candidates.Add(new PointFloat(x, yAbove));
					x += width;
				}
			}

			// The row below mirrors the row above, with centres half a title below the line's
			// bottom.
			if (fitsBelow) {
				int x = this.m_chart.m_viewXY.m_iMarginLeft + width / 2;
				while (x < maxX) {
					candidates.Add(new PointFloat(x, yBelow));
					x += width;
				}
			}

			return candidates;
		}

		/// <summary>
		/// Steps a title-sized grid over the polygon's bounding box and keeps the cells whose four
		/// corners all lie inside the polygon.
		/// </summary>
		private List<PointFloat> CalculateSecondaryTitlePotentialLocationsForPolygonSeries(SWITitleLocationData data, PolygonSeries polygon) {
			List<PointFloat> candidates = new List<PointFloat>((int)m_uMaxLocationCandidates);
			float width = data.m_source.m_size.Width;
			float height = data.m_source.m_size.Height;
			RectangleF bounds = polygon.m_rectBounds;

			// The plot limits apply to the title's top-left corner, hence one full title size is
			// subtracted on the right and bottom.
			float minX = this.m_chart.m_viewXY.m_iMarginLeft;
			float maxX = this.m_chart.m_iRenderWidth - this.m_chart.m_viewXY.m_iMarginRight - width;
			float minY = this.m_chart.m_viewXY.m_iMarginTop;
			float maxY = this.m_chart.m_iRenderHeight - this.m_chart.m_viewXY.m_iMarginBottom - height;

			PointFloat corner = new PointFloat();
			// x and y run over top-left corners; the first cell starts half a title in from the
			// bounds, and the last must fit a full title before the far edge.
			for (float x = bounds.Left + width / 2f; x < bounds.Right - width; x += width) {
				if (x < minX || maxX < x) {
					continue;
				}

				// Cells outside the plot area are skipped before any polygon test.
				for (float y = bounds.Top + height / 2f; y < bounds.Bottom - height; y += height) {
					if (y < minY || maxY < y) {
						continue;
					}

					// All four corners of the title must be inside the polygon.
					corner.X = x;
					corner.Y = y;
					// Each later test moves the same point to the next corner, going top-left,
					// top-right, bottom-right and bottom-left; any corner outside rejects the
					// cell.
					if (ChartTools.PointInsidePolygon(corner, polygon.m_aPolygonPoints) == false) {
						continue;
					}
					corner.X = x + width;
					if (ChartTools.PointInsidePolygon(corner, polygon.m_aPolygonPoints) == false) {
						continue;
					}
					corner.Y = y + height;
					if (ChartTools.PointInsidePolygon(corner, polygon.m_aPolygonPoints) == false) {
						continue;
					}
					corner.X = x;
					if (ChartTools.PointInsidePolygon(corner, polygon.m_aPolygonPoints) == false) {
						continue;
					}

					// The stored candidate is the centre of the accepted cell.
					candidates.Add(new PointFloat(x + width / 2f, y + height / 2f));
				}
			}

			return candidates;
		}

		/// <summary>
		/// For every bar whose centre lies horizontally inside the plot, a column of candidates is
		/// stacked at that centre from just below the bar's bottom up past its top.
		/// </summary>
		private List<PointFloat> CalculateSecondaryTitlePotentialLocationsForBarSeries(SWITitleLocationData data, BarSeries bars) {
			List<PointFloat> candidates = new List<PointFloat>(50);
			float height = data.m_source.m_size.Height;

			// The bar rectangles are read as they stand; a series without drawn bars yields no
			// candidates.
			for (int i = 0, count = bars.m_listBarRects.Count; i < count; i++) {
				RectangleF barRect = bars.m_listBarRects[i];
				// Bars are accepted by their horizontal centre only, so a bar half outside the
				// plot still gets candidates.
				float centerX = (barRect.Left + barRect.Right) / 2f;
				if (centerX < this.m_chart.m_viewXY.m_iMarginLeft || this.m_chart.m_iRenderWidth - this.m_chart.m_viewXY.m_iMarginRight < centerX) {
					continue;
				}

				// Moves upward on screen in steps of one title height. For a bar from y 200 to 300
				// and a 20-pixel title, candidates are at 310, 290, and so on down to 190.
				for (float y = barRect.Bottom + height / 2f; barRect.Top - height < y; y -= height) {
					if (y < this.m_chart.m_viewXY.m_iMarginTop + height / 2f || this.m_chart.m_iRenderHeight - this.m_chart.m_viewXY.m_iMarginBottom - height / 2f < y) {
						continue;
					}
					candidates.Add(new PointFloat(centerX, y));
				}
			}

			return candidates;
		}

		/// <summary>
		/// Uses every polyline point as an anchor.
		/// </summary>
		private List<PointFloat> CalculateSecondaryTitlePotentialLocationsForPointLineSeries(SWITitleLocationData data, PointLineSeriesBase series) {
			return CalculateSecondaryTitlePotentialLocationsAlongData(data, series, 1);
		}

		/// <summary>
		/// The pixel array holds segment endpoints in pairs, so a step of 2 anchors on each
		/// segment's start point only.
		/// </summary>
		private List<PointFloat> CalculateSecondaryTitlePotentialLocationsForLineCollection(SWITitleLocationData data, LineCollection lineCollection) {
			// Segments are stored as point pairs, use only every second point.
			return CalculateSecondaryTitlePotentialLocationsAlongData(data, lineCollection, 2);
		}

		/// <summary>
		/// Produces candidates around anchor points of the series' left-to-right pixel polyline and
		/// records that polyline as an outline in the shared dictionary. Returns null when no
		/// polyline can be built.
		/// </summary>
		private List<PointFloat> CalculateSecondaryTitlePotentialLocationsAlongData(SWITitleLocationData data, SeriesBaseXY series, int step) {
			// Returns null when the chart, view, Y-axis list or either axis is missing.
			PointFloat[] points = GetJustSeriesPointsAsFromLeftToRight(series);
			if (points == null) {
				return null;
			}

			// The limits below keep the whole title box inside the plot margins when tested on its
			// centre.
			List<PointFloat> candidates = new List<PointFloat>(2000);
			float height = data.m_source.m_size.Height;
			float width = data.m_source.m_size.Width;
			float minX = this.m_chart.m_viewXY.m_iMarginLeft + width / 2f;
			float maxX = this.m_chart.m_iRenderWidth - this.m_chart.m_viewXY.m_iMarginRight - width / 2f;
			float minY = this.m_chart.m_viewXY.m_iMarginTop + height / 2f;
			float maxY = this.m_chart.m_iRenderHeight - this.m_chart.m_viewXY.m_iMarginBottom - height / 2f;

			// An empty polyline returns an empty list and registers no outline.
			if (0 < points.Length) {
				// More than 500 points switches to corner-only candidates; sparser data also
				// samples along each segment.
				bool denseData = 500 < points.Length;
				int last = points.Length - 1;
				float prevX = float.MaxValue;
				float prevY = float.MaxValue;

				// The last point is never an anchor, since the helpers read the point after the
				// anchor.
				for (int i = 0; i < last; i += step) {
					float x = points[i].X;
					float y = points[i].Y;

					// Skip points very close to the previous handled one.
					if (Math.Abs(prevX - x) < 2f && Math.Abs(prevY - y) < 2f) {
						continue;
					}

					// prevX and prevY start at float.MaxValue, so the first anchor is never
					// skipped; later anchors within 2 pixels of the last used one on both axes are
					// skipped.
					AddCandidatesAroundDataPoint(denseData, ref candidates, points, height, width, minX, maxX, minY, maxY, i);
					prevX = x;
					prevY = y;
				}

				// Nothing found - take the first data point inside the plot area.
				if (candidates.Count < 1) {
					// Fallback: the first data point strictly inside a narrower region, one title
					// size in from the right, top and bottom margins, becomes the only candidate.
					for (int i = 0, count = points.Length; i < count; i++) {
						float x = points[i].X;
						float y = points[i].Y;
						if (this.m_chart.m_viewXY.m_iMarginLeft < x && x < this.m_chart.m_iRenderWidth - this.m_chart.m_viewXY.m_iMarginRight - width &&
							this.m_chart.m_viewXY.m_iMarginTop + height < y && y < this.m_chart.m_iRenderHeight - this.m_chart.m_viewXY.m_iMarginBottom - height) {
							candidates.Add(new PointFloat(x, y));
							break;
						}
					}
				}

				// Worker threads add outlines at the same time, so the dictionary is locked for
				// the remove-and-add replacement.
				lock (m_listNonMovableData) {
					if (m_listNonMovableData.ContainsKey(series)) {
						m_listNonMovableData.Remove(series);
					}
					m_listNonMovableData.Add(series, points);
				}
			}

			return candidates;
		}

		/// <summary>
		/// Returns the series' pixel points ordered left to right across the X axis's full range,
		/// or null when required axes are missing.
		/// </summary>
		private PointFloat[] GetJustSeriesPointsAsFromLeftToRight(SeriesBaseXY series) {
			
			// Any missing link between chart, view and axes gives null rather than partial points.
			if (this.m_chart == null || this.m_chart.m_viewXY == null || this.m_chart.m_viewXY.m_listYAxes == null || series.m_axisX == null || series.m_axisY == null) {
				return null;
			}

			// Line collections skip the point-line state handling below and convert their segments
			// directly.
			if (series is LineCollection) {
				LineCollection lineCollection = ((object)series as LineCollection);
				SegmentLine[] segments = lineCollection.m_aLineSegments;
				int segmentAmount = segments.Length;
				// Each segment becomes two consecutive value points, A then B, which is why
				// consumers of this array step by 2.
				PointDouble2D[] valuePoints = new PointDouble2D[segmentAmount * 2];
				for (int i = 0; i < segmentAmount; i++) {
					valuePoints[i * 2].X = segments[i].AX;
					valuePoints[i * 2].Y = segments[i].AY;
					valuePoints[i * 2 + 1].X = segments[i].BX;
					valuePoints[i * 2 + 1].Y = segments[i].BY;
				}
				float top;
				float height;
				lineCollection.m_axisY.GetGraphSegmentTopAndHeight(out top, out height);
				
				return this.m_chart.ViewXY.TransformValueCoordsToPixelCoordsForXAxis(valuePoints, top, height, lineCollection.m_axisX.m_dMinimum, lineCollection.m_axisX.m_dMaximum, lineCollection.m_axisX, lineCollection.m_axisY);
			}

			// Series whose Y axis is not in the view's list give null, since their segment cannot
			// be resolved.
			int axisIndex = this.m_chart.m_viewXY.m_listYAxes.IndexOf(series.m_axisY);
			if (axisIndex < 0)
				return null;

			// The concrete types are captured so their own source counts can be saved and zeroed
			// as well.
			FreeformPointLineSeries duplicateFreeFormPointLineSeries = null;
			PointLineSeries duplicatePointLineSeries = null;

			if (series is PointLineSeries) {
				duplicatePointLineSeries = ((object)series as PointLineSeries);
			}
			else if (series is FreeformPointLineSeries) {
				duplicateFreeFormPointLineSeries = ((object)series as FreeformPointLineSeries);
			}

			// The remaining code treats the series as a point-line series, reading and writing its
			// range-tracking fields directly.
			PointLineSeriesBase backupSeries = ((object)series as PointLineSeriesBase);

			// Backup, because the following function moves away the points - clipping scroller to internal range.
			double backupExclusiveMax = backupSeries.m_dExclusiveXValueMax;
			// Every field changed or possibly changed during point generation is saved first, so
			// the series' own rendering state is the same afterwards.
			int backupSourcePointCount = backupSeries.m_iSourcePointCount;
			int backupFreeformSourcePointCount = 0;
			int backupPointLineSourcePointCount = 0;
			int backupCountOfPointsInInternalRangeXValue = 0;
			double backupExclusiveMin = backupSeries.m_dExclusiveXValueMin;
			int backupPreviousLeft = backupSeries.m_previousPointXCoordinateLeft;
			int backupPreviousRight = backupSeries.m_previousPointXCoordinateRight;
			int backupExclusivePointCount = backupSeries.m_iExclusivePointCount;

			// The concrete source counts are zeroed so point generation starts without the cached
			// counts.
			if (duplicateFreeFormPointLineSeries != null) {
				backupFreeformSourcePointCount = duplicateFreeFormPointLineSeries.m_sourcePointCount;
				duplicateFreeFormPointLineSeries.m_sourcePointCount = 0;
			}
			if (duplicatePointLineSeries != null) {
				backupPointLineSourcePointCount = duplicatePointLineSeries.m_sourcePointCount;
				backupCountOfPointsInInternalRangeXValue = duplicatePointLineSeries.m_iCountOfPointsInInternalRangeXValue;

				duplicatePointLineSeries.m_sourcePointCount = 0;
				duplicatePointLineSeries.m_iCountOfPointsInInternalRangeXValue = 0;
			}

			// Force recalculation of internal range.
			backupSeries.m_iSourcePointCount = -1;
			// The cached exclusive range is collapsed to the axis minimum and the counts set to
			// -1, which makes point generation recompute the range over the full axis.
			backupSeries.m_dExclusiveXValueMax = backupSeries.m_axisX.m_dMinimum;
			backupSeries.m_iExclusivePointCount = -1;
			backupSeries.m_dExclusiveXValueMin = backupSeries.m_axisX.m_dMinimum;

			PointFloat[] points = null;
			// High-low series give two point arrays; when the second exists it is appended after
			// the first, so the result is the first array's points followed by the second's.
			if (backupSeries is HighLowSeriesBase) {
				PointFloat[] points2 = null;
				points = ((object)backupSeries as HighLowSeriesBase).
							GetSeriesPolygonPointsFromLeftToRight(
								backupSeries.m_axisX.m_dMinimum,
								backupSeries.m_axisX.m_dMaximum,
								this.m_chart.m_iRenderWidth,
								this.m_chart.m_viewXY.m_iMarginLeft,
								this.m_chart.m_viewXY.m_iMarginRight,
								0,
								backupSeries.m_axisX.m_dMinimum,
								1,
								out points2,
								0.0);

				// The second array is appended in the order it was returned.
				if (points2 != null) {
					PointFloat[] points3 = new PointFloat[points.Length + points2.Length];
					Array.Copy(points, points3, points.Length);
					Array.Copy(points2, 0, points3, points.Length, points2.Length);
					points = points3;
				}
			}
			else {
				// Other series produce one polyline over the full axis range; closed series pass
				// their closed flag.
				points = backupSeries.GetSeriesPolylinePointsFromLeftToRight(
															backupSeries.m_axisX.m_dMinimum,
															backupSeries.m_axisX.m_dMaximum,
															this.m_chart.m_iRenderWidth,
															this.m_chart.m_viewXY.m_iMarginLeft,
															this.m_chart.m_viewXY.m_iMarginRight,
															0,
															backupSeries.m_axisX.m_dMinimum,
															1,
															backupSeries.m_isClosed);
			}

			// The concrete source counts are restored first, then the shared fields below.
			if (duplicateFreeFormPointLineSeries != null) {
				duplicateFreeFormPointLineSeries.m_sourcePointCount = backupFreeformSourcePointCount;
			}
			if (duplicatePointLineSeries != null) {
				duplicatePointLineSeries.m_sourcePointCount = backupPointLineSourcePointCount;
				duplicatePointLineSeries.m_iCountOfPointsInInternalRangeXValue = backupCountOfPointsInInternalRangeXValue;
			}

			// Restore backups
			backupSeries.m_dExclusiveXValueMax = backupExclusiveMax;
			// The two previous-point fields are restored as well even though this method does not
			// change them, so any change made during point generation is undone.
			backupSeries.m_iSourcePointCount = backupSourcePointCount;
			backupSeries.m_previousPointXCoordinateLeft = backupPreviousLeft;
			backupSeries.m_previousPointXCoordinateRight = backupPreviousRight;
			backupSeries.m_iExclusivePointCount = backupExclusivePointCount;
			backupSeries.m_dExclusiveXValueMin = backupExclusiveMin;
			// May still be null if the point generation returned null.
			return points;
		}

		/// <summary>
		/// Adds candidate centres near the anchor at points[index]. Dense data gets only the four
		/// diagonal spots around the anchor; sparse data samples along the segment to the next
		/// point.
		/// </summary>
		private static void AddCandidatesAroundDataPoint(bool denseData, ref List<PointFloat> candidates, PointFloat[] points, float height, float width, float minX, float maxX, float minY, float maxY, int index) {
			// Dense data needs index + 1 to be valid, which the caller ensures by never passing
			// the last point.
			if (denseData) {
				float gap = 1f;
				PointFloat[] corners = new PointFloat[4];
				float px = points[index].X;
				float py = points[index].Y;
				// Each corner is the centre of a title whose nearest corner sits one pixel off the
				// anchor diagonally.
				corners[0] = new PointFloat(px - width / 2f - gap, py - height / 2f - gap);
				corners[1] = new PointFloat(px - width / 2f - gap, py + height / 2f + gap);
				corners[2] = new PointFloat(px + width / 2f + gap, py - height / 2f - gap);
				corners[3] = new PointFloat(px + width / 2f + gap, py + height / 2f + gap);

				for (int k = 0; k < 4; k++) {
					float x = corners[k].X;
					float y = corners[k].Y;
					// The first point is skipped, since the neighbour test needs a point before
					// it.
					if (minX <= x && x <= maxX && 0 < index) {
						bool accepted = false;
						// A candidate above both neighbours (smaller screen y) is kept when its
						// top edge is inside the plot; the next branch keeps one below both
						// neighbours when its centre is inside. In both cases no nearby data may
						// pass through the title box.
						if (y <= points[index - 1].Y && y <= points[index + 1].Y) {
							if (minY < y - height / 2f && y - height / 2f < maxY) {
								accepted = IsDataInsideTitleArea(points, index, x, y, width, height) == false;
							}
						}
						else if (points[index - 1].Y <= y && points[index + 1].Y <= y && minY < y && y < maxY) {
							accepted = IsDataInsideTitleArea(points, index, x, y, width, height) == false;
						}

						// Candidates between the neighbours' heights are never accepted here.
						if (accepted) {
							candidates.Add(corners[k]);
						}
					}
				}
				return;
			}

			// Sparse data takes the segment-sampling path instead.
			AddCandidatesAlongSegment(ref candidates, points, height, width, minX, maxX, minY, maxY, index);
		}

		/// <summary>
		/// Samples positions along the segment from points[index] to the next point and offers the
		/// four diagonal title centres around each sample.
		/// </summary>
		private static void AddCandidatesAlongSegment(ref List<PointFloat> candidates, PointFloat[] points, float height, float width, float minX, float maxX, float minY, float maxY, int index) {
			// The last point has no following segment.
			if (points.Length - 1 <= index) {
				return;
			}

			// The sample count shrinks as data grows. For 50 points steps is 10, for 3 points it
			// is clamped to 100, and for 300 points 1.67 becomes 2.
			float steps = 500f / points.Length;
			// Above 500 points there are fewer than one sample per segment, and nothing is added.
			if (steps < 1f) {
				return;
			}
			// At least two samples per segment, at most 100.
			if (steps < 2f) {
				steps = 2f;
			}
			else if (100f < steps) {
				steps = 100f;
			}

			// dx and dy below divide the segment into steps equal parts; the loop starts at the
			// anchor and stops before the next point.
			float x1 = points[index].X;
			float y1 = points[index].Y;
			float x2 = points[index + 1].X;
			float y2 = points[index + 1].Y;
			float dx = (x2 - x1) / steps;
			float dy = (y2 - y1) / steps;

			// A fractional steps value also counts, so 2.5 gives samples at 0, 1 and 2.
			for (float s = 0f; s < steps; s++) {
				float px = x1 + s * dx;
				float py = y1 + s * dy;
				float gap = 1f;
				PointFloat[] corners = new PointFloat[4];
				corners[0] = new PointFloat(px - width / 2f - gap, py - height / 2f - gap);
				corners[1] = new PointFloat(px - width / 2f - gap, py + height / 2f + gap);
				corners[2] = new PointFloat(px + width / 2f + gap, py - height / 2f - gap);
				corners[3] = new PointFloat(px + width / 2f + gap, py + height / 2f + gap);

				for (int k = 0; k < 4; k++) {
					float x = corners[k].X;
					float y = corners[k].Y;
					// The whole title centre must be inside the plot limits and no neighbouring
					// data may cross the box.
					if (minX <= x && x <= maxX && minY <= y && y <= maxY && IsDataInsideTitleArea(points, index, x, y, width, height) == false) {
						candidates.Add(corners[k]);
					}
				}
			}
		}

		/// <summary>
		/// Checks if series data near the given index passes through the title area.
		/// </summary>
		private static bool IsDataInsideTitleArea(PointFloat[] points, int index, float x, float y, float width, float height) {
			// Checks whether data points around the anchor, walking outward to the title's left
			// and right edges, fall within the title's vertical span or straddle it. The anchor
			// point itself is not tested.
			float minFound = float.MaxValue;
			float maxFound = float.MinValue;
			// Only left, top and bottom are needed for the left walk; right is computed before the
			// right walk.
			float left = x - width / 2f;
			float top = y - height / 2f;
			float bottom = y + height / 2f;

			// Towards left
			int i = index - 1;
			float py;
			// Walks left while points are still at or right of the title's left edge.
			for (; 0 <= i && left <= points[i].X; i--) {
				py = points[i].Y;
				// A point inside the vertical span means the line passes through the title.
				if (top <= py && py <= bottom) {
					return true;
				}
				if (py < minFound) {
					minFound = py;
				}
				if (maxFound < py) {
					maxFound = py;
				}
				// The running minimum and maximum catch a line that jumps across the title between
				// points. Example: with the title spanning y 100 to 120, points at 90 then 130
				// make the range 90..130, which covers the span.
				if (minFound <= top && bottom <= maxFound) {
					return true;
				}
			}

			// Towards right
			i = index + 1;
			// The right walk restarts the range, so the two sides are judged separately.
			float right = x + width / 2f;
			int count = points.Length;
			minFound = float.MaxValue;
			maxFound = float.MinValue;
			// Walks right while points are at or left of the title's right edge.
			for (; i < count && points[i].X <= right; i++) {
				py = points[i].Y;
				if (top <= py && py <= bottom) {
					return true;
				}
				if (py < minFound) {
					minFound = py;
				}
				if (maxFound < py) {
					maxFound = py;
				}
				if (minFound <= top && bottom <= maxFound) {
					return true;
				}
			}

			// No point within the title's horizontal extent touches or straddles it.
			return false;
		}

		/// <summary>
		/// Removes candidate locations that are outside the chart or overlap with the series data.
		/// </summary>
		/// <param name="series">Series the data belongs to.</param>
		/// <param name="data">Title location data.</param>
		/// <param name="seriesPoints">Series data points.</param>
		private void CutAwayIfOverlapsWithData(SeriesBaseXY series, SWITitleLocationData data, PointFloat[] seriesPoints) {
			// Removes candidates whose title box lies wholly outside the plot area or meets this
			// series' visible line or points. Requires at least one candidate, since index 0 is
			// read.
			float width = data.m_source.m_size.Width;
			float height = data.m_source.m_size.Height;

			// Works on a copy and saves the first candidate so a fully blocked title still keeps
			// one position.
			List<PointFloat> acceptedPoints = new List<PointFloat>(data.m_listPointCoords);

			// Copied by value before any removal.
			PointFloat savedInitialPosition = new PointFloat(acceptedPoints[0].X,
															acceptedPoints[0].Y);

			RectangleF itemRect;

			// Each removal steps i and numPoints back so the element shifted into slot i is tested
			// next.
			for (int numPoints = acceptedPoints.Count, i = 0; i < numPoints; i++) {
				itemRect = new RectangleF(acceptedPoints[i].X - width / 2f, acceptedPoints[i].Y - height / 2f, width, height);

				// The boundary test rejects only boxes lying completely beyond one margin, not
				// partial overlaps.
				if (IsValidBoundaryPoint(itemRect) == false) {
					acceptedPoints.RemoveAt(i);
					numPoints--;
					i--;
				}
				else {
					bool overlaps = false;
					// Point-line series are tested against their segments when the line is
					// visible, then against their points when the points are visible.
					if (series is PointLineSeriesBase) {
						PointLineSeriesBase seriesBase = ((object)series as PointLineSeriesBase);

						// A hidden line does not block candidates; the points test below may still
						// do so.
						if (seriesBase.m_bLineVisible) {
							// Consecutive pixel points form the segments; an overlap ends the scan
							// for this candidate.
							for (int k = seriesPoints.Length - 1, l = 0; l < k; l++) {
								if (RectOverlapsWithVectorLine(itemRect, seriesPoints[l], seriesPoints[l + 1])) {
									acceptedPoints.RemoveAt(i);
									numPoints--;
									i--;
									overlaps = true;
									break;
								}
							}
						}

						// Runs only if the line test kept the candidate. The loop stops before the
						// last point, so that point is never tested.
						if (overlaps == false && seriesBase.m_bPointsVisible) {
							// Contains includes the left and top edges but excludes the right and
							// bottom ones.
							for (int k = seriesPoints.Length - 1, l = 0; l < k; l++) {
								if (itemRect.Contains(seriesPoints[l].X, seriesPoints[l].Y)) {
									acceptedPoints.RemoveAt(i);
									numPoints--;
									i--;
									break;
								}
							}
						}
					}
					else if (series is LineCollection) {
						// A line collection's points come in pairs, so stepping by 2 tests each
						// stored segment once.
						LineCollection lineCollection = ((object)series as LineCollection);

						if (lineCollection.m_bVisible) {
							// Only every second....
							for (int k = seriesPoints.Length - 1, l = 0; l < k; l += 2) {
								if (RectOverlapsWithVectorLine(itemRect, seriesPoints[l], seriesPoints[l + 1])) {
									acceptedPoints.RemoveAt(i);
									numPoints--;
									i--;
									break;
								}
							}
						}
					}
				}
			}

			// Nothing found - reset to one of possibilities
			if (acceptedPoints.Count < 1) {
				// If every candidate was removed, the saved first one is put back.
				acceptedPoints.Add(savedInitialPosition);
			}

			// Save new points
			lock (data) {
				// The array is replaced only when the count changed, so an untouched record keeps
				// its array instance.
				if (acceptedPoints.Count != data.m_listPointCoords.Length) {
					data.m_listPointCoords = acceptedPoints.ToArray();
				}
			}
		}

		/// <summary>
		/// Checks if a line segment overlaps with a rectangle.
		/// </summary>
		/// <param name="rect">Rectangle.</param>
		/// <param name="testPoint1">Segment start.</param>
		/// <param name="testPoint2">Segment end.</param>
		/// <returns>True if overlapping.</returns>
		private bool RectOverlapsWithVectorLine(RectangleF rect, PointFloat testPoint1, PointFloat testPoint2) {
			// True when the segment meets the rectangle: an endpoint inside it, or a crossing with
			// one of its four edges.
			float minx = rect.Left;
			float miny = rect.Top;
			float maxx = rect.Right;
			float maxy = rect.Bottom;

			float firstX = testPoint1.X;
			float firstY = testPoint1.Y;

			float secondX = testPoint2.X;
			float secondY = testPoint2.Y;

			// Test bounds
			if (firstX < minx && secondX < minx)
				return false;

			// The four bounds tests reject segments lying wholly to one side of the rectangle
			// before any intersection math.
			if (maxx < firstX && maxx < secondX)
				return false;

			if (firstY < miny && secondY < miny)
				return false;

			if (maxy < firstY && maxy < secondY) {
				return false;
			}

			// See if one is inside
			if (minx <= firstX && firstX <= maxx && miny <= firstY && firstY <= maxy)
				return true;

			// An endpoint inside, edges included, is enough.
			if (minx <= secondX && secondX <= maxx && miny <= secondY && secondY <= maxy)
				return true;


			// Check intersection
			PointFloat topLeft = new PointFloat(minx, miny);
			// With both endpoints outside, the segment can only overlap by crossing an edge.
			PointFloat topRight = new PointFloat(maxx, miny);
			PointFloat bottomLeft = new PointFloat(minx, maxy);
			PointFloat bottomRight = new PointFloat(maxx, maxy);

			PointFloat intersection;

			// Edges are tested in order top, right, bottom, left, and the first crossing returns.
			if (ChartTools.LineIntersection(topLeft, topRight, testPoint1, testPoint2, out intersection)) {
				return true;
			}

			if (ChartTools.LineIntersection(topRight, bottomRight, testPoint1, testPoint2, out intersection)) {
				return true;
			}

			if (ChartTools.LineIntersection(bottomRight, bottomLeft, testPoint1, testPoint2, out intersection)) {
				return true;
			}

			if (ChartTools.LineIntersection(bottomLeft, topLeft, testPoint1, testPoint2, out intersection)) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Base rect - chart bounds
		/// </summary>
		/// <param name="rect">Title bounds</param>
		/// <returns>Valid</returns>
		private bool IsValidBoundaryPoint(RectangleF rect) {

			// A box is rejected only when it lies wholly beyond one side of the plot area; a box
			// that straddles a margin passes. For a left margin of 50, a box whose right edge is
			// 49 fails and one at 50 passes.
			if (rect.Right < this.m_chart.m_viewXY.m_iMarginLeft) {
				return false;
			}

			if (rect.Bottom < this.m_chart.m_viewXY.m_iMarginTop) {
				return false;
			}

			if (this.m_chart.m_iRenderHeight - this.m_chart.m_viewXY.m_iMarginBottom < rect.Top) {
				return false;
			}

			if (this.m_chart.m_iRenderWidth - this.m_chart.m_viewXY.m_iMarginRight < rect.Left) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Base rect - chart bounds.
		/// </summary>
		/// <param name="point">Point to test.</param>
		/// <returns>Valid</returns>
		private bool IsValidBoundaryPoint(PointFloat point) {
			// Unlike the rectangle overload, a point must lie inside the plot area, edges
			// included.
			if (point.X < this.m_chart.m_viewXY.m_iMarginLeft) {
				return false;
			}

			if (point.Y < this.m_chart.m_viewXY.m_iMarginTop) {
				return false;
			}

			if (this.m_chart.m_iRenderHeight - this.m_chart.m_viewXY.m_iMarginBottom < point.Y) {
				return false;
			}

			if (this.m_chart.m_iRenderWidth - this.m_chart.m_viewXY.m_iMarginRight < point.X) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the bounds of a non movable item.
		/// </summary>
		/// <param name="data">Non movable item.</param>
		/// <returns>Item bounds.</returns>
		private Rectangle GetItemRectangle(SWINonMovableRectangleData data) {

			// Centred box from the stored centre and size, truncated to integers.
			Rectangle savedRect = new Rectangle((int)(data.m_pointCenterCoords.X - data.m_size.Width / 2f),
												(int)(data.m_pointCenterCoords.Y - data.m_size.Height / 2f),
												(int)data.m_size.Width,
												(int)data.m_size.Height);

			return savedRect;
		}

		/// <summary>
		/// Returns the title's drawn rectangle as it stands.
		/// </summary>
		private static Rectangle GetItemRectangle(TitleBase data) {
			return data.m_rectDraw;
		}

		/// <summary>
		/// Gets the bounds of a title at its current location.
		/// </summary>
		/// <param name="data">Title location data.</param>
		/// <returns>Title bounds.</returns>
		private Rectangle GetItemRectangle(SWITitleLocationData data) {

			// Box centred on the record's current position, using the source size.
			PointFloat position = data.GetItemPosition();
			int posX = (int)(position.X - data.m_source.m_size.Width / 2);
			int posY = (int)(position.Y - data.m_source.m_size.Height / 2);

			Rectangle savedRect = new Rectangle(posX, posY, (int)data.m_source.m_size.Width, (int)data.m_source.m_size.Height);

			return savedRect;
		}

		/// <summary>
		/// Gets the bounds of a title at the given candidate location.
		/// </summary>
		/// <param name="data">Title location data.</param>
		/// <param name="index">Candidate index.</param>
		/// <returns>Title bounds.</returns>
		private Rectangle GetItemRectangle(SWITitleLocationData data, int index) {

			// Same as above, but for the candidate at the given index.
			PointFloat position = data.GetItemPosition(index);
			int posX = (int)(position.X - data.m_source.m_size.Width / 2);
			int posY = (int)(position.Y - data.m_source.m_size.Height / 2);

			Rectangle savedRect = new Rectangle(posX, posY, (int)data.m_source.m_size.Width, (int)data.m_source.m_size.Height);

			return savedRect;
		}

		/// <summary>
		/// Decides whether a record's stored candidates can be used as they are, and when they can,
		/// selects the first candidate whose box is not wholly outside the plot and writes its
		/// value coordinates and index into the record.
		/// </summary>
		private bool AreSecondaryTitleLocationsValid(SWITitleLocationData data) {

			// The first branch covers a missing chart or view, and the designer-location mode on
			// screen with GDI rendering; in both, only stored value coordinates decide validity.
			if (this.m_chart == null || this.m_chart.m_viewXY == null ||
				this.m_bUseSeriesTitleLocationsFromForm && this.m_chart.CurrentDestination == GPDestination.Screen &&
				(this.m_chart.m_bTriggerGDIRender || this.m_chart.m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering)) {

				// Series and polygon titles count as valid only when their auto position is locked
				// and an X value is stored.
				SeriesTitle seriesTitle = (object)data.m_source.m_title as SeriesTitle;
				if (seriesTitle != null) {
					return seriesTitle.m_bLockAutoPosition && double.IsNaN(data.m_pointFValueCoords.X) == false;
				}

				PolygonSeriesTitle polySeriesTitle = (object)data.m_source.m_title as PolygonSeriesTitle;
				if (polySeriesTitle != null) {
					return polySeriesTitle.m_bLockAutoPosition && double.IsNaN(data.m_pointFValueCoords.X) == false;
				}

				// Any other title is valid as soon as an X value is stored.
				return double.IsNaN(data.m_pointFValueCoords.X) == false;
			}

			// Missing secondary title candidates
			if (data.m_listPointCoords == null) {
				// Without candidates there is nothing to choose.
				return false;
			}

			// Candidates computed for another destination are not reused.
			if (this.m_chart.CurrentDestination != m_prevGDIDestination) {
				return false;
			}

			// Find best fit
			lock (data) {
				// Walks candidates in order under the record lock; a valid record ends up with its
				// first in-bounds candidate selected.
				for (int i = 0, c = data.m_listPointCoords.Length; i < c; i++) {
					Rectangle tempRect = this.GetItemRectangle(data, i);

					// The value array is read at the same index, so both arrays must exist and be
					// the same length.
					if (this.IsValidBoundaryPoint(tempRect)) {

						// m_pointCoords takes the candidate's axis values, not its pixels.
						data.m_pointCoords.X = data.m_listPointCoordsFValue[i].X;
						data.m_pointCoords.Y = data.m_listPointCoordsFValue[i].Y;

						data.m_iIndexCandidateForTitlePos = i;

						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Builds render data for each placed title in the primary renderer: it resolves the
		/// title's axes, picks a pixel position, stores its axis values, and emits shadow, title
		/// and background data for titles whose box is inside the plot. It returns early when
		/// chart, view or renderer is missing.
		/// </summary>
		internal void SetSecondaryTitlePositions() {
			// The renderer is needed both for the backgrounds and for the final append.
			if (this.m_chart == null || this.m_chart.m_viewXY == null || this.m_chart.m_rd == null) {
				return;
			}

			// Collects shadow and title entries across all records; they are appended to the
			// renderer and the view in one go at the end.
			List<SWINonMovableRectangleData> list1 = new List<SWINonMovableRectangleData>(m_iCountListItems);

			RectangleF tempRect = new RectangleF();

			// The first X and Y axes are the defaults for titles bound to something other than a
			// series or line collection.
			AxisX axisX = null;
			AxisY axisY = null;
			if (this.m_chart.m_viewXY.m_listXAxes != null && this.m_chart.m_viewXY.m_listXAxes.Count > 0)
				axisX = this.m_chart.m_viewXY.m_listXAxes[0];
			if (this.m_chart.m_viewXY.m_listYAxes != null && this.m_chart.m_viewXY.m_listYAxes.Count > 0)
				axisY = this.m_chart.m_viewXY.m_listYAxes[0];
			// Kept apart because axisX and axisY are overwritten for each title.
			AxisX defAxisX = axisX;
			AxisY defAxisY = axisY;

			// Records without candidates draw nothing and keep their previous value coordinates.
			for (int i = 0; i < this.m_iCountListItems; i++) {
				SWITitleLocationData data = this.m_listTitleLocationData[i];

				// Don't draw anything
				if (data.m_listPointCoords == null || data.m_listPointCoords.Length < 1) {
					// The title is found through the item's type; the order of these tests matters
					// when an item matches more than one.
					continue;
				}

				// The record's source holds the item, title, text, font, colour, size and
				// rotation.
				SWINonMovableRectangleData source = data.m_source;

				BorderedFilledTitle srcTitle = null;

				// srcTitle must be found for every item type registered here, because it is
				// dereferenced right after this chain.
				if (source.m_item is PointLineSeriesBase) {
					srcTitle = (source.m_item as PointLineSeriesBase).m_title;
				}
				else if (source.m_item is FreeformPointLineSeries) {
					srcTitle = (source.m_item as FreeformPointLineSeries).m_title;
				}
				else if (source.m_item is BarSeries) {
					srcTitle = (source.m_item as BarSeries).m_title;
				}
				else if (source.m_item is PolygonSeries) {
					srcTitle = (source.m_item as PolygonSeries).m_title;
				}
				else if (source.m_item is ConstantLine) {
					srcTitle = (source.m_item as ConstantLine).m_title;
				}
				else if (source.m_item is Band) {
					srcTitle = (source.m_item as Band).m_title;
				}
				else if (source.m_item is LineCollection) {
					srcTitle = (source.m_item as LineCollection).m_title;
				}

				// Series-bound and line-collection-bound titles use their item's axes; others fall
				// back to the defaults.
				if (srcTitle.bound is SeriesBaseXY) {
					SeriesBaseXY seriesBase = srcTitle.bound as SeriesBaseXY;
					axisX = seriesBase.m_axisX;
					axisY = seriesBase.m_axisY;
				}
				else if (srcTitle.bound is LineCollection) {
					LineCollection lineCollection = srcTitle.bound as LineCollection;
					axisX = lineCollection.m_axisX;
					axisY = lineCollection.m_axisY;
				}
				else {
					axisX = defAxisX;
					axisY = defAxisY;
				}

				// Get the actual plotting location
				PointFloat position;
				// An explicitly set location plus offset wins over the computed one.
				if (srcTitle.m_internalLocationSet) {
					position = new PointFloat((float)(srcTitle.m_locationX + srcTitle.m_offsetX), (float)(srcTitle.m_locationY + srcTitle.m_offsetY));
				}
				else {
					// Starts at the current position and walks the candidates in index order until
					// one lies in the plot area, trying at most once per candidate.
					lock (data) {
						position = data.GetItemPosition();
						// If none qualifies, the last candidate tried is used and fails the
						// boundary check below.
						for (int tries = 0, num = data.m_listPointCoords.Length; this.IsValidBoundaryPoint(position) == false && tries < num; tries++) {
							position = data.GetItemPosition(tries);
						}
					}
				}

				// The pixel position becomes axis values, each clamped to no less than its axis
				// minimum, and is stored as the title's value coordinates.
				if (axisY != null && axisX != null) {
					double valueX;
					double valueY;
					axisX.CoordToValue((int)position.X, out valueX, false);
					// Only the lower bound is clamped; values beyond the maximum are kept.
					if (valueX < axisX.m_dMinimum) {
						valueX = axisX.m_dMinimum;
					}
					// Y uses the float pixel directly, while X was truncated to an integer above.
					axisY.CoordToValue(position.Y, out valueY);
					if (valueY < axisY.m_dMinimum) {
						valueY = axisY.m_dMinimum;
					}
					data.m_pointFValueCoords = new PointDouble2D(valueX, valueY);
				}

				// The centre must be inside the plot, and then the box must not lie wholly outside
				// it.
				if (this.IsValidBoundaryPoint(position)) {
					SWINonMovableRectangleData titleData = new SWINonMovableRectangleData(
																source.m_item, source.m_title, source.m_titleText, position, source.m_titleFont, source.m_titleColor,
																Alignment.Center, Alignment.Center, source.m_rotationAngleDegrees, ref tempRect);

					// Box centred on the position with the source's unrotated size.
					RectangleF rectBack = new RectangleF(
								position.X - source.m_size.Width / 2f,
								position.Y - source.m_size.Height / 2f,
								source.m_size.Width,
								source.m_size.Height
							);

					// Shadow entries are added before the title entry, so they come first in the
					// list.
					if (this.IsValidBoundaryPoint(rectBack)) {
						// Apply automatic shadowing
						list1.AddRange(srcTitle.m_shadow.GetTotalBackgroundData(titleData));

						list1.Add(titleData);

						// The drawn rectangle is updated so that other code using m_rectDraw sees
						// where the title now sits.
						source.m_title.m_rectDraw = new Rectangle(
									(int)rectBack.Left,
									(int)rectBack.Top,
									(int)rectBack.Width,
									(int)rectBack.Height
								);

						// Selected title is drawn with selection color.
						if (this.m_chart.m_viewXY.m_dataSelection.Item == srcTitle) {
							titleData.m_titleColor = this.m_chart.GetSelectedTitleColor(srcTitle);
						}

						// A background is drawn only for a fill whose style is not None.
						if (srcTitle.m_fill != null && srcTitle.m_fill.m_enumStyle != RectFillStyle.None) {
							// The title's own angle and border settings are passed through.
							this.m_chart.DrawPartOfSeriesBackGround(rectBack,
															new PointFloat(0.5f, 0.5f),
															srcTitle.m_fill,
															true,
															this.m_chart.m_viewXY.m_rectOuter,
															srcTitle.m_dAngle,
															srcTitle.m_border.m_style,
															srcTitle.m_border.m_fWidth,
															srcTitle.m_border.m_color1,
															srcTitle.m_border.m_color2,
															false
														);
						}
					}
				}
			}

			// Create background data for the rect
			this.m_chart.m_rd.AppendRectData(list1);

			// Save this to chart itself
			this.m_chart.m_viewXY.m_listSecondaryTitleData.AddRange(list1);
		}

		/// <summary>
		/// GDI counterpart of SetSecondaryTitlePositions. Here the position comes from stored value
		/// coordinates or the title's set value location, converted back to pixels, and the
		/// resulting data goes to the GDI render data. It does not check for a missing chart or
		/// view.
		/// </summary>
		internal void SetGlobalTitlePositions() {
			// Collects shadow and title entries for one append to the GDI render data at the end.
			List<SWINonMovableRectangleData> list1 = new List<SWINonMovableRectangleData>(m_iCountListItems);

			RectangleF tempRect = new RectangleF();

			// The first X and Y axes serve as defaults when the title's bound object gives
			// neither.
			AxisX axisX = null;
			AxisY axisY = null;
			if (this.m_chart.m_viewXY.m_listXAxes != null && this.m_chart.m_viewXY.m_listXAxes.Count > 0)
				axisX = this.m_chart.m_viewXY.m_listXAxes[0];
			if (this.m_chart.m_viewXY.m_listYAxes != null && this.m_chart.m_viewXY.m_listYAxes.Count > 0)
				axisY = this.m_chart.m_viewXY.m_listYAxes[0];
			AxisX defAxisX = axisX;
			AxisY defAxisY = axisY;

			// Records without candidates are skipped, as in the primary path.
			for (int i = 0; i < this.m_iCountListItems; i++) {

				SWITitleLocationData data = this.m_listTitleLocationData[i];

				// Don't draw anything
				if (data.m_listPointCoords == null || data.m_listPointCoords.Length < 1) {
					continue;
				}

				// Current position, used unless value coordinates or a set location replace it
				// below.
				PointFloat position = data.GetItemPosition();
				SWINonMovableRectangleData source = data.m_source;

				BorderedFilledTitle srcTitle = null;

				if (source.m_item is PointLineSeriesBase) {
					srcTitle = (source.m_item as PointLineSeriesBase).m_title;
				}
				else if (source.m_item is FreeformPointLineSeries) {
					srcTitle = (source.m_item as FreeformPointLineSeries).m_title;
				}
				else if (source.m_item is BarSeries) {
					srcTitle = (source.m_item as BarSeries).m_title;
				}
				else if (source.m_item is PolygonSeries) {
					srcTitle = (source.m_item as PolygonSeries).m_title;
				}
				else if (source.m_item is ConstantLine) {
					srcTitle = (source.m_item as ConstantLine).m_title;
				}
				else if (source.m_item is Band) {
					srcTitle = (source.m_item as Band).m_title;
				}
				else if (source.m_item is LineCollection) {
					srcTitle = (source.m_item as LineCollection).m_title;
				}

				// Series and line collections supply both axes. An axis-bound title replaces only
				// that axis, and the other axis keeps the value left by the previous title, or the
				// default for the first one.
				if (srcTitle.bound is SeriesBaseXY) {
					SeriesBaseXY seriesBase = (srcTitle.bound as SeriesBaseXY);
					axisX = seriesBase.m_axisX;
					axisY = seriesBase.m_axisY;
				}
				else if (srcTitle.bound is LineCollection) {
					LineCollection lineCollection = (srcTitle.bound as LineCollection);
					axisX = lineCollection.m_axisX;
					axisY = lineCollection.m_axisY;
				}
				else if (srcTitle.bound is AxisY) {
					// Only the Y axis is replaced here.
					axisY = (srcTitle.bound as AxisY);
				}
				else if (srcTitle.bound is AxisX) {
					// Only the X axis is replaced here.
					axisX = (srcTitle.bound as AxisX);
				}
				else {
					axisX = defAxisX;
					axisY = defAxisY;
				}

				// Stored value coordinates win when designer locations are in use and both are
				// numbers; otherwise an internally set value location is used, and if neither
				// applies the current position stays.
				if (axisX != null && axisY != null) {
					// NaN in either coordinate means no stored position.
					if (m_bUseSeriesTitleLocationsFromForm && double.IsNaN(data.m_pointFValueCoords.X) == false && double.IsNaN(data.m_pointFValueCoords.Y) == false) {
						position = new PointFloat(
									axisX.ValueToCoord(data.m_pointFValueCoords.X),
									axisY.ValueToCoord(data.m_pointFValueCoords.Y)
								);
					}
					else if (srcTitle.m_internalLocationSet) {
						// Converts the set value location with the resolved axes.
						position = new PointFloat(
									axisX.ValueToCoord(srcTitle.m_valueLocation.X),
									axisY.ValueToCoord(srcTitle.m_valueLocation.Y)
								);
					}
				}

				// Are to be seen.
				if (this.IsValidBoundaryPoint(position)) {
					// Only the centre is checked here, with no whole-box test, unlike the primary
					// path.
					SWINonMovableRectangleData titleData = new SWINonMovableRectangleData(source.m_item, source.m_title, source.m_titleText, position, source.m_titleFont, source.m_titleColor,
															Alignment.Center, Alignment.Center, source.m_rotationAngleDegrees, ref tempRect);

					// Apply automatic shadowing
					list1.AddRange(srcTitle.m_shadow.GetTotalBackgroundData(titleData));

					list1.Add(titleData);

					// Box centred on the position, used for the background only.
					RectangleF rectBack = new RectangleF(
								position.X - source.m_size.Width / 2f,
								position.Y - source.m_size.Height / 2f,
								source.m_size.Width,
								source.m_size.Height
							);

					// GDI background call with the same fill and border arguments as the primary
					// path, minus the trailing flag.
					if (srcTitle.m_fill != null && srcTitle.m_fill.m_enumStyle != RectFillStyle.None) {
						this.m_chart.DrawPartOfSeriesBackGroundGdi(rectBack,
														new PointFloat(0.5f, 0.5f),
														srcTitle.m_fill,
														true,
														this.m_chart.m_viewXY.m_rectOuter,
														srcTitle.m_dAngle,
														srcTitle.m_border.m_style,
														srcTitle.m_border.m_fWidth,
														srcTitle.m_border.m_color1,
														srcTitle.m_border.m_color2
													);
					}
				}
			}

			// Create background data for the rect
			this.m_chart.m_gdiRenderData.AppendRectData(list1);
		}

		#endregion


		/// <summary>
		/// Used to remove title location data. Removed when the title is removed from chart.
		/// </summary>
		internal void RemoveTitleLocationDataForTitle(BorderedFilledTitle title) {

			// Removes only the first record whose source title is this instance, then stops.
			for (int i = 0; i < m_iCountListItems; i++) {
				// Matched by reference, so an equal but distinct title is not removed.
				if (object.ReferenceEquals(m_listTitleLocationData[i].m_source.m_title, title) == true) {
					m_listTitleLocationData.RemoveAt(i);
					m_iCountListItems--;
					this.m_bRecalculate = true;
					return;
				}
			}
		}

		/// <summary>
		/// Update the title location data color, font and text from the series title.
		/// </summary>
		internal void UpdateSeriesTitleColor(SeriesTitle title) {

			// Finds the record of this series title by reference and refreshes its colour, font
			// and text from the title.
			for (int i = 0; i < m_iCountListItems; i++) {
				if (object.ReferenceEquals(m_listTitleLocationData[i].m_source.m_title, title) == true) {

					// The colour is always copied; a colour change alone does not rebuild
					// candidates.
					m_listTitleLocationData[i].m_source.m_titleColor = title.m_color;

					// A new font instance or different text may change the title's size, so
					// candidates are rebuilt at once for that record.
					bool changed = object.ReferenceEquals(m_listTitleLocationData[i].m_source.m_titleFont, title.m_font) == false ||
									m_listTitleLocationData[i].m_source.m_titleText != title.m_strTitleText;

					m_listTitleLocationData[i].m_source.m_titleFont = title.m_font;
					m_listTitleLocationData[i].m_source.m_titleText = title.m_strTitleText;
					// Rebuilt outside the list lock and without raising the recalculate flag.
					if (changed) {
						CalculateSecondaryTitleLocations(m_listTitleLocationData[i]);
					}

					return;
				}
			}
		}

		/// <summary>
		/// Returns an empty string.
		/// </summary>
		/// <returns>Empty string.</returns>
		public override string ToString() {
			return "";
		}

		/// <summary>
		/// Index range processed by one thread.
		/// </summary>
		private struct ThreadRange {
			/// <summary>
			/// Start index of the range; EndIndex is exclusive and may run past the record count,
			/// which the thread bodies clamp.
			/// </summary>
			public int StartIndex;
			public int EndIndex;

			/// <summary>
			/// Passed boxed to ParameterizedThreadStart and unboxed by the thread body.
			/// </summary>
			public ThreadRange(int startIndex, int endIndex) {
				this.StartIndex = startIndex;
				this.EndIndex = endIndex;
			}
		}
	}

}
