/*
 * Static numeric helpers: rounding to int with clamping, in-place NaN replacement, conversion
 * between degrees, grads and radians (with optional text formatting), least-squares line and
 * polynomial regression, and population standard deviation. LinearRegression first solves slope
 * and intercept with LinearFitSolveFactors and then evaluates the line at the requested x values.
 * PolynomialRegression hands the fitting to LeastSquaresFitting and returns its computed values.
 * The only shared state is the three static format strings used by the string conversions.
 */
using System;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Math routines
	/// </summary>
	[Description("Math routines")]
	public partial class MathRoutines
	{
		#region --- Private structures & Enumerations -------------------------------------------
		private const float  FloatHalfPi = (float)(System.Math.PI / 2);
		private const double doHalfPi = System.Math.PI / 2;
		#endregion

		#region --- Private fields ------------------------------------------------------
		/// <summary>
		/// These are static and shared by every caller. "f4" is fixed-point with four decimals, so
		/// changing one value affects all later string conversions.
		/// </summary>
		private static System.String m_sDefaultRadianAsDegreesFormat
			= "f4";
		private static System.String m_sDefaultRadianAsGradsFormat
			= "f4";
		private static System.String m_sDefaultRadiansFormat
			= "f8";
		#endregion
		
		#region --- Constructors & Destructors -------------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		public MathRoutines()
		{
		}
		#endregion

		#region --- Public routines ------------------------------------------------------
		/// <summary>
		/// Convert double value to nearest integer. The fast way.
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		[Description("Convert double value to nearest integer. The fast way.")]
		public static int RoundToInt(double x)
		{
			// Clamping comes before the cast because casting an out-of-range double to int in
			// unchecked code gives an unspecified result. Halves round away from zero: 2.5 becomes
			// 3, -2.5 becomes (int)(-3.0) = -3, and -2.4 becomes (int)(-2.9) = -2.
			if (x > Int32.MaxValue)
				return Int32.MaxValue;
			if (x < Int32.MinValue)
				return Int32.MinValue;
			if (x < 0)
				return (int)(x - 0.5);
			return (int)(x + 0.5);
		}

		/// <summary>
		/// Convert float value to nearest integer. The fast way.
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		[Description("Convert float value to nearest integer. The fast way.")]
		public static int RoundToInt(float x)
		{
			// The comparisons convert the int bounds to float, and x ± 0.5 is computed in double.
			// Rounding follows the same away-from-zero rule as the double overload.
			if (x > Int32.MaxValue)
				return Int32.MaxValue;
			if (x < Int32.MinValue)
				return Int32.MinValue;
			if (x < 0)
				return (int)(x - 0.5);
			return (int)(x + 0.5);
		}

		/// <summary>
		/// Replaces NaN entries in place and leaves all other values untouched. A null array throws
		/// on array.Length.
		/// </summary>
		public static void ReplaceNaNs(Double[] array, Double value)
		{
			int len = array.Length;
			for (int i = 0; i < len; ++i)
			{
				if (Double.IsNaN(array[i]))
					array[i] = value;
			}
		}

		public static void ReplaceNaNs(float[] array, float value)
		{
			int len = array.Length;
			for (int i = 0; i < len; ++i)
			{
				if (Single.IsNaN(array[i]))
					array[i] = value;
			}
		}

		/// <summary>
		/// Convert degree to radian.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		[Description("Convert degree to radian.")]
		public static double DegreesAsRadians(double value)
		{
			// 180 degrees maps to π. A full circle is 400 grads, so in GradsAsRadians 100 grads
			// gives π/2.
			return (System.Math.PI * value) / 180;
		}
		
		public static double GradsAsRadians(double value)
		{
			return (System.Math.PI * value) / 200;
		}
		
		public static double RadiansAsDegrees(double value)
		{
			return (180 * value) / System.Math.PI;
		}
		
		public static double RadiansAsGrads(double value)
		{
			return (200 * value) / System.Math.PI;
		}
		
		public static string RadiansAsDegreesString(double value)
		{
			double d = (180 * value) / System.Math.PI;
			// Formats with the shared "f4" string under the current culture, so π/2 gives
			// "90.0000" with a culture-specific decimal separator.
			return d.ToString(m_sDefaultRadianAsDegreesFormat);
		}
		
		public static string RadiansAsGradsString(double value)
		{
			double d = (200 * value) / System.Math.PI;
			return d.ToString(m_sDefaultRadianAsGradsFormat);
		}
		
		public static string RadiansAsString(double value)
		{
			return value.ToString(m_sDefaultRadiansFormat);
		}

		

		/// <summary>
		/// Solve linear fit factors. If succesful, returns true.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="gradient"></param>
		/// <param name="coefficient"></param>
		/// <returns></returns>
		public static bool LinearFitSolveFactors(double[] x, double[] y, out double gradient, out double coefficient)
		{
			// Both out values are zeroed first so they hold defined values on every early false
			// return.
			gradient = 0;
			coefficient = 0;
			if(x == null || y == null)
				return false;

			// validate data
			double size = x.Length;
			// size is a double so the later formulas run entirely in floating point.
			if(size < 2 || x.Length != y.Length)
				return false;

			double sig_xy = 0;
			double va_x = 0;
			double va_y = 0;
			double sum_x = 0;
			double sum_y = 0;
			double sig_x2 = 0;
            // A single pass accumulates Σx, Σy, Σxy and Σx², which feed the closed-form
            // least-squares solution.
            for (int lp = 0; lp  < size; lp ++)
			{
				va_x = x[lp];
				va_y = y[lp];
                sum_x += va_x;
                sum_y += va_y;
				// x * y
                sig_xy += va_x * va_y;
				// x * x
				sig_x2 += va_x * va_x;
            }
			// This is the denominator n·Σx² − (Σx)², which is zero when all x are equal. For
			// example, x = {1, 1} gives 2·2 − 4 = 0, so the method returns false.
			double d = (size * sig_x2 - sum_x * sum_x);
			if(d == 0)
				return false;
			// Worked example: x = {0,1,2} and y = {1,3,5} give n = 3, Σx = 3, Σy = 9, Σxy = 13 and
			// Σx² = 5. Then d = 6, a = (39 − 27)/6 = 2 and b = (9 − 2·3)/3 = 1.
			double a = (size * sig_xy - sum_x * sum_y) / d;
			double b = (sum_y - a * sum_x) / size;

			// return factors
			gradient = a;
			coefficient = b;
			return true;
		}
		
		public static double[] LinearRegression(double[] xInFactorization, double[] yInFactorization, double[] xValuesToFit)
		{
			// solve factors
			double gradient;
			double coefficient;
			// Returns null if the fit fails or if xValuesToFit is null. The fit is solved before
			// xValuesToFit is checked.
			bool bSolved = LinearFitSolveFactors(xInFactorization, yInFactorization, out gradient, out coefficient);
			if(!bSolved)
				return null;

			// calculate values
			if(xValuesToFit == null)
				return null;
			int lenInOut = xValuesToFit.Length;
			double[] result = new Double[lenInOut];
			for(int lp = 0; lp < lenInOut; ++lp)
			{
				result[lp] = gradient * xValuesToFit[lp] + coefficient;
			}
			// return result
			return result;
		}
		
		public static double[] PolynomialRegression(double[] xInFactorization, double[] yInFactorization, double[] xValuesToFit, int order)
		{
			// Orders below 1 are rejected before LeastSquaresFitting is constructed.
			if(order < 1)
				return null;
			
			LeastSquaresFitting lf = new LeastSquaresFitting(xInFactorization, yInFactorization, order);
			return lf.CalculateValues(xValuesToFit);
		}
		
		public static double[] PolynomialRegression(double[] xInFactorization, double[] yInFactorization, double[] xValuesToFit, int order, out double[] factors)
		{
			// factors stays null whenever the order is rejected.
			factors = null;
			if(order < 1)
				return null;

			LeastSquaresFitting lf = new LeastSquaresFitting(xInFactorization, yInFactorization, order);
			factors = lf.Factors;
			return lf.CalculateValues(xValuesToFit);
		}

		/// <summary>
		/// Get standard deviation
		/// </summary>
		/// <param name="values"></param>
		/// <returns></returns>
		public static double StandardDeviation(double[] values)
		{
			// Null or empty input returns 0 rather than dividing by zero.
			if(values == null || values.Length == 0)
				return 0;
			int num = values.Length;
			double hold = 0;
			for(int lp = 0; lp < num; ++lp)
			{
				hold += values[lp];
			}
			double avg = hold / num;

			double temp = 0;
			for(int lp = 0; lp < num; ++lp)
			{
				temp += (values[lp] - avg) * (values[lp] - avg);
			}
			// Divides by n (population form), not n − 1. For {1, 3}: the average is 2, the squared
			// deviations sum to 2, and sqrt(2/2) = 1.
			return System.Math.Sqrt(temp/num);
		}
		#endregion
	}
}
