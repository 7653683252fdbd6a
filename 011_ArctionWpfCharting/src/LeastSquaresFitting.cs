// Written from its caller (012's MathRoutines.PolynomialRegression): a least-squares polynomial fit of the given order.
using System;

namespace Arction.Wpf.Charting
{
    internal class LeastSquaresFitting
    {
        private readonly double[] m_factors;

        /// <summary>
        /// Fits y = f0 + f1*x + ... + fn*x^n (n = order) to the points by solving the normal equations. Factors stays
        /// null when there are no points, the lengths differ or the equations are singular.
        /// </summary>
        internal LeastSquaresFitting(double[] x, double[] y, int order)
        {
            if (x == null || y == null || x.Length != y.Length || x.Length == 0 || order < 0)
                return;
            int n = order + 1;
            double[,] a = new double[n, n + 1];
            for (int i = 0; i < x.Length; i++)
            {
                double[] powers = new double[2 * n];
                powers[0] = 1;
                for (int p = 1; p < powers.Length; p++)
                    powers[p] = powers[p - 1] * x[i];
                for (int r = 0; r < n; r++)
                {
                    for (int c = 0; c < n; c++)
                        a[r, c] += powers[r + c];
                    a[r, n] += powers[r] * y[i];
                }
            }
            // Gaussian elimination with partial pivoting.
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < n; r++)
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                        pivot = r;
                if (a[pivot, col] == 0)
                    return;
                for (int c = 0; c <= n; c++)
                {
                    double t = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = t;
                }
                for (int r = 0; r < n; r++)
                {
                    if (r == col)
                        continue;
                    double f = a[r, col] / a[col, col];
                    for (int c = col; c <= n; c++)
                        a[r, c] -= f * a[col, c];
                }
            }
            m_factors = new double[n];
            for (int r = 0; r < n; r++)
                m_factors[r] = a[r, n] / a[r, r];
        }

        /// <summary>The fitted factors, lowest power first (null when the fit failed).</summary>
        internal double[] Factors
        {
            get { return m_factors; }
        }

        /// <summary>The fitted polynomial at each x (null when the fit failed or x is null).</summary>
        internal double[] CalculateValues(double[] x)
        {
            if (m_factors == null || x == null)
                return null;
            double[] result = new double[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                double value = 0;
                for (int p = m_factors.Length - 1; p >= 0; p--)
                    value = value * x[i] + m_factors[p];
                result[i] = value;
            }
            return result;
        }
    }
}
