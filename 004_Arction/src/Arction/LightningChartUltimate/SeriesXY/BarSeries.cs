using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Views.ViewXY;

namespace Arction.LightningChartUltimate.SeriesXY
{
	/// <summary>
	/// Bars series present the data as vertical column(s).
	/// </summary>
	[Description("Bars series present the data as vertical column(s).")]
	[Serializable]
	public class BarSeries : SeriesBaseXY
	{
		#region fields

		#region m_lockValues

		/// <summary>
		/// Guards every replacement of m_aValues in the setter and the add, set, delete and clear
		/// methods so that writers on different threads do not lose each other's changes.
		/// </summary>
		[NonSerialized]
		protected object m_lockValues = new object();

		#endregion

		#region m_fBorderWidth

		[NonSerialized]
		internal global::A.U m_shapeCache;

		internal float m_fBorderWidth = 1;

		#endregion

		#region m_colorBorder

		internal System.Drawing.Color m_colorBorder = System.Drawing.Color.FromArgb(128, System.Drawing.Color.Black);

		#endregion

		#region m_legendIconShape

		[NonSerialized]
		internal global::A.U m_legendIconShape;

		#endregion

		#region m_title

		internal Titles.SeriesTitle m_title;

		#endregion

		#region m_fill

		internal Fill m_fill;

		#endregion

		#region m_labelStyle

		internal Titles.BarLabelsStyle m_labelStyle;

		#endregion

		#region m_shadow

		internal Shadow m_shadow;

		#endregion

		#region m_fillLegendIcon

		internal Fill m_fillLegendIcon;

		#endregion

		#region m_aValues

		internal BarSeriesValue[] m_aValues = new BarSeriesValue[0];

		#endregion

		#region m_bValuesCreatedByRandomizer

		internal bool m_bValuesCreatedByDesignerRandomizer = false;

		#endregion

		#region m_iBarThickness

		internal int m_iBarThickness = 40;

		#endregion

		#region m_listBarRectangles

		[NonSerialized]
		internal List<RectangleF> m_listBarRectangles = new List<RectangleF>();

		#endregion

		#region m_listReferenceValues

		[NonSerialized]
		internal List<double> m_listReferenceValues = new List<double>();

		#endregion

		#region m_listFills

		[NonSerialized]
		internal List<Fill> m_listFills = new List<Fill>();

		#endregion

		#region OldDataDropped

		[NonSerialized]
		private OldDataDroppedHandler m_oldDataDropped;

		#endregion
		#endregion


		#region delegates

		#region delegate OldDataDroppedHandler
		/// <summary>
		/// Delegate for event OldDataDroppedHandler.
		/// </summary>
		[Description("Delegate for event OldDataDroppedHandler.")]
		public delegate void OldDataDroppedHandler(BarSeries series, double existingDataPointMinX, double droppedBeforeX);
		#endregion

		#endregion


		#region events

