/*
 * Draws a vertical fill bar whose height, up to 152 units, tracks Value within the Minimum–Maximum
 * range, and six scale labels beside it. A change to Value goes through ValueChangedCallback to
 * SetValue, which maps Value to a height using Offset and Factor. A change to Minimum or Maximum
 * goes through RangeChangedCallback, which recomputes Offset and Factor, rewrites the labels and
 * then redraws the bar, so the bar follows a new range without a new Value. Offset and Factor are
 * set only by range changes; until then Factor stays 0 and the bar height stays 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PumpControl_UI.UserControls;

public partial class UCGaugeProgressBar
{
    public UCGaugeProgressBar()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Value redraws the bar on change, while Minimum and Maximum share one callback that rebuilds
    /// the mapping and the labels; the two alarm flags register no metadata and so run no callback.
    /// </summary>
    private static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(float),
        typeof(UCGaugeProgressBar), new PropertyMetadata(ValueChangedCallback));
    private static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum",
        typeof(float), typeof(UCGaugeProgressBar), new PropertyMetadata(RangeChangedCallback));
    private static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum",
        typeof(float), typeof(UCGaugeProgressBar), new PropertyMetadata(RangeChangedCallback));
    private static readonly DependencyProperty MinAlarmActiveProperty = DependencyProperty.Register("MinAlarmActive",
        typeof(bool), typeof(UCGaugeProgressBar), null);
    private static readonly DependencyProperty MaxAlarmActiveProperty = DependencyProperty.Register("MaxAlarmActive",
        typeof(bool), typeof(UCGaugeProgressBar), null);

    public float Value { get => (float)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

    public float Minimum  { get => (float)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
    
    public float Maximum { get => (float)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }

    public bool MinAlarmActive { get => (bool)GetValue(MinAlarmActiveProperty); set => SetValue(MinAlarmActiveProperty, value); }
    
    public bool MaxAlarmActive { get => (bool)GetValue(MaxAlarmActiveProperty); set => SetValue(MaxAlarmActiveProperty, value); }
    
    /// <summary>
    /// Write-only: true mirrors the gauge horizontally through StScale and shows the left label
    /// column instead of the right one; false restores both.
    /// </summary>
    public bool Reversed
    {
        set
        {
            if (value)
            {
                StScale.ScaleX = -1;
                GdLabelsLeft.Visibility = Visibility.Visible;
                GdLabelsRight.Visibility = Visibility.Collapsed;
            }
            else
            {
                StScale.ScaleX = 1;
                GdLabelsLeft.Visibility = Visibility.Collapsed;
                GdLabelsRight.Visibility = Visibility.Visible;
            }
        }
    }

    private float Offset { get; set; }
    private float Factor { get; set; }

    /// <summary>
    /// Ignores its argument and maps the Value property; e.g. Minimum 0 and Maximum 10 give Factor
    /// 15.2, so Value 5 yields height 76, and results below 0 or above 152 are clamped to those
    /// bounds.
    /// </summary>
    private void SetValue(float value)
    {
        float height = (Value - Offset) * Factor;
        if (height < 0)
            GdProgress.Height = 0;
        else if (height > 152)
            GdProgress.Height = 152;
        else
            GdProgress.Height = height;
    }
    
    private void SetFactor()
    {
        Offset = Minimum;

        // 152 is the same full height SetValue clamps to, so Maximum maps to 152 and Minimum to 0.
        float bottom = 152;
        Factor = bottom / (Maximum - Minimum);
    }

    private void SetScale()
    {
        float range = Maximum - Minimum;
        // The range is split into five equal steps for six labels; e.g. Minimum 0 and Maximum 100
        // give 0, 20, 40, 60, 80, 100.
        float middle = range / 5;

        // One decimal place only when Maximum is below 10; e.g. Minimum 0 and Maximum 3 give 0,
        // 0.6, 1.2, 1.8, 2.4, 3.
        int decimals = Maximum < 10 ? 1 : 0;
        
        TbLabel1.Text = Minimum.ToString();
        TbLabel2.Text = Math.Round(Minimum + middle, decimals).ToString();
        TbLabel3.Text = Math.Round(Minimum + 2 * middle, decimals).ToString();
        TbLabel4.Text = Math.Round(Minimum + 3 * middle, decimals).ToString();
        TbLabel5.Text = Math.Round(Minimum + 4 * middle, decimals).ToString();
        TbLabel6.Text = Maximum.ToString();
    
    }

    private static void ValueChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
    {
        if (dependencyObject is UCGaugeProgressBar gauge)
        {
            gauge.SetValue(gauge.Value);
        }
    }
    private static void RangeChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
    {
        if (dependencyObject is UCGaugeProgressBar gauge)
        {
            // Factor must be updated before the redraw, and the 0 passed in has no effect because
            // SetValue reads Value.
            gauge.SetFactor();
            gauge.SetScale();
            gauge.SetValue(0);
        }
    }
}
