#region



using System;


using System.Linq;


using System.Windows;

using System.Windows.Input;

using System.Windows.Media;

using System.Windows.Media.Animation;


using System.Windows.Shapes;

using System.ComponentModel;

using System.Runtime.Serialization;


using System.Globalization;

using Arction.Wpf.Charting.TypeConverters;

using Arction.Wpf.Charting.Axes;


using System.IO;

using Arction.Wpf.Charting.Annotations;

using Arction.Wpf.Charting.Views;



using Arction.Wpf.Charting.Views.View3D;
using Arction.RenderingDefinitions;




#endregion



namespace Arction.Wpf.Charting.Series3D

{
    /// <summary>

    /// Base class for all series.

    /// </summary>

    [Serializable]

    [TypeConverterAttribute(typeof(GeneralTypeConverter))]

    [DescriptionAttribute("Base class for all series.")]

    public abstract partial class SeriesBase3D : MouseItemBase, IDisposable

    {

        #region Constructor

        /// <summary>

        /// Constructor.

        /// </summary>

        /// <param name="owner">Owner view.</param>

        /// <param name="xAxis">X axis binding.</param>

        /// <param name="yAxis">Y axis binding.</param>

        /// <param name="zAxis">Z axis binding.</param>

        public SeriesBase3D(Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)

            : base(owner)

        {

            // The fields are assigned before SetCurrentValue, so the binding-changed callbacks see
            // equal values and return without touching axis references, which cannot be resolved
            // until an owner view exists.
            m_xAxisBinding = xAxis;

            m_yAxisBinding = yAxis;

            m_zAxisBinding = zAxis;



            // SetCurrentValue keeps any local value or binding a user sets later, unlike SetValue.
            this.SetCurrentValue(XAxisBindingProperty, m_xAxisBinding);

            this.SetCurrentValue(YAxisBindingProperty, m_yAxisBinding);

            this.SetCurrentValue(ZAxisBindingProperty, m_zAxisBinding);

        }

        #endregion

#region Properties



        #region Editable

        /// <summary>Gets or sets series material. This is a dependency property.</summary>

        [DescriptionAttribute("Gets or sets series material. This is a dependency property.")]

        public Material3D Material

        {

            get

            {

                return (Material3D)GetValue(MaterialProperty);

            }

            set

            {

                SetValue(MaterialProperty, value);

            }

        }

        /// <summary>Dependency property for Material.</summary>

        public static readonly DependencyProperty MaterialProperty =

           DependencyProperty.Register("Material", typeof(Material3D), typeof(SeriesBase3D),

                 new PropertyMetadata(null, new PropertyChangedCallback(MaterialChanged)));



        /// <summary>Gets or sets X axis binding. This is a dependency property.</summary>

        [DefaultValue(Axis3DBinding.Primary)]

        [DescriptionAttribute("Gets or sets X axis binding. This is a dependency property.")]

        public Axis3DBinding XAxisBinding

        {

            get

            {

                return (Axis3DBinding)GetValue(XAxisBindingProperty);

            }

            set

            {

                SetValue(XAxisBindingProperty, value);

            }

        }

        internal Axis3DBinding m_xAxisBinding = Axis3DBinding.Primary;

        /// <summary>Dependency property for XAxisBinding.</summary>

        public static readonly DependencyProperty XAxisBindingProperty =

         DependencyProperty.Register("XAxisBinding", typeof(Axis3DBinding), typeof(SeriesBase3D),

                new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(XAxisBindingChanged)));



        /// <summary>Gets or sets Y axis binding. This is a dependency property.</summary>

        [DefaultValue(Axis3DBinding.Primary)]

        [DescriptionAttribute("Gets or sets Y axis binding. This is a dependency property.")]

        public Axis3DBinding YAxisBinding

        {

            get

            {

                return (Axis3DBinding)GetValue(YAxisBindingProperty);

            }

            set

            {

                SetValue(YAxisBindingProperty, value);

            }

        }

        internal Axis3DBinding m_yAxisBinding = Axis3DBinding.Primary;

        /// <summary>Dependency property for YAxisBinding.</summary>

        public static readonly DependencyProperty YAxisBindingProperty =