		#region OldDataDropped
		/// <summary>
		/// Old data points have been dropped
		/// </summary>
		[Description("Old data points have been dropped")]
		public event OldDataDroppedHandler OldDataDropped
		{
			// Lock-free subscription: combine with the current list, then publish only if no other
			// thread swapped the field in between; otherwise retry with the list that thread
			// stored.
			add
			{
				OldDataDroppedHandler eventHandler = m_oldDataDropped;
				OldDataDroppedHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					OldDataDroppedHandler value2 = (OldDataDroppedHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<OldDataDroppedHandler>(ref m_oldDataDropped, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			// Same compare-and-retry loop as add, so a concurrent add or remove is never
			// overwritten.
			remove
			{
				OldDataDroppedHandler eventHandler = m_oldDataDropped;
				OldDataDroppedHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					OldDataDroppedHandler value2 = (OldDataDroppedHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<OldDataDroppedHandler>(ref m_oldDataDropped, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}
		#endregion

		#region RaiseOldDataDropped
		internal void RaiseOldDataDropped(double existingDataPointMinX, double droppedBeforeX)
		{
			// The field can go null between this check and the call if the last handler is removed
			// on another thread.
			if (m_oldDataDropped != null)
			{
				m_oldDataDropped(this, existingDataPointMinX, droppedBeforeX);
			}
		}
		#endregion

		#endregion


		#region properties

		#region Title
		/// <summary>
		/// Series title.
		/// </summary>
		[Description("Series title.")]
		public Titles.SeriesTitle Title
		{
			get { return m_title; }
			set
			{
				SetTitle(value);
				ChildPropertyChanged(this, this, 0);
			}
		}

		#endregion

		#region fill

		/// <summary>
		/// Fill.
		/// </summary>
		[Description("Fill.")]
		public Fill Fill
		{
			get { return m_fill; }
			set
			{
				SetFill(value);
				ChildPropertyChanged(this, this, 96);
			}
		}

		#endregion

		#region labelStyle

		/// <summary>
		/// Bar labels style.
		/// </summary>
		[Description("Bar labels style.")]
		public Titles.BarLabelsStyle LabelStyle
		{
			get { return m_labelStyle; }
			set
			{
				SetLabelStyle(value);
				ChildPropertyChanged(this, this, 0);
			}
		}

		#endregion

		#region BorderWidth
		/// <summary>
		/// Border width.
		/// </summary>
		[Description("Border width.")]
		[DefaultValue(typeof(float), "1")]
		public float BorderWidth
		{
			get { return m_fBorderWidth; }
			set
			{
				// Border width is clamped to the range 0..10; for example 12 is stored as 10 and
				// -3 as 0.
				if (value < 0)
					value = 0;
				if (value > 10)
					value = 10;
				m_fBorderWidth = value;
				ChildPropertyChanged(this, this, 96);
			}
		}
		#endregion

		#region BorderColor
		/// <summary>
		/// Border color.
		/// </summary>
		[Description("Border color.")]
		public System.Drawing.Color BorderColor
		{
			get { return m_colorBorder; }
			set
			{
				m_colorBorder = value;
				ChildPropertyChanged(this, this, 96);
			}
		}
		#endregion

		#region shadow

		/// <summary>
		/// Shadow below the bar.
		/// </summary>
		[Description("Shadow below the bar.")]
		public Shadow Shadow
		{
			get { return m_shadow; }
			set
			{
				SetShadow(value);
				ChildPropertyChanged(this, this, 0);
			}
		}

		#endregion

		#region Values
		/// <summary>
		/// Series values.
		/// </summary>
		[Description("Series values.")]
		public BarSeriesValue[] Values
		{
			get { return m_aValues; }
			set
			{
				bool lockTaken = false;
				try
				{
					// Only the reference swap is locked; the caller's array is stored as given, so
					// later edits to it show up in the series.
					System.Threading.Monitor.Enter(m_lockValues, ref lockTaken);
					m_aValues = value;
				}
				finally
				{
					if (lockTaken)
						System.Threading.Monitor.Exit(m_lockValues);
				}
				// Values set by code are no longer the designer placeholders, so deserialization
				// must keep them.
				m_bValuesCreatedByDesignerRandomizer = false;
				ChildPropertyChanged(this, this, 32);
			}
		}

		#endregion

		#region barThickness

		/// <summary>
		/// Bar thickness in pixels.
		/// </summary>
		[Description("Bar thickness in pixels.")]
		[DefaultValue(40)]
		public int BarThickness
		{
			get { return m_iBarThickness; }
			set
			{
				// Thickness is never below 1 pixel; 0 or negative becomes 1.
				if (value < 1)
					value = 1;
				m_iBarThickness = value;
				ChildPropertyChanged(this, this, 32);
			}
		}

		#endregion

		#region ValuesCount

		/// <summary>
		/// Values count stored in the Values array.
		/// </summary>
		[Description("Values count stored in the Values array.")]
		public int ValuesCount
		{
			get { return m_aValues.Length; }
		}

		#endregion

		#endregion


		#region Construction & destruction

		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		public BarSeries()
		{
			Construct();
		}
		#endregion

		#region Constructor ViewXY
		/// <summary>
		/// Constructor ViewXY.
		/// </summary>
		public BarSeries(ViewXY ownerView, AxisX axisX, AxisY axisY) : base(ownerView)
		{
			m_AxisY = axisY;
			if (axisY != null && ownerView != null)
			{
				// Stores the axis position in the view's list so that the axis can be found again
				// by index; IndexOf gives -1 when the axis is not in the list.
				m_iAssignYAxisIndex = ownerView.m_listYAxes.IndexOf(axisY);
			}
			m_axisX = axisX;
			if (axisX != null && ownerView != null)
			{
				m_iAssignXAxisIndex = ownerView.m_listXAxes.IndexOf(axisX);
			}
			Construct();
		}
		#endregion

		#region Construct
		/// <summary>
		/// Construct.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			// Builds fill, shadow, label style and title; SetSubNodeOwners calls Construct again
			// when the shadow is missing after loading.
			ConstructFill();
			ConstructShadow();
			ConstructLabelStyle();
			ConstructTitle();
		}
		#endregion

		#region ConstructFill
		/// <summary>
		/// Construct Fill.
		/// </summary>
		private void ConstructFill()
		{
			m_fill = new Fill(this);
			m_fill.m_color = DefaultColors.Bars;
			m_fill.m_colorGradient = DefaultColors.BarsGradient;
		}
		#endregion

		#region ConstructShadow
		/// <summary>
		/// Construct shadow.
		/// </summary>
		private void ConstructShadow()
		{
			m_shadow = new Shadow(this);
		}
		#endregion

		#region ConstructLabelStyle
		/// <summary>
		/// Construct label style.
		/// </summary>
		private void ConstructLabelStyle()
		{
			m_labelStyle = new Titles.BarLabelsStyle(this);
		}
		#endregion

		#region ConstructTitle
		/// <summary>
		/// Construct Title.
		/// </summary>
		private void ConstructTitle()
		{
			m_title = new Titles.SeriesTitle(this);
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Destructor.
		/// </summary>
		~BarSeries()
		{
			// The finalizer runs Dispose, so Dispose may run twice; the null checks there make the
			// second pass do nothing for the fills.
			Dispose();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Destroy the object.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			// Fill.
			if (m_fill != null)
			{
				m_fill.Dispose();
				m_fill = null;
			}

			if (m_fillLegendIcon != null)
			{
				m_fillLegendIcon.Dispose();
				m_fillLegendIcon = null;
			}
		}
		#endregion

		#region OnDeserialized
		/// <summary>
		/// Initialize additional data when object has been deserialized.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			if (m_lockValues == null)
			{
				m_lockValues = new object();
			}

			// Fields marked NonSerialized come back null after deserialization, so the per-render
			// lists are recreated here before anything uses them.
			if (m_listBarRectangles == null)
			{
				m_listBarRectangles = new List<RectangleF>();
			}
			if (m_listFills == null)
			{
				m_listFills = new List<Fill>();
			}
			if (m_listReferenceValues == null)
			{
				m_listReferenceValues = new List<double>();
			}

			// Placeholder values made by the designer randomizer are dropped on load, so a saved
			// form does not keep demo data.
			if (m_bValuesCreatedByDesignerRandomizer)
			{
				Clear();
				m_bValuesCreatedByDesignerRandomizer = false;
			}

			base.OnDeserialized(context);
			SetSubNodeOwners(this);
		}
		#endregion

		#endregion


		#region Methods

		#region GetLegendData
		internal override bool GetLegendData(out string title)
		{
			title = m_title.m_strTitleText;

			return m_bShowInLegendBox;
		}
		#endregion

		#region GetLegendColor
		internal override Color GetLegendColor()
		{
			return m_title.m_color;
		}
		#endregion

		#region SetSubNodeOwners
		/// <summary>
		/// Set owners of sub nodes.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bNewNodesCreated = base.SetSubNodeOwners(ownerNode);

			// A missing shadow is taken as a sign that no sub nodes exist yet, and all of them are
			// built again; otherwise each existing one is re-owned.
			if (m_shadow == null)
			{
				Construct();
			}
			else
			{
				bNewNodesCreated |= m_shadow.SetSubNodeOwners(this);
				if (m_fill != null)
				{
					bNewNodesCreated |= m_fill.SetSubNodeOwners(this);
				}
				bNewNodesCreated |= m_labelStyle.SetSubNodeOwners(this);
				bNewNodesCreated |= m_title.SetSubNodeOwners(this);
			}

			return bNewNodesCreated;
		}
		#endregion


		#region	sub nodes

		#region Title

		#region SetTitle
		private void SetTitle(Titles.SeriesTitle newTitle)
		{
			// The old title is disposed before it is replaced; assigning null builds a default
			// title, so m_title is never left null.
			if (m_title != null)
			{
				m_title.Dispose();
			}

			m_title = newTitle;
			if (m_title != null)
			{
				m_title.SetSubNodeOwners(this);
			}
			else
			{
				ConstructTitle();
			}
		}
		#endregion

		#endregion

		#region Fill

		#region SetFill
		private void SetFill(Fill newFill)
		{
			if (m_fill != null)
			{
				m_fill.Dispose();
			}

			m_fill = newFill;
			if (m_fill != null)
			{
				m_fill.SetSubNodeOwners(this);
			}
			else
			{
				ConstructFill();
			}
		}
		#endregion

		#endregion

		#region LabelStyle

		#region SetLabelStyle
		private void SetLabelStyle(Titles.BarLabelsStyle newLabelStyle)
		{
			if (m_labelStyle != null)
			{
				m_labelStyle.Dispose();
			}

			m_labelStyle = newLabelStyle;
			if (m_labelStyle != null)
			{
				m_labelStyle.SetSubNodeOwners(this);
			}
			else
			{
				ConstructLabelStyle();
			}
		}
		#endregion

		#endregion

		#region Shadow

		#region SetShadow
		private void SetShadow(Shadow newShadow)
		{
			// Unlike the other setters, the previous shadow is not disposed here.
			m_shadow = newShadow;
			if (m_shadow != null)
			{
				m_shadow.SetSubNodeOwners(this);
			}
			else
			{
				ConstructShadow();
			}
		}
		#endregion

		#endregion

		#endregion


		#region AddValue
		/// <summary>
		/// Add new value.
		/// </summary>
		/// <param name="xValue">X value of new value to add.</param>
		/// <param name="yValue">Y value of new value to add.</param>
		/// <param name="text">Text label of new value to add.</param>
		/// <param name="invalidateChart">Should chart be invalidated after delete method.</param>
		/// <returns>New index of the value.</returns>
		public int AddValue(double xValue, double yValue, string text, bool invalidateChart)
		{
			int size;
			BarSeriesValue[] newValues;

			bool lockTaken = false;
			object syncObj = null;
			try
			{
				// Grow by copying into a new array one longer and swapping the reference, so
				// readers holding the old array see a complete snapshot.
				System.Threading.Monitor.Enter(syncObj = m_lockValues, ref lockTaken);

				// Calc resized length.
				size = m_aValues.Length + 1;

				// Create new array.
				newValues = new BarSeriesValue[size];

				// Copy old values.
				Array.Copy(m_aValues, newValues, m_aValues.Length);

				// Insert new one.
				newValues[size - 1].Location = xValue;
				newValues[size - 1].Value = yValue;
				newValues[size - 1].Text = text;

				m_aValues = newValues;
			}
			finally
			{
				if (lockTaken)
					System.Threading.Monitor.Exit(syncObj);
			}


			// Invalidate chart after adding.
			if (invalidateChart)
			{
				ChildPropertyChanged(this, this, 32);
			}

			// Read after the lock is released, so a concurrent add or delete can change the index
			// returned.
			return m_aValues.Length - 1;
		}
		#endregion

		#region SetValue
		/// <summary>
		/// Set value.
		/// </summary>
		/// <param name="valueIndex">Index of value to be modified.</param>
		/// <param name="xValue">New X value.</param>
		/// <param name="yValue">Ynew value.</param>
		/// <param name="text">New string text.</param>
		/// <param name="invalidateChart">Should chart be invalidated after delete method.</param>
		/// <returns>True if successfull.</returns>
		public bool SetValue(int valueIndex, double xValue, double yValue, string text, bool invalidateChart)
		{
			bool ret = false;

			bool lockTaken = false;
			object syncObj = null;
			try
			{
				System.Threading.Monitor.Enter(syncObj = m_lockValues, ref lockTaken);

				// An index out of range leaves the data alone and returns false; the chart is
				// still invalidated if asked.
				if (valueIndex >= 0 && valueIndex < m_aValues.Length)
				{
					m_aValues[valueIndex].Location = xValue;
					m_aValues[valueIndex].Value = yValue;
					m_aValues[valueIndex].Text = text;
					// Resets the cached rectangle so the edited bar is measured again.
					m_aValues[valueIndex].A = RectangleF.Empty;

					ret = true;
				}
			}
			finally
			{
				if (lockTaken)
					System.Threading.Monitor.Exit(syncObj);
			}


			// Invalidate chart after adding.
			if (invalidateChart)
			{
				ChildPropertyChanged(this, this, 32);
			}

			return ret;
		}
		#endregion

		#region GetXValue
		/// <summary>
		/// returns the X location of the bar if it is defined for the valueIndex
		/// </summary>
		/// <param name="valueIndex"></param>
		/// <returns></returns>
		public double GetXValue(int valueIndex)
		{
			// Index and length are read without the lock; out-of-range indexes give 0.
			if (valueIndex >= 0 && valueIndex < m_aValues.Length)
			{
				return m_aValues[valueIndex].Location;
			}
			else return 0;
		}
		#endregion

		#region GetYValue
		/// <summary>
		/// returns the  Y location of the bar if it is defined at the valueIndex, or default if not
		/// </summary>
		/// <param name="valueIndex"></param>
		/// <returns></returns>
		public double GetYValue(int valueIndex)
		{
			if (valueIndex >= 0 && valueIndex < m_aValues.Length)
			{
				return m_aValues[valueIndex].Value;
			}
			else return 0;
		}
		#endregion

		#region GetText
		/// <summary>
		/// returns the label of the bar if it is defined at the valueIndex or "" if not
		/// </summary>
		public string GetText(int valueIndex)
		{
			if (valueIndex >= 0 && valueIndex < m_aValues.Length)
			{
				return m_aValues[valueIndex].Text;
			}
			else return "";
		}
		#endregion

		#region DeleteValue
		/// <summary>
		/// Delete value.
		/// </summary>
		/// <param name="valueIndex">Index of the value to be deleted.</param>
		/// <param name="invalidateChart">Should chart be invalidated after delete method.</param>
		/// <returns>True if was successfull.</returns>
		public bool DeleteValue(int valueIndex, bool invalidateChart)
		{
			bool ret = false;

			bool lockTaken = false;
			object syncObj = null;
			try
			{
				System.Threading.Monitor.Enter(syncObj = m_lockValues, ref lockTaken);

				if (valueIndex >= 0 && valueIndex < m_aValues.Length)
				{
					// Example: deleting index 2 of 5 copies items 0..1, then items 3..4 into
					// positions 2..3 of a 4-element array.
					int size = m_aValues.Length - 1;
					BarSeriesValue[] newValues = new BarSeriesValue[size];
					Array.Copy(m_aValues, newValues, valueIndex);
					Array.Copy(m_aValues, valueIndex + 1, newValues, valueIndex, size - valueIndex);

					m_aValues = newValues;

					ret = true;
				}
			}
			finally
			{
				if (lockTaken)
					System.Threading.Monitor.Exit(syncObj);
			}

			// Invalidate chart after delete.
			if (invalidateChart)
			{
				ChildPropertyChanged(this, this, 32);
			}

			return ret;
		}
		#endregion

		#region DeleteValuesBeforeX
		/// <summary>
		/// Removes all point before a certain x point.
		/// </summary>
		/// <param name="xValue"></param>
		public void DeleteValuesBeforeX(double xValue)
		{
			bool lockTaken = false;
			object syncObj = null;
			try
			{
				System.Threading.Monitor.Enter(syncObj = m_lockValues, ref lockTaken);

				int origSz = m_aValues.Length;
				//count how many elements should be removed
				int removeSz = 0;
				// The count stops at the first value not below xValue, so this assumes Location
				// ascends; an earlier value placed after a later one is kept.
				for (int i = 0; i < origSz; i++)
				{
					if (m_aValues[i].Location < xValue)
					{
						removeSz++;
					}
					else
					{
						break;
					}
				}

				int newSz = origSz - removeSz;
				BarSeriesValue[] newValues = new BarSeriesValue[newSz];
				// With nothing to remove this still copies the whole array into a new one; the
				// chart is not invalidated and no OldDataDropped event is raised here.
				Array.Copy(m_aValues, removeSz, newValues, 0, origSz - removeSz);

				m_aValues = newValues;
			}
			finally
			{
				if (lockTaken)
					System.Threading.Monitor.Exit(syncObj);
			}
		}
		#endregion

		#region Clear
		/// <summary>
		/// Clear Values.
		/// </summary>
		public override void Clear()
		{
			bool lockTaken = false;
			object syncObj = null;
			try
			{
				System.Threading.Monitor.Enter(syncObj = m_lockValues, ref lockTaken);

				m_aValues = new BarSeriesValue[0];
			}
			finally
			{
				if (lockTaken)
					System.Threading.Monitor.Exit(syncObj);
			}

			ChildPropertyChanged(this, this, 32);
		}
		#endregion

		#region SortData
		/// <summary>
		/// Sort data ascending or descending.
		/// </summary>
		/// <param name="ascending"></param>
		public void SortData(bool ascending)
		{
			// Sorting works on m_aValues without taking m_lockValues.
			if (m_aValues == null || m_aValues.Length < 1)
			{
				return;
			}

			int sz = m_aValues.Length;
			List<BarSeriesValue> listPos = new List<BarSeriesValue>(sz);
			List<BarSeriesValue> listNeg = new List<BarSeriesValue>(sz);
			for (int i = 0; i < sz; i++)
			{
				// Values of 0 go with the positives; positives always come first in the result,
				// then negatives.
				if (m_aValues[i].Value < 0)
				{
					listNeg.Add(m_aValues[i]);
				}
				else
				{
					listPos.Add(m_aValues[i]);
				}
			}
			// For ascending, positives go largest first and negatives closest to zero first, so
			// magnitudes fall away from zero in each group; descending does the reverse.
			if (ascending)
			{
				listPos.Sort(CompareDescending);
				listNeg.Sort(CompareAscending);
			}
			else
			{
				listPos.Sort(CompareAscending);
				listNeg.Sort(CompareDescending);
			}

			List<BarSeriesValue> listAll = new List<BarSeriesValue>(sz);
			listAll.AddRange(listPos);
			listAll.AddRange(listNeg);
			m_aValues = listAll.ToArray();
		}

		internal int CompareAscending(BarSeriesValue first, BarSeriesValue second)
		{
			if (first.Value < second.Value)
			{
				return -1;
			}
			else if (first.Value == second.Value)
			{
				return 0;
			}
			return 1;
		}

		internal int CompareDescending(BarSeriesValue first, BarSeriesValue second)
		{
			if (first.Value < second.Value)
			{
				return 1;
			}
			else if (first.Value == second.Value)
			{
				return 0;
			}
			return -1;
		}
		#endregion

		#region ClearTransient
		internal override void ClearTransient()
		{
			// Clear dynamic shapes.
			if (m_listBarRectangles != null)
			{
				m_listBarRectangles.Clear();
			}
			// Clear dynamic shapes.
			if (m_listReferenceValues != null)
			{
				m_listReferenceValues.Clear();
			}
			// Clear dynamic shapes.
			if (m_listFills != null)
			{
				// The per-bar fills are disposed before the list is cleared, since they are
				// rebuilt on each render.
				foreach (Fill fill in m_listFills)
				{
					fill.Dispose();
				}
				m_listFills.Clear();
			}
		}
		#endregion

		#region DisposeTransient
		internal override void DisposeTransient()
		{
			base.DisposeTransient();

			// Dispose dynamic data.
			m_legendIconShape = null;
			m_fillLegendIcon = null;
		}
		#endregion

		#region IsMouseOver
		/// <summary>
		/// Base mouse-over check. Override to extend functionality.
		/// </summary>
		public override bool IsMouseOver(int x, int y)
		{
			if (!base.IsMouseOver(x, y))
			{
				return false;
			}

			// Uses the rectangles from the last render; edges count as inside.
			foreach (RectangleF rect in m_listBarRectangles)
			{
				if (x >= rect.X && x <= rect.Right &&
					y >= rect.Y && y <= rect.Bottom)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Mouse-over check for BarSeries. Returns also valueIndex.
		/// </summary>
		public bool IsMouseOver(int x, int y, out int valueIndex)
		{
			valueIndex = -1;
			if (!base.IsMouseOver(x, y))
			{
				return false;
			}

			// The index is the position in the rendered rectangle list, which matches a value
			// index only if every value produced one rectangle in order.
			int index = 0;
			foreach (RectangleF rect in m_listBarRectangles)
			{
				if (x >= rect.X && x <= rect.Right &&
					y >= rect.Y && y <= rect.Bottom)
				{
					valueIndex = index;
					return true;
				}
				index++;
			}

			return false;
		}
		#endregion

		#region GetBarRectangles
		/// <summary>
		/// Returns a set of bar rectangles, computed during the rendering. This function does not compute the rectangles
		/// </summary>
		public RectangleF[] GetBarRectangles()
		{
			return m_listBarRectangles.ToArray();
		}
		#endregion

		#region RemoveFills
		internal void RemoveFills(int index, int count)
		{
			// Limit correctly.
			int count2 = Math.Min(count, m_listFills.Count);

			// Dispose data.
			int valueIndex = index;
			for (int i = 0; i < count2; i++)
			{
				m_listFills[valueIndex++].Dispose();
			}

			// Remove from list.
			m_listFills.RemoveRange(index, count2);
		}
		#endregion

		#region LoadFromCSV
		/// <summary>
		/// Load from spreadsheet file in CSV (Comma Separated format) format.
		/// </summary>
		/// <param name="fileName">File name including path of the file to load values from.</param>
		/// <param name="separator">Separator used. Comma or semicolon.</param>
		/// <returns>True if successfull.</returns>
		public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			//Check if file exist
			if (!System.IO.File.Exists(fileName))
			{
				//file doesn't exist
				return false;
			}

			//Open file
			bool ret = true;
			List<BarSeriesValue> values = new List<BarSeriesValue>();
			try
			{
				using (System.IO.StreamReader theReader = new System.IO.StreamReader(fileName))
				{
					char ComA, ComB;
					ChartTools.M(separator, out ComA, out ComB);
					// The first line is a header and is skipped; an empty file makes line null and
					// loads zero values.
					string line = theReader.ReadLine();
					line = theReader.ReadLine();
					while (line != null)
					{
						string[] substr = line.Split(new char[] { ComA });
						// Each row must split into exactly three fields (location, value, text),
						// so a text containing the separator makes the whole load fail and keep
						// the old values.
						if (substr.Length != 3)
						{
							ret = false;
							break; //ERROR!
						}
						BarSeriesValue newValue = new BarSeriesValue();
						newValue.Location = TTC(substr[0]);
						newValue.Value = TTC(substr[1]);
						newValue.Text = substr[2];

						newValue.A = RectangleF.Empty;

						values.Add(newValue);
						line = theReader.ReadLine();
					}
				}
			}
			catch
			{
				ret = false;
			}

			//Re apply new values if read successfully
			if (ret)
			{
				// Goes through the property so the swap is locked and the chart invalidated; a
				// partial read never replaces the data.
				this.Values = values.ToArray();
			}
			return ret;
		}
		#endregion

		#region SaveToCSV
		/// <summary>
		/// Save to spreadsheet file in CSV (Comma Separated format) format.
		/// </summary>
		/// <param name="fileName">File name including path of the file to save values.</param>
		/// <param name="separator">Separator used. Comma or semicolon.</param>
		/// <returns>True if successfull.</returns>
		public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			//Check if file exist => Delete
			if (System.IO.File.Exists(fileName))
			{
				// The old file is deleted first; a failure to create the new one then throws and
				// leaves no file.
				System.IO.File.Delete(fileName);
			}

			//Create file
			bool ret = false;
			using (System.IO.StreamWriter theWriter = System.IO.File.CreateText(fileName))
			{
				if (m_aValues != null)
				{
					char ComA, ComB;
					ChartTools.M(separator, out ComA, out ComB);
					// ComA separates the columns and ComB is handed to number formatting.
					theWriter.WriteLine(global::A.TI.B(39008) + ComA + global::A.TI.B(39011) + ComA + global::A.TI.B(37611));
					int iCount = m_aValues.Length;
					for (int j = 0; j < iCount; j++)
					{
						BarSeriesValue theValue = m_aValues[j];
						string lineFormat = global::A.TI.B(39014) + ComA + global::A.TI.B(39021) + ComA + global::A.TI.B(39028);
						string newLine = string.Format(lineFormat, ChartTools.O(theValue.Location, ComB), ChartTools.O(theValue.Value, ComB), theValue.Text);
						theWriter.WriteLine(newLine);
					}
					
				}
				ret = true;
			}

			return ret;
		}
		#endregion

		#region ToString

		/// <summary>
		/// Return string representing the series.
		/// </summary>
		public override string ToString()
		{
			return "";
		}

		#endregion

		#endregion
	}
}
