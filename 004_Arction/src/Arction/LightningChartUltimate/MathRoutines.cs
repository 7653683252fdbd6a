using System;
using System.ComponentModel;

using A;

namespace Arction.WinForms.Charting
{
    [Description("Math routines")]
    public partial class MathRoutines
    {
        private const float PI_HALF = (float)Math.PI / 2;

        private const double PI_HALF_DOUBLE = Math.PI / 2.0;

        /// <summary>
        /// Degrees and grads share the same format string.
        /// </summary>
        static String DEG_FORMAT_STRING = TI.B(37062);
        static String GRAD_FORMAT_STRING = TI.B(37062);
        static String RAD_FORMAT_STRING = TI.B(37067);

        /// <summary>
        /// Convert double value to nearest integer. The fast way.
        /// </summary>
        /// <param name="x">Value to convert.</param>
        /// <returns></returns>
        [Description("Convert double value to nearest integer. The fast way.")]
        public static int RoundToInt(double x)
        {
            // Values beyond the int range clamp to its limits instead of overflowing the cast.
            if (x > int.MaxValue)
            {
                return int.MaxValue;
            }

            if (x < int.MinValue)
            {
                return int.MinValue;
            }

            // The cast truncates toward zero, so 0.5 is subtracted for negatives and added
            // otherwise. Halves therefore round away from zero: 2.5 → 3 and -2.5 → -3.
            if (x < 0)
            {
                return (int)(x - 0.5);
            }
            
            return (int)(x + 0.5);
        }

        /// <summary>
        /// Convert float value to nearest integer.
        /// The fast way.
        /// </summary>
        /// <param name="x">Value to convert.</param>
        /// <returns></returns>
        [Description("Convert float value to nearest integer. The fast way.")]
        public static int RoundToInt(float x)
        {
            // Same clamping as the double overload.
            if (x > int.MaxValue)
            {
                return int.MaxValue;
            }

            if (x < int.MinValue)
            {
                return int.MinValue;
            }

            // 0.5 is a double, so the adjustment is done in double precision. Halves round away
            // from zero here too.
            if (x < 0)
            {
                return (int)(x - 0.5);
            }
            
            return (int)(x + 0.5);
        }

        /// <summary>
        /// Replaces any NaN values with given value.
        /// </summary>
        /// <param name="array">Values.</param>
        /// <param name="value">Replacement value.</param>
        public static void ReplaceNaNs(double[] array, double value)
        {
            // Changes the array in place. A null array throws.
            int count = array.Length;
            for (int i = 0; i < count; i++)
            {
                if (double.IsNaN(array[i]))
                {
                    array[i] = value;
                }
            }
        }

        /// <summary>
        /// Replaces any NaN values with given value.
        /// </summary>
        /// <param name="array">Values.</param>
        /// <param name="value">Replacement value.</param>
        public static void ReplaceNaNs(float[] array, float value)
        {
            int count = array.Length;
            for (int i = 0; i < count; i++)
            {
                if (float.IsNaN(array[i]))
                {
                    array[i] = value;
                }
            }
        }

        /// <summary>
        /// Convert degree to radian.
        /// </summary>
        /// <param name="value">Value in degrees.</param>
        /// <returns>Angle in radians.</returns>
        [Description("Convert degree to radian.")]
        public static double DegreesAsRadians(double value)
        {
            // 180 degrees gives π.
            return Math.PI * value / 180.0;
        }
        
        /// <summary>
        /// Convert grad to radian.
        /// </summary>
        /// <param name="value">Value in grads.</param>
        /// <returns>Angle in radians.</returns>
        public static double GradsAsRadians(double value)
        {
            // 200 grads is π, so 100 grads gives π/2.
            return Math.PI * value / 200.0;
        }

        /// <summary>
        /// Convert radian to degree.
        /// </summary>
        /// <param name="value">Value in radians.</param>
        /// <returns>Angle in degrees.</returns>
        public static double RadiansAsDegrees(double value)
        {
            return value * 180.0 / Math.PI;
        }

        /// <summary>
        /// Convert radian to grad.
        /// </summary>
        /// <param name="value">Value in radians.</param>
        /// <returns>Angle in grads.</returns>
        public static double RadiansAsGrads(double value)
        {
            return value * 200.0 / Math.PI;
        }

        /// <summary>
        /// Convert radian to degree and return as formatted display string.
        /// </summary>
        /// <param name="value">Value in radians.</param>
        /// <returns>Angle in degrees.</returns>
        public static string RadiansAsDegreesString(double value)
        {
            return (value * 180.0 / Math.PI).ToString(DEG_FORMAT_STRING);
        }

        /// <summary>
        /// Convert radian to grad and return as formatted display string.
        /// </summary>
        /// <param name="value">Value in radians.</param>
        /// <returns>Angle in grads.</returns>
        public static string RadiansAsGradsString(double value)
        {
            return (value * 200.0 / Math.PI).ToString(GRAD_FORMAT_STRING);
        }

        /// <summary>
        /// Convert radian to formatted display string.
        /// </summary>
        /// <param name="value">Value in radians.</param>
        /// <returns>Angle in radians.</returns>
        public static string RadiansAsString(double value)
        {
            return value.ToString(RAD_FORMAT_STRING);
        }