         DependencyProperty.Register("YAxisBinding", typeof(Axis3DBinding), typeof(SeriesBase3D),

                new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(YAxisBindingChanged)));



        /// <summary>Gets or sets Z axis binding. This is a dependency property.</summary>

        [DefaultValue(Axis3DBinding.Primary)]

        [DescriptionAttribute("Gets or sets Z axis binding. This is a dependency property.")]

        public Axis3DBinding ZAxisBinding

        {

            get

            {

                return (Axis3DBinding)GetValue(ZAxisBindingProperty);

            }

            set

            {

                SetValue(ZAxisBindingProperty, value);

            }

        }

        internal Axis3DBinding m_zAxisBinding = Axis3DBinding.Primary;

        /// <summary>Dependency property for ZAxisBinding.</summary>

        public static readonly DependencyProperty ZAxisBindingProperty =

         DependencyProperty.Register("ZAxisBinding", typeof(Axis3DBinding), typeof(SeriesBase3D),

                new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(ZAxisBindingChanged)));



        /// <summary>Gets or sets if included in autofit. This is a dependency property.</summary>

        [DefaultValue(false)]

        [DescriptionAttribute("Gets or sets if included in autofit. This is a dependency property.")]

        public bool IncludeInAutoFit

        {

            get

            {

                return (bool)GetValue(IncludeInAutoFitProperty);

            }

            set

            {

                SetValue(IncludeInAutoFitProperty, value);

            }

        }



        internal bool m_bIncludeInAutoFit = false;

        /// <summary>Dependency property for IncludeInAutoFit.</summary>

        public static readonly DependencyProperty IncludeInAutoFitProperty = 

            DependencyProperty.Register("IncludeInAutoFit", typeof(bool), typeof(SeriesBase3D),

               new PropertyMetadata(false, new PropertyChangedCallback(IncludeInAutoFitChanged)));



        /// <summary>Gets or sets if the series is visible. This is a dependency property.</summary>

        [DefaultValue(true)]

        [DescriptionAttribute("Gets or sets if the series is visible. This is a dependency property.")]

        public bool Visible

        {

            get

            {

                return (bool)GetValue(VisibleProperty);

            }

            set

            {

                SetValue(VisibleProperty, value);

            }

        }

        internal bool m_bVisible = true;

        /// <summary>Dependency property for Visible.</summary>

        public static readonly DependencyProperty VisibleProperty =

         DependencyProperty.Register("Visible", typeof(bool), typeof(SeriesBase3D),

                new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));



        /// <summary>Gets or sets if enlists the series title text in Legend box of the chart. This is a dependency property.</summary>

        [DefaultValue(true)]

        [DescriptionAttribute("Gets or sets if enlists the series title text in Legend box of the chart. This is a dependency property.")]

        public bool ShowInLegendBox

        {

            get

            {

                return (bool)GetValue(ShowInLegendBoxProperty);

            }

            set

            {

                SetValue(ShowInLegendBoxProperty, value);

            }

        }

        internal bool m_bShowInLegendBox = true;

        /// <summary>Dependency property for ShowInLegendBox.</summary>

        public static readonly DependencyProperty ShowInLegendBoxProperty =

         DependencyProperty.Register("ShowInLegendBox", typeof(bool), typeof(SeriesBase3D),

                new PropertyMetadata(true, new PropertyChangedCallback(ShowInLegendBoxChanged)));



        #endregion



        /// <summary>Owner view.</summary>

        [DescriptionAttribute("Owner view.")]

        [Browsable(false)]

        public Views.View3D.View3D OwnerView

        {

            get

            {

                return this.OwnerNode as Views.View3D.View3D;

            }

        }



        #endregion

