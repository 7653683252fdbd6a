/*
 * Builds and runs a 3D pie chart view on top of View3DBase. The view owns a list of pie slices, a
 * list of annotations, a legend box, a material and zoom-pan options, and links them into its
 * owner tree. Changes to the slice list go through NormalizePieValues, which attaches new slices
 * and sums their absolute values, and through OnViewDataChanged, which drops each slice's cached
 * draw data and invalidates the legend and annotations. The mouse handlers offer each event to
 * targets in a fixed priority order: chart title, scroll bars, legend box, annotations from last
 * to first, slice titles, and finally a ray hit test against the slices sorted by distance. The
 * first target that takes the event usually ends processing. Legend layout turns the measured
 * entries into row and column counts for horizontal or vertical legends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Views.View3D;
using SharpDX;
using System.Windows.Input;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Axes;
using Light3D = Arction.Wpf.Charting.Views.View3D.Light3D;

namespace Arction.Wpf.Charting.Views.ViewPie3D
{
	/// <summary>
	/// 3D pie view class.
	/// </summary>
	[Serializable]
	[Description("3D pie view class.")]
	[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
	public partial class ViewPie3D: View3DBase
    {
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner of the view.</param>
		public ViewPie3D(LightningChart owner) : base(owner)
		{
			// Both constructors share Construct, so the child objects are created the same way
			// whether or not an owner is given.
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public ViewPie3D() : base()
		{
			Construct();
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Free resources held by this object.
		/// </summary>
		/// <param name="disposing">If <c>true</c>, free managed resources also,
		/// otherwise free only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed children are disposed or cleared only when disposing is true; the lists are
			// cleared but stay allocated.
			if (disposing)
			{
				if (m_material != null)
				{
					m_material.Dispose();
				}
				if (m_legendBox3DPie != null)
				{
					m_legendBox3DPie.Dispose();
				}
				if (m_listAnnotations != null)
				{
					m_listAnnotations.Clear();
				}
				if (m_mouseHitTestResults != null)
				{
					m_mouseHitTestResults.Clear();
				}
				if (m_listPieItems != null)
				{
					m_listPieItems.Clear();
				}
				if (m_zoomPanOptions != null)
				{
					m_zoomPanOptions.Dispose();
				}
			}
			// These three references are nulled on both paths. A later Dispose call then finds
			// null and skips disposing them again.
			m_material = null;
			m_legendBox3DPie = null;
			m_zoomPanOptions = null;

			// The base class is disposed last, after this view's children have been released.
			base.Dispose(disposing);
		}

		#endregion

		#region Constructs

		/// <summary>
		/// Constructor, called from constructors.
		/// </summary>
		protected override void Construct()
		{
			// Base setup runs first, and the pie-specific children are created after it.
			base.Construct();
			// The lock object is marked NonSerialized, so it is created here and again in
			// HandleDeserialization; NormalizePieValues locks on it.
			m_oThreadLock = new Object();
			InitializeMaterial();
			InitializeAxis();
			InitializeZoomPanOptions();
			// Disposes any lights the list already holds, from base setup or an earlier call,
			// before replacing them with a fresh copy of the default lights.
			ExtensionsClass.DisposeItems(m_listLights);
			m_listLights = new List<Light3D>(View3DBase.CreateDefaultLights());
		}
		/// <summary>
		/// After deserialization the non-serialized lock is rebuilt, and zoom-pan options are
		/// recreated if the stream had none. This must happen before the base handling runs.
		/// </summary>
		protected override void HandleDeserialization()
		{
			m_oThreadLock = new Object();
			if (m_zoomPanOptions == null)
			{
				m_zoomPanOptions = new ZoomPanOptionsPie3D(this);
			}
			base.HandleDeserialization();
		}

		#endregion

		#region Methods to create child objects

		/// <summary>
		/// Any existing material is disposed before its replacement is created. SetMaterial also
		/// calls this when it is given null.
		/// </summary>
		private void InitializeMaterial()
		{
			if (m_material != null)
				m_material.Dispose();
			m_material = new MaterialPie3D(this);
		}
		/// <summary>
		/// Replaces the legend box and disposes any previous one first.
		/// </summary>
		private void InitializeAxis()
		{
			if (m_legendBox3DPie != null)
				m_legendBox3DPie.Dispose();
			m_legendBox3DPie = new LegendBoxPie3D(this);
		}

		/// <summary>
		/// Creates 3D perspective camera.
		/// </summary>
		protected override void CreateCamera()
		{
			base.CreateCamera();
			// The pie perspective preset is applied after the base camera exists, so it overrides
			// whatever viewpoint the base set up.
			m_camera.SetPredefinedViewPoint(PredefinedCamera.PiePerspective);
		}

		/// <summary>
		/// Creates pie demensions.
		/// </summary>
		protected override void CreateDimensions()
		{
            // X is the diameter (150), Y the thickness (25) and Z the depth (150); SetPieSize and
            // Thickness later change these same three values.
            m_dimensions = new PointFloatXYZ(this, DEFAULTDIMENSION_WIDTH, DEFAULTDIMENSION_THICKNESS, DEFAULTDIMENSION_DEPTH);
		}

		/// <summary>
		/// Creates options bound to this view. It is used by Construct and by SetZoomPanOptions
		/// when null is passed.
		/// </summary>
		private void InitializeZoomPanOptions()
		{
			m_zoomPanOptions = new ZoomPanOptionsPie3D(this);
		}

		#endregion

		#region Setters for child objects

		/// <summary>
		/// A null material is replaced by a new default one. The field is set to null before
		/// InitializeMaterial runs, so that call finds nothing to dispose.
		/// </summary>
		private void SetMaterial(MaterialPie3D material)
		{
			m_material = material;
			if (m_material != null)
			{
				m_material.TreeAddOwner(this);
			}
			else
			{
				InitializeMaterial();
			}
		}

		/// <summary>
		/// Unlike the material and zoom-pan setters, this one keeps a null value, so the legend box
		/// can be null; every use of m_legendBox3DPie in this class checks for that.
		/// </summary>
		private void SetLegendBox(LegendBoxPie3D axis)
		{
			m_legendBox3DPie = axis;
			if (m_legendBox3DPie != null)
			{
				m_legendBox3DPie.TreeAddOwner(this);
			}
		}

		/// <summary>
		/// A null value is replaced by new default options, so m_zoomPanOptions is non-null after
		/// this setter. MouseDown reads it without a null check.
		/// </summary>
		private void SetZoomPanOptions(ZoomPanOptionsPie3D zoom)
		{
			m_zoomPanOptions = zoom;
			if (m_zoomPanOptions != null)
			{
				m_zoomPanOptions.TreeAddOwner(this);
			}
			else
			{
				InitializeZoomPanOptions();
			}
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Dimensions (size) of the 3D chart view.
		/// </summary>
		[Description("Dimensions (size) of the 3D chart view.")]
		[Browsable(false)]
		public override PointFloatXYZ Dimensions
		{
			get
			{
				// The property is read-only here; SetPieSize and Thickness change the values in
				// place.
				return m_dimensions;
			}
		}

		#endregion

		#region Normalizing pie values

		/// <summary>
		/// Under m_oThreadLock, rebuilds totalValue as the sum of absolute slice values, skipping
		/// NaN. For example, values 3, -2 and NaN give 5. Slices with no tree parent are attached
		/// to this view during the same pass.
		/// </summary>
		internal void NormalizePieValues()
		{
			bool bNewItems = false;
			lock(m_oThreadLock)
			{
                totalValue = 0.0;
				List<PieSlice> itemList = m_listPieItems;
				// A null slice list is treated as empty; the same pattern repeats throughout the
				// class.
				if (itemList == null) itemList = new List<PieSlice>(0);
				foreach (PieSlice item in itemList)
				{
					if (item.m_treeParent == null)
					{
						item.TreeAddOwner(this);
						bNewItems = true;
					}
					if (!double.IsNaN(item.m_dValue))
						totalValue += Math.Abs(item.m_dValue);
				}
			}
			// Data invalidation runs outside the lock and only when a new slice was attached. A
			// change to a value alone only updates the total here.
			if (bNewItems)
				OnViewDataChanged();
		}

		#endregion
		#region View addition methods

		internal override void InvalidateReferences()
		{
			// Reference invalidation for this view means dropping all cached slice drawing and
			// invalidating the legend and annotations.
			OnViewDataChanged();
		}

		/// <summary>
		/// The legend is invalidated first. Then every slice is flagged dataChanged, loses its draw
		/// data (disposed and set to null) and has its tail renderer disposed, so the next render
		/// rebuilds them. Annotations are invalidated last.
		/// </summary>
		internal void OnViewDataChanged()
		{
			if (m_legendBox3DPie != null)
			{
				m_legendBox3DPie.InvalidateReferences();
			}

			// The list field is read once into a local, so the loop runs over the list that was
			// current when the method started.
			List<PieSlice> itemList = m_listPieItems;
			if (itemList == null) itemList = new List<PieSlice>(0);
			foreach (PieSlice itemPie in itemList)
			{
				itemPie.dataChanged = true;
                ExtensionsClass.DisposeObj(itemPie.drawData as Arction.RenderingEngine.DrawData);
                itemPie.drawData = null;
				if (itemPie.pieTailRenderer != null)
				{
					itemPie.pieTailRenderer.Dispose();
				}
			}
			List<Annotation3DPie> listAnnotations = m_listAnnotations;
			if (listAnnotations == null) listAnnotations = new List<Annotation3DPie>(0);
			foreach (Annotation3DPie annotation in listAnnotations)
				annotation.InvalidateReferences();
		}

		internal override void ValidateAll(bool bRefreshReferencesToo = false)
		{
			// bRefreshReferencesToo is not used; validation here only frees annotation draw data.
			FreeAnnotationsDrawData();
		}

        internal override void CreateTextures()
        {
        }
		protected override void FreeAnnotationsDrawData()
		{
			// Base cleanup runs first. If the annotation list is null, nothing more happens.
			base.FreeAnnotationsDrawData();

			if (m_listAnnotations == null)
				return;

			foreach (Annotation3DPie annotation in m_listAnnotations)
			{
				annotation.InvalidateReferences();
			}
		}

		/// <summary>
		/// Handles updating internal size after entire view is changed. Marks object(s)
		/// as invalidated, so drawing data is regenerated.
		/// </summary>
		protected override void HandleMarginsChanged()
		{
			base.HandleMarginsChanged();
		}
        #endregion
        //Interaction
		#region Mouse handling

		/// <summary>
		/// Handles logic in case mouse is moved over the chart's surface.
		/// Usually this is called from OnMouseEvent method. Usually there is no
		/// need to call this method manually. OnMouseEvent is called from MouseMove event.
		/// </summary>
		/// <param name="eventArguments">Event WPF arguments</param>
		/// <param name="eventType">Event type.</param>
		/// <param name="chart">Chart control.</param>
		/// <returns>Returns true if processing of object is finished and
		/// no other objects will be checked.</returns>
		protected override bool MouseMoved(System.Windows.Input.MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
		{
			if (this.owner == null)
				return false;
			// Both legend hover pointers are reset at the start of every move. A title or scroll
			// bar hovered on an earlier move does not stay set unless a later handler in this call
			// sets it again.
			if (m_legendBox3DPie != null)
			{
				m_legendBox3DPie.MouseOverPieTitle = null;
				m_legendBox3DPie.MouseOverLegendBoxScrollBar = null;
			}
			// The base 3D view gets the move first, and the pie handling is skipped if it takes
			// the event.
			if (base.MouseMoved(eventArguments, eventType, chart))
				return true;

			//Check the mouse over state.
			bool bMouseEventFired = !this.m_bMouseIsOverGraph;
			int iMouseX = chart.MouseX;
			int iMouseY = chart.MouseY;
			// When MoveOnSameCoordinate reports true, the move is left unhandled by returning
			// false, not consumed.
			if (this.MoveOnSameCoordinate(iMouseX, iMouseY))
				return false;

			// A drag the press started as a rotation (BeginCameraRotation) turns the camera until the release or a move
			// with no button held (DHC).
			if (m_bCurrentlyRotatingTheView)
			{
				m_camera.tryRotateCamera(RotationPointerCoord(iMouseX, iMouseY));
				return true;
			}
			// A drag the press started as a pan moves the camera target with the pointer, as the 3D view's pan step does
			// (HandleMouseMove3D, PanFromPress).
			if (m_lastMouseButtonActionState == MouseButtonAction3D.Pan)
			{
				// The ray that PanFromPress outputs is not needed here; every move during a pan is
				// consumed.
				Ray current;
				PanFromPress(iMouseX, iMouseY, out current);
				return true;
			}

			// Holds an item that was already offered this move, so the stages below skip it
			// instead of handling it twice.
			MouseItemBase mousedItemPrevious = null;

			// If no selection is in progress and the highlighted item is in an active state
			// (anything other than IdleMouseOver, Undefined or Release, such as a drag), it gets
			// the move first. If it does not take the move, the highlight is cleared. An item in
			// the Undefined state just loses the highlight.
			if (!m_isSelecting && m_highlightObject_priorityOutOfBorder.Item is MouseItemBase)//background highlight
			{
				MouseItemBase mouseHitPr = m_highlightObject_priorityOutOfBorder.Item as MouseItemBase;
				if ((mouseHitPr.m_mouseState != MouseItemBase.ObjectMouseState.IdleMouseOver) && (mouseHitPr.m_mouseState != MouseItemBase.ObjectMouseState.Undefined) && (mouseHitPr.m_mouseState != MouseItemBase.ObjectMouseState.Release))
				{
					mousedItemPrevious = mouseHitPr;
					if (this.HandleMouseMoveAction(eventArguments, bMouseEventFired, mouseHitPr))
						return true;
					m_highlightObject_priorityOutOfBorder.Item = null;
				}
				else if (mouseHitPr.m_mouseState == MouseItemBase.ObjectMouseState.Undefined)
				{
					m_highlightObject_priorityOutOfBorder.Item = null;
				}
			}
            // The chart title is tried unless it was already offered as the highlighted item
            // above.
            if (m_chart.m_title.m_bVisible == true
                && m_chart.m_title.m_bMouseInteraction == true
                && m_chart.m_title != mousedItemPrevious
                && this.HandleMouseMoveAction(eventArguments, bMouseEventFired, m_chart.m_title))
                return true;

			if (this.HandleHorizontalScrollBarsMouseMove(eventArguments, bMouseEventFired, mousedItemPrevious))
				return true;
			if (this.HandleVerticalScrollBarsMouseMove(eventArguments, bMouseEventFired, mousedItemPrevious))
				return true;

			if (m_legendBox3DPie != null && m_legendBox3DPie.m_bVisible == true && m_legendBox3DPie.m_bMouseInteraction == true && m_legendBox3DPie != mousedItemPrevious)
			{
				m_legendBox3DPie.MouseOverPieTitle = null;
				m_legendBox3DPie.MouseOverLegendBoxScrollBar = null;
				bool bRhFired = false;
				//Determine which pie title is mouse over.
				if (m_legendBox3DPie.m_bHighlightSeriesWhenMouseOverTitle && m_legendBox3DPie.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
				{
					bool bFoundMouseOverPieTitle = false;
					m_legendBox3DPie.m_isMouseOverLegendBoxTitle = false;
					List<PieSlice> itemList = m_listPieItems;
					if (itemList == null) itemList = new List<PieSlice>(0);
					// Each slice is its own legend entry. The first entry under the pointer is
					// highlighted and all others are unhighlighted, and bFoundMouseOverPieTitle
					// keeps it to at most one. When a slice's m_isHighlighted differs from its
					// value before the call, the legend is told through MouseOverSeries and
					// bRhFired is set.
					foreach (PieSlice item in itemList)
					{
						LegendBoxMouseObject boxItem = item;
						bool boxItemIsHigh = false;
						PieSlice pieSeries = boxItem.Series as PieSlice;
						if (pieSeries != null)
						{
							boxItemIsHigh = pieSeries.m_isHighlighted;
							ITitleHighlighted seriesTitle = pieSeries;
							if (!bFoundMouseOverPieTitle && boxItem.IsMouseInsideBox(iMouseX, iMouseY, m_legendBox3DPie, this))
							{
								//Series mouse over state
								if (seriesTitle != null)
									seriesTitle.SetTitleHighlighted(true);
								bRhFired = true;
								bFoundMouseOverPieTitle = true;
							}
							else
							{
								//Series not mouse over state
								if (seriesTitle != null)
									seriesTitle.SetTitleHighlighted(false);
							}
							if (boxItemIsHigh != pieSeries.m_isHighlighted)
							{
								OnViewDataChanged_MouseOver(pieSeries.m_isHighlighted, pieSeries);
								bRhFired = true;
							}
						}
					}
					// A hovered title consumes the move. The legend's previous state is stored,
					// the legend is marked for redraw and becomes the highlighted item if there
					// was none.
					if (bFoundMouseOverPieTitle == true)
					{
						m_legendBox3DPie.m_mouseStatePrev = m_legendBox3DPie.m_mouseState;
						m_legendBox3DPie.m_isMouseOverLegendBoxTitle = true;
						//Title of slice
						if (m_highlightObject_priorityOutOfBorder.Item == null)
							m_highlightObject_priorityOutOfBorder.Item = m_legendBox3DPie;
						m_legendBox3DPie.m_bInvalidated = true;
						return true;
					}
				}
				// The legend still records a hovered title but its state is now Undefined, which
				// means the pointer has left it; every slice title loses its highlight.
				if (m_legendBox3DPie.m_isMouseOverLegendBoxTitle && m_legendBox3DPie.m_mouseState == MouseItemBase.ObjectMouseState.Undefined)
				{
					List<PieSlice> itemList = m_listPieItems;
					if (itemList == null) itemList = new List<PieSlice>(0);
					foreach (PieSlice item in itemList)
					{
						LegendBoxMouseObject boxItem = item;
						PieSlice pieSeries = boxItem.Series as PieSlice;
						if (pieSeries != null)
						{
							ITitleHighlighted seriesTitle = pieSeries;
							if (seriesTitle != null)
								seriesTitle.SetTitleHighlighted(false);
						}
					}
					m_legendBox3DPie.m_isMouseOverLegendBoxTitle = false;
				}
				// A change in title highlight is still redrawn even when a legend scroll bar or
				// the legend itself takes the move.
				if (this.HandleMouseMoveOnLegendBoxScrollBars(m_legendBox3DPie, eventArguments, bMouseEventFired))
				{
					if (bRhFired)
						m_legendBox3DPie.m_bInvalidated = true;
					return true;
				}

				if (this.HandleMouseMoveAction(eventArguments, bMouseEventFired, m_legendBox3DPie))
				{
					if (bRhFired)
						m_legendBox3DPie.m_bInvalidated = true;
					return true;
				}
                // A change in highlight alone is enough to consume the move.
                if (bRhFired)
				    return true;
			}


			// Annotations are visited from the last list entry to the first, so a later entry gets
			// the move before earlier ones.
			int iAnnotationsSize = m_listAnnotations != null ? m_listAnnotations.Count : 0;
			for (int iAnnotationIndex = iAnnotationsSize - 1; 0 <= iAnnotationIndex; iAnnotationIndex--)
			{
				Annotation3DPie annotation = m_listAnnotations[iAnnotationIndex];
				Annotation3DPie annotation3DPagesSeries = annotation;
				if (annotation3DPagesSeries.m_bVisible == true && annotation3DPagesSeries != mousedItemPrevious)
				{
					if (this.HandleMouseMoveAction(eventArguments, bMouseEventFired, annotation3DPagesSeries))
						return true;
				}
			}

			List<PieSlice> itemsList = m_listPieItems;
			if (itemsList == null) itemsList = new List<PieSlice>(0);
			foreach (PieSlice item in itemsList)
			{
				// Slice titles are tried in list order, and the first one that handles the move
				// stops the loop.
				if (this.HandleMouseMoveAction(eventArguments, bMouseEventFired, item.m_title))
				{
					return true;
				}
			}
			//New hit test
			m_localMousePosition = this.GetLocalMousePosition(new Vector2(iMouseX, iMouseY));
			object mouseHit = null;
			// Button event arguments supply the changed button and set the tooltip flag to true.
			// Plain move arguments use the left button with the flag false.
			MouseButtonEventArgs eventButtonArgs = eventArguments as MouseButtonEventArgs;
			if (eventButtonArgs != null)
				mouseHit = this.GetMouseHit(iMouseX, iMouseY, eventButtonArgs.ChangedButton, true, m_localMousePosition);
			else
				mouseHit = this.GetMouseHit(iMouseX, iMouseY, MouseButton.Left, false, m_localMousePosition);
			// When a slice is under the pointer, only that nearest slice gets the move. Otherwise
			// every slice except the one already offered is passed to
			// HandleMouseMoveAction_mouseObject, so each can update its own mouse state.
			if (mouseHit is PieSlice)
			{
				if (this.HandleMouseMoveAction_mouseObject(eventArguments, eventType, mouseHit as PieSlice, MouseHitTestHandling.Normal))
					return true;
			}
			else
			{
				List<PieSlice> itemList2 = m_listPieItems;
				if (itemList2 == null) itemList2 = new List<PieSlice>(0);
				foreach (PieSlice item in itemList2)
				{
					if (item != mousedItemPrevious && this.HandleMouseMoveAction_mouseObject(eventArguments, eventType, item, MouseHitTestHandling.Normal))
						return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Called only inside the legend block of MouseMoved, where m_legendBox3DPie has already
		/// been checked for null.
		/// </summary>
		private void OnViewDataChanged_MouseOver(bool MouseOver, PieSlice pieSeries)
		{
			if (pieSeries != null)
			{
				m_legendBox3DPie.MouseOverSeries(MouseOver, pieSeries);
			}
		}

		/// <summary>
		/// Handles logic in case when mouse has been downed on chart's surface.
		/// Check if the mouse is over axis or series title, marker.
		/// If not - check 3D environment for mouse commands.
		/// 
		/// Usually this is called from OnMouseEvent method.
		/// Usually there is no need to call this method manually.
		/// OnMouseEvent is called from MouseDown event.
		/// </summary>
		/// <param name="eventArguments">Event WPF arguments.</param>
		/// <param name="eventType">Event type.</param>
		/// <param name="chart">Chart control.</param>
		/// <returns>Returns true if processing of object is finished and no other objects will be checked.</returns>
		protected override bool MouseDown(System.Windows.Input.MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
		{
			if (this.owner == null)
				return false;

			// The base result is ignored here, and pie processing always continues after it.
			base.MouseDown(eventArguments, eventType, chart);

			bool bMouseEventFired = !this.m_bMouseIsOverGraph;

			int mX = chart.MouseX;
			int mY = chart.MouseY;

			// The chart title takes part in a press only when it can be moved by mouse.
			if (m_chart.m_title != null 
				&& m_chart.m_title.m_bVisible == true
				&& m_chart.m_title.m_bMouseInteraction == true 
				&& m_chart.m_title.m_bMoveByMouse)
			{
				if (this.HandleMouseDownAction(eventArguments, bMouseEventFired, m_chart.m_title))
					return true;
			}
			if (this.HandleHorizontalScrollBarsMouseDown(eventArguments, eventType, bMouseEventFired))
				return true;
			if (this.HandleVerticalScrollBarsMouseDown(eventArguments, eventType, bMouseEventFired))
				return true;



			if (m_legendBox3DPie != null && m_legendBox3DPie.m_bVisible == true && m_legendBox3DPie.m_bMouseInteraction == true)
			{
				// The hit test uses the legend border rectangle with inclusive edges. With
				// checkboxes shown, only the checkbox areas count; otherwise the whole entries do.
				// A hit consumes the press and nothing else happens here, because the checkbox
				// toggle is handled in MouseUp.
				if (mX >= m_legendBox3DPie.m_borderRect.X && mX <= m_legendBox3DPie.m_borderRect.Right && mY >= m_legendBox3DPie.m_borderRect.Y && mY <= m_legendBox3DPie.m_borderRect.Bottom)
				{
					m_legendBox3DPie.MouseOverPieTitle = null;
					m_legendBox3DPie.MouseOverLegendBoxScrollBar = null;
					//Title items
					if (m_legendBox3DPie.m_bShowCheckboxes)
					{
						List<PieSlice> itemList = m_listPieItems;
						if (itemList == null) itemList = new List<PieSlice>(0);
						foreach (PieSlice item in itemList)
						{
							LegendBoxMouseObject boxItem = item;
							if (boxItem.IsMouseInsideCheckbox(mX, mY, m_legendBox3DPie, this))
							{
								return true;
							}
						}
					}
					else
					{
						List<PieSlice> itemList = m_listPieItems;
						if (itemList == null) itemList = new List<PieSlice>(0);
						foreach (PieSlice item in itemList)
						{
							LegendBoxMouseObject boxItem = item;
							if (boxItem.IsMouseInside(mX, mY, m_legendBox3DPie, this))
							{
								return true;
							}
						}
					}
				}
				// Scroll bars are tried before the legend body, so a press on a legend scroll bar
				// is not treated as a legend drag.
				if (this.HandleMouseDownOnLegendBoxScrollBars(m_legendBox3DPie, eventArguments, eventType, bMouseEventFired))
					return true;
				if (this.HandleMouseDownAction(eventArguments, bMouseEventFired, m_legendBox3DPie))
					return true;
			}

			// Annotations are visited last to first, the same order as in MouseMoved.
			int iAnnotationsSize = m_listAnnotations != null ? m_listAnnotations.Count : 0;
			if (iAnnotationsSize > 0)
			{
				for (int iAnnotationIndex = iAnnotationsSize - 1; 0 <= iAnnotationIndex; iAnnotationIndex--)
				{
					Annotation3DPie annotation = m_listAnnotations[iAnnotationIndex];
					if (this.HandleMouseDownAction(eventArguments, bMouseEventFired, annotation))
						return true;
				}
			}

			List<PieSlice> itemList2 = m_listPieItems;
			if (itemList2 == null) itemList2 = new List<PieSlice>(0);
			foreach (PieSlice item in itemList2)
			{
				if (this.HandleMouseDownAction(eventArguments, bMouseEventFired, item.m_title))
				{
					return true;
				}
			}
			//New hit test
			m_localMousePosition = this.GetLocalMousePosition(new Vector2(mX, mY));
			MouseButtonEventArgs eventButtonArgs = eventArguments as MouseButtonEventArgs;
			MouseItemBase mouseHit;
			if (eventButtonArgs != null)
				mouseHit = this.GetMouseHit(mX, mY, eventButtonArgs.ChangedButton, true, m_localMousePosition) as MouseItemBase;
			else
				mouseHit = this.GetMouseHit(mX, mY, MouseButton.Left, false, m_localMousePosition) as MouseItemBase;
			if (mouseHit != null)
			{
				if (this.HandleMouseDownAction(eventArguments, bMouseEventFired, mouseHit))
					return true;
			}
			//Title item and - mouse buttons actions
			bool bLeftDown = eventArguments.LeftButton == System.Windows.Input.MouseButtonState.Pressed;
			bool bRightDown = eventArguments.RightButton == System.Windows.Input.MouseButtonState.Pressed;
			bool bMiddleDown = eventArguments.MiddleButton == System.Windows.Input.MouseButtonState.Pressed;
			// Starts a camera rotation and saves the camera's target, location, up vector, view
			// direction and X/Y/Z rotation at the press. These are the values the drag starts
			// from. If different held buttons map to rotate and to pan, both branches run.
			if ((this.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3DPie.Rotate && bLeftDown) ||
				(this.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3DPie.Rotate && bRightDown) ||
				(this.m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3DPie.Rotate && bMiddleDown))
			{
				//Start rotating camera
				this.BeginCameraRotation(new Arction.RenderingDefinitions.Double2(mX, mY));
				this.lastMousePoint = new PointInt(mX, mY);
				this.m_vPanZoomStartCamTarget = new Vector3(this.m_camera.m_target.m_fX, this.m_camera.m_target.m_fY, this.m_camera.m_target.m_fZ);
				this.m_vPanZoomStartCamLocation = this.m_camera.CameraLocation;
				this.m_vPanZoomStartUpVector = this.m_camera.upVector;
				this.m_vPanZoomStartViewDirection = this.m_camera.viewDirection;
				this.m_dCamRotationXOnStart = this.m_camera.m_dRotationX;
				this.m_dCamRotationYOnStart = this.m_camera.m_dRotationY;
				this.m_dCamRotationZOnStart = this.m_camera.m_dRotationZ;
			}
			// Setting the action state to Pan is what makes MouseMoved route later moves to
			// PanFromPress. Rotation angles are not saved for a pan.
			if ((this.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3DPie.Pan && bLeftDown) ||
				(this.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3DPie.Pan && bRightDown) ||
				(this.m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3DPie.Pan && bMiddleDown))
			{
				this.m_lastMouseButtonActionState = MouseButtonAction3D.Pan;
				this.lastMousePoint = new PointInt(mX, mY);
				this.m_vPanZoomStartCamTarget = new Vector3(this.m_camera.m_target.m_fX, this.m_camera.m_target.m_fY, this.m_camera.m_target.m_fZ);
				this.m_vPanZoomStartCamLocation = this.m_camera.CameraLocation;
				this.m_vPanZoomStartUpVector = this.m_camera.upVector;
				this.m_vPanZoomStartViewDirection = this.m_camera.viewDirection;
			}
			// Returns false even when a rotation or pan has just started.
			return false;
		}

		/// <summary>
		/// Handles logic in case when mouse has been clicked on chart's surface.
		/// Check if the mouse is over axis or series title, marker.
		/// If not - check 3D environment for mouse commands.
		/// 
		/// Usually this is called from OnMouseEvent method.
		/// Usually there is no need to call this method manually.
		/// OnMouseEvent is called from MouseClick event.
		/// </summary>
		/// <param name="eventArguments">Event WPF arguments</param>
		/// <param name="eventType">Event type.</param>
		/// <param name="chart">Chart control.</param>
		/// <returns>Returns true if processing of object is finished and no other objects will be checked.</returns>
		protected override bool MouseClicked(System.Windows.Input.MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
		{
			// Unlike the other handlers, the click path has no owner check before running.
			base.MouseClicked(eventArguments, eventType, chart);

			//Check the mouse over state.
			bool bMouseEventFired = !this.m_bMouseIsOverGraph;
			int mX = chart.MouseX;
			int mY = chart.MouseY;

			if (m_chart.m_title.m_bVisible == true && m_chart.m_title.m_bMouseInteraction == true)
			{
				// The title takes the click when its mouse state is not Undefined after handling,
				// and it becomes the highlighted item.
				m_chart.m_title.HandleMouseEvent(eventArguments, eventType, MouseHitTestHandling.Normal, true, bMouseEventFired, false);
				if (m_chart.m_title.m_mouseState != MouseItemBase.ObjectMouseState.Undefined)
				{
					m_highlightObject_priorityOutOfBorder.Item = m_chart.m_title;
					return true;					
				}
			}

			if (this.HandleHorizontalScrollBarsClicked(eventArguments, eventType, bMouseEventFired))
				return true;
			if (this.HandleVerticalScrollBarsClicked(eventArguments, eventType, bMouseEventFired))
				return true;

			if (m_legendBox3DPie != null && m_legendBox3DPie.m_bVisible == true && m_legendBox3DPie.m_bMouseInteraction == true)
			{
				// Legend entries are checked with the same inclusive border test and
				// checkbox/entry choice as MouseDown. A hit consumes the click.
				if (mX >= m_legendBox3DPie.m_borderRect.X && mX <= m_legendBox3DPie.m_borderRect.Right
					&& mY >= m_legendBox3DPie.m_borderRect.Y && mY <= m_legendBox3DPie.m_borderRect.Bottom)
				{
					m_legendBox3DPie.MouseOverPieTitle = null;
					m_legendBox3DPie.MouseOverLegendBoxScrollBar = null;
					//Title items
					if (m_legendBox3DPie.m_bShowCheckboxes)
					{
						List<PieSlice> itemList = m_listPieItems;
						if (itemList == null) itemList = new List<PieSlice>(0);
						foreach (PieSlice item in itemList)
						{
							LegendBoxMouseObject boxItem = item;
							if (boxItem.IsMouseInsideCheckbox(mX, mY, m_legendBox3DPie, this))
							{
								return true;
							}
						}
					}
					else
					{
						List<PieSlice> itemList = m_listPieItems;
						if (itemList == null) itemList = new List<PieSlice>(0);
						foreach (PieSlice item in itemList)
						{
							LegendBoxMouseObject boxItem = item;
							if (boxItem.IsMouseInside(mX, mY, m_legendBox3DPie, this))
							{
								return true;
							}
						}
					}
				}
				if (this.HandleMouseClickedOnLegendBoxScrollBars(m_legendBox3DPie, eventArguments, eventType, bMouseEventFired))
					return true;
				// The legend body takes the click when its state is not Undefined afterwards, and
				// it becomes the highlighted item.
				m_legendBox3DPie.HandleMouseEvent(eventArguments, eventType, MouseHitTestHandling.Normal, false, bMouseEventFired, false);
				if (m_legendBox3DPie.m_mouseState != MouseItemBase.ObjectMouseState.Undefined)
				{
					m_highlightObject_priorityOutOfBorder.Item = m_legendBox3DPie;
					return true;
				}
			}

			// Annotations are visited last to first. The first one left in a state other than
			// Undefined becomes the highlight and ends the click.
			int iAnnotationsSize = m_listAnnotations != null ? m_listAnnotations.Count : 0;
			for (int iAnnotationIndex = iAnnotationsSize - 1; iAnnotationIndex >= 0; iAnnotationIndex--)
			{
				Annotation3DPie annotation = m_listAnnotations[iAnnotationIndex];
				annotation.HandleMouseEvent(eventArguments, eventType, MouseHitTestHandling.Normal, false, false, false);
				if (annotation.m_mouseState != MouseItemBase.ObjectMouseState.Undefined)
				{
					m_highlightObject_priorityOutOfBorder.Item = annotation;
					//Handle pie tooltip
					if (annotation.m_meShowPieToolTip)
					{
						bool rh = false;
						foreach (Annotation3DPie item in m_listAnnotations)
						{
							Annotation3DPie ano = item;
							if (ano != annotation && ano.m_meShowPieToolTip)
							{
								ano.m_meShowPieToolTip = false;
								ano.InvalidateReferences();
								rh = true;
							}
						}
						//Fire event to notify container
						if (rh)
							OnNeedRedraw(this, this, 0u, "");
					}
					return true;
				}
			}

			List<PieSlice> itemList2 = m_listPieItems;
			if (itemList2 == null) itemList2 = new List<PieSlice>(0);
			foreach (PieSlice item in itemList2)
			{
				//Title item
				SeriesTitle3D seriesTitle = item.m_title;
				// Each slice title is handled in turn, and the first one left in a state other
				// than Undefined becomes the highlight.
				seriesTitle.HandleMouseEvent(eventArguments, eventType, MouseHitTestHandling.Normal, true, bMouseEventFired, false);
				if (seriesTitle.m_mouseState != MouseItemBase.ObjectMouseState.Undefined)
				{
					m_highlightObject_priorityOutOfBorder.Item = seriesTitle;
					return true;
				}
			}
			//New hit test
			m_localMousePosition = this.GetLocalMousePosition(new Vector2(mX, mY));
			MouseButtonEventArgs eventButtonArgs = eventArguments as MouseButtonEventArgs;
			MouseItemBase mouseHit;
			if (eventButtonArgs != null)
				mouseHit = this.GetMouseHit(mX, mY, eventButtonArgs.ChangedButton, true, m_localMousePosition) as MouseItemBase;
			else
				mouseHit = this.GetMouseHit(mX, mY, MouseButton.Left, false, m_localMousePosition) as MouseItemBase;
			if (mouseHit != null)
			{
				//Check the type
				if (mouseHit is PieSlice)
				{
					(mouseHit as PieSlice).HandleMouseEvent(eventArguments, eventType, m_localMousePosition, MouseHitTestHandling.AlreadyHitTested);
				}
				if (mouseHit.m_mouseState != MouseItemBase.ObjectMouseState.Undefined)
				{
					m_highlightObject_priorityOutOfBorder.Item = mouseHit;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Handles logic in case when mouse has been upped on chart's surface.
		/// Reset pan/zoom/rotation buttons and selecting.
		/// Release scrollbar resizing.
		/// 
		/// Usually this is called from OnMouseEvent method.
		/// Usually there is no need to call this method manually.
		/// OnMouseEvent is called from MouseUp event.
		/// </summary>
		/// <param name="eventArguments">WPF Event arguments</param>
		/// <param name="eventType">Event type.</param>
		/// <param name="chart">Chart control.</param>
		/// <returns>Returns true if processing of object is finished and no other objects will be checked.</returns>
		protected override bool MouseUp(System.Windows.Input.MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
		{
			if (this.owner == null)
				return false;

			//Check the mouse over state.
			bool bMouseEventFired = !this.m_bMouseIsOverGraph;
			// Unlike down and click, mouse up offers the event to almost every target in turn.
			// These two flags are passed by ref so that each handler sees whether an earlier one
			// has already finished the event.
			bool bHitTestNotFinished = true;
			bool finished = false;
			int mX = chart.MouseX;
			int mY = chart.MouseY;

			if (this.m_chart.m_title.m_bVisible == true
                && this.m_chart.m_title.m_bMouseInteraction == true)
			{
				this.HandleMouseUpAction(eventArguments, eventType, bMouseEventFired, ref bHitTestNotFinished, ref finished, m_chart.m_title);
			}
			this.HandleHorizontalScrollBarsMouseUp(eventArguments, eventType, bMouseEventFired, ref bHitTestNotFinished, ref finished);
			this.HandleVerticalScrollBarsMouseUp(eventArguments, eventType, bMouseEventFired, ref bHitTestNotFinished, ref finished);

			if (m_legendBox3DPie != null && m_legendBox3DPie.m_bVisible == true && m_legendBox3DPie.m_bMouseInteraction == true)
			{
				if (mX >= m_legendBox3DPie.m_borderRect.X && mX <= m_legendBox3DPie.m_borderRect.Right && mY >= m_legendBox3DPie.m_borderRect.Y && mY <= m_legendBox3DPie.m_borderRect.Bottom)
				{
					m_legendBox3DPie.MouseOverPieTitle = null;
					m_legendBox3DPie.MouseOverLegendBoxScrollBar = null;
					//Title items
					if (m_legendBox3DPie.m_bShowCheckboxes)
					{
						List<PieSlice> itemList = m_listPieItems;
						if (itemList == null) itemList = new List<PieSlice>(0);
						foreach (PieSlice item in itemList)
						{
							LegendBoxMouseObject boxItem = item;
							// MouseOverPieTitle was cleared just above, so it is non-null here
							// only if HandleCheckboxMouseUp set it during this call. In that case
							// the slice's m_bExplode is toggled and the legend raises its checkbox
							// event for that slice.
							if (boxItem.HandleCheckboxMouseUp(mX, mY, m_legendBox3DPie, this))
							{
								if (m_legendBox3DPie.MouseOverPieTitle != null)
								{
									item.m_bExplode = !item.m_bExplode;
									// The legend box reports the slice and its new explode state.
									m_legendBox3DPie.m_checkBoxSeries = item;
									m_legendBox3DPie.RaiseCheckBoxStateChanged();
								}
								return true;
							}
						}
					}
					else
					{
						List<PieSlice> itemList = m_listPieItems;
						if (itemList == null) itemList = new List<PieSlice>(0);
						foreach (PieSlice item in itemList)
						{
							LegendBoxMouseObject boxItem = item;
							if (boxItem.HandleMouseUpInside(mX, mY, m_legendBox3DPie, this))
							{
								return true;
							}
						}
					}
				}
				this.HandleMouseUpOnLegendBoxScrollBars(m_legendBox3DPie, eventArguments, eventType, bMouseEventFired, ref bHitTestNotFinished, ref finished);
				this.HandleMouseUpAction(eventArguments, eventType, bMouseEventFired, ref bHitTestNotFinished, ref finished, m_legendBox3DPie);
			}

			int iAnnotationsSize = m_listAnnotations != null ? m_listAnnotations.Count : 0;
			if (iAnnotationsSize > 0)
			{
				for (int iAnnotationIndex = iAnnotationsSize - 1; 0 <= iAnnotationIndex; iAnnotationIndex--)
				{
					Annotation3DPie annotation = m_listAnnotations[iAnnotationIndex];
					this.HandleMouseUpAction(eventArguments, eventType, bMouseEventFired, ref bHitTestNotFinished, ref finished, annotation);
				}
			}

			List<PieSlice> itemList2 = m_listPieItems;
			if (itemList2 == null) itemList2 = new List<PieSlice>(0);
			foreach (PieSlice item in itemList2)
			{
				//title item
				this.HandleMouseUpAction(eventArguments, eventType, bMouseEventFired, ref bHitTestNotFinished, ref finished, item.m_title);
			}
			//New hit test
			m_localMousePosition = this.GetLocalMousePosition(new Vector2(mX, mY));
			MouseItemBase mouseHitObject;
			MouseButtonEventArgs eventButtonArgs = eventArguments as MouseButtonEventArgs;
			if (eventButtonArgs != null)
				mouseHitObject = this.GetMouseHit(mX, mY, eventButtonArgs.ChangedButton, true, m_localMousePosition) as MouseItemBase;
			else
				mouseHitObject = this.GetMouseHit(mX, mY, MouseButton.Left, false, m_localMousePosition) as MouseItemBase;
			// If the hit slice reports that it finished the event, it is set to idle when an
			// earlier handler had already finished. It becomes the highlight only if none is set,
			// and the flags record the finish.
			if (mouseHitObject != null)
			{
				bool finishedHitTest = false;
				if (mouseHitObject is PieSlice)
					finishedHitTest = ((PieSlice)mouseHitObject).HandleMouseEvent(eventArguments, eventType, m_localMousePosition, MouseHitTestHandling.AlreadyHitTested);
				if (finishedHitTest)
				{
					if (!bHitTestNotFinished)
						ViewBase.SetMousedItemToIdle(mouseHitObject);
					if (this.m_highlightObject_priorityOutOfBorder.Item == null)
						this.m_highlightObject_priorityOutOfBorder.Item = mouseHitObject;
					bHitTestNotFinished = false;
					finished = true;
				}
			}

            // GetMouseHit above always leaves this list allocated and sorted nearest first. Every
            // slice behind the nearest one, which can happen where slices overlap, is set to idle
            // so it does not keep a hover or press state.
            int iHitResultsSize = m_mouseHitTestResults.Count;
            if (1 < iHitResultsSize)//if more than one pie, need to check also other items, because pies may overlap each other
            {
                for (int iResult = 1; iResult < iHitResultsSize; iResult++)
                {
                    MouseItemBase mouseItem = m_mouseHitTestResults[iResult].Item as MouseItemBase;
                    ViewBase.SetMousedItemToIdle(mouseItem);
                }
            }
            // The result is the finished flag collected from all the up handlers, not from a
            // single one.
            return finished;
		}

		/// <summary>
		/// Handles logic in case when mouse wheel has been scrolled on chart's surface.
		/// Check if the mouse is over axis or series title, marker.
		/// If not - check 3D environment for mouse commands.
		/// 
		/// Usually this is called from OnMouseEvent method.
		/// Usually there is no need to call this method manually.
		/// OnMouseEvent is called from MouseWheelScroll method.
		/// </summary>
		/// <param name="chart">Chart control.</param>
		/// <returns>Returns true if processing of object is finished and no other objects will be checked.</returns>
		internal override bool MouseWheelScroll(MouseWheelEventArgs eventArguments, LightningChart chart)
		{
			//Check the mouse over state.
			bool bMouseEventFired = !this.m_bMouseIsOverGraph;

			// An actively interacting highlighted item gets the wheel first. It consumes the wheel
			// only if it is still not Undefined afterwards, which lets the item release itself.
			if (!this.m_isSelecting && this.m_highlightObject_priorityOutOfBorder.Item is MouseItemBase)
			{
				MouseItemBase mouseHit = this.m_highlightObject_priorityOutOfBorder.Item as MouseItemBase;
				if (mouseHit.m_mouseState != MouseItemBase.ObjectMouseState.IdleMouseOver && mouseHit.m_mouseState != MouseItemBase.ObjectMouseState.Undefined)
				{
					mouseHit.HandleMouseEvent(eventArguments, MouseEventType.WheelScrolled, MouseHitTestHandling.Normal, false, bMouseEventFired, false);
					//Let the item the possibility to be released
					if (mouseHit.m_mouseState != MouseItemBase.ObjectMouseState.Undefined)
						return true;
				}
			}
			if (base.MouseWheelScroll(eventArguments, chart))
				return true;
			return false;
		}
		/// <summary>
		/// Only slices are handled here; any other item is passed to the base implementation.
		/// </summary>
		internal override bool HandleMouseMoveAction_mouseObject(MouseEventArgs eventArguments, MouseEventType eventType, MouseItemBase mouseHit, MouseHitTestHandling hitTestingHandling)
		{
			bool bHasMouseHit = false;

			if (mouseHit is PieSlice)
				(mouseHit as PieSlice).HandleMouseEvent(eventArguments, eventType, m_localMousePosition, hitTestingHandling);
			else
				return base.HandleMouseMoveAction_mouseObject(eventArguments, eventType, mouseHit, hitTestingHandling);
			// && binds tighter than ||. The first branch matches an item that is the current
			// highlight and IdleMouseOver, or any item in an active state (drag, resize, rotate,
			// selecting or selected). Such an item is marked for redraw and takes the highlight if
			// none is set.
			if (mouseHit == m_highlightObject_priorityOutOfBorder.Item && mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver
				|| (mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.Drag
				|| mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.Resize
				|| mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.Rotate
				|| mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.Selecting
				|| mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.ContextMenuSelecting
				|| mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting
				|| mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.Selected))
			{
				mouseHit.m_bInvalidated = true;
				bHasMouseHit = true;
				if (this.m_highlightObject_priorityOutOfBorder.Item == null)
					this.m_highlightObject_priorityOutOfBorder.Item = mouseHit;
			}
			else if (mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver || mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.Release)
			{
				if (this.m_highlightObject_priorityOutOfBorder.Item == null)
					this.m_highlightObject_priorityOutOfBorder.Item = mouseHit;
				bHasMouseHit = true;
			}
			else if (mouseHit.m_mouseState == MouseItemBase.ObjectMouseState.Undefined && this.m_highlightObject_priorityOutOfBorder.Item == mouseHit)
			{
				if (mouseHit is AnnotationBase)
				{
					Annotation3DPie annotation = mouseHit as Annotation3DPie;
					if (annotation == null || !annotation.m_meShowPieToolTip)
						this.m_highlightObject_priorityOutOfBorder.Item = null;
				}
				else
					this.m_highlightObject_priorityOutOfBorder.Item = null;
			}
			return bHasMouseHit;
		}

		#endregion

		#region View base methods

		internal override void StopInteractions()
		{
			// After the base stops its interactions, the pan action and selection flag are cleared
			// on the chart's m_viewPie3D, so a later move does not continue a pan.
			base.StopInteractions();
			m_chart.m_viewPie3D.m_lastMouseButtonActionState = MouseButtonAction3D.None;
			m_chart.m_viewPie3D.m_isSelecting = false;
		}

        /// <summary>
        /// Determines which rendering data should be hit-tested to mouse down or mouse move position on screen.
        /// </summary>
        internal object GetMouseHit(int iMouseX, int iMouseY, MouseButton button, bool bToolTip, Ray hitRay)
        {
            // The results list is created on first use and cleared on later calls, so it only ever
            // holds the hits from the latest call.
            object mouseHit = null;

            if (m_mouseHitTestResults == null)
                m_mouseHitTestResults = new List<RayHitTestResult>(10);
            else
                m_mouseHitTestResults.Clear();

            float nearestHit = -1;

            //Pie series
            List<PieSlice> itemList = m_listPieItems;
            if (itemList == null) itemList = new List<PieSlice>(0);
            foreach (PieSlice item in itemList)
            {
                // Each slice is ray-tested, and every hit is recorded with its distance, the
                // button and the tooltip flag. nearestHit is read only when the test reports a
                // hit.
                if (item.RayHitTest(iMouseX, iMouseY, hitRay, out nearestHit))
                {
                    RayHitTestResult mouseHit2 = new RayHitTestResult();
                    mouseHit2.Item = item;
                    mouseHit2.HitDistance = nearestHit;
                    mouseHit2.Button = button;
                    mouseHit2.ToolTipHit = bToolTip;
                    m_mouseHitTestResults.Add(mouseHit2);
                }
            }

            //Sort hits by distance to camera, so the closest is the first item in the list
            if (0 < m_mouseHitTestResults.Count)
            {
                // After sorting with the shared 3D comparison, index 0 is the nearest slice. With
                // no hits the method returns null.
                Comparison<RayHitTestResult> comparison = new Comparison<RayHitTestResult>(View3D.View3D.sortByClosestHit_intersection);
                m_mouseHitTestResults.Sort(comparison);
                mouseHit = m_mouseHitTestResults[0].Item;
            }
            else
                mouseHit = null;
            return mouseHit;


        }

		/// <summary>
		/// Sets the pie diameter and scales the thickness in the same proportion.
		/// </summary>
		/// <param name="size">New diameter. Values below 1 are set to 1.</param>
		public void SetPieSize(float size)
		{
			// The diameter is clamped to at least 1, thickness is scaled by the same ratio, and
			// depth is set equal to the diameter. For example, with the current diameter at 150
			// and thickness at 25, SetPieSize(300) gives scale 2 and dimensions 300, 50, 300.
			if (size < 1f)
				size = 1f;
			float scale = size / m_dimensions.m_fX;
			m_dimensions.SetValues(size, m_dimensions.m_fY * scale, size);
			OnNeedRedraw(this, this, 1024u, "");
		}

		internal override ZoomPanOptions3DBase GetZoomPanOptions()
		{
			return m_zoomPanOptions;
		}

		/// <summary>
		/// Adds to the base points a pair of points every 10 degrees along each slice's outer arc.
		/// One point of each pair sits on the top face and one on the bottom face, at half the
		/// thickness above and below the centre.
		/// </summary>
		internal override List<Vector3> GetLocal3DPointsOfInterest()
		{
			List<Vector3> localPoints = base.GetLocal3DPointsOfInterest();

			float pieDiameter = m_dimensions.m_fX;
			float pieThickness = m_dimensions.m_fY;
			float pieDepth = m_dimensions.m_fZ;

			float pieRadius = (float)pieDiameter / 2.0f;
			float pieYRadius = (float)pieDepth / 2.0f;
			// The radius is the smaller of half the diameter and half the depth. With 150 and 150
			// that gives 75.
			float pieEllipseRadius = pieRadius < pieYRadius ? pieRadius : pieYRadius;//Whichever smaller
			// Angles are offset by 90 degrees before sin and cos give the x and z positions.
			double dPieRotationAngle = MathRoutines.DegreesAsRadians(90.0);
			double radAnglePerBox = 10.0 * Math.PI / 180.0;

			for (int pieIndex = 0; m_listPieItems != null && pieIndex < m_listPieItems.Count; pieIndex++)
			{
				// Slices with a NaN angle or with equal start and end angles add no points.
				if (!double.IsNaN(m_listPieItems[pieIndex].AngleStart) && !double.IsNaN(m_listPieItems[pieIndex].AngleEnd)
					&& m_listPieItems[pieIndex].AngleStart != m_listPieItems[pieIndex].AngleEnd)
				{
					float pieHeight = pieEllipseRadius;
					if (m_listPieItems[pieIndex].m_bExplode)
					{
						// An exploded slice reaches farther out by the explode percent. With
						// radius 75 and 10 percent it reaches 82.5.
						pieHeight += (float)(pieHeight * m_dExplodePercent / 100.0);
					}
					double dAngleStart = m_listPieItems[pieIndex].AngleStart;
					double dAngleEnd = m_listPieItems[pieIndex].AngleEnd;
					double sweepAngle = MathRoutines.AngleDiffRad(dAngleStart, dAngleEnd);
					// The sweep is divided by 10 degrees and truncated, and the do-while runs that
					// count plus one times. A 95 degree sweep gives 9 and so 10 pairs (20 points)
					// at the start angle plus 0 to 90 degrees. A sweep under 10 degrees still adds
					// one pair.
					int iNumberOfBoxes = (int)(sweepAngle / radAnglePerBox);

					do
					{
						float x = (float)Math.Sin(dAngleStart + dPieRotationAngle);
						float z = (float)Math.Cos(dAngleStart + dPieRotationAngle);
						localPoints.Add(new Vector3((float)(x * pieHeight), (float)pieThickness / 2.0f, z * pieHeight));
						localPoints.Add(new Vector3((float)(x * pieHeight), (float)-pieThickness / 2.0f, z * pieHeight));
						dAngleStart += radAnglePerBox;
						iNumberOfBoxes--;
					} while (0 <= iNumberOfBoxes);
				}
			}

			return localPoints;
		}

		#endregion

		#region Events

		/// <summary>
		/// Delegate used to notify about camera viewpoint changes.
		/// </summary>
		/// <param name="newCameraViewPoint">New camera view.</param>
		/// <param name="view">View where the change is occuring.</param>
		/// <param name="chart">Chart control where the change is occuring.</param>
		[Description("Delegate for CameraViewChanged event")]
		public delegate void CameraViewChangedHandler(Camera3D newCameraViewPoint, ViewPie3D view, LightningChart chart);

		/// <summary>
		/// Delegate used to notify about dimension changes in the view.
		/// </summary>
		/// <param name="newWidth">New dimension width</param>
		/// <param name="newHeight">New dimension height</param>
		/// <param name="newDepth">New dimension depth</param>
		/// <param name="view">View where the change is occuring</param>
		/// <param name="chart">Chart control where the change is occuring.</param>
		[Description("Delegate for DimensionsChanged event")]
		public delegate void DimensionsChangedHandler(double newWidth, double newHeight, double newDepth, ViewPie3D view, LightningChart chart);

		/// <summary>
		/// Camera viewpoint has changed.
		/// </summary>
		[Description("Camera viewpoint has changed")]
		[field: NonSerialized]
		public event CameraViewChangedHandler CameraViewChanged;

		/// <summary>
		/// Dimensions have changed.
		/// </summary>
		[Description("Dimensions have changed")]
		[field: NonSerialized]
		public event DimensionsChangedHandler DimensionsChanged;

		/// <summary>
		/// Deserialization handler.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// After deserialization the view attaches itself and its children to the owner tree
			// again.
			base.OnDeserialized(context);
			TreeAddOwner(this);
		}
		/// <summary>
		/// Collection change handler. Called from ItemListChanged where sender is a child 
		/// of view such as AxisX, AxisY1, Series1, Series2 etc. Overridden because of 
		/// ListPieItems.
		/// </summary>
		protected override void ItemListChanged(object sender, ListChangedEventArgs e)
		{
			base.ItemListChanged(sender, e);

			//Special cases for lists (objects will be automatically added to the tree)
			if (sender == this.m_listPieItems)
			{
				// Only a change to the slice list re-normalizes. That attaches any newly added
				// slices and recomputes totalValue.
				NormalizePieValues();
			}
		}
		internal override void SDC(object sender, object originalSender, uint propertyFlags, string propertyName)
		{
			// Any change not coming from the camera drops slice draw data before the notice is
			// passed on with this view as sender. A camera move keeps the cached geometry.
			if (!(sender is Camera3D))
				this.OnViewDataChanged();

			base.SDC(this, originalSender, propertyFlags, propertyName);

			// The camera or the dimensions changed: the view reports it (010's 3D views do from their change notice).
			if (sender is Camera3D)
				RaiseCameraViewChangedEvent();
			if (originalSender == m_dimensions)
				RaiseDimensionsChangedEvent();
		}

		internal override bool TDC(TreeOwner oParent)
		{
			// The result is the OR of whether the base or any child (options, material, legend,
			// slices, annotations) was newly attached to this view.
			bool bObjectNew = base.TDC(oParent);

			if (m_zoomPanOptions != null)
			{
				bObjectNew |= m_zoomPanOptions.TreeAddOwner(this);
			}
			if (m_material != null)
			{
				bObjectNew |= m_material.TreeAddOwner(this);
			}
			if (m_legendBox3DPie != null)
			{
				bObjectNew |= m_legendBox3DPie.TreeAddOwner(this);
			}

			List<PieSlice> itemList2 = m_listPieItems;
			if (itemList2 == null) itemList2 = new List<PieSlice>(0);
			foreach (PieSlice item in itemList2)
			{
				bObjectNew |= item.TreeAddOwner(this);
			}

			List<Annotation3DPie> listAnnotations = m_listAnnotations;
			if (listAnnotations == null) listAnnotations = new List<Annotation3DPie>(0);
			foreach (Annotation3DPie annotation in listAnnotations)
			{
				bObjectNew |= annotation.TreeAddOwner(this);
			}
			// A change in the annotation count also counts as new, and the count is stored right
			// away.
			if (iNumberOfAnnotations != (m_listAnnotations != null ? m_listAnnotations.Count : 0))
			{
				bObjectNew = true;
				iNumberOfAnnotations = (m_listAnnotations != null ? m_listAnnotations.Count : 0);
			}
			// The slice count is compared with iNumberOfPies but not stored here. Only
			// IsCountOfItemsChanged updates it, so this check keeps reporting true until that
			// method runs.
			if (iNumberOfPies != (m_listPieItems != null ? m_listPieItems.Count : 0))
			{
				bObjectNew = true;
			}
			return bObjectNew;
		}

		/// <summary>
		/// Raise CameraViewChanged event.
		/// </summary>
		protected override void RaiseCameraViewChangedEvent()
		{
			if (CameraViewChanged != null)
			{
				//Event arguments are packed into an array.
				this.m_chart.InvokeEventHandler(CameraViewChanged, new object[]{this.m_camera, this, this.owner});
			}
		}

		/// <summary>
		/// Raise DimensionsChanged event.
		/// </summary>
		protected override void RaiseDimensionsChangedEvent()
		{
			if (DimensionsChanged != null)
			{
				//Event arguments are packed into an array.
				this.m_chart.InvokeEventHandler(DimensionsChanged, new object[]{this.m_dimensions.m_fX, this.m_dimensions.m_fY, this.m_dimensions.m_fZ, this, this.owner});
			}
		}
		#endregion

		#region Internal auxilliaries

		internal bool IsCountOfItemsChanged()
		{
			// Compares the current slice count with the stored count and then stores the new one.
			// For example, with 3 stored and 4 slices it returns true and stores 4; a second call
			// with no list change returns false.
			int iPieItemsSize = m_listPieItems != null ? m_listPieItems.Count : 0;
			bool bCountChanged = this.iNumberOfPies != iPieItemsSize;
			this.iNumberOfPies = iPieItemsSize;
			return bCountChanged;
		}

		/// <summary>
		/// Free taken image resources, when changing the texture.
		/// </summary>
		internal void OnImageSourceChanged()
		{
			List <Annotation3DPie> listAnnotations = m_listAnnotations;
			if (listAnnotations == null) listAnnotations = new List<Annotation3DPie>(0);
			foreach (Annotation3DPie annotation in listAnnotations)
			{
				// Only annotations with a bitmap fill are told that their image source changed.
				if (annotation.m_fill != null && annotation.m_fill.m_bitmapFill != null)
				{
					annotation.m_fill.m_bitmapFill.OnImageSourceChanged();
				}
			}
		}

		internal override void HandleBounds(int iWidth, int iHeight)
		{
			// After the base resize handling, custom axis ticks are invalidated and all slice draw
			// data is dropped, so the geometry is rebuilt for the new bounds.
			base.HandleBounds(iWidth, iHeight);
			InvalidateCustomAxisTicks();
			OnViewDataChanged();
		}

		internal LegendBoxLayoutData InitializeLegendBox(float InsetLabelStringSize, LightningChart.LegendRenderContext renderContext)
		{
			// The layout is built before the owner check. When the owner is not a LightningChart
			// the method returns null and LegendBoxLayoutHelper is never called.
			LegendBoxLayoutData layout = new LegendBoxLayoutData(m_legendBox3DPie, renderContext, InsetLabelStringSize);
			LightningChart chart = this.owner as LightningChart;
			if (chart == null)
				return null;
			LegendBoxBase axis = m_legendBox3DPie;
			// In a horizontal layout every visible entry is measured. The font is generated first
			// if it has not been created yet. Column width is the widest label, and all entries
			// start in one row.
			if (axis.m_layout == LegendBoxLayout.Horizontal || axis.m_layout == LegendBoxLayout.HorizontalRowSpan)
			{
				int iNumberOfTitles = 0;
				List<PieSlice> itemList = m_listPieItems;
				if (itemList == null) itemList = new List<PieSlice>(0);
				foreach (PieSlice item in itemList)
				{
					SeriesTitle3DBase seriesTitle = item.m_title;
					if (item.m_bShowInLegendBox)
					{
						iNumberOfTitles++;
						if (axis.m_fontSeriesTitle.m_fontWinforms == null)
							axis.m_fontSeriesTitle.GeneratePrivateFont();
						// Field row
						ViewBase.MeasurePieSeriesLegendEntry(renderContext, axis, layout, seriesTitle.m_strTitleText);
					}
				}
				layout.ColumnWidth = layout.MaxLabelWidth;
				layout.ColumnCount = iNumberOfTitles;
				layout.RowCount = 1;
				// HorizontalRowSpan wraps when the total width exceeds the available width. For
				// example, with 5 titles 100 wide and 250 available, RowCount is ceil(500/250)=2
				// and ColumnCount is floor(5/2)=2; the loop then raises RowCount to 3 so that 2×3
				// covers 5.
				if (layout.ColumnWidth * iNumberOfTitles > chart.LegendAvailableWidth && axis.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{
					layout.RowCount = (int)Math.Ceiling((double)(layout.ColumnWidth * (float)iNumberOfTitles / chart.LegendAvailableWidth));
					if (layout.RowCount > iNumberOfTitles)
						layout.RowCount = iNumberOfTitles;

					layout.ColumnCount = (int)Math.Floor((double)(iNumberOfTitles / (float)layout.RowCount));
					if (0 < layout.ColumnCount)
					{
						while (layout.ColumnCount * layout.RowCount < iNumberOfTitles)
							layout.RowCount++;
					}
				}
			}
			else if (axis.m_layout == LegendBoxLayout.Vertical || axis.m_layout == LegendBoxLayout.VerticalColumnSpan)
			{
				// The sum adds RowHeight after each measurement, so it is a total height in
				// pixels, not a count. RowCount is that total divided by the last RowHeight.
				int ilabelStringSizeSum = 0;
				List<PieSlice> itemList = m_listPieItems;
				if (itemList == null) itemList = new List<PieSlice>(0);
				foreach (PieSlice item in itemList)
				{
					SeriesTitle3DBase seriesTitle = item.m_title;
					if (item.m_bShowInLegendBox)
					{
						if (axis.m_fontSeriesTitle.m_fontWinforms == null)
							axis.m_fontSeriesTitle.GeneratePrivateFont();
						//Field column
						ViewBase.MeasurePieSeriesLegendEntry(renderContext, axis, layout, seriesTitle.m_strTitleText);
						ilabelStringSizeSum += layout.RowHeight;
					}
				}
				// Checkbox width and both margins are added to the label width only in vertical
				// layouts.
				if (axis.m_bShowCheckboxes)//columns layout
				{
					layout.MaxLabelWidth += axis.CheckBoxSize + axis.CheckBoxMargin * 2;
				}
				int iNumberOfTitlesTotal = ilabelStringSizeSum;
				layout.ColumnWidth = Math.Max(layout.MaxLabelWidth, layout.MinimumWidth);//entry width
				layout.RowCount = (int)(iNumberOfTitlesTotal / (float)layout.RowHeight);
				// VerticalColumnSpan splits the entries into columns when their total height
				// exceeds the available height. With 6 rows of 20 and 50 available, ColumnCount is
				// ceil(120/50)=3 and RowCount is 120/3/20=2; since 3×2 already covers 6 rows, the
				// while loop adds no columns.
				if (iNumberOfTitlesTotal > chart.LegendAvailableHeight && axis.m_layout == LegendBoxLayout.VerticalColumnSpan)
				{
					layout.ColumnCount = (int)Math.Ceiling((double)(iNumberOfTitlesTotal / (float)chart.LegendAvailableHeight));
					layout.RowCount = (int)(iNumberOfTitlesTotal / (float)layout.ColumnCount / layout.RowHeight);
					if (0 < layout.RowCount)
					{
						//While fit
						while (layout.ColumnCount * layout.RowCount < iNumberOfTitlesTotal / layout.RowHeight)
							layout.ColumnCount++;
					}
				}
			}
			// The helper fills in the box width, height and position from the counts, sizes and
			// spacing computed above.
			LegendBoxLayoutHelper.CalculatePosition(chart, m_legendBox3DPie, layout.ColumnCount, layout.ColumnWidth, layout.RowCount, layout.RowHeight, out layout.BoxWidth, out layout.BoxHeight, out layout.BoxX, out layout.BoxY, layout.Spacing);
			return layout;
		}
		#endregion

		/// <summary>
		/// Returns the text representation of the view.
		/// </summary>
		public override string ToString()
		{
			return "";
		}

       #region serialization of properties

        /// <summary>
        /// 3D pie draw style.
        /// </summary>
        [Description("3D pie draw style.")]
        [System.ComponentModel.DefaultValue(PieStyle3D.Pie)]
        public PieStyle3D Style
        {
            get { return m_enumPieStyle; }
            // Every setter below stores its value and then calls OnNeedRedraw. The flag value
            // passed differs by property and is forwarded as written.
            set { m_enumPieStyle = value; OnNeedRedraw(this, this, 1024u, ""); }
        }

        /// <summary>
        /// Displaces pie items from pie, in percents in relation to pie depth.
        /// </summary>
        [Description("Explode percent.")]
        [System.ComponentModel.DefaultValue(10.0)]
        public double ExplodePercents
        {
            get { return m_dExplodePercent; }
            // Negative values become 0, with no upper limit: -5 becomes 0 and 150 stays 150.
            // GetLocal3DPointsOfInterest reads this value for exploded slices.
            set { m_dExplodePercent = //Limits
                (value < 0.0) ? 0.0 : value;
                OnNeedRedraw(this, this, 1024u, ""); }
        }

        /// <summary>
        /// Donut depression, in percents in relation to diameter.
        /// </summary>
        [Description("Donut inner diameter, in percents.")]
        [System.ComponentModel.DefaultValue(50.0)]
        public double DonutInnerPercents
        {
            get { return m_dDonutInnerPercent; }
            set
            { //Keep Percentages Valid
                // The value is clamped to the range 0 to 100, so 120 becomes 100 and -3 becomes 0.
                m_dDonutInnerPercent = (value < 0.0) ? 0.0 : (100.0 < value) ? 100.0 : value;
                OnNeedRedraw(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Pie slice values.
        /// </summary>
        [Description("Pie slice values.")]
        public List<PieSlice> Values
        {
            get { return m_listPieItems; }
            set
            {
                // A null list is replaced by a new empty list. Every slice in a given list is
                // attached to this view before normalization recomputes totalValue.
                m_listPieItems = value;
                if (m_listPieItems != null)
                {
                    foreach (PieSlice item in m_listPieItems)
                        item.TreeAddOwner(this);
                }
                else
                    m_listPieItems = new List<PieSlice>();
                NormalizePieValues();
                OnNeedRedraw(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Thickness of the pie.
        /// </summary>
        [Description("Pie thickness.")]
        [System.ComponentModel.DefaultValue(25.0)]
        public double Thickness
        {
            get { return m_dimensions.Y; }
            set
            {
                // Negative thickness is stored as 0. The value is written directly into the
                // dimensions' Y field, which is the same value SetPieSize scales.
                m_dimensions.m_fY = (value < 0.0) ? 0.0f : (float)value;
                OnNeedRedraw(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Pie Titles style.
        /// </summary>
        [System.ComponentModel.DefaultValue(PieTitleStyle.Titles)]
        [Description("Titles style")]
        public PieTitleStyle TitlesStyle
        {
            get { return m_titlesStyle; }
            set { m_titlesStyle = value; OnNeedRedraw(this, this, 0u, ""); }
        }

        /// <summary>
        /// Number format to be used for pie Titles when PieTitleStyle is set to Numeric.
        /// </summary>
        [Description("Number formatting string used when a numeric titles style is selected")]
        [System.ComponentModel.DefaultValue("0.0")]
        public string TitlesNumberFormat
        {
            get { return m_strTitlesNumberFormat; }
            set { m_strTitlesNumberFormat = value; OnNeedRedraw(this, this, 0u, ""); }
        }

        /// <summary>
        /// Percentage of rounding at the edge of the pie.
        /// </summary>
        [Description("Edge rounding percentage.")]
        [System.ComponentModel.DefaultValue(5.0)]
        public double Rounding
        {
            get { return m_dRoundingPercentage; }
            set
            {
                //Keep Percentages Valid
                m_dRoundingPercentage = (value < 0.0) ? 0.0 : (100.0 < value) ? 100.0 : value;
                OnNeedRedraw(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Starting angle measured in degrees.
        /// </summary>
        [Description("Pie first item start angle.")]
        [System.ComponentModel.DefaultValue(0.0)]
        public double StartAngle
        {
            get { return m_dStartAngle; }
            // Degrees are stored as given, with no wrapping into a range.
            set { m_dStartAngle = value; OnNeedRedraw(this, this, 1024u, ""); }
        }

        /// <summary>
        /// Lighting scheme.
        /// </summary>
        [Description("Lighting scheme.")]
        [System.ComponentModel.DefaultValue(LightingScheme.DirectionalFromCamera)]
        public LightingScheme LightingScheme
        {
            get { return m_lightingScheme; }
            set { m_lightingScheme = value;
                    // Choosing a scheme also applies that predefined scheme to the lights before
                    // the redraw.
                    SetPredefinedLightingScheme(m_lightingScheme);
                    OnNeedRedraw(this, this, 1024u, ""); }
        }

        /// <summary>
        /// List of the children.
        /// </summary>
        [Description("List of annotations.")]
        public List<Annotation3DPie> Annotations
        {
            get
            {
                return m_listAnnotations;
            }
            set
            {
                // A null list is replaced by a new empty list, and each annotation in a given list
                // is attached to this view.
                m_listAnnotations = value;
                if (m_listAnnotations != null)
                {
                    foreach (Annotation3DPie item in m_listAnnotations)
                        item.TreeAddOwner(this);
                }
                else
                    m_listAnnotations = new List<Annotation3DPie>();
                OnNeedRedraw(this, 0, 0u, "");
            }
        }

        /// <summary>
        /// Material of the pie.
        /// </summary>
        [Description("Pie material.")]
        public MaterialPie3D Material
        {
            get { return m_material; }
            // A null value is replaced by a new default material through SetMaterial.
            set { SetMaterial(value); OnNeedRedraw(this, this, 1024u, ""); }
        }

        /// <summary>
        /// Legend box of the pie.
        /// </summary>
        [Description("Pie legend box.")]
        public LegendBoxPie3D LegendBox3DPie
        {
            get { return m_legendBox3DPie; }
            // A null value is kept, which leaves the view without a legend box.
            set { SetLegendBox(value); OnNeedRedraw(this, this, 1024u, ""); }
        }

		/// <summary>
        /// Zoom, pan and rotation settings.
        /// </summary>
		[Description("Zoom, pan and rotation options.")]
		public ZoomPanOptionsPie3D ZoomPanOptions
		{
			get { return m_zoomPanOptions; }
			// A null value is replaced by new default options through SetZoomPanOptions.
			set { SetZoomPanOptions(value); OnNeedRedraw(this, this, 0u, ""); }
		}

        /// <summary>
        /// Not serialized, because NormalizePieValues rebuilds it from the slice values.
        /// </summary>
        [NonSerialized]
        internal double totalValue;//Sum of pie values

        //Serialized.
        internal double m_dExplodePercent = 10.0;

        internal double m_dDonutInnerPercent = 50.0;

        internal PieStyle3D m_enumPieStyle;

        internal string m_strTitlesNumberFormat = "0.0";

        internal PieTitleStyle m_titlesStyle;

        internal double m_dRoundingPercentage = 5.0;

        internal double m_dStartAngle;

        internal MaterialPie3D m_material;

        internal LightingScheme m_lightingScheme = LightingScheme.DirectionalFromCamera;

        /// <summary>
        /// Both lists start empty on a new view. The many null checks elsewhere in this class still
        /// treat a null list as empty.
        /// </summary>
        internal List<PieSlice> m_listPieItems = new List<PieSlice>();

        internal List<Annotation3DPie> m_listAnnotations = new List<Annotation3DPie>();

        internal LegendBoxPie3D m_legendBox3DPie;

		internal ZoomPanOptionsPie3D m_zoomPanOptions;


        /// <summary>
        /// The slice count last recorded by IsCountOfItemsChanged; TDC compares against it without
        /// updating it.
        /// </summary>
        [NonSerialized]
		internal int iNumberOfPies;

        /// <summary>
        /// The annotation count last seen by TDC, which both compares and updates it.
        /// </summary>
        [NonSerialized]
        private int iNumberOfAnnotations;

        [NonSerialized]
        private object m_oThreadLock;

        /// <summary>
        /// Reused across calls and filled by GetMouseHit, with the nearest slice at index 0.
        /// MouseUp reads the remaining entries to set overlapped slices back to idle.
        /// </summary>
        [NonSerialized]
        private List<RayHitTestResult> m_mouseHitTestResults;

		#endregion

		#region Constants

		/// <summary>
		/// Diameter of the pie.
		/// </summary>
		internal const float DEFAULTDIMENSION_WIDTH = 150;

		/// <summary>
		/// Thickness of the pie.
		/// </summary>
		internal const float DEFAULTDIMENSION_THICKNESS = 25;

		/// <summary>
		/// Length of the ellipse in perceptive
		/// </summary>
		internal const float DEFAULTDIMENSION_DEPTH = 150;
		#endregion
	}

}
