/*
 * Describes how a rectangle is filled: a style, a main color, a gradient color, a gradient type
 * and direction, and a bitmap fill. Every property setter stores its value and then reports the
 * change through ChildPropertyChanged with flags 0. The bitmap fill is a child node: both
 * constructors create a default one through Construct, and assigning null to Bitmap builds a fresh
 * default instead. SetSubNodeOwners and OnDeserialized point the bitmap fill back at this fill.
 * CreateCopy builds a new fill under the source's owner and copies its fields across, and Dispose
 * releases the bitmap fill.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using A;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
  /// <summary>
  /// Fill class that can be applied to a rectangle.
  /// </summary>
  [Serializable, TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter)), Description("Fill class that can be applied to a rectangle.")]
  public class EventMarkerFill : ChartNode, IDisposable
  {
    /// <summary>
    /// The defaults give a color-only white fill, with a grey second color and a linear gradient
    /// type.
    /// </summary>
    internal RectFillStyle m_enumStyle = RectFillStyle.ColorOnly;
    internal Color m_color = Color.White;
    internal Color m_colorGradient = Color.FromArgb(255, 140, 140, 140);
    internal GradientFill m_enumGradientFillType = GradientFill.Linear;
    internal Direction m_enumGradientDirection;
    internal BitmapFill m_bitmapFill;

    // The fill's owner node, as CreateCopy hands it to the copy (written for this build from that caller).
    internal IChartNode A
    {
      // Returns null when the stored owner is not an IChartNode.
      get { return m_owner as IChartNode; }
    }

    /// <summary>
    /// Fill constructor.
    /// </summary>
    public EventMarkerFill()
    {
      this.Construct();
    }
    /// <summary>
    /// Fill constructor.
    /// </summary>
    /// <param name="owner">Owner of this fill.</param>
    public EventMarkerFill(IChartNode owner)
      : base(owner)
    {
      this.Construct();
    }

    /// <summary>
    /// Create bitmap fill.
    /// </summary>
    protected virtual void CreateBitmapFill()
    {
      // Passing this makes the new bitmap fill a child of this fill, so its changes can reach this
      // node.
      this.m_bitmapFill = new BitmapFill(this);
    }

    #region Cloning
    /// <summary>
    /// Clone a fill.
    /// </summary>
    /// <returns></returns>
    internal static EventMarkerFill CreateCopy(EventMarkerFill source, bool mode)
    {
      // A null source yields a null copy rather than an exception.
      if (source == null)
        return null;
      // The copy is built under the source's owner, not under the source itself. Its constructor
      // already creates a default bitmap fill, which is replaced below only when the source has
      // one.
      EventMarkerFill refl = new EventMarkerFill(source.A);
      if (source.m_bitmapFill != null)
        refl.m_bitmapFill = BitmapFill.VXB(source.m_bitmapFill, mode);
      refl.m_color = source.m_color;
      refl.m_colorGradient = source.m_colorGradient;
      refl.m_enumGradientFillType = source.m_enumGradientFillType;
      refl.m_enumGradientDirection = source.m_enumGradientDirection;
      refl.m_enumStyle = source.m_enumStyle;
      return refl;
    }
    #endregion

    /// <summary>
    /// Dispose all allocated objects.
    /// </summary>
    ~EventMarkerFill()
    {
      this.Dispose();
    }
    public void Dispose()
    {
      // Clearing the field after disposing means a second call, such as the finalizer after an
      // explicit Dispose, finds null and does nothing.
      if (m_bitmapFill != null)
      {
        m_bitmapFill.Dispose();
        m_bitmapFill = null;
      }
    }

    private void SetBitmapFill(BitmapFill bitmapFill)
    {
      m_bitmapFill = bitmapFill;
      // A null argument is not kept: a new default bitmap fill takes its place, so Bitmap is
      // non-null again after the assignment.
      if ((m_bitmapFill != null))
        m_bitmapFill.SetSubNodeOwners(this);
      else
        CreateBitmapFill();
    }

    public override bool SetSubNodeOwners(IChartNode ownerNode)
    {
      bool bTellParent = base.SetSubNodeOwners(ownerNode);
      // The |= keeps the result true if either the base node or the bitmap fill asked to notify
      // the parent.
      bTellParent |= m_bitmapFill.SetSubNodeOwners(this);
      return bTellParent;
    }
    [OnDeserialized]
    protected void OnDeserialized(StreamingContext context)
    {
      // Deserialization does not run the constructors, so the child bitmap fill is re-linked to
      // this fill here.
      this.SetSubNodeOwners(this);
    }

    #region Properties
    /// <summary>Fill style.</summary>
    [DefaultValue(RectFillStyle.ColorOnly), Description("Fill style.")]
    public RectFillStyle Style
    {
      get
      {
        return m_enumStyle;
      }
      set
      {
        m_enumStyle = value;
        // The notification is sent even when the new value equals the old one.
        ChildPropertyChanged(this, this, 0, "");
      }
    }
    /// <summary>Fill color.</summary>
    [DefaultValue(typeof(Color), "White"), Description("Fill color.")]
    public Color Color
    {
      get
      {
        return this.m_color;
      }
      set
      {
        this.m_color = value;
        this.ChildPropertyChanged(this, this, 0, "");
      }
    }
    /// <summary>Gradient color.</summary>
    [Description("Gradient color.")]
    public Color GradientColor
    {
      get
      {
        return this.m_colorGradient;
      }
      set
      {
        this.m_colorGradient = value;
        this.ChildPropertyChanged(this, this, 0, "");
      }
    }
    /// <summary>Gradient direction.</summary>
    [DefaultValue(Direction.None), Description("Gradient direction.")]
    public Direction GradientDirection
    {
      get
      {
        return this.m_enumGradientDirection;
      }
      set
      {
        this.m_enumGradientDirection = value;
        this.ChildPropertyChanged(this, this, 0, "");
      }
    }
    /// <summary>Gradient fill type.</summary>
    [DefaultValue(GradientFill.Linear), Description("Gradient fill type.")]
    public GradientFill GradientFill
    {
      get
      {
        return this.m_enumGradientFillType;
      }
      set
      {
        this.m_enumGradientFillType = value;
        this.ChildPropertyChanged(this, this, 0, "");
      }
    }
    /// <summary>Bitmap fill options.</summary>
    [Description("Bitmap fill options.")]
    public BitmapFill Bitmap
    {
      get
      {
        return this.m_bitmapFill;
      }
      set
      {
        // The bitmap is replaced before the change is reported, so listeners already see the new,
        // or newly created default, bitmap fill.
        this.SetBitmapFill(value);
        this.ChildPropertyChanged(this, this, 0, "");
      }
    }

    #endregion Properties

    protected virtual void Construct()
    {
      // Subclasses can override Construct, but both constructors call it, so any override must
      // still create the bitmap fill, for example by calling this base method.
      this.CreateBitmapFill();
    }
  }
}