#region Public functions



        /// <summary>

        /// Gets the effective X axis where the series is bound to.

        /// </summary>

        /// <returns>X axis.</returns>

        public Axis3DBase GetXAxis()

        {

            // This assumes the owner is a View3D. With no owner, the view is null and the member
            // access throws.
            Views.View3D.View3D view = this.OwnerNode as Views.View3D.View3D;

            if (m_xAxisBinding == Axis3DBinding.Primary)

                return view.m_XAxisPrimary3D;

            else

                return view.m_XAxisSecondary3D;

        }



        /// <summary>

        /// Gets the effective Y axis where the series is bound to.

        /// </summary>

        /// <returns>Y axis.</returns>

        public Axis3DBase GetYAxis()

        {

            Views.View3D.View3D view = this.OwnerNode as Views.View3D.View3D;

            if (m_yAxisBinding == Axis3DBinding.Primary)

                return view.m_YAxisPrimary3D;

            else

                return view.m_YAxisSecondary3D;

        }



        /// <summary>

        /// Gets the effective Z axis where the series is bound to.

        /// </summary>

        /// <returns>Z axis.</returns>

        public Axis3DBase GetZAxis()

        {

            Views.View3D.View3D view = this.OwnerNode as Views.View3D.View3D;

            if (m_zAxisBinding == Axis3DBinding.Primary)

                return view.m_ZAxisPrimary3D;

            else

                return view.m_ZAxisSecondary3D;

        }



        #region Internal

        /// <summary>

        /// Construct.

        /// </summary>

        protected virtual void Construct()

        {

            // Material must exist before references and mouse objects. It is created here rather
            // than in the constructor because the Material3D constructor takes this series.
            this.CreateMaterial();



            this.CreateReferences();



            // Mouse interaction starts off. The dependency property is synced to the field
            // afterwards so both agree.
            this.m_bMouseInteraction = false;

            legendBoxObject = new Views.LegendBoxMouseObject(this);



            this.SetCurrentValue(MouseItemBase.MouseInteractionProperty, m_bMouseInteraction);

        }



        /// <summary>

        /// Check if this series is highlighted.

        /// </summary>

        /// <returns></returns>

        public virtual bool IsHighlighted()

        {

            // Highlighting set by the chart or by the legend box counts, and a hidden series never
            // reports itself as highlighted.
            return (isHighlightSetByChart == true || isHighlightSetByLegendBoxEvent == true) && this.m_bVisible == true;

        }



        /// <summary>

        /// Highlight this series.

        /// </summary>

        public void SetHighlight()

        {

            // Notification is sent only when the flag actually changes, so repeated calls do not
            // cause redraws.
            bool bHighlightOld = isHighlightSetByLegendBoxEvent;

            isHighlightSetByLegendBoxEvent = true;

            if (bHighlightOld == false)

                ChildPropertyChanged(this, this, 32u, "");

        }



        /// <summary>

        /// Remove highlight from this series.

        /// </summary>

        public void RemoveHighlight()

        {

            // Notification is sent only on an actual change from highlighted to not highlighted.
            bool bHighlightOld = isHighlightSetByLegendBoxEvent;

            isHighlightSetByLegendBoxEvent = false;

            if (bHighlightOld == true)

                ChildPropertyChanged(this, this, 32u, "");

        }



        #region View3D Specific

        /// <summary>

        /// Creates material.

        /// </summary>

        protected virtual void CreateMaterial()

        {

            m_material = new Views.View3D.Material3D(this);

            this.SetCurrentValue(MaterialProperty, m_material);

        }

        #endregion



        /// <summary>

        /// Create axis references.

        /// </summary>

        internal void CreateReferences()

        {

            // Before an owner is set there are no axes to point to. The references stay null, and
            // SetSubNodeOwners retries later.
            if (this.OwnerNode == null)

                return;



            Views.View3D.View3D oView = this.OwnerNode as Views.View3D.View3D;



            //axis



            if (m_xAxisBinding == Axis3DBinding.Primary)

                xAxis = oView.m_XAxisPrimary3D;

            else

                xAxis = oView.m_XAxisSecondary3D;



            if (m_yAxisBinding == Axis3DBinding.Primary)

                yAxis = oView.m_YAxisPrimary3D;

            else

                yAxis = oView.m_YAxisSecondary3D;



            if (m_zAxisBinding == Axis3DBinding.Primary)

                zAxis = oView.m_ZAxisPrimary3D;

            else

                zAxis = oView.m_ZAxisSecondary3D;

        }



        /// <summary>

        /// Gets default series color.

        /// </summary>

        /// <returns></returns>

        internal virtual System.Drawing.Color GetDefaultSeriesColor()

        {

            return System.Drawing.Color.Gray;

        }



        #region Input

        /// <summary>

        /// Mouse event handler.

        /// </summary>

        internal virtual bool MouseEvent(MouseEventArgs evt, MouseEventType type, SharpDX.Ray mouseRay, MouseOverMode mouseClass)

        {



            // With interaction off, the state is forced back to Idle and the event is reported as
            // unhandled. No mouse position or hover state is updated.
            if (m_bMouseInteraction == false)

            {

                m_ObjectMouseState = ObjectMouseState.Idle;

                return false;

            }



            // Without an owner view or its renderer there is nothing to hit-test against, so the
            // event is ignored.
            if (OwnerNode == null || this.OwnerView == null || this.OwnerView.m_rd == null)

                return false;



            int iMouseX = -1;

            int iMouseY = -1;

            iMouseX = this.OwnerView.m_iRealMouseX;

            iMouseY = this.OwnerView.m_iRealMouseY;



            m_mouseEventArguments = evt;

            m_mouseEventType = type;



            this.m_bMouseInteractionResult = false;



            // On mouse down, the last position is set to the current one, so a drag starts with
            // zero movement. For other events, the previous current position becomes the last
            // position.
            if (type == MouseEventType.MouseDown)

            {

                m_iLastMouseX = iMouseX;

                m_iLastMouseY = iMouseY;

            }

            else

            {

                m_iLastMouseX = m_iMouseX;

                m_iLastMouseY = m_iMouseY;

            }



            m_iMouseX = iMouseX;

            m_iMouseY = iMouseY;



            // The state is saved before the hover handlers run, so the comparison below reports
            // only changes those handlers made.
            m_ObjectMouseStateOld = m_ObjectMouseState;



            // Check mouse over state



            if (mouseClass == MouseOverMode.Over)

            {

                m_bMouseOver = true;

            }



            if (mouseClass == MouseOverMode.NotOver)

            {

                m_bMouseOver = false;

            }



            if (mouseClass == MouseOverMode.HitTest)

            {

                float distance = 0;

                m_bMouseOver = IsMouseOver(m_iMouseX, m_iMouseY, mouseRay, out distance);

            }



            if (m_bMouseOver == true)

                HandleMouseOver();

            else

                HandleMouseNotOver();



            bool bSomethingChanged = false;

            bSomethingChanged = m_ObjectMouseStateOld != m_ObjectMouseState;



            // The result accumulates with OR, so a change recorded earlier in the same pass is not
            // lost.
            m_bMouseInteractionResult |= m_ObjectMouseStateOld != m_ObjectMouseState;



            return bSomethingChanged;

        }



        /// <summary>

        /// Create mouse events.

        /// </summary>

        internal virtual void CreateMouseObjects()

        {

            if (legendBoxObject != null)

            {

                // The rectangles are reset to empty so that stale legend positions are not
                // hit-tested before the next layout.
                legendBoxObject.RectLabelButton = new System.Drawing.Rectangle();

                legendBoxObject.RectLegendBoxLabel = new System.Drawing.Rectangle();

            }



        }

        #endregion



        #endregion



        /// <summary>

        /// Check if mouse is over control.

        /// </summary>

        /// <param name="x"></param>

        /// <param name="y"></param>

        /// <returns></returns>

        public override bool IsMouseOver(int x, int y)

        {

            // This overload builds its own ray from the screen point, so it needs the owner view
            // and its renderer.
            if (OwnerNode == null || this.OwnerView == null || this.OwnerView.m_rd == null)

                return false;



            float distance = 0;

            return IsMouseOver(x, y, this.OwnerView.Get3DMouseRay(new SharpDX.Vector2(x, y)), out distance);

        }

        /// <summary>

        /// Check if mouse is over control.

        /// </summary>

        /// <param name="x"></param>

        /// <param name="y"></param>

        /// <param name="mouseRay"></param>

        /// <param name="distance"></param>

        /// <returns></returns>



        internal virtual bool IsMouseOver(int x, int y, SharpDX.Ray mouseRay, out float distance)

        {

            // The derived series test the ray in FPB and set the distance along the ray when they hit.
            return FPB(x, y, mouseRay, out distance);

        }

        /// <summary>

        /// Invalidate.

        /// </summary>

        public virtual void InvalidateData()

        {

            // Clearing the flag forces the next GetMinMaxValues call to rescan every data point.
            // Call this after any change to the data; otherwise stale bounds are returned.
            m_bMinMaxCalculated = false;

            ChildPropertyChanged(this, this, 32u, "");

        }

        #region Save / Load

        /// <summary>

        /// Loads data from CSV.

        /// </summary>

        /// <param name="fileName">File name to use.</param>

        /// <param name="separator">Separator to use in CSV file.</param>

        /// <returns>True if file load succeeded.</returns>

        public virtual bool LoadFromCSV(string fileName, SeparatorCSV separator)

        {

            return false;

        }



        /// <summary>

        /// Saves data to CSV.

        /// </summary>

        /// <param name="fileName">File name to use.</param>

        /// <param name="separator">Separator to use in CSV file.</param>

        /// <returns>True if file save succeeded.</returns>

        public virtual bool SaveToCSV(string fileName, SeparatorCSV separator)

        {

            return false;

        }

        #endregion



        #endregion

