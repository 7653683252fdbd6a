using System;
using System.Windows.Markup;

namespace Arction.Wpf.Charting.OverlayElements
{
   /// <summary>
   /// Overlay element base class.
   /// Every overlay UI element in LightningChart is derived from this class, that allows user to change many aspects 
   /// like background color, border thickness, and so on.
   /// </summary>
   [Serializable]
	[System.ComponentModel.TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
   [System.ComponentModel.Description("Overlay element base class")]
   public class OverlayElement : ChartNode, A.H, IDisposable
   {
      #region members

      internal Fill m_fill;
      internal double m_dAngle = 0.0;
      internal PointFloatXY m_pnAnchor;
      internal PointFloatXY m_pnLocation;
      internal SizeFloatXY m_size;
      internal bool m_bLimitInsideGraphMargins;
      internal bool m_bVisible = true;
      internal Shadow m_shadow;
      internal Border m_border;

      #endregion

      #region construction

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="owner">Owner chart node.</param>
      public OverlayElement(IChartNode owner)
         : base(owner)
      {
         // Construct is virtual and runs from the base constructor, so an override runs before the
         // derived class's own constructor body.
         this.Construct();
      }

      /// <summary>
      /// Constructor
      /// </summary>
      public OverlayElement()
         : base()
      {
         this.Construct();
      }

      /// <summary>
      /// Creates the default sub-objects.
      /// </summary>
      protected virtual void Construct()
      {
         // Construct can be called again on a live object, so each old sub-object is disposed
         // before it is replaced.
         if (m_shadow is Shadow)
            m_shadow.Dispose();
         m_shadow = new Shadow(this);       
         // Semi-transparent black shadow, offset 2 px right and 2 px down.
         m_shadow.m_color = System.Drawing.Color.FromArgb(100, System.Drawing.Color.Black);
         m_shadow.m_offset.m_iX = 2;
         m_shadow.m_offset.m_iY = 2;
         m_shadow.m_bVisible = true;
        
         if (m_fill is Fill)
            m_fill.Dispose();
         m_fill = new Fill(this);
         m_fill.m_enumStyle = RectFillStyle.ColorOnly;
         // Alpha 150 of 255 makes the default fill about 59% opaque.
         m_fill.m_color = System.Drawing.Color.FromArgb(150, System.Drawing.Color.White);
         m_fill.m_colorGradient = System.Drawing.Color.FromArgb(150, System.Drawing.Color.Orange);
         m_fill.m_dGradientDirection = 270.0;

         if (m_border is Border)
            m_border.Dispose();
         m_border = new Border(this);
         m_border.m_color1 = System.Drawing.Color.FromArgb(150, System.Drawing.Color.Gray);
         m_border.m_color2 = System.Drawing.Color.FromArgb(150, System.Drawing.Color.Black);
         m_border.m_fWidth = 2;
         // Border colors and width are set but not drawn while the style is None.
         m_border.m_style = Arction.RenderingDefinitions.BorderType.None;

         if (m_pnLocation is PointFloatXY)
            m_pnLocation.Dispose();
         m_pnLocation = new PointFloatXY(this, 10f, 10f);
         if (m_size is SizeFloatXY)
            m_size.Dispose();
         m_size = new SizeFloatXY(this, 40f, 20f);
         if (m_pnAnchor is PointFloatXY)
            m_pnAnchor.Dispose();
         // Anchor (0.5, 0.5) is the element's centre, so by default rotation and growth are around
         // the middle.
         m_pnAnchor = new PointFloatXY(this, 0.5f, 0.5f);
      }

      ///<summary>
      ///Does clean up
      ///</summary>
      protected override void Dispose(bool disposing)
      {
         // Sub-objects are disposed only on explicit disposal; the references are cleared either
         // way.
         if (disposing)
         {
            if (m_fill is Fill)
               m_fill.Dispose();
            if (m_border is Border)
               m_border.Dispose();
            if (m_shadow is Shadow)
               m_shadow.Dispose();
            if (m_size is SizeFloatXY)
               m_size.Dispose();

            if (m_pnAnchor is PointFloatXY)
               m_pnAnchor.Dispose();
            if (m_pnLocation is PointFloatXY)
               m_pnLocation.Dispose();
         }

         m_border = null;
         m_shadow = null;
         m_size = null;
         m_fill = null;
         m_pnAnchor = null;
         m_pnLocation = null;

         base.Dispose(disposing);
      }
      #endregion //construction

      #region public members

      /// <summary>
      ///   Gets or sets element rotation angle, in degrees.
      /// </summary>
      [System.ComponentModel.DefaultValue(typeof(double), "0")]
      [System.ComponentModel.Description("Element rotation angle, in degrees.")]
      public double RotateAngle
      {
         get { return m_dAngle; }
         set
         {
            m_dAngle = value;
            // Every setter calls SDC with flags 0 and an empty message to report the change.
            SDC(this, this, 0U, "");
         }
      }

      /// <summary>
      /// Gets/sets Anchor Point coordinates. 
      /// Anchor points define the point of transform on overlay object and element expansion location. 
      /// For example by using Anchor point (0.5f, 0.5f), radial gauge (overlay object) will expand and rotation transforms are executed from the center point of the gauge (middle of the object).
      /// Coordinates are given normalized range from (0,0), left-bottom corner to (1,1), right-top corner.
      /// Setting anchor point to (0,0) places left-bottom corner site of overlay object to the defined overlay object location and anchor expansion direction is from left to right.
      /// Anchor point can be also defined outside of the overlay object (for ex. (10f, 50f)), which can be used for ex. to rotate gauges in circular motion.
      /// </summary>
      [System.ComponentModel.Description("Location where the anchor point is placed.")]
      public PointFloatXY Anchor
      {
         get { return m_pnAnchor; }
         set
         {
            // The old object is disposed only when it is replaced by a different one; setting the
            // same instance again keeps it alive.
            if (m_pnAnchor is PointFloatXY && m_pnAnchor != value)
               m_pnAnchor.Dispose();

            m_pnAnchor = value;
            SDC(this, this, 0U, "");
         }
      }

      /// <summary>
      ///   Gets/sets Location coordinates. 
      ///   Coordinates are given normalized range from (0,0), left-bottom corner to (1,1), right-top corner.
      /// </summary>
      [System.ComponentModel.Description("Location where the anchor point is placed.")]
      public PointFloatXY Location
      {
         get { return m_pnLocation; }
         set
         {
            if (m_pnLocation is PointFloatXY && m_pnLocation != value)
               m_pnLocation.Dispose();

            m_pnLocation = value;
            SDC(this, this, 0U, "");
         }
      }

      /// <summary>
      ///   Gets/sets Size. 
      /// </summary>
      [System.ComponentModel.Description("Size.")]
      public SizeFloatXY Size
      {
         get { return m_size; }
         set
         {
            if (m_size is SizeFloatXY && m_size != value)
               m_size.Dispose();

            m_size = value;
            SDC(this, this, 0U, "");
         }
      }

      /// <summary>
      ///   Gets/sets limit the element inside graph margins property.
      /// </summary>
      [System.ComponentModel.DefaultValue(false)]
      [System.ComponentModel.Description("If set, limits the element graph margins area.")]
      public bool LimitInsideGraphMargins
      {
         get { return m_bLimitInsideGraphMargins; }
         set
         {
            m_bLimitInsideGraphMargins = value;
            SDC(this, this, 0U, "");
         }
      }


      /// <summary>
      /// Gets or sets element visibility.
      /// </summary>
      [System.ComponentModel.Description("Is element visible.")]
      [System.ComponentModel.DefaultValue(true)]
      public bool Visible
      {
         get { return m_bVisible; }
         set
         {
            m_bVisible = value;
            SDC(this, this, 0U, "");
         }
      }

      /// <summary>
      ///   Element's shadow properties.
      /// </summary>
      [System.ComponentModel.Description("Shadow beneath the object.")]
      public Shadow Shadow
      {
         get { return m_shadow; }
         set
         {
            if (m_shadow is Shadow && m_shadow != value)
               m_shadow.Dispose();

            m_shadow = value;
            SDC(this, this, 0U, "");
         }
      }

      /// <summary>
      ///   Element's border properties.
      /// </summary>
      [System.ComponentModel.Description("Border around the object.")]
      public Border Border
      {
         get { return m_border; }
         set
         {
            if (m_border is Border && m_border != value)
               m_border.Dispose();

            m_border = value;
            SDC(this, this, 0U, "");
         }
      }

      /// <summary>
      /// Fill properties, like color/texture.
      /// </summary>
      [System.ComponentModel.Description("Fill.")]
      public Fill Fill
      {
         get { return m_fill; }
         set
         {
            // Unlike the other setters, the new fill is re-parented with TDC. Assigning null
            // throws on that TDC call after the old fill has already been disposed.
            if (m_fill != value)
            {
               if (m_fill is Fill)
                  m_fill.Dispose();

               m_fill = value;
               m_fill.TDC(this);
            }

            SDC(this, this, 0U, "");
         }
      }

#endregion

      /// <summary>
      /// This function is called after this object is deserialized.
      /// </summary>
      /// <param name="context">StreamingContext describes the source and destination of a given serialized stream.</param>
      [System.Runtime.Serialization.OnDeserialized]
      protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
      {
         // Sets owner links again after deserialization; the sub-objects are restored without
         // their owner references.
         this.TDC(this);
      }

      internal override void SDC(object sender, object source, uint flags, string message)
      {
         base.SDC(sender, source, flags, message);
      }

      #region A.H Members
         
      /// <summary>
      /// Re-parents every non-null sub-object to this element. It returns true if any of them
      /// reported a change.
      /// </summary>
      internal override bool TDC(A.A node)
      {
         bool result = base.TDC(node);
         
         if (m_shadow is Shadow)
            result |= m_shadow.TDC(this);
         if (m_fill is Fill)
            result |= m_fill.TDC(this);
         if (m_border is Border)
            result |= m_border.TDC(this);
         if (m_pnLocation is PointFloatXY)
            result |= m_pnLocation.TDC(this);
         if (m_size is SizeFloatXY)
            result |= m_size.TDC(this);
         if (m_pnAnchor is PointFloatXY)
            result |= m_pnAnchor.TDC(this);

         return result;
      }
   		
      void A.H.GEC()
      {
         if (m_fill is Fill)
            m_fill.GEC();
      }
      #endregion

      /// <summary>
      /// Debugger visualisation
      /// </summary>
      public override string ToString()
      {
         return "";
      }
   }
}
