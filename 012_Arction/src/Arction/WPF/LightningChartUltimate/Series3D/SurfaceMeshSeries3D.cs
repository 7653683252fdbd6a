/*
 * Defines a 3D surface series drawn as a mesh, whose look is set by dependency properties for the
 * lit side, contour lines, wireframe, shading and fill. Each property change callback copies the
 * new value into a backing field and asks for a rendering reset, returning early when the stored
 * value is already equal, so an unchanged value rebuilds nothing. Short override methods turn the
 * wireframe and contour fields into yes/no flags. Two insert methods scroll the data grid by one
 * column or one row, write new points at the far end, and then mark the cached range and render
 * data as stale and notify the owners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.Versioning;
using System.Windows.Media;
using System.Windows.Media.Converters;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Markup;
using System.Xml.Serialization;
using A;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Axes;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Series3D
{
    /// <summary>
    /// Surface mesh series.
    /// </summary>
    [Serializable()]
    [Description("Surface mesh series.")]
    public partial class SurfaceMeshSeries3D : SurfaceSeries3DBase
    {
        /// <summary>
        /// Each registration gives a default and a static change callback. The callback, not the
        /// property getter, keeps the matching backing field in step.
        /// </summary>
        static public readonly DependencyProperty LightedSurfaceProperty = DependencyProperty.Register(DK.B(13488),
            typeof(LightedSurfaceSide),
            typeof(SurfaceMeshSeries3D), new PropertyMetadata(LightedSurfaceSide.Top, LightedSurfaceChanged));


        static public readonly DependencyProperty ContourLineWidthProperty = DependencyProperty.Register(DK.B(37674),
            typeof(double),
            typeof(SurfaceMeshSeries3D), new PropertyMetadata(1.0, ContourLineWidthChanged));

        /// <summary>
        /// The property uses the public ContourLineType enum, while the backing field holds
        /// ContourLineType3D. The callback converts by a plain cast, so the two enums must keep
        /// matching numeric values.
        /// </summary>
        static public readonly DependencyProperty ContourLineTypeProperty = DependencyProperty.Register(DK.B(6060),
            typeof(ContourLineType),
            typeof(SurfaceMeshSeries3D), new PropertyMetadata(ContourLineType.FastColorZones, ContourLineTypeChanged));


        /// <summary>
        /// The default Wireframe matches the initial value of m_wireframeType, because the default
        /// value never runs WireframeTypeChanged.
        /// </summary>
        static public readonly DependencyProperty WireframeTypeProperty = DependencyProperty.Register(DK.B(5915),
            typeof(SurfaceWireframeType),
            typeof(SurfaceMeshSeries3D), new PropertyMetadata(SurfaceWireframeType.Wireframe, WireframeTypeChanged));


        static public readonly DependencyProperty SmoothShadingProperty = DependencyProperty.Register(DK.B(37707),
            typeof(bool),
            typeof(SurfaceMeshSeries3D), new PropertyMetadata(true, SmoothShadingChanged));


		static public readonly DependencyProperty DrawWireframeThroughProperty = DependencyProperty.Register(DK.B(37734),
			typeof(bool),
			typeof(SurfaceMeshSeries3D), new PropertyMetadata(false, DrawWireframeThroughChanged));


        static public readonly DependencyProperty FillProperty = DependencyProperty.Register(DK.B(449),
            typeof(SurfaceFillStyle),
            typeof(SurfaceMeshSeries3D), new PropertyMetadata(SurfaceFillStyle.Paletted, FillChanged));


        /// <summary>
        /// The default is null. Construct later pushes the current bitmap fill into this property.
        /// </summary>
        static public readonly DependencyProperty BitmapFillProperty = DependencyProperty.Register(DK.B(37775),
            typeof(BitmapFill3D),
            typeof(SurfaceMeshSeries3D), new PropertyMetadata(null, BitmapFillChanged));

        /// <summary>
        /// Backing fields read by the flag methods. Their initial values equal the property
        /// defaults, because WPF does not run change callbacks for default values.
        /// </summary>
        internal ContourLineType3D m_contourLineType = ContourLineType3D.FastColorZones;

        internal SurfaceWireframeType3D m_wireframeType = SurfaceWireframeType3D.Wireframe;

        internal bool m_bSmoothShading = true;

        #region Constructors and destructor

        // Called by the user
        public SurfaceMeshSeries3D() :
            base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
        {
            // Runs after the base constructor, with no owner view and the primary axis on all
            // three dimensions.
            Construct();
        }

        // Called by the scene
        public SurfaceMeshSeries3D(Arction.Wpf.Charting.Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis) :
            base(owner, xAxis, yAxis, zAxis)
        {
            // Runs after the base constructor has taken the owner view and the chosen axis
            // bindings.
            Construct();
        }

        //Destructor
        ~SurfaceMeshSeries3D()
        {
            Dispose();
        }

        /// <summary>
        /// Calls the base first, then sets the default title text. It pushes that text and the
        /// current bitmap fill into their dependency properties with SetCurrentValue, which, unlike
        /// SetValue, leaves any binding in place.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            // The title text is stored in the title's field first, so the Text property set below
            // carries the same string.
            m_title.m_strTitleText = DK.B(37649);

            // If m_bitmapFill is not null, BitmapFillChanged fires, sees the same object already
            // stored, and returns without a reset.
            this.SetCurrentValue(BitmapFillProperty, m_bitmapFill);

            m_title.SetCurrentValue(Arction.Wpf.Charting.Titles.TitleBase.TextProperty, m_title.m_strTitleText);
        }

        /// <summary>
        /// Stores the fill and makes this series the owner of its sub-nodes. A null fill only
        /// clears the field.
        /// </summary>
        private void SetBitmapFillInternal(BitmapFill3D bitmapFill3D)
        {
            m_bitmapFill = bitmapFill3D;

            if (m_bitmapFill != null)
                m_bitmapFill.SetSubNodeOwners(this);
        }

        // Smooth shading
        internal override bool OPB()
        {
            // Returns the backing field of SmoothShading.
            return m_bSmoothShading;
        }

        // Wireframe
        internal override bool IPB()
        {
            // True for the three wireframe styles. The dot styles and any other value give false.
            if (m_wireframeType == SurfaceWireframeType3D.Wireframe ||
                m_wireframeType == SurfaceWireframeType3D.WireframePalettedByValue ||
                m_wireframeType == SurfaceWireframeType3D.WireframeSourcePointColored)
                return true;

            return false;
        }

        // Wireframe Colored (source point colored)
        internal override bool JPB()
        {
            // True for both source-point-coloured styles, whether they are drawn as wireframe or
            // as dots. Example: DotsSourcePointColored gives false in the wireframe check, true
            // here and true in the dots check.
            if (m_wireframeType == SurfaceWireframeType3D.WireframeSourcePointColored ||
                m_wireframeType == SurfaceWireframeType3D.DotsSourcePointColored)
                return true;

            return false;
        }

        // Dots
        internal override bool KPB()
        {
            // True for the three dot styles. WireframeSourcePointColored and
            // DotsSourcePointColored each count in two of these flag sets.
            if (m_wireframeType == SurfaceWireframeType3D.Dots ||
                m_wireframeType == SurfaceWireframeType3D.DotsPalettedByY ||
                m_wireframeType == SurfaceWireframeType3D.DotsSourcePointColored)
                return true;

            return false;
        }

        // Contour: Fast color zones
        internal override bool LPB()
        {
            // FastPalettedZones counts both here and in the paletted check, so one contour value
            // can raise two flags.
            if (m_contourLineType == ContourLineType3D.FastColorZones ||
                m_contourLineType == ContourLineType3D.FastPalettedZones)
                return true;

            return false;
        }

        // Contour: Color lines
        internal override bool MPB()
        {
            // The line styles are the counterpart of the zone styles above. No contour value gives
            // true in both.
            if (m_contourLineType == ContourLineType3D.ColorLineByY ||
                m_contourLineType == ContourLineType3D.PalettedLineByY)
                return true;

            return false;
        }

        // Contour: paletted
        internal override bool NPB()
        {
            // True for the two paletted contour values, one zone style and one line style. It
            // combines with the zone or line flag to choose the colouring.
            if (m_contourLineType == ContourLineType3D.FastPalettedZones ||
                m_contourLineType == ContourLineType3D.PalettedLineByY)
                return true;

            return false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Scrolls the grid one step along X. Each column x takes column x+1, column 0 is dropped,
        /// and the new points fill the last column. Returns false when there is no grid. Example:
        /// with sizes 4 by 3, columns 1 to 3 move to 0 to 2, and columnPoints[0..2] go to column 3.
        /// A longer array is cut to 3 entries. With only 2 points, z = 2 of the last column keeps
        /// its previous point.
        /// </summary>
        public bool InsertColumnBack(SurfacePoint[] columnPoints)
        {
            if (m_data == null)
                return false;

            // The sizes come from these fields, not from the array, so they must match the grid's
            // dimensions.
            int iSizeX = m_iSizeX;
            int iSizeZ = m_iSizeZ;

            int pointsLen = columnPoints.Length;
            if (iSizeZ < pointsLen)
                pointsLen = iSizeZ;

            if (m_data != null)
            {
                // Move x-plane points
                for (int x = 0; x < iSizeX - 1; x++)
                {
                    for (int z = 0; z < iSizeZ; z++)
                    {
                        // Ascending x reads each source column before it is overwritten.
                        m_data[x, z] = m_data[x + 1, z];
                    }
                }

                // Push new data to back
                for (int z = 0; z < pointsLen; z++)
                {
                    m_data[iSizeX - 1, z] = columnPoints[z];
                }

                // Keeps the Data property pointing at the same grid array. The flags and
                // notification below mark the new content as stale.
                SetCurrentValue(DataProperty, m_data);
            }

            // The dropped column may have held the minimum or maximum, so the range must be worked
            // out again.
            m_bMinMaxCalculated = false;

            // Asks for the render data to be rebuilt from the shifted grid.
            m_bRenderDataInvalidated = true;

            // The owners are told that the series data changed, so the view draws it again.
            ChildPropertyChanged(this, this, 0u, "");

            return true;
        }

        /// <summary>
        /// Scrolls the grid one step along Z. Row z takes row z+1, and the new points fill row
        /// m_iSizeZ - 1, cut to m_iSizeX entries. Example: with sizes 2 by 5, five rowPoints give
        /// only rowPoints[0] and rowPoints[1]. Returns false when there is no grid.
        /// </summary>
        public bool InsertRowBack(SurfacePoint[] rowPoints)
        {
            if (m_data == null)
                return false;

            int iSizeX = m_iSizeX;
            int iSizeZ = m_iSizeZ;

            int pointsLen = rowPoints.Length;
            if (iSizeX < pointsLen)
                pointsLen = iSizeX;

            if (m_data != null)
            {
                // Move z-plane points
                for (int z = 0; z < iSizeZ - 1; z++)
                {
                    for (int x = 0; x < iSizeX; x++)
                    {
                        // Ascending z reads each source row before it is overwritten.
                        m_data[x, z] = m_data[x, z + 1];
                    }
                }

                // Push new data to back
                for (int x = 0; x < pointsLen; x++)
                {
                    m_data[x, iSizeZ - 1] = rowPoints[x];
                }

                SetCurrentValue(DataProperty, m_data);
            }

            // Same as after a column insert: the dropped row may have held the range extremes.
            m_bMinMaxCalculated = false;

            m_bRenderDataInvalidated = true;

            // The owners are told that the series data changed, so the view draws it again.
            ChildPropertyChanged(this, this, 0u, "");

            return true;
        }


        #endregion

        #region Overrides

        public override string ToString()
        {
            return "";
        }

        #endregion

        #region Internals

        internal static void LightedSurfaceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = (SurfaceMeshSeries3D)d;
            // Top means the primary side is lit. Every other side value clears the flag. Only the
            // lighting is reset.
            var newValue = ((LightedSurfaceSide)e.NewValue == LightedSurfaceSide.Top);
            if (g.m_bPrimarySurfaceSideLit == newValue)
                return;
            g.m_bPrimarySurfaceSideLit = newValue;
            g.ResetRendering(
                RenderRebuildingModeFlags.ResetLight);
        }

        internal static void ContourLineWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = (SurfaceMeshSeries3D)d;
            var newValue = (double)e.NewValue;
            if (g.m_dContourLineWidth == newValue)
                return;
            // A new contour line width resets only the lighting stage, the same mode the lit side
            // uses.
            g.m_dContourLineWidth = newValue;
            g.ResetRendering(
                RenderRebuildingModeFlags.ResetLight);
        }

        internal static void ContourLineTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = (SurfaceMeshSeries3D)d;
            var newValue = (ContourLineType)e.NewValue;
            // Compares after the cross-enum cast. A change rebuilds the renderer rather than the
            // lighting.
            if (g.m_contourLineType == (ContourLineType3D)newValue)
                return;
            g.m_contourLineType = (ContourLineType3D)newValue;
            g.ResetRendering(
                RenderRebuildingModeFlags.ResetRenderer);
        }

        internal static void WireframeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = (SurfaceMeshSeries3D)d;
            var newValue = ExtensionsClass.EC((SurfaceWireframeType)e.NewValue);
            // Compares the converted value, so a new public value that converts to the stored
            // internal value causes no reset.
            if (g.m_wireframeType == newValue)
                return;
            g.m_wireframeType = newValue;
            g.ResetRendering(
                RenderRebuildingModeFlags.ResetRenderer);
        }

        internal static void SmoothShadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = (SurfaceMeshSeries3D)d;
            var newValue = (bool)e.NewValue;
            if (g.m_bSmoothShading == newValue)
                return;
            g.m_bSmoothShading = newValue;
            // Both flags are combined, so the renderer and the lighting are both reset.
            g.ResetRendering(
                RenderRebuildingModeFlags.ResetRenderer |
                RenderRebuildingModeFlags.ResetLight);
        }

		internal static void DrawWireframeThroughChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var g = (SurfaceMeshSeries3D)d;
			var newValue = (bool)e.NewValue;
			if (g.m_bDrawWireframeThrough == newValue)
				return;
			g.m_bDrawWireframeThrough = newValue;
			// Switching the wireframe through the fill only resets the lighting stage.
			g.ResetRendering(
                RenderRebuildingModeFlags.ResetLight);
		}

        internal static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = (SurfaceMeshSeries3D)d;
            var newValue = (SurfaceFillStyle)e.NewValue;
            if (g.m_fillStyle == newValue)
                return;
            g.m_fillStyle = newValue;
            // Resets with no mode flags, unlike the other callbacks.
            g.ResetRendering(0);
        }

        internal static void BitmapFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var g = (SurfaceMeshSeries3D)d;
            var newValue = (BitmapFill3D)e.NewValue;
            // Compares by reference. Assigning the same object is ignored; a new one is stored and
            // takes this series as owner of its sub-nodes before the reset.
            if (g.m_bitmapFill == newValue)
                return;
            g.SetBitmapFillInternal(newValue);
            g.ResetRendering(0);
        }

        #endregion

        #region Properties (Dependency)

        /// <summary>
        /// Gets or sets surface side which is being lit. This is a dependency property.
        /// </summary>
        [Description("Gets or sets surface side which is being lit. This is a dependency property.")]
        public LightedSurfaceSide LightedSurface
        {
            get
            {
                return (LightedSurfaceSide)GetValue(LightedSurfaceProperty);
            }
            set
            {
                // SetValue goes through the property system, which calls LightedSurfaceChanged to
                // update the backing flag.
                SetValue(LightedSurfaceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets contour line width. This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(double), "1")]
        [Description("Gets or sets contour line width. This is a dependency property.")]
        public double ContourLineWidth
        {
            get
            {
                return (double)GetValue(ContourLineWidthProperty);
            }
            set
            {
                SetValue(ContourLineWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets contour line type. This is a dependency property.
        /// </summary>
        [DefaultValue(ContourLineType.FastColorZones)]
        [Description("Gets or sets contour line type. This is a dependency property.")]
        public ContourLineType ContourLineType
        {
            get
            {
                return (ContourLineType)GetValue(ContourLineTypeProperty);
            }
            set
            {
                // SetValue triggers ContourLineTypeChanged, which stores the value as
                // ContourLineType3D.
                SetValue(ContourLineTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets wireframe type. This is a dependency property.
        /// </summary>
        [DefaultValue(SurfaceWireframeType.Wireframe)]
        [Description("Gets or sets wireframe type. This is a dependency property.")]
        public SurfaceWireframeType WireframeType
        {
            get
            {
                return (SurfaceWireframeType)GetValue(WireframeTypeProperty);
            }
            set
            {
                // SetValue triggers WireframeTypeChanged, which updates m_wireframeType read by
                // the flag methods.
                SetValue(WireframeTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets smooth shading. If not smooth, the surface is drawn with sharp triangles. This is a dependency property.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets smooth shading. If not smooth, the surface is drawn with sharp triangles. This is a dependency property.")]
        public bool SmoothShading
        {
            get
            {
                return (bool)GetValue(SmoothShadingProperty);
            }
            set
            {
                SetValue(SmoothShadingProperty, value);
            }
        }

		/// <summary>
		/// Gets or sets if draws wireframe through the filled surface. This is a dependency property.
		/// </summary>
		[DefaultValue(false)]
		[Description("Gets or sets if draws wireframe through the filled surface. This is a dependency property.")]
		public bool DrawWireframeThrough
		{
			get
			{
				return (bool)GetValue(DrawWireframeThroughProperty);
			}
			set
			{
				SetValue(DrawWireframeThroughProperty, value);
			}
		}

        /// <summary>
        /// Gets or sets surface fill. This is a dependency property.
        /// </summary>
        [DefaultValue(typeof(SurfaceFillStyle), "Paletted")]
        [Description("Gets or sets surface fill. This is a dependency property.")]
        public SurfaceFillStyle Fill
        {
            get
            {
                return (SurfaceFillStyle)GetValue(FillProperty);
            }
            set
            {
                SetValue(FillProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets surface Bitmap fill style fill. This is a dependency property.
        /// </summary>
        [Description("Gets or sets surface Bitmap fill style fill. This is a dependency property.")]
        public BitmapFill3D BitmapFill
        {
            get
            {
                return (BitmapFill3D)GetValue(BitmapFillProperty);
            }
            set
            {
                // SetValue triggers BitmapFillChanged, which takes ownership of the fill's
                // sub-nodes.
                SetValue(BitmapFillProperty, value);
            }
        }

        #endregion

        #region Dependency and Animation Support

        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable cloning needs a new instance of this exact type. The parameterless
            // constructor gives one with no owner view.
            return new SurfaceMeshSeries3D();
        }

        #endregion
    }
}
