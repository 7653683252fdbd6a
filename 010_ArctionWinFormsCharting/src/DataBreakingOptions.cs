using System;
using System.ComponentModel;

using System.Drawing.Design;
using System.ComponentModel.Design;

namespace Arction.WinForms.Charting
{
  /// <summary>
  /// Data gap settings.
  /// </summary>
  [Serializable]
  [Description("Data gap settings.")]
  public class DataBreakingOptions : ChartNode
  {

    /// <summary>
    /// Data gap enabled state.
    /// </summary>
    [Description("Data gap enabled state.")]
    public bool Enabled
    {
      get
      {
        return this.m_bEnabled;
      }
      set
      {
        // Change notification is raised only when the value really changes.
        bool flag = this.m_bEnabled != value;
        this.m_bEnabled = value;
        if (flag)
        {
          this.WEC(this, this, 0, "");
        }
      }
    }

    internal bool m_bEnabled;

    /// <summary>
    /// Data gap defining value.
    /// </summary>
    [Description("Data gap defining value.")]
    public double Value
    {
      get
      {
        return this.m_dValue;
      }
      set
      {
        bool flag = this.m_dValue != value;
        this.m_dValue = value;
        // The NaN state is cached because NaN never compares equal, so checks must use IsNaN. NaN
        // is the default.
        this.m_bValueIsNaN = double.IsNaN(this.m_dValue);
        if (flag)
        {
          this.WEC(this, this, 0, "");
        }
      }
    }

    internal double m_dValue = double.NaN;

    /// <summary>
    /// Not serialized; its default of true matches the NaN default of the value.
    /// </summary>
    [NonSerialized]
    internal bool m_bValueIsNaN = true;

    /// <summary>Whether the line breaks at NaN values (the break value is NaN).</summary>
    internal bool BreakOnNaN
    {
      get { return m_bValueIsNaN; }
    }

    internal bool IsValueNaN
    {
      get { return m_bValueIsNaN; }
    }

    internal bool UseNaN
    {
      get { return m_bValueIsNaN; }
    }

    internal bool m_bUseNaN
    {
      get { return m_bValueIsNaN; }
    }

    /// <summary>Whether the break value is compared with X (true) or Y values; these options have no axis setting,
    /// so Y.</summary>
    internal bool m_eAxisXY
    {
      get { return false; }
    }

    public DataBreakingOptions()
    {
    }

    public DataBreakingOptions(ChartNode owner) : base(owner)
    {
    }

    public override string ToString()
    {
      return "";
    }
  }
}
