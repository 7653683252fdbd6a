/*
 * Key for text rendering, built from font, text, angle and quality and compared with small
 * tolerances on angle and font size. Validity (angle not NaN, font and text not null) is
 * recomputed lazily after the Font, Text or Angle setter runs. An invalid key reports a default
 * font, empty text and angle 0 instead of its stored values. Color and alignments travel with the
 * key but take no part in hashing or equality, and CopyAppearance moves them between keys.
 */
using Arction.RenderingDefinitions;
using System;

internal struct TextRenderKey
{
    private const Double AngleTolerance = 0.001;
    private const string EmptyText = "";  // empty text string

    #region Private member fields
    private SharedFont m_font;
    private string m_text;
    private int m_color;
    private Double m_angle;
    private bool m_isValid;
    /// <summary>
    /// False in a default-constructed key, so such a key stays invalid until Font, Text or Angle is
    /// set.
    /// </summary>
    private bool m_validityDirty;
    #endregion

    #region Public member fields
    public FontsRenderingQuality Quality;

    public Alignment HorizontalAlignment;

    public Alignment VerticalAlignment;
    #endregion

    #region private static readonly

    /// <summary>
    /// Returned by Font while the key is invalid.
    /// </summary>
    private static readonly SharedFont DefaultFont = new SharedFont(tgkyp.hmfno(22143), 10, SharedFontStyle.Normal, SharedFontWeight.Normal, 10, 16);

    #endregion

    #region Properties

    /// <summary>
    /// Runs UpdateValidity only after a setter has flagged a change. The struct is passed by value,
    /// so an update made on a copy, such as a parameter, does not reach the original.
    /// </summary>
    internal bool IsValid
    {
        get
        {
            if (m_validityDirty)
            {
                UpdateValidity();
            }
            return m_isValid;
        }
    }

    public SharedFont Font
    {
        get
        {
            if (IsValid)
            {
                return m_font;
            }
            return DefaultFont;
        }
        set
        {
            m_font = value;
            m_validityDirty = true;
        }
    }

    public string Text
    {
        get
        {
            if (!IsValid)
            {
                return EmptyText;
            }
            return m_text;
        }
        set
        {
            m_text = value;
            m_validityDirty = true;
        }
    }

    public ColorRD Color
    {
        // Wrap it.
        get
        {
            return new ColorRD(m_color);
        }
        set
        {
            // Stored as ARGB in the same field that ColorArgb reads and writes.
            m_color = value.ToArgb();
        }
    }

    public int ColorArgb
    {
        get
        {
            return m_color;
        }
        set
        {
            m_color = value;
        }
    }

    public Double Angle
    {
        get
        {
            if (IsValid)
            {
                return m_angle;
            }
            return 0;
        }
        set
        {
            m_angle = value;
            m_validityDirty = true;
        }
    }
    #endregion

    #region Internal methodss

    /// <summary>
    /// The angle is truncated to three decimals before hashing, so 45.0007 and 45.0004 both hash as
    /// 45.0. An invalid key hashes the substituted default font, empty text and angle 0 through the
    /// getters.
    /// </summary>
    public override int GetHashCode()
    {
        int hashCode;
        if (!IsValid)
        {
            hashCode = 3 * tgkxa.mhvra(Font) + Text.GetHashCode() + (Math.Floor(Angle * 1000) / 1000).GetHashCode() + (int)Quality;
        }
        else
        {
            hashCode = 3 * tgkxa.mhvra(m_font) + m_text.GetHashCode() + (Math.Floor(m_angle * 1000) / 1000).GetHashCode() + (int)Quality;
        }
        return hashCode;
    }

    /// <summary>
    /// The cast throws for anything that is not a TextRenderKey, including null.
    /// </summary>
    public override bool Equals(object obj)
    {
        return EqualsKey((TextRenderKey)obj);
    }

    /// <summary>
    /// For a valid key, the other key must also be valid, and then length, angle within 0.001, font
    /// size within 0.01, text, family, style and quality are compared, cheaper checks first; angles
    /// 1.0 and 1.0005 match, while 1.0 and 1.002 do not. An invalid key compares both sides through
    /// the getters, so it equals any key that shows the default font, empty text, angle 0 and the
    /// same quality.
    /// </summary>
    public bool EqualsKey(TextRenderKey obj)
    {
        if (IsValid)
        {
            return obj.IsValid &&
                   m_text.Length == obj.m_text.Length &&
                   Math.Abs(m_angle - obj.m_angle) < AngleTolerance &&
                   Math.Abs(m_font.Size - obj.m_font.Size) < (double)0.01 &&
                   m_text.Equals(obj.m_text) &&
                   m_font.Family.Equals(obj.m_font.Family) &&
                   m_font.Style == obj.m_font.Style &&
                   Quality == obj.Quality
           ;
        }
        else
        {
            return Text.Length == obj.Text.Length &&
                   Math.Abs(Angle - obj.Angle) < AngleTolerance &&
                   Math.Abs(Font.Size - obj.Font.Size) < (double)0.01 &&
                   Text.Equals(obj.Text) &&
                   Font.Family.Equals(obj.Font.Family) &&
                   Font.Style == obj.Font.Style &&
                   Quality == obj.Quality
            ;
        }
    }

    public override string ToString()
    {
        return base.ToString();
    }

    #endregion

    #region Validity

    /// <summary>
    /// A NaN angle, a null font or null text makes the key invalid.
    /// </summary>
    private void UpdateValidity()
    {
        // True if angle, font and text are all set.
        m_isValid = !double.IsNaN(m_angle) &&
               m_font != null &&
               m_text != null;
    }

    #endregion

    /// <summary>
    /// Copies only alignment and color, which equality ignores.
    /// </summary>
    internal void CopyAppearance(TextRenderKey obj)
    {
        HorizontalAlignment = obj.HorizontalAlignment;
        VerticalAlignment = obj.VerticalAlignment;
        m_color = obj.m_color;
    }
}
