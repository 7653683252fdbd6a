/*
 * Fits a polynomial to paired x and y samples and evaluates it. The constructor passes each
 * sample's power vector from Powers into SF matrices and keeps the resulting coefficient array,
 * which both J overloads multiply term by term against the powers of a new x. Coefficient k
 * multiplies x to the power k.
 */
using System;


namespace A
{
    /// <summary>
    /// Least squares polynomial fit of the given degree.
    /// </summary>
    internal class TF
    {
        double[] m_x, m_y, m_coefficients;
        int m_degree;

        /// <summary>
        /// Fits a polynomial of given degree to the points.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="degree"></param>
        internal TF(double[] x, double[] y, int degree)
        {
            // Mismatched lengths throw before any matrix is built; the input arrays are kept by
            // reference, not copied.
            if (x.Length != y.Length)
                throw new IndexOutOfRangeException();

            int srcDataCount = x.Length;

            m_x = x;
            m_y = y;
            m_degree = degree;

            // Sized by sample count and degree + 1, one entry per power from Powers.
            SF X = new SF(srcDataCount, degree + 1);

            for (int i = 0; i < srcDataCount; i++)
                X.L(Powers(x[i]), i);

            SF Xt = SF.O(X);
            SF MX = new SF(y, srcDataCount);

            m_coefficients = SF.T(Xt, X).U(SF.T(Xt, MX)).M(0);
        }

        private double[] Powers(double x)
        {
            double[] q = new double[m_degree + 1];

            for (int k = 0; k <= m_degree; k++)
            {
                // Math.Pow(x, 0) is 1 even for x = 0, so q[0] is always 1; x = 2 with degree 2
                // gives {1, 2, 4}.
                q[k] = Math.Pow(x, k);
            }

            return q;
        }

        internal double J(double x)
        {
            int i, count;
            double[] y = Powers(x);
            double yc = 0.0;
            // Coefficients {1, 0, 3} at x = 2 give 1*1 + 0*2 + 3*4 = 13.
            for (i = 0, count = y.Length; i < count; i++)
                yc += y[i] * m_coefficients[i];

            return yc;
        }

        internal double[] J(double[] x)
        {
            int i, j, count1;
            int count = x.Length;
            double[] yarr = new double[count];

            // yarr starts zeroed, so the += sums each point's terms from zero.
            for (i = 0; i < count; i++)
            {
                double[] yarr1 = Powers(x[i]);
                for (j = 0, count1 = yarr1.Length; j < count1; j++)
                    yarr[i] += yarr1[j] * m_coefficients[j];
            }

            return yarr;
        }

        internal int K { get { return m_degree; } }

        internal double[] L { get { return m_coefficients; } }
        internal double[] M { get { return m_x; } }
        internal double[] O { get { return m_y; } }
    }
}