#region Protected functions



        /// <summary>

        /// Child property changed event handler.

        /// Relays the change to the owner node, if any.

        /// </summary>

        /// <param name="source">Source node.</param>

        /// <param name="relayer">Node which transferred this call.</param>

        /// <param name="flags">Change mask flags.</param>

        /// <param name="param">Change mask parameter.</param>

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)

        {

            // The series relays itself as the relayer, so the owner sees this series as the
            // immediate child whatever relayer was passed in.
            if (OwnerNode != null)

                OwnerNode.SDC(this, source, flags, param);

        }

        /// <summary>

        /// Sets owners of sub nodes and creates missing axis references.

        /// </summary>

        /// <param name="ownerNode">ownerNode</param>

        /// <returns>True if something was changed because of the call.</returns>

        public override bool SetSubNodeOwners(IChartNode ownerNode)

        {

            bool bSomethingChanged = base.SetSubNodeOwners(ownerNode);



            // Axis references are not serialized, so they are null after deserialization or before
            // an owner is set. Rebuilding them here also resets the derived axis references and
            // the mouse rectangles, in that order, because the later steps use the axes.
            if (this.xAxis == null || yAxis == null || this.zAxis == null)

            {

                CreateReferences();

                ResetAxisReferences();

                CreateMouseObjects();

            }



            // This needs m_material to be non-null. Construct or SetMaterial always supplies one.
            bSomethingChanged |= m_material.SetSubNodeOwners(this);



            return bSomethingChanged;

        }



        /// <summary>Converts to string.</summary>

        /// <returns>Empty string.</returns>

        public override string ToString()

        {

            // The empty string is returned on purpose, so property grids and lists show no type
            // name for the series.
            return "";

        }



        /// <summary>

        /// Material changed.

        /// </summary>

        internal static void MaterialChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)

        {

            SeriesBase3D s = (SeriesBase3D)d;

            Material3D material = (Material3D)e.NewValue;



            // This returns early when the field already matches. That happens when CreateMaterial
            // pushes its own material through SetCurrentValue, which stops the callback from
            // re-entering SetMaterial.
            if (s.m_material == material)

                return;



            s.SetMaterial(material);

            s.NotifyPropertyChanged(0u);

        }



        /// <summary>

        /// X axis binding changed.

        /// </summary>

        internal static void XAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)

        {

            SeriesBase3D s = (SeriesBase3D)d;

            Axis3DBinding axisBinding = (Axis3DBinding)e.NewValue;



            // The field is compared, not the old property value, because the constructor sets the
            // field before pushing it. Without this check, that push would repeat the work.
            if (s.m_xAxisBinding == axisBinding)

                return;



            // The field is updated first and the axis reference is refreshed immediately, so
            // GetXAxis and xAxis agree before notification.
            s.SetXAxisBinding(axisBinding);

            s.NotifyPropertyChanged(96u);

        }



        /// <summary>

        /// Y axis binding changed.

        /// </summary>

        internal static void YAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)

        {

            SeriesBase3D s = (SeriesBase3D)d;

            Axis3DBinding axisBinding = (Axis3DBinding)e.NewValue;



            if (s.m_yAxisBinding == axisBinding)

                return;



            // Same ordering as for X: the field and the axis reference are updated before the
            // owner is notified.
            s.SetYAxisBinding(axisBinding);

            s.NotifyPropertyChanged(96u);

        }



        /// <summary>

        /// Z axis binding changed.

        /// </summary>

        internal static void ZAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)

        {

            SeriesBase3D s = (SeriesBase3D)d;

            Axis3DBinding axisBinding = (Axis3DBinding)e.NewValue;



            if (s.m_zAxisBinding == axisBinding)

                return;



            // Same ordering as for X: the field and the axis reference are updated before the
            // owner is notified.
            s.SetZAxisBinding(axisBinding);

            s.NotifyPropertyChanged(96u);

        }



        /// <summary>

        /// Include in auto fit changed.

        /// </summary>

        internal static void IncludeInAutoFitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)

        {

            SeriesBase3D s = (SeriesBase3D)d;

            bool includeInAutoFit = (bool)e.NewValue;



            if (s.m_bIncludeInAutoFit == includeInAutoFit)

                return;



            s.m_bIncludeInAutoFit = includeInAutoFit;

            s.NotifyPropertyChanged(0u);

        }





        /// <summary>

        /// Visible changed.

        /// </summary>

        internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)

        {

            SeriesBase3D s = (SeriesBase3D)d;

            bool visible = (bool)e.NewValue;



            if (s.m_bVisible == visible)

                return;



            s.m_bVisible = visible;

            s.NotifyPropertyChanged(0u);

        }



        /// <summary>

        /// Show series in legend box changed.

        /// </summary>

        internal static void ShowInLegendBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)

        {

            SeriesBase3D s = (SeriesBase3D)d;

            bool show = (bool)e.NewValue;



            if (s.m_bShowInLegendBox == show)

                return;



            s.m_bShowInLegendBox = show;

            s.NotifyPropertyChanged(16u);

        }



        #endregion

