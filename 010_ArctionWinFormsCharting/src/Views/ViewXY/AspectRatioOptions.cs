namespace Arction.WinForms.Charting.Views.ViewXY
{
	using System;
	using System.Runtime.Serialization;
	using System.ComponentModel;

	using Arction.WinForms.Charting.TypeConverters;
	using Arction.WinForms.Charting.Axes;
	using Arction.WinForms.Charting.Views;
	using Arction.WinForms.Charting.Views.ViewXY;
	using Arction.RenderingDefinitions;

	/// <summary>
	/// Aspect ratio options.
	/// This object can exist only as sub object of ViewXY.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Aspect ratio options for ViewXY.")]
	public partial class AspectRatioOptions : ChartNode
	{
		//Serialized members
		#region Serialized members

		//Properties
		internal  ViewAspectRatio m_aspectRatio = ViewAspectRatio.Off;
		/// <summary>
		/// These index into the view's X and Y axis lists. CID does nothing while either index is
		/// out of range.
		/// </summary>
		internal  int m_iXAxisIndex = 0;
		internal  int m_iYAxisIndex = 0;
		/// <summary>
		/// Width divided by height. For example, 1.2 means one Y unit is drawn 1.2 times as tall as
		/// one X unit is wide.
		/// </summary>
		internal  double m_dManualAspectRatioWH = 1.2;
		/// <summary>
		/// Once true, CID stops recomputing the manual ratio from the axis ranges.
		/// </summary>
		internal  bool m_bUpdatedAspectRatioByPropertySetter = false;

		#endregion

		//Non serialized members
		#region Non serialized members

		[NonSerialized()]
		internal ZoomPanOptionsBase m_zoompan;
		
		#endregion
		//Constructors
		#region public core type AspectRatioOptions() : base()
		/// <summary>
		/// Constructor.
		/// </summary>
		public AspectRatioOptions():base()
		{
		}
		#endregion
		#region public core type AspectRatioOptions(ZoomPanOptionsBase owner) : base(owner)
		public AspectRatioOptions(ZoomPanOptionsBase owner):base(owner)
		{
			m_zoompan = owner;
		}
		#endregion

		//Properties - Private
		#region private uint SetAspectRatio(ViewAspectRatio)
		private uint SetAspectRatio(ViewAspectRatio aspectRatio)
		{
			uint changed = 0;
			ViewAspectRatio previous = m_aspectRatio;
			// Returns 1 when the mode changes and 0 otherwise. An Off result is forced to 0
			// further down.
			changed = (uint)((previous != aspectRatio)?1:0);
			m_aspectRatio = aspectRatio;
			
			ViewXY view = null;
			if(this.m_zoompan != null)
				view = this.m_zoompan.M as ViewXY;

			if(view != null)
				if(view.m_zoomPanOptions != null)
					view.m_zoomPanOptions.HOD();

			if(view != null)
				if(previous != m_aspectRatio)
					if(m_aspectRatio == ViewAspectRatio.Manual)
						m_dManualAspectRatioWH = view.ZoomPanOptions.AspectRatioOptions.ManualAspectRatioWH;

			if(m_aspectRatio == (int)ViewAspectRatio.Off)
			{
				this.m_bUpdatedAspectRatioByPropertySetter = false;
				// Switching to Off always reports no change and re-enables automatic calculation
				// in CID.
				changed = 0;
			}
			else
			{
				// Prevent aspect ratio with logarithmic view or axis
				if(view != null && view.m_axisLayout != null && view.O.m_bInDeserializationProcess == false)
				{
					// Stacked or segmented Y layouts cannot hold an aspect ratio. A warning is
					// raised and the mode is set back to Off.
					if(view.m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || view.m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
					{
						view.O.GJC(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, A.HM.C(35971) + aspectRatio.ToString() + A.HM.C(36107), "", false, null);
						this.m_aspectRatio = ViewAspectRatio.Off;
					}
					else
					{
						bool log = false;

						if(view.m_listXAxes != null)
						{
							foreach(AxisX axis in view.m_listXAxes)
							{
								// Each axis is re-parented to the view before its scale type is
								// read.
								if(axis != null)
									axis.YEC(view);

								if(axis.m_bVisible == true)
									log |= axis.m_scaleType == ScaleType.Logarithmic;
							}
						}
						if(view.m_listYAxes != null)
						{
							foreach(AxisY axis in view.m_listYAxes)
							{
								if(axis != null)
									axis.YEC(view);

								if(axis.m_bVisible == true)
									log |= axis.m_scaleType == ScaleType.Logarithmic;
							}
						}

						// Any visible logarithmic X or Y axis forces Off. The earlier change value
						// is still returned.
						if(log)
							this.m_aspectRatio = ViewAspectRatio.Off;
					}
				}
			}
			
			return changed;
		}
		#endregion
		#region private uint SetManualAspectRatioWH (double ratio)
		private uint SetManualAspectRatioWH (double ratio)
		{
			this.m_bUpdatedAspectRatioByPropertySetter = true;

			double previous;
			previous = this.m_dManualAspectRatioWH;
			this.m_dManualAspectRatioWH = ratio;
			
			// Zero and negative ratios are stored as double.Epsilon, so later division by the
			// ratio never divides by zero.
			if(ratio < double.Epsilon)
				this.m_dManualAspectRatioWH = double.Epsilon;

			uint changed = 0;
			if(previous != this.m_dManualAspectRatioWH && this.m_aspectRatio == ViewAspectRatio.Manual)
				changed = 1024;
			return changed;
		}
		#endregion
		
		//Destructors & Dispose
		#region protected override void Dispose(bool disposing)
		/// <summary>
		/// Dipose object.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			this.m_zoompan = null;

			base.Dispose( disposing );
		}
		#endregion

		//Properties - Internal
		#region internal void CID()
		internal void CID()
		{
			// Only when the mode is Off and the ratio was never set through its property, the
			// ratio follows the axis ranges.
			if(this.m_bUpdatedAspectRatioByPropertySetter == false)
			{
				if(m_aspectRatio == (int)ViewAspectRatio.Off)
				{
					//AUTOMATIC CALCULATION OF ASPECT RATIO FROM AXIS MANUAL SCALING RANGE
					ViewXY view = null;
					if(this.m_zoompan != null)
						view = this.m_zoompan.M as ViewXY;

					if(view != null && this.O.m_bInDeserializationProcess == false)
					{
						if(0 < this.O.au && 0 < this.O.at)
						{
							// Both sizes must be positive. For example, 800 and 400 give a
							// sizeRatio of 2.
							double sizeRatio = O.au / (double)this.O.at;
							int xAxisCount = view.m_listXAxes == null?0:view.m_listXAxes.Count;
							int yAxisCount = view.m_listYAxes == null?0:view.m_listYAxes.Count;
							// Missing axes or out-of-range indices leave the stored ratio
							// unchanged.
							if(xAxisCount < 1 || yAxisCount < 1 || xAxisCount <= this.m_iXAxisIndex || yAxisCount <= this.m_iYAxisIndex || this.m_iXAxisIndex < 0 || this.m_iYAxisIndex < 0)
								return;
							else
							{
								AxisX axisX;
								axisX = view.m_listXAxes[this.m_iXAxisIndex];
								AxisY axisY;
								axisY = view.m_listYAxes[this.m_iYAxisIndex];
								double xRange;
								double yRange;
								xRange = axisX.m_dMaximum - axisX.m_dMinimum;
								yRange = axisY.m_dMaximum - axisY.m_dMinimum;
								// A zero Y range keeps the previous ratio. For example, sizeRatio
								// 2, X 0..10 and Y 0..5 give 10 / 5 / 2 = 1.
								if(yRange != 0)
									this.m_dManualAspectRatioWH = xRange / yRange / sizeRatio;
							}
						}
					}
				}
			}
		}
		#endregion

		//Serialization
		#region [OnDeserialized()] protected void OnDeserialized(StreamingContext context)
		/// <summary>
		/// Called when deserialization is ended.
		/// </summary>
		/// <param name="context"></param>
		#pragma warning disable 612, 618
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		#pragma warning restore 612, 618
		{
		}
		#endregion

		//Methods - Level 4
		#region internal override bool YEC(A.JE)
		/// <summary>
		/// Set subnode owners.
		/// </summary>
		[Description("Set subnode owners.")]
		internal override bool YEC(A.JE owner)
		{
			bool result = base.YEC(owner);
			// An owner that is not a ZoomPanOptions clears m_zoompan, and SetAspectRatio and CID
			// then skip all view work.
			this.m_zoompan = owner as Arction.WinForms.Charting.Views.ViewXY.ZoomPanOptions;
			return result;
		}
		#endregion

		//IBasicInterface Members
		#region public override string ToString()
		/// <summary>
		/// Returns ToString() value.
		/// </summary>
		/// <returns>Returns ToString() value</returns>
		public override string ToString()
		{
			return "";
		}
		#endregion

		//Properties - Public
		#region public ViewAspectRatio AspectRatio
		/// <summary>
		/// Gets or sets aspect ratio.
		/// </summary>
		[Description("Aspect ratio.")]
		[DefaultValue(ViewAspectRatio.Off)]
		public ViewAspectRatio AspectRatio
		{
			get
			{
				return this.m_aspectRatio;
			}
			set
			{
				uint changed = SetAspectRatio(value);
				
				this.WEC(this, this, changed, "");
			}
		}
		#endregion
		#region public double ManualAspectRatioWH
		/// <summary>
		/// Gets or sets manual aspect ratio width to height.
		/// </summary>
		[Description("Manual aspect ratio, width / height.")]
		[DefaultValue(typeof(double), "1.2")]
		public double ManualAspectRatioWH
		{
			get
			{
				return this.m_dManualAspectRatioWH;
			}
			set
			{
				uint changed = SetManualAspectRatioWH(value);

				this.WEC(this, this, changed, "");
			}
		}
		#endregion
		#region public int XAxisIndex
		/// <summary>
		/// Gets or sets x-axis index, which is used for when calculating the aspect ratio with <see cref="Arction.WinForms.Charting.Views.ViewXY.AspectRatioOptions.AspectRatio"/>.
		/// </summary>
		[Description("Aspect ratio x-axis index.")]
		[DefaultValue(0)]
		public int XAxisIndex
		{
			get
			{
				return this.m_iXAxisIndex;
			}
			set
			{
				this.m_iXAxisIndex = value;

				//Negative indices are not allowed
				if(this.m_iXAxisIndex < 0)
					this.m_iXAxisIndex = 0;

				//Greater indices than the number of axes are not allowed
				int maxIndex = 0;
				// During deserialization or without a view, maxIndex stays 0, so any index stored
				// then becomes 0.
				if(this.O.m_bInDeserializationProcess == false && this.O.m_viewXY != null)
					maxIndex = this.O.m_viewXY.m_listXAxes.Count - 1;

				if(maxIndex < this.m_iXAxisIndex)
					this.m_iXAxisIndex = maxIndex;

				this.WEC(this, this, 0, "");
			}
		}
		#endregion
		#region public int YAxisIndex
		/// <summary>
		/// Gets or sets y-axis index, which is used for when calculating the aspect ratio with <see cref="Arction.WinForms.Charting.Views.ViewXY.AspectRatioOptions.AspectRatio"/>.
		/// </summary>
		[Description("Aspect ratio y-axis index.")]
		[DefaultValue(0)]
		public int YAxisIndex
		{
			get
			{
				return this.m_iYAxisIndex;
			}
			set
			{
				this.m_iYAxisIndex = value;

				//Negative indices are not allowed
				if(this.m_iYAxisIndex < 0)
					this.m_iYAxisIndex = 0;

				//Greater indices than the number of axes are not allowed
				int maxIndex = 0;
				// The same clamp as XAxisIndex, applied against the Y axis list. For example, with
				// 3 Y axes a value of 7 is stored as 2.
				if(this.O.m_bInDeserializationProcess == false && this.O.m_viewXY != null)
					maxIndex = this.O.m_viewXY.m_listYAxes.Count - 1;

				if(maxIndex < this.m_iYAxisIndex)
					this.m_iYAxisIndex = maxIndex;

				this.WEC(this, this, 0, "");
			}
		}
		#endregion
	}
}
