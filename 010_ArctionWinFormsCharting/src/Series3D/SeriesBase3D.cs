namespace Arction.WinForms.Charting.Series3D
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using A;
	using Arction.RenderingEngine;
	using Arction.WinForms.Charting;
	using Arction.WinForms.Charting.Axes;
	using Arction.WinForms.Charting.TypeConverters;
	using Arction.WinForms.Charting.Views;
	using Arction.WinForms.Charting.Views.View3D;
	using SharpDX;
	using Arction.RenderingDefinitions;

	/// <summary>
	/// Base class for all series.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Base class for all series.")]
	public abstract partial class SeriesBase3D : HighlightingItemBase, XE, IHighlightOnLegendItemMouseHover
	{
		#region fields

		// the X axis the series belongs to
		[NonSerialized]
		internal Axis3DBase ZY;
		// the Y axis the series belongs to
		[NonSerialized]
		internal Axis3DBase AZ;
		// the Z axis the series belongs to
		[NonSerialized]
		internal Axis3DBase BZ;

		[NonSerialized]
		internal object YV;

		[NonSerialized]
		internal LegendBoxMouseObject XV;

		[NonSerialized]
		internal bool PMB;

		internal Material3D m_material;

		internal Axis3DBinding m_xAxisBinding;
		internal Axis3DBinding m_yAxisBinding;
		internal Axis3DBinding m_zAxisBinding;

		internal bool m_bIncludeInAutoFit;

		internal bool m_bShowInLegendBox = true;

		[NonSerialized]
		protected bool m_bMinMaxCalculated = false;
		[NonSerialized]
		private PointDouble3D m_cachedMin;
		[NonSerialized]
		private PointDouble3D m_cachedMax;
		[NonSerialized]
		internal float OMB = -1.0f;
		[NonSerialized]
		internal bool IZ = true;

		#endregion

		#region constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public SeriesBase3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis) :
			base(owner)
		{
			m_xAxisBinding = xAxis;
			m_yAxisBinding = yAxis;
			m_zAxisBinding = zAxis;

			Initialize();
		}

		#endregion



		#region events

		/// <summary>
		/// Returns the legend box mouse object.
		/// </summary>
		public static implicit operator LegendBoxMouseObject(SeriesBase3D s)
		{
			return s.XV;
		}

		LegendBoxMouseObject XE.LFC()
		{
			return XV;
		}
		#endregion

		private void Initialize()
		{
			CreateMaterial();

			// get the bound axis
			GSD();

			this.m_bMouseInteraction = false;

			// mouse interaction object used by legendbox
			XV = new LegendBoxMouseObject(this);

			Construct();
		}

		/// <summary>Binds the series to the axes its bindings select in the view (the 3D view's names for it).</summary>
		internal void FindAxis(View3D view)
		{
			ConnectToDefaultAxes();
		}

		internal void CheckAxisValues()
		{
			ConnectToDefaultAxes();
		}

		/// <summary>Frees the series' draw data (the 3D view's name for QEC).</summary>
		internal void FreeSeriesDrawData()
		{
			QEC();
		}

		/// <summary>Creates the parts of a derived series (the surfaces' palette, wireframe and title).</summary>
		protected virtual void Construct()
		{
			// The base's own parts (material, axis binding, legend box mouse object) are made by Initialize before it calls this.
		}

		protected virtual void CreateMaterial()
		{
			this.m_material = new Material3D(this);
		}

		internal void GSD()
		{
			// A series made without an owner keeps null axes here, and YEC binds them later once
			// the view exists.
			if (M == null)
			{
				return;
			}

			// The owner is assumed to be a View3D, and any other owner type makes the later member
			// access fail.
			View3D owner3D = M as View3D;

			if (this.m_xAxisBinding == Axis3DBinding.Primary)
			{
				ZY = owner3D.m_XAxisPrimary3D;
			}
			else
			{
				ZY = owner3D.m_XAxisSecondary3D;
			}

			if (this.m_yAxisBinding == Axis3DBinding.Primary)
			{
				AZ = owner3D.m_YAxisPrimary3D;
			}
			else
			{
				AZ = owner3D.m_YAxisSecondary3D;
			}

			if (this.m_zAxisBinding == Axis3DBinding.Primary)
			{
				BZ = owner3D.m_ZAxisPrimary3D;
			}
			else
			{
				BZ = owner3D.m_ZAxisSecondary3D;
			}
		}

		internal virtual System.Drawing.Color WGC()
		{
			return GetDrawColor();
		}

		/// <summary>
		/// Cleanup: only resources we created, not the ones created by user.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The material and legend object were created by this series, so they are disposed
			// here, but the references are cleared even when called from a finalizer.
			if (disposing)
			{
				if (m_material != null)
				{
					m_material.Dispose();
				}

				if (XV != null)
				{
					XV.Dispose();
				}

				QEC();
			}

			XV = null;
			m_material = null;
			ZY = null;
			AZ = null;
			BZ = null;
			base.Dispose(disposing);
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "context")]
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// These fields are not serialized, so they are restored to their constructor defaults
			// after loading, and the legend object is made again for the new instance.
			IZ = true;
			OMB = -1;
			XV = new LegendBoxMouseObject(this);
		}

		#region methods

		/// <summary>
		/// Removes all data.
		/// Notice that calling this can be very slow with large series.
		/// </summary>
		public abstract void Clear();

		/// <summary>Frees the series' rendering data (the derived series add theirs).</summary>
		internal virtual void QEC()
		{
			ReleaseResources();
		}

		private void SetMaterial(Material3D material)
		{
			// Setting null does not leave the series without a material, since a fresh default is
			// created instead.
			m_material = material;
			if (m_material != null)
			{
				// The assigned material is handed this series as its owner.
				m_material.YEC(this);
			}
			else
			{
				CreateMaterial();
			}
		}

		private void SetXAxisBinding(Axis3DBinding binding)
		{
			m_xAxisBinding = binding;

			View3D owner = OwnerView;
			if (owner != null)
			{
				if (this.m_xAxisBinding == Axis3DBinding.Primary)
				{
					ZY = owner.m_XAxisPrimary3D;
				}
				else
				{
					ZY = owner.m_XAxisSecondary3D;
				}
			}
		}

		private void SetYAxisBinding(Axis3DBinding binding)
		{
			m_yAxisBinding = binding;

			View3D owner = OwnerView;
			if (owner != null)
			{
				if (this.m_yAxisBinding == Axis3DBinding.Primary)
				{
					AZ = owner.m_YAxisPrimary3D;
				}
				else
				{
					AZ = owner.m_YAxisSecondary3D;
				}
			}
		}

		private void SetZAxisBinding(Axis3DBinding binding)
		{
			m_zAxisBinding = binding;

			View3D owner = OwnerView;
			if (owner != null)
			{
				if (this.m_zAxisBinding == Axis3DBinding.Primary)
				{
					BZ = owner.m_ZAxisPrimary3D;
				}
				else
				{
					BZ = owner.m_ZAxisSecondary3D;
				}
			}
		}
		#endregion

		#region properties

		/// <summary>
		/// Returns the view which owns this series.
		/// </summary>
		[Browsable(false)]
		[Description("Owner view.")]
		public View3D OwnerView
		{
			get
			{
				return M as View3D;
			}
		}

		/// <summary>
		/// Series material.
		/// </summary>
		[Description("Series material.")]
		public Material3D Material
		{
			get
			{
				return m_material;
			}
			set
			{
				SetMaterial(value);
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// X axis binding.
		/// </summary>
		[Description("X axis binding.")]
		[DefaultValue(Axis3DBinding.Primary)]
		public Axis3DBinding XAxisBinding
		{
			get
			{
				return this.m_xAxisBinding;
			}
			set
			{
				SetXAxisBinding(value);
				WEC(this, this, 96u, "");
			}
		}

		/// <summary>
		/// Y axis binding.
		/// </summary>
		[Description("Y axis binding.")]
		[DefaultValue(Axis3DBinding.Primary)]
		public Axis3DBinding YAxisBinding
		{
			get
			{
				return this.m_yAxisBinding;
			}
			set
			{
				SetYAxisBinding(value);
				WEC(this, this, 4192u, "");
			}
		}

		/// <summary>
		/// Z axis binding.
		/// </summary>
		[Description("Z axis binding.")]
		[DefaultValue(Axis3DBinding.Primary)]
		public Axis3DBinding ZAxisBinding
		{
			get
			{
				return this.m_zAxisBinding;
			}
			set
			{
				SetZAxisBinding(value);
				WEC(this, this, 96u, "");
			}
		}

		/// <summary>
		/// Include in autofit.
		/// </summary>
		[Description("Include in autofit.")]
		[DefaultValue(false)]
		public bool IncludeInAutoFit
		{
			get
			{
				return this.m_bIncludeInAutoFit;
			}
			set
			{
				this.m_bIncludeInAutoFit = value;
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Is the series visible.
		/// </summary>
		[DefaultValue(true)]
		[Description("Is the series visible.")]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;
				WEC(this, this, 0, "");
			}
		}

		/// <summary>
		/// Display in Legend box.
		/// </summary>
		[DefaultValue(true)]
		[Description("Enlists the series title text in Legend box of the chart.")]
		public bool ShowInLegendBox
		{
			get
			{
				return m_bShowInLegendBox;
			}
			set
			{
				m_bShowInLegendBox = value;
				WEC(this, this, 16u, "");
			}
		}

		#endregion

		/// <summary>The series is highlighted while the mouse is over its legend box entry.</summary>
		[NonSerialized]
		internal bool m_bHighlightOnMouseOver;

		/// <summary>The mouse is over the series' legend box entry.</summary>
		[NonSerialized]
		internal bool m_bIsMouseOver;

		void IHighlightOnLegendItemMouseHover.SetHighlightOnMouseOver(bool highlight)
		{
			m_bHighlightOnMouseOver = highlight;
		}

		void IHighlightOnLegendItemMouseHover.IsIHighlightOnLegendOver(bool over)
		{
			m_bIsMouseOver = over;
		}

		/// <summary>The axes the series is bound to, under the names the view and the series read them by.</summary>
		internal Axis3DBase XAxis
		{
			get { return ZY; }
		}

		internal Axis3DBase YAxis
		{
			get { return AZ; }
		}

		internal Axis3DBase ZAxis
		{
			get { return BZ; }
		}

		internal Axis3DBase AssignedXAxis
		{
			get { return ZY; }
		}

		internal Axis3DBase AssignedYAxis
		{
			get { return AZ; }
		}

		internal Axis3DBase AssignedZAxis
		{
			get { return BZ; }
		}

		internal Axis3DBase m_axisX
		{
			get { return ZY; }
		}

		internal Axis3DBase m_axisY
		{
			get { return AZ; }
		}

		internal Axis3DBase m_axisZ
		{
			get { return BZ; }
		}

		internal Axis3DBase m_AxisBinding3DX
		{
			get { return ZY; }
		}

		internal Axis3DBase m_AxisBinding3DY
		{
			get { return AZ; }
		}

		internal Axis3DBase m_AxisBinding3DZ
		{
			get { return BZ; }
		}

		/// <summary>Binds the series to the axes its bindings select in the owning view.</summary>
		internal void ConnectToDefaultAxes()
		{
			if (!(M is View3D))
			{
				return;
			}
			ZY = GetXAxis();
			AZ = GetYAxis();
			BZ = GetZAxis();
		}

		/// <summary>
		/// Returns the x axis on which the series is bound to. This can change according to series properties.
		/// </summary>
		public Axis3DBase GetXAxis()
		{
			// Unlike GSD these getters do not check for a missing owner, so calling them on an
			// unowned series throws.
			View3D owner = this.M as View3D;
			if (m_xAxisBinding == Axis3DBinding.Primary)
			{
				return owner.m_XAxisPrimary3D;
			}
			else
			{
				return owner.m_XAxisSecondary3D;
			}
		}
		/// <summary>
		/// Returns the y axis on which the series is bound to. This can change according to series properties.
		/// </summary>
		public Axis3DBase GetYAxis()
		{
			View3D owner = this.M as View3D;
			if (m_yAxisBinding == Axis3DBinding.Primary)
			{
				return owner.m_YAxisPrimary3D;
			}
			else
			{
				return owner.m_YAxisSecondary3D;
			}
		}
		/// <summary>
		/// Returns the z axis on which the series is bound to. This can change according to series properties.
		/// </summary>
		public Axis3DBase GetZAxis()
		{
			View3D owner = this.M as View3D;
			if (m_zAxisBinding == Axis3DBinding.Primary)
			{
				return owner.m_ZAxisPrimary3D;
			}
			else
			{
				return owner.m_ZAxisSecondary3D;
			}
		}

		internal void HSD<A>(ref A a) where A : IList<Vector3>
		{
			for (int i = 0; i < MHC(); i++)
			{
				PointDouble3D point = NHC(i);
				// NOTE: a point with all coordinates at double.MinValue marks a break in the series
				if (!(point.X == double.MinValue && point.Y == double.MinValue && point.Z == double.MinValue))
				{
					// ZY, AZ and BZ must already be bound by GSD or YEC, or this line dereferences
					// null.
					a.Add(new Vector3((float)ZY.ValueTo3DWorldCoord(point.X), (float)AZ.ValueTo3DWorldCoord(point.Y), (float)BZ.ValueTo3DWorldCoord(point.Z)));
				}
			}
		}

		#region mouse code

		internal virtual bool EFC(MouseEventArgs e, MouseEventType eventType, Ray ray, MB mouseOverMode)
		{
			// With interaction off, the state is forced to Idle and false is returned even if the
			// series was highlighted before.
			if (!m_bMouseInteraction)
			{
				LO = ObjectMouseState.Idle;
				return false;
			}

			if (M == null || O == null || O.m_rd == null)
			{
				return false;
			}

			PO = e;
			m_mouseEventType = eventType;

			int x = O.JE;
			int y = O.KE;

			NO = false;
			// On a move the last position is set to the new one too, so a move reports no change
			// since the previous position.
			if (eventType == MouseEventType.Move)
			{
				m_iLastMouseX = x;
				m_iLastMouseY = y;
				// this code must be after the previous two
				m_iMouseX = x;
				m_iMouseY = y;
			}
			else
			{
				m_iLastMouseX = m_iMouseX;
				m_iLastMouseY = m_iMouseY;
				// this code must be after the previous two
				m_iMouseX = x;
				m_iMouseY = y;
			}

			MO = LO;

			// A and C force the over state without hit testing, and F tests the ray against the
			// series.
			if (mouseOverMode == MB.A)
			{
				ZO = true;
			}
			if (mouseOverMode == MB.C)
			{
				ZO = false;
			}
			if (mouseOverMode == MB.F)
			{
				float distance;
				ZO = NGC(m_iMouseX, m_iMouseY, ray, out distance);
			}

			if (ZO)
			{
				HandleMouseOver();
			}
			else
			{
				HandleMouseNotOver();
			}

			// NO accumulates across the call, so one state change keeps it true until it is reset
			// at the start of the next call.
			NO |= (MO != LO);

			return (MO != LO);
		}

		internal virtual void XGC()
		{
			// for legend box
			if (XV != null)
			{
				XV.C = new System.Drawing.Rectangle();
				XV.A = new System.Drawing.Rectangle();
			}
			DrawData.DisposeAndNull(ref YV);
		}

		/// <summary>
		/// Returns true if mouse is over object given its position.
		/// </summary>
		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			if (O == null || O.RB == null || O.m_rd == null)
			{
				return false;
			}
			float i;
			if (useDIP)
			{
				// Device independent coordinates are converted to pixels before the ray is built,
				// so the hit test and the ray agree.
				MouseItemBase.SDD(ref x, ref y);
			}
			return NGC(x, y, O.RB.VVD(new Vector2(x, y)), out i);
		}

		internal virtual bool NGC(int x, int y, Ray ray, out float distance, bool option = false)
		{
			// The base never hits anything and returns -1 as the distance, and series that can be
			// picked override this (or its names of the bar and point line series).
			return IntersectByBoundingBox(x, y, ray, out distance, option);
		}
		#endregion

		/// <summary>
		/// Invalidates series data.
		/// </summary>
		public virtual void InvalidateData()
		{
			// Clearing the flag makes the next GetMinMaxValues rescan every point instead of
			// returning the cached range.
			m_bMinMaxCalculated = false;
			WEC(this, this, 32u, "");
		}

		#region minmax code

		internal virtual int MHC()
		{
			return GetValuesCount();
		}

		/// <summary>The point at the index (the derived series give theirs; the base has none).</summary>
		internal virtual PointDouble3D NHC(int index)
		{
			return GetValues(index);
		}

		/// <summary>
		/// Returns Min and Max values of the series points.
		/// </summary>
		public virtual bool GetMinMaxValues(out PointDouble3D pMin, out PointDouble3D pMax)
		{
			if (m_bMinMaxCalculated)
			{
				pMin = new PointDouble3D(m_cachedMin.X, m_cachedMin.Y, m_cachedMin.Z);
				// The cache hands out fresh copies, so a caller that edits the returned points
				// cannot change the cached range.
				pMax = new PointDouble3D(m_cachedMax.X, m_cachedMax.Y, m_cachedMax.Z);
				return true;
			}

			int ptCount = MHC();
			// On an empty series both points are zero and the result is false, and nothing is
			// cached, so the next call counts the points again.
			if (ptCount < 1)
			{
				pMin = new PointDouble3D(0, 0, 0);
				pMax = new PointDouble3D(0, 0, 0);
				return false;
			}

			// Min starts at MaxValue and max at MinValue, so the first point replaces both and any
			// later point can only widen the range.
			double x1 = Double.MaxValue;
			double y1 = Double.MaxValue;
			double z1 = Double.MaxValue;

			double x2 = Double.MinValue;
			double y2 = Double.MinValue;
			double z2 = Double.MinValue;

			// A bar series always spans its base level on Y, so the Y range starts at that level
			// instead of the extremes. With base level 0 and points whose Y lie between 5 and 9,
			// the range is 0 to 9.
			if (this is BarSeries3D)
			{
				y1 = (this as BarSeries3D).m_dBaseLevel;
				y2 = (this as BarSeries3D).m_dBaseLevel;
			}

			// Break points whose coordinates are all double.MinValue are skipped here, as in HSD.
			for (int i = 0; i < ptCount; i++)
			{
				PointDouble3D p = NHC(i);
				if (p.X == double.MinValue && p.Y == double.MinValue && p.Z == double.MinValue)
				{
					continue;
				}

				if (x1 > p.X)
				{
					x1 = p.X;
				}
				if (y1 > p.Y)
				{
					y1 = p.Y;
				}
				if (z1 > p.Z)
				{
					z1 = p.Z;
				}

				if (x2 < p.X)
				{
					x2 = p.X;
				}
				if (y2 < p.Y)
				{
					y2 = p.Y;
				}
				if (z2 < p.Z)
				{
					z2 = p.Z;
				}
			}

			// set points
			pMin.X = m_cachedMin.X = x1;
			pMin.Y = m_cachedMin.Y = y1;
			pMin.Z = m_cachedMin.Z = z1;
			pMax.X = m_cachedMax.X = x2;
			pMax.Y = m_cachedMax.Y = y2;
			pMax.Z = m_cachedMax.Z = z2;

			pMin = new PointDouble3D(x1, y1, z1);
			pMax = new PointDouble3D(x2, y2, z2);

			// The flag is set only after both cached points are filled, and InvalidateData clears
			// it, so data changes must go through InvalidateData or stale ranges are returned.
			m_bMinMaxCalculated = true;

			return true;
		}
		#endregion

		#region Load and save Data

		internal double UAE(string text)
		{
			double ang = Double.NaN;
			try
			{
				// Commas are turned into dots before an invariant parse, so "1,5" becomes 1.5, but
				// a value with a thousands separator will not parse.
				text = text.Replace(',', '.');
#pragma warning disable CA1305
				ang = Double.Parse(text, CultureInfo.InvariantCulture);
#pragma warning restore CA1305
			}
			catch { }
			return ang;
		}
		internal double UAE(string text, char separator)
		{
			double ang = Double.NaN;
			try
			{
				ChartTools.Q(text, separator, out ang);
			}
			catch { }
			return ang;
		}

		internal float MCE(string text, char separator)
		{
			float ang = Single.NaN;
			try
			{
				ChartTools.Q(text, separator, out ang);
			}
			catch { }
			return ang;
		}
		/// <summary>
		/// Loads data from text file (csv).
		/// </summary>
		/// <param name="fileName">file name (and path) to the file</param>
		/// <param name="separator">the character(s) that separates each data point</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0")]
		public virtual bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			return false;
		}

		/// <summary>
		/// Saves data to text file (csv).
		/// </summary>
		/// <param name="fileName">file name (and path) to the file</param>
		/// <param name="separator">the character(s) that separates each data point</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0")]
		public virtual bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			return false;
		}
		#endregion

		#region internal code

		internal override void WEC(object sender, object source, uint propertyId, string info)
		{
			InvalidateBase(sender, source, propertyId, info);
		}

		internal override bool YEC(JE context)
		{
			bool changed = base.YEC(context);

			// A null axis means the series was created or deserialized without an owner view, or
			// its axes were cleared on Dispose, so the axes are bound again and the hit and legend
			// state is reset.
			if (ZY == null || AZ == null || BZ == null)
			{
				// bindings changed, re-set axis
				GSD();
				// unhilight
				QEC();
				XGC();
			}

			if (m_material != null)
			{
				// Material changes are merged into the result so a material edit alone still
				// reports the series as changed.
				changed |= m_material.YEC(this);
			}

			return changed;
		}

		#endregion

		public override string ToString()
		{
			return "";
		}
	}
}