#region Private functions

        /// <summary>

        /// Invoke OnDeserialized.

        /// </summary>

        [OnDeserialized]

        protected void OnDeserialized(StreamingContext context)

        {

            // The legend box object is not serialized, so it is recreated before owners are set.
            // SetSubNodeOwners may then rebuild the mouse rectangles on it.
            legendBoxObject = new LegendBoxMouseObject(this);

            this.SetSubNodeOwners(this);

        }



        /// <summary>

        /// Set material.

        /// </summary>

        private void SetMaterial(Material3D material)

        {

            // A null material is replaced by a newly created default, so the series always ends up
            // holding a material.
            m_material = material;

            if (m_material != null)

                m_material.SetSubNodeOwners(this);

            else

                this.CreateMaterial();

        }



        /// <summary>

        /// Set X axis binding.

        /// </summary>

        private void SetXAxisBinding(Axis3DBinding axisBinding)

        {

            m_xAxisBinding = axisBinding;

            Views.View3D.View3D view = this.OwnerNode as Views.View3D.View3D;

            if (view != null)

            {

                if (m_xAxisBinding == Axis3DBinding.Primary)

                    xAxis = view.m_XAxisPrimary3D;

                else

                    xAxis = view.m_XAxisSecondary3D;

            }

        }



        /// <summary>

        /// Set Y axis binding.

        /// </summary>

        private void SetYAxisBinding(Axis3DBinding axisBinding)

        {

            m_yAxisBinding = axisBinding;

            Views.View3D.View3D view = this.OwnerNode as Views.View3D.View3D;

            if (view != null)

            {

                if (m_yAxisBinding == Axis3DBinding.Primary)

                    yAxis = view.m_YAxisPrimary3D;

                else

                    yAxis = view.m_YAxisSecondary3D;

            }

        }



        /// <summary>

        /// Set Z axis binding.

        /// </summary>

        private void SetZAxisBinding(Axis3DBinding axisBinding)

        {

            m_zAxisBinding = axisBinding;

            Views.View3D.View3D view = this.OwnerNode as Views.View3D.View3D;

            if (view != null)

            {

                if (m_zAxisBinding == Axis3DBinding.Primary)

                    zAxis = view.m_ZAxisPrimary3D;

                else

                    zAxis = view.m_ZAxisSecondary3D;

            }

        }

        #endregion

