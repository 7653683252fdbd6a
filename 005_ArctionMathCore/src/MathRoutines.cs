/*
 * Rounds doubles and floats to the nearest int, clamping to the int range, and overwrites NaN
 * entries of an array in place with a given value. Each method stands alone and no state is
 * shared.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Runtime.InteropServices;

namespace Arction.MathCore
{
  [Description("Math routines")]
  [ComVisible(true)]
  public class MathRoutines
  {

    const float cfPI_Per2 = (float)(Math.PI / 2.0);
    const double cdPI_Per2 = Math.PI / 2.0;

    #region Convert to integer

    [Description("Convert double value to nearest integer. The fast way.")]
    public static int RoundToInt(double x)
    {
      // Values outside the int range clamp before the cast. Rounding is half away from zero: 2.5
      // gives (int)3.0 = 3, and -2.5 gives (int)-3.0 = -3.
      if (x > int.MaxValue)
        return int.MaxValue;
      else if (x < int.MinValue)
        return int.MinValue;
      else if (x < 0)
        return (int)(x - 0.5);
      else
        return (int)(x + 0.5);
    }
    [Description("Convert float value to nearest integer. The fast way.")]
    public static int RoundToInt(float x)
    {
      if (x > int.MaxValue)
        return int.MaxValue;
      else if (x < int.MinValue)
        return int.MinValue;
      else if (x < 0)
        return (int)(x - 0.5);
      else
        return (int)(x + 0.5);
    }

    #endregion

    public static void ReplaceNaNs(double[] array, double value)
    {
      // Needs a non-null array; NaN slots are overwritten in place.
      int count = array.Length;
      for (int i = 0; i < count; i++)
      {
        if (double.IsNaN(array[i]))
          array[i] = value;
      }
    }

    public static void ReplaceNaNs(float[] array, float value)
    {
      int count = array.Length;
      for (int i = 0; i < count; i++)
      {
        if (float.IsNaN(array[i]))
          array[i] = value;
      }
    }
  }
}