        /// <summary>
        /// Least-squares straight line y = gradient·x + coefficient. Returns false, with both
        /// outputs 0, for null arrays, fewer than two points or unequal lengths. Example: x =
        /// {0,1,2} and y = {1,3,5} give sums 3, 9, 13 and 5, so den = 3·5 − 3² = 6, gradient =
        /// (3·13 − 3·9)/6 = 2 and coefficient = (9 − 2·3)/3 = 1.
        /// </summary>
        public static bool LinearFitSolveFactors(double[] x, double[] y, out double gradient, out double coefficient)
        {
            gradient = 0;
            coefficient = 0;

            if (x == null || y == null)
            {
                return false;
            }

            // Check the input arrays
            double N = x.Length;

            if (N < 2)
            {
                return false;
            }

            if (x.Length != y.Length)
            {
                return false;
            }

            // Calculate sums
            double xt, yt;
            double sumX = 0;
            double sumY = 0;
            double sumXY = 0;
            double sumXX = 0;

            for (int i = 0; i < N; i++)
            {
                xt = x[i];
                yt = y[i];

                sumX  += xt;
                sumY  += yt;
                sumXY += xt * yt;
                sumXX += xt * xt;
            }

            // Calculate denominator
            double den = N * sumXX - sumX * sumX;

            // den is N² times the variance of x, so it is 0 exactly when all x values are equal. A
            // vertical line has no gradient.
            if (den == 0)
            {
                return false;
            }

            // Calculate gradient and coefficient
            double m = (N * sumXY - sumX * sumY) / den;
            double b = (sumY - m * sumX) / N;

            gradient = m;
            coefficient = b;

            return true;
        }

        /// <summary>
        /// Linear regression is basically calculating the best fit to the data values given. 
        /// </summary>
        /// <param name="xInFactorization">Values used to calculate coefficients.</param>
        /// <param name="yInFactorization">Values used to calculate coefficients.</param>
        /// <param name="xValuesToFit">Produce new Y-values.</param>
        /// <returns>New Y-values from best-fit line.</returns>
        public static double[] LinearRegression(double[] xInFactorization, double[] yInFactorization, double[] xValuesToFit)
        {
            // Get best-fit coefficients
            double gradient;
            double coefficient;

            // Returns null both when the fit fails and when xValuesToFit is null. An empty
            // xValuesToFit gives an empty result.
            bool ok = LinearFitSolveFactors(xInFactorization, yInFactorization, out gradient, out coefficient);

            if (!ok)
            {
                return null;
            }

            // Using coefficients generate a new line
            if (xValuesToFit == null)
            {
                return null;
            }

            int N = xValuesToFit.Length;
            double[] newLine = new double[N];

            for (int i = 0; i < N; i++)
            {
                newLine[i] = gradient * xValuesToFit[i] + coefficient;
            }

            return newLine;
        }

        /// <summary>
        /// Calculate fit line through given points.
        /// </summary>
        /// <param name="xInFactorization">X coordinates for data points to which the polynomial curve is fit.</param>
        /// <param name="yInFactorization">Y coordinates for data points to which the polynomial curve is fit.</param>
        /// <param name="xValuesToFit">X coordinates for data points to lay on the fit line.</param>
        /// <param name="order">Polynomial order.</param>
        /// <returns>Y coordinates for data points to lay on the fit line.</returns>
        public static double[] PolynomialRegression(
            double[] xInFactorization,
            double[] yInFactorization,
            double[] xValuesToFit,
            int order
            )
        {
            if (order < 1) //  constant cannot be allowed as an order
            {
                return null;
            }

            // Unequal x and y lengths throw IndexOutOfRangeException from QG rather than returning
            // null.
            QG polynomialData = new QG(xInFactorization, yInFactorization, order);
          
            return polynomialData.Evaluate(xValuesToFit);
        }

        /// <summary>
        /// Calculate fit line through given points.
        /// </summary>
        /// <param name="xInFactorization">X coordinates for data points to which the polynomial curve is fit.</param>
        /// <param name="yInFactorization">Y coordinates for data points to which the polynomial curve is fit.</param>
        /// <param name="xValuesToFit">X coordinates for data points to lay on the fit line.</param>
        /// <param name="order">Polynomial order.</param>
        /// <param name="factors">Polynomial factors.</param>
        /// <returns>Y coordinates for data points to lay on the fit line.</returns>
        public static double[] PolynomialRegression(
            double[] xInFactorization,
            double[] yInFactorization,
            double[] xValuesToFit,
            int order,
            out double[] factors
            )
        {
            // factors stays null when the order is rejected. Otherwise it is the fit's own Factors
            // array, not a copy, with element i multiplying x^i.
            factors = null;

            if (order < 1) //  constant cannot be allowed as an order
            {
                return null;
            }

            QG polynomialData = new QG(xInFactorization, yInFactorization, order);
            factors = polynomialData.Factors;
            return polynomialData.Evaluate(xValuesToFit);
        }

        /// <summary>
        /// Calculates standard deviation.
        /// </summary>
        /// <param name="values">Values.</param>
        /// <returns>Standard deviation.</returns>
        public static double StandardDeviation(double[] values)
        {
            // Population deviation: the squared differences are divided by count, not count − 1.
            // Null or empty input gives 0. Example: {2,4,4,4,5,5,7,9} has mean 5 and squared
            // differences summing to 32; 32/8 = 4, so the result is 2.
            if (values == null || values.Length == 0)
            {
                return 0;
            }
            // The mean average...
            double sum = 0.0;
            int count = values.Length;
            for (int x = 0; x < count; x++)
                sum += values[x];

            double mean = sum / count;

            // The sum of the squared differences...

            double sumOfSquare = 0.0;

            for (int x = 0; x < count; x++)
                sumOfSquare += ((values[x] - mean) * (values[x] - mean));

            return Math.Sqrt(sumOfSquare / (count));
        }
    }
}