#region Internal variables



        /// <summary>

        /// Gets or sets material. Can't be set in constructor, because Series itself is not yet instantiated.

        /// </summary>

        internal Material3D m_material = null;

        /// <summary>
        /// Axis references point into the owner view and are rebuilt from the bindings after load,
        /// so they are not serialized.
        /// </summary>
        [NonSerialized()]

        internal Axis3DBase xAxis = null;

        [NonSerialized()]

        internal Axis3DBase yAxis = null;

        [NonSerialized()]

        internal Axis3DBase zAxis = null;

        [NonSerialized()]

        internal Legends.Legend3D m_legend = null;

        /// <summary>

        /// Series mouse input object to legend box text.

        /// </summary>

        [NonSerialized()]

        internal LegendBoxMouseObject legendBoxObject = null;



        /// <summary>
        /// The highlight and mouse state is runtime-only and restarts as cleared after
        /// deserialization.
        /// </summary>
        [NonSerialized()]

        internal bool isHighlightSetByChart = false;

        [NonSerialized()]

        internal bool isHighlightSetByLegendBoxEvent = false;

        [NonSerialized()]

        internal bool isChildHighlighted = false;



        [NonSerialized()]

        internal bool m_bMouseInteractionPending = false;



        [NonSerialized()]

        internal float m_fLastHitDistance = -1f;



        [NonSerialized()]

        internal bool m_bRenderEnabled = true;



        #endregion

