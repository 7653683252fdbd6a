/*
 * Holds the visibility, font, colour and number-format settings for contour line labels as a chart
 * node. Every property setter stores the value and then calls WEC with this node, even when the
 * value has not changed. The node owns its Font and disposes it when the font is replaced or when
 * the node is disposed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using A;

namespace Arction.WinForms.Charting
{
  /// <summary>
  /// Contour Line Label settings.
  /// </summary>
  [Serializable]
  [Description("Contour Line Label settings.")]
  public class ContourLineLabels : ChartNode
  {

    /// <summary>
    /// Is text visible or not.
    /// </summary>
    [DefaultValue(false)]
    [Description("Is text visible or not.")]
    public bool Visible
    {
      get
      {
        return this.m_bVisible;
      }
      set
      {
        this.m_bVisible = value;
        this.WEC(this, this, 0, "");
      }
    }

    internal bool m_bVisible;

    /// <summary>
    /// Contour Label font.
    /// </summary>
    [Description("Contour Label font.")]
    public Font Font
    {
      get
      {
        return this.m_font;
      }
      set
      {
        // SetFont disposes the previous font unless the same object is assigned again, and falls
        // back to a default font for null, so this setter never leaves Font null.
        this.SetFont(value);
        this.WEC(this, this, 0, "");
      }
    }

    internal Font m_font;

    /// <summary>
    /// Color.
    /// </summary>
    [Description("Color.")]
    [DefaultValue(typeof(Color), "Black")]
    public Color Color
    {
      get
      {
        return this.m_color;
      }
      set
      {
        this.m_color = value;
        this.WEC(this, this, 0, "");
      }
    }

    internal Color m_color = Color.Black;

    /// <summary>
    /// Labels number format.
    /// </summary>
    [Description("Labels number format.")]
    [DefaultValue(typeof(string), "0.0")]
    public string LabelsNumberFormat
    {
      get
      {
        return this.m_strLabelsNumberFormat;
      }
      set
      {
        this.m_strLabelsNumberFormat = value;
        this.WEC(this, this, 0, "");
      }
    }

    internal string m_strLabelsNumberFormat = A.HM.C(5796);


    public ContourLineLabels()
    {
      InitializeDefaults();
    }

    public ContourLineLabels(ChartNode owner) : base(owner)
    {
      InitializeDefaults();
    }

    /// <summary>
    /// The font is disposed only when disposing is true, but the reference is dropped in both
    /// cases.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && m_font != null)
      {
        m_font.Dispose();
      }
      m_font = null;
      base.Dispose(disposing);
    }

    /// <summary>
    /// Any existing font is disposed first, so repeated calls do not leave undisposed fonts behind.
    /// </summary>
    private void CreateDefaultFont()
    {
      if (m_font != null)
      {
        m_font.Dispose();
      }
      m_font = A.EB.C(A.DB.SC);
    }

    private void SetFont(Font font)
    {
      // The reference check stops the font being stored from being disposed when the current font
      // is assigned again.
      if (m_font != null && !object.ReferenceEquals(m_font, font))
      {
        m_font.Dispose();
      }
      m_font = font;
      if (m_font == null)
      {
        CreateDefaultFont();
      }
    }

    public override string ToString()
    {
      return "";
    }

    private void InitializeDefaults()
    {
      CreateDefaultFont();
      m_color = Color.Black;
    }
  }
}
