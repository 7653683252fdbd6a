/*
 * Holds the settings of the legend box shown in XY views: the categorization mode, the category
 * title font and color, an owned intensity-scale legend, the target segment and two alignments.
 * Each public setter stores its value and then calls OnPropertyChanged with a flag value, and some
 * setters skip the call when the value is unchanged. The box owns its category font and
 * intensity-scale object: it disposes them when they are replaced and in Dispose, and creates
 * fresh ones when null is assigned. OnSeriesTitleMouseMove is the single point that raises the two
 * series-title events, picking one by its isOver argument.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.SeriesXY;

namespace Arction.WinForms.Charting.Views.ViewXY
{
	/// <summary>
	/// Represents the legend box in XY-views.
	/// </summary>
	[Serializable]
	[Description("Legend box shows the series names and line/point styles in a box.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public partial class LegendBoxXY : LegendBoxBase
	{
		/// <summary>
		/// Categorization mode; PropertyJump reports true for any value other than None.
		/// </summary>
		internal LegendBoxCategorization m_enumCategorization;
		/// <summary>
		/// Owned intensity-scale legend, created in Constructor and swapped only through
		/// Ext__IntensityScaleSet, which never leaves it null.
		/// </summary>
		internal LegendBoxSurfaces m_legendBoxIntensityScale;
		/// <summary>
		/// Target segment index; its setter raises a change with a flag value that no other setter
		/// here uses.
		/// </summary>
		internal int m_iSegmentIndex = 0;
		internal AlignmentInSegmentGap m_alignmentInSegmentGap;

		//Font
		internal Font m_fontCategory;
		internal Color m_colorCategory = DefaultColors.LegendBoxCategory;
		[NonSerialized]
		internal xyz_emptysub xyzEvt_SeriesTitleMouseMovedOn;
		[NonSerialized]
		private SeriesTitleMouseMoveOverOnEventHandler m_EvtSeriesTitleMouseMoveOverOnEventHandler;
		internal AlignmentInVerticalMargin m_alignmentInVerticalMargin = AlignmentInVerticalMargin.Center;
		[NonSerialized]
		private SeriesTitleMouseMoveOverOffEventHandler m_EvtSeriesTitleMouseMoveOverOffEventHandler;
		#region Public events

		/// <summary>
		/// The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOff event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOff event.")]
		public delegate void SeriesTitleMouseMoveOverOffEventHandler(Object sender, SeriesTitleMouseMovedEventArgs e);
		/// <summary>
		/// Occurs when the mouse pointer moves out over the series title.
		/// </summary>
		[Description("Occurs when the mouse pointer moves out over the series title.")]
		[Category("Chart")]
		public event SeriesTitleMouseMoveOverOffEventHandler SeriesTitleMouseMoveOverOff
		{
			// Lock-free subscribe: take a snapshot of the field, combine the new handler into it,
			// and let CompareExchange store the result only if the field still holds that
			// snapshot. If another thread changed the field in between, the newer value is
			// returned, becomes the next snapshot, and the loop retries, so concurrent
			// subscriptions are not lost.
			add
			{
				SeriesTitleMouseMoveOverOffEventHandler onEvent = m_EvtSeriesTitleMouseMoveOverOffEventHandler;
				SeriesTitleMouseMoveOverOffEventHandler newEvent;
				do
				{
					newEvent = onEvent;
					SeriesTitleMouseMoveOverOffEventHandler newEventHandler = (SeriesTitleMouseMoveOverOffEventHandler)Delegate.Combine(newEvent, value);
					// CompareExchange returns what the field held before the attempt; matching the
					// snapshot means the write took effect.
					onEvent = System.Threading.Interlocked.CompareExchange(ref m_EvtSeriesTitleMouseMoveOverOffEventHandler, newEventHandler, newEvent);
				} while (onEvent != (object)newEvent);
			}
			// Same retry loop with Delegate.Remove; removing a handler that was never added yields
			// the same list, so the exchange succeeds on the first pass.
			remove
			{
				SeriesTitleMouseMoveOverOffEventHandler onEvent = m_EvtSeriesTitleMouseMoveOverOffEventHandler;
				SeriesTitleMouseMoveOverOffEventHandler newEvent;
				do
				{
					newEvent = onEvent;
					SeriesTitleMouseMoveOverOffEventHandler newEventHandler = (SeriesTitleMouseMoveOverOffEventHandler)Delegate.Remove(newEvent, value);
					onEvent = System.Threading.Interlocked.CompareExchange(ref m_EvtSeriesTitleMouseMoveOverOffEventHandler, newEventHandler, newEvent);
				} while (onEvent != (object)newEvent);
			}
		}

		/// <summary>
		/// The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOn event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the SeriesTitleMouseMoveOverOn event.")]
		public delegate void SeriesTitleMouseMoveOverOnEventHandler(Object sender, SeriesTitleMouseMovedEventArgs e);
		/// <summary>
		/// Occurs when the mouse pointer moves in over the series title.
		/// </summary>
		[Description("Occurs when the mouse pointer moves in over the series title.")]
		[Category("Chart")]
		public event SeriesTitleMouseMoveOverOnEventHandler SeriesTitleMouseMoveOverOn
		{
			// Same compare-and-swap loop as the Off event, on the On backing field.
			add
			{
				SeriesTitleMouseMoveOverOnEventHandler onEvent = m_EvtSeriesTitleMouseMoveOverOnEventHandler;
				SeriesTitleMouseMoveOverOnEventHandler newEvent;
				do
				{
					newEvent = onEvent;
					SeriesTitleMouseMoveOverOnEventHandler newEventHandler = (SeriesTitleMouseMoveOverOnEventHandler)Delegate.Combine(newEvent, value);
					onEvent = System.Threading.Interlocked.CompareExchange(ref m_EvtSeriesTitleMouseMoveOverOnEventHandler, newEventHandler, newEvent);
				} while (onEvent != (object)newEvent);
			}
			remove
			{
				SeriesTitleMouseMoveOverOnEventHandler onEvent = m_EvtSeriesTitleMouseMoveOverOnEventHandler;
				SeriesTitleMouseMoveOverOnEventHandler newEvent;
				do
				{
					newEvent = onEvent;
					SeriesTitleMouseMoveOverOnEventHandler newEventHandler = (SeriesTitleMouseMoveOverOnEventHandler)Delegate.Remove(newEvent, value);
					onEvent = System.Threading.Interlocked.CompareExchange(ref m_EvtSeriesTitleMouseMoveOverOnEventHandler, newEventHandler, newEvent);
				} while (onEvent != (object)newEvent);
			}
		}
		#endregion

		#region Properties public

		/// <summary>
		/// Returns or sets the position.
		/// </summary>
		[Description("Position.")]
		[DefaultValue(LegendBoxPosition.BottomRight)]
		public LegendBoxPositionXY Position
		{
			get
			{
				// The base stores the shared LegendBoxPosition enum, so the XY enum is cast on the
				// way in and out.
				return (LegendBoxPositionXY)this.m_position;
			}
			set
			{
				// The check reads the old position before it is overwritten, so any assignment
				// made while Manual, even Manual again, clears the stored manual location.
				if (m_position == LegendBoxPosition.Manual)
				{
					//Cancel manual positioning if the user changes the position.
					this.m_bPositionSetLocation = false;
				}
				this.m_position = (LegendBoxPosition)value;
				// Flag 16 is also passed by the Categorization and CategoryFont setters; the color
				// and alignment setters pass 0.
				this.OnPropertyChanged(this, this, 16u, "");
			}
		}

		/// <summary>
		/// Returns or sets the items categorization.
		/// </summary>
		[Description("Items categorization.")]
		[DefaultValue(LegendBoxCategorization.None)]
		public LegendBoxCategorization Categorization
		{
			get
			{
				return this.m_enumCategorization;
			}
			set
			{
				this.m_enumCategorization = value;
				this.OnPropertyChanged(this, this, 16u, "");
			}
		}

		/// <summary>
		/// Returns or sets the category font.
		/// </summary>
		[Description("Category font.")]
		public System.Drawing.Font CategoryFont
		{
			get
			{
				return this.m_fontCategory;
			}
			set
			{
				// The old font is disposed only when a different instance arrives, so assigning
				// the current font again does not dispose the font being kept. An assigned font
				// becomes owned by the box and is disposed on replacement or in Dispose.
				if (m_fontCategory != null)
				{
					if (m_fontCategory != value)
					{
						this.m_fontCategory.Dispose();
					}
				}
				this.m_fontCategory = value;
				// Assigning null falls back to a fresh clone of the default font, so the getter
				// does not return null after a set.
				if (this.m_fontCategory == null)
				{
					this.InitFont();
				}
				this.OnPropertyChanged(this, this, 16u, "");
			}
		}

		/// <summary>
		/// Returns or sets category title color.
		/// </summary>
		[Description("Category title color.")]
		[DefaultValue(typeof(Color), "White")]
		public Color CategoryColor
		{
			get
			{
				return m_colorCategory;
			}
			set
			{
				this.m_colorCategory = value;
				this.OnPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Returns or sets intensity scales.
		/// </summary>
		[Description("Intensity scales.")]
		public LegendBoxSurfaces IntensityScales
		{
			get
			{
				return this.m_legendBoxIntensityScale;
			}
			set
			{
				// Replacement, disposal of the old object and the null fallback all happen in
				// Ext__IntensityScaleSet before the change is announced.
				this.Ext__IntensityScaleSet(value);
				this.OnPropertyChanged(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Gets / sets LegendBox Segment index. Tells in which Segment the LegendBox should be drawn..
		/// </summary>
		[Description("LegendBox Segment index. Tells in which Segment the LegendBox should be drawn..")]
		public int SegmentIndex
		{
			get
			{
				return m_iSegmentIndex;
			}

			set
			{
				// Only a real change notifies; setting the same index again does nothing.
				if (m_iSegmentIndex != value)
				{
					m_iSegmentIndex = value;
					this.OnPropertyChanged(this, this, 1048576u, "");
				}
			}
		}

		/// <summary>
		/// Gets / sets LegendBox alignment between Segments.
		/// </summary>
		[Description("LegendBox alignment between Segments.")]
		[DefaultValue(AlignmentInSegmentGap.Near)]
		public AlignmentInSegmentGap AlignmentInSegmentGap
		{
			get
			{
				return m_alignmentInSegmentGap;
			}

			set
			{
				// Unchanged values skip the notification, unlike CategoryColor, which always
				// notifies.
				if (value != m_alignmentInSegmentGap)
				{
					m_alignmentInSegmentGap = value;
					this.OnPropertyChanged(this, this, 0u, "");
				}
			}
		}


		/// <summary>
		/// Gets / sets LegendBox vertical alignment.
		/// </summary>
		[Description("LegendBox vertical alignment.")]
		[DefaultValue(AlignmentInVerticalMargin.Center)]
		public AlignmentInVerticalMargin AlignmentInVerticalMargin
		{
			get
			{
				return m_alignmentInVerticalMargin;
			}

			set
			{
				if (value != m_alignmentInVerticalMargin)
				{
					m_alignmentInVerticalMargin = value;
					this.OnPropertyChanged(this, this, 0u, "");
				}
			}
		}
		#endregion

		#region "Constructors and setup".


		/// <summary>
		/// Legend box -object.
		/// </summary>
		public LegendBoxXY() : base()
		{
			// Both constructors run the same setup, so font, intensity scales, visibility and
			// BottomRight position match whichever overload is used.
			this.Constructor();
		}

		/// <summary>
		/// Legend box -object.
		/// </summary>
		/// <param name="owner">Owner.</param>
		public LegendBoxXY(IChartNode owner) : base(owner)
		{
			this.Constructor();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		private void Constructor()
		{
			this.InitFont();
			this.InitIntensityScales();
			m_bVisible = true;
			m_position = LegendBoxPosition.BottomRight;
		}



		private void InitFont()
		{
			// A clone is stored so that disposing the box's font never disposes the shared
			// default.
			this.m_fontCategory = (Font)DefaultFonts.LegendBoxCategory.Clone();
		}



		//intensity scales
		private void InitIntensityScales()
		{
			// The new object gets this box as its owner.
			this.m_legendBoxIntensityScale = new LegendBoxSurfaces(this);
		}
		#endregion

		#region CreateOffset
		protected override void CreateOffset()
		{
			base.CreateOffset();
		}
		#endregion

		#region "Property set functions".


		/// <summary>
		/// Sets intensity scale.
		/// </summary>
		/// <param name="value"></param>
		private void Ext__IntensityScaleSet(LegendBoxSurfaces value)
		{
			//Dispose old.
			if ( (m_legendBoxIntensityScale != null) && (m_legendBoxIntensityScale != value) )
			{
				// Disposed only when a different instance replaces it; assigning the current
				// object again keeps it alive and just re-sets its owner.
				m_legendBoxIntensityScale.Dispose();
			}

			m_legendBoxIntensityScale = value;
			// A non-null value is attached to this box; null triggers creation of a new default
			// object in the else branch.
			if (m_legendBoxIntensityScale != null)
			{
				this.m_legendBoxIntensityScale.SetOwner(this);
			}
			else
			{
				//Init if is nothing.
				this.InitIntensityScales();
			}
		}

		#endregion
		#region On events
		internal void OnSeriesTitleMouseMove(bool isOver, Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series)
		{
			// isOver selects the On or Off handler; the event arguments are built only when that
			// handler has subscribers.
			if (isOver)
			{
				if (m_EvtSeriesTitleMouseMoveOverOnEventHandler != null)
				{
					SeriesTitleMouseMovedEventArgs evt = new SeriesTitleMouseMovedEventArgs();
					evt.Series = series;
					// The legend box itself is passed as the sender, and the series under the
					// pointer is carried in the arguments.
					m_EvtSeriesTitleMouseMoveOverOnEventHandler(this, evt);
				}
			}
			else
			{
				if (m_EvtSeriesTitleMouseMoveOverOffEventHandler != null)
				{
					SeriesTitleMouseMovedEventArgs evt = new SeriesTitleMouseMovedEventArgs();
					evt.Series = series;
					m_EvtSeriesTitleMouseMoveOverOffEventHandler(this, evt);
				}
			}
		}
		#endregion
		#region Other nonpublic

		internal override void SetPositionNearMouseLocation(LegendBoxPosition position)
		{
			base.SetPositionNearMouseLocation(position);
		}

		internal override bool PropertyJump()
		{
			// For example, any categorization except None returns true; None returns false.
			if (this.m_enumCategorization != LegendBoxCategorization.None)
			{
				return true;
			}
			return false;
		}

		#endregion

		#region Dispose + internal functions

		/// <summary>
		/// See Microsoft documentation.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Owned font and intensity scale are disposed only on an explicit dispose, not on a
			// finalizer path.
			if (disposing)
			{
				if (this.m_fontCategory != null)
				{
					this.m_fontCategory.Dispose();
				}
				if (this.m_legendBoxIntensityScale != null)
				{
					this.m_legendBoxIntensityScale.Dispose();
				}
			}
			// Both fields are nulled whatever the disposing flag, so a second Dispose call finds
			// null and skips them; the base is disposed last.
			this.m_fontCategory = null;
			this.m_legendBoxIntensityScale = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns string representation.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}
		#endregion
	}
}