#region Protected variables

        /// <summary>

        /// Boolean to indicated if min/max has been calculated.

        /// </summary>

        [NonSerialized()]

        protected bool m_bMinMaxCalculated = false;



        /// <summary>

        /// Storage to min-max data, used for performance issues.

        /// </summary>

        [NonSerialized()]

        private PointDouble3D m_MinMaxMin = new PointDouble3D();



        /// <summary>

        /// Storage to min-max data, used for performance issues.

        /// </summary>

        [NonSerialized()]

        private PointDouble3D m_MinMaxMax = new PointDouble3D();



        #endregion

#region Public class



        /// <summary>Series value event arguments class.</summary>

        [DescriptionAttribute("Series value event arguments class.")]

        public class SeriesValueEventArguments : EventArgs

        {

            /// <summary>Constructor.</summary>

            /// <param name="value">value</param>

            /// <param name="series">series</param>

            public SeriesValueEventArguments(double value, SeriesBase3D series)

            {

                m_value = value;

                m_series = series;

            }



            /// <summary>Value.</summary>

            [DescriptionAttribute("Value.")]

            public double Value

            {

                get

                {

                    return m_value;

                }

            }



            /// <summary>Series.</summary>

            [DescriptionAttribute("Series.")]

            public SeriesBase3D Series

            {

                get

                {

                    return m_series;

                }

            }



            /// <summary>Value as string.</summary>

            [DescriptionAttribute("Value as string.")]

            public string ValueAsString

            {

                get

                {

                    return m_valueAsString;

                }



                set

                {

                    m_valueAsString = value;

                }

            }



            private double m_value;

            private SeriesBase3D m_series;

            private string m_valueAsString = "";

        }



        #endregion

