/*
 * Fits a polynomial of the given order to x/y samples by least squares and then evaluates it. The
 * constructor builds a Vandermonde matrix V, with one inner array of powers 1, x, x², … per
 * sample, and forms VᵀV and Vᵀy with PG before passing both to solveLH. The first entry of each
 * result row goes into m_factors, lowest power first, and both Evaluate overloads apply those
 * factors.
 */
using System;

namespace A
{
    internal class QG
    {
        private double[] m_x;

        private double[] m_y;

        private double[] m_factors;

        private int m_order;

        internal QG(double[] x, double[] y, int order)
        {
            if (x.Length != y.Length)
            {
                throw new IndexOutOfRangeException();
            }
            m_x = x;
            m_y = y;
            m_order = order;
            int count = x.Length;
            PG design = new PG(count, order + 1);
            for (int i = 0; i < count; i++)
            {
                design.setCol(GetPowers(x[i]), i);
            }
            PG transposed = PG.Transpose(design);
            // With colCount equal to the sample count, each y[i] lands in its own one-element
            // inner array, which makes a single-column vector for the product.
            PG values = new PG(y, count);
            m_factors = PG.Multiply(transposed, design).solveLH(PG.Multiply(transposed, values)).getCol(0);
        }

        private double[] GetPowers(double value)
        {
            double[] array = new double[m_order + 1];
            for (int i = 0; i <= m_order; i++)
            {
                array[i] = Math.Pow(value, i);
            }
            return array;
        }

        internal double Evaluate(double value)
        {
            // Sums factors[i] * value^i; for factors {1, 2} and value 3 the result is 1 + 2*3 = 7.
            double[] array = GetPowers(value);
            double num = 0.0;
            int num2 = array.Length;
            for (int i = 0; i < num2; i++)
            {
                num += array[i] * m_factors[i];
            }
            return num;
        }

        internal double[] Evaluate(double[] values)
        {
            int num = values.Length;
            double[] array = new double[num];
            for (int i = 0; i < num; i++)
            {
                double[] array2 = GetPowers(values[i]);
                int num2 = array2.Length;
                for (int j = 0; j < num2; j++)
                {
                    array[i] += array2[j] * m_factors[j];
                }
            }
            return array;
        }

        internal int Order
        {
            get
            {
                return m_order;
            }
        }

        internal double[] Factors
        {
            get
            {
                return m_factors;
            }
        }

        internal double[] XValues
        {
            get
            {
                return m_x;
            }
        }

        internal double[] YValues
        {
            get
            {
                return m_y;
            }
        }
    }
}