#region Internal

        /// <summary>

        /// Destructor.

        /// </summary>

        ~SeriesBase3D()

        {

            Dispose();

        }



        /// <summary>

        /// Implicit converter to LegendBoxMouseObject.

        /// </summary>

        /// <param name="series">Series3D to cast as a mouse target.</param>

        /// <returns>Casted input series.</returns>

        public static implicit operator LegendBoxMouseObject(SeriesBase3D series)

        {

            // A null series throws here. The result is null if the legend object has not been
            // created yet.
            return series.legendBoxObject;

        }



        /// <summary>

        /// Disposes the series.

        /// </summary>

        public override void Dispose()

        {

            base.Dispose();

        }

        #region DLL level

        /// <summary>

        /// Clear data.

        /// </summary>

        public abstract void Clear();

        /// <summary>

        /// Reset axis references.

        /// </summary>

        internal virtual void ResetAxisReferences()
        {
            CreateReferences();
        }

        /// <summary>

        /// Gets number of datapoints.

        /// </summary>

        internal virtual int GetDataCount()

        {

            return GPB();

        }



        /// <summary>

        /// Gets min/max values.

        /// </summary>

        /// <param name="pMin">Minimum point</param>

        /// <param name="pMax">Maximum point</param>

        /// <returns>bool</returns>

        public virtual bool GetMinMaxValues(

            out PointDouble3D pMin,

            out PointDouble3D pMax)

        {

            // The bounds are cached until InvalidateData clears the flag. Callers receive new
            // copies, so changing the returned points never changes the cache.
            if (m_bMinMaxCalculated == true)

            {

                pMin = new PointDouble3D(m_MinMaxMin.X, m_MinMaxMin.Y, m_MinMaxMin.Z);

                pMax = new PointDouble3D(m_MinMaxMax.X, m_MinMaxMax.Y, m_MinMaxMax.Z);



                return true;

            }



            // An empty series reports failure with default points. Callers should check the return
            // value before using the bounds.
            int myCount = GetDataCount();

            if (myCount < 1)

            {

                pMin = new PointDouble3D();

                pMax = new PointDouble3D();



                return false;

            }



            // Each minimum starts at the largest double and each maximum at the smallest, so the
            // first point examined replaces both. Because the count is at least one here, no bound
            // stays at its seed value unless a point holds it, or unless the point's coordinate is
            // NaN. A NaN never passes either comparison.
            double xMin = double.MaxValue;

            double yMin = double.MaxValue;

            double zMin = double.MaxValue;

            double xMax = double.MinValue;

            double yMax = double.MinValue;

            double zMax = double.MinValue;



            // Bar series seed the Y range with their base level, so the bars' common baseline
            // always falls inside the Y bounds even when every data value lies above or below it.
            // For example, values 5 to 9 over a base level of 0 give Y bounds 0 to 9.
            if (this is BarSeries3D)

            {

                //set initial values

                yMin = (this as BarSeries3D).m_dBaseLevel;

                yMax = (this as BarSeries3D).m_dBaseLevel;

            }



            for (int i = 0; i < myCount; i++)

            {

                PointDouble3D p = GetRealDataPoint(i);



                if (p.X < xMin) xMin = p.X;

                if (p.Y < yMin) yMin = p.Y;

                if (p.Z < zMin) zMin = p.Z;

                if (xMax < p.X) xMax = p.X;

                if (yMax < p.Y) yMax = p.Y;

                if (zMax < p.Z) zMax = p.Z;

            }



            // Both the cache and the out parameters are filled from the same locals. The out
            // points are then replaced by new instances, so the caller never holds the cache
            // storage.
            pMin.X = m_MinMaxMin.X = xMin;

            pMin.Y = m_MinMaxMin.Y = yMin;

            pMin.Z = m_MinMaxMin.Z = zMin;

            pMax.X = m_MinMaxMax.X = xMax;

            pMax.Y = m_MinMaxMax.Y = yMax;

            pMax.Z = m_MinMaxMax.Z = zMax;



            pMin = new PointDouble3D(xMin, yMin, zMin);

            pMax = new PointDouble3D(xMax, yMax, zMax);



            // The flag is set only after the cache is fully written. A cached read therefore never
            // sees half-updated bounds.
            m_bMinMaxCalculated = true;



            return true;

        }



        /// <summary>

        /// Convert string to double.

        /// Priority goes for '.' character.

        /// Used in load functions.

        /// </summary>

        /// <param name="s">string</param>

        /// <returns>double</returns>

        internal double String2Double(string s)

        {

            double val = double.NaN;



            // Any parse failure is swallowed, and the NaN set above is returned instead. Callers
            // must test for NaN rather than catch an exception.
            try

            {

                // Commas become dots before invariant-culture parsing, so both "1,5" and "1.5"
                // read as 1.5. This also means a comma can never act as a thousands separator.
                s = s.Replace(',', '.');

                val = double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

            }

            catch

            {

            }



            return val;

        }



        /// <summary>

        /// Convert string to double.

        /// Uses priority character.

        /// Used in load functions.

        /// </summary>

        /// <param name="s">string</param>

        /// <returns>double</returns>

        internal double String2Double(string s, char row)

        {

            double val = double.NaN;



            try

            {

                // Commas are normalised to dots before the split on the given character, so the
                // separator passed in should not be a comma.
                s = s.Replace(',', '.');

                ChartTools.BreakToPartAndConvertToDouble(s, row, out val);

            }

            catch

            {

            }



            return val;

        }



        /// <summary>

        /// Convert string to float.

        /// Uses priority character.

        /// Used in load functions.

        /// </summary>

        /// <param name="s">string</param>

        /// <returns>float</returns>

        internal float String2Float(string s, char row)

        {

            float val = float.NaN;



            // Unlike the double overload, this one does not replace commas. Any failure leaves the
            // result as NaN.
            try { ChartTools.BreakToPartAndConvertToSingle(s, row, out val); }

            catch { }



            return val;

        }

        #endregion



        #endregion

    }

}
