// Written from its callers (012's point line series' regression fitting): the least-squares polynomial of the given
// order through the points; J holds its factors, the constant first (y = J[0] + J[1] x + J[2] x^2 ...).
using System;

namespace A
{
    internal class LJ
    {
        /// <summary>Polynomial factors, lowest power first.</summary>
        internal double[] J;

        internal LJ(double[] x, double[] y, int order)
        {
            int count = Math.Min(x != null ? x.Length : 0, y != null ? y.Length : 0);
            int size = Math.Max(order, 0) + 1;
            // Normal equations: sum over the points of x^(i+j) times the factors equals the sum of y x^i.
            double[,] a = new double[size, size + 1];
            for (int p = 0; p < count; p++)
            {
                double[] powers = new double[2 * size];
                powers[0] = 1.0;
                for (int k = 1; k < powers.Length; k++)
                    powers[k] = powers[k - 1] * x[p];
                for (int i = 0; i < size; i++)
                {
                    for (int j = 0; j < size; j++)
                        a[i, j] += powers[i + j];
                    a[i, size] += y[p] * powers[i];
                }
            }
            // Gauss-Jordan elimination with partial pivoting; a factor without a usable pivot stays 0.
            J = new double[size];
            for (int col = 0; col < size; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < size; r++)
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                        pivot = r;
                if (Math.Abs(a[pivot, col]) < 1e-300)
                    continue;
                for (int c = 0; c <= size; c++)
                {
                    double t = a[col, c];
                    a[col, c] = a[pivot, c];
                    a[pivot, c] = t;
                }
                for (int r = 0; r < size; r++)
                {
                    if (r == col)
                        continue;
                    double f = a[r, col] / a[col, col];
                    for (int c = col; c <= size; c++)
                        a[r, c] -= f * a[col, c];
                }
            }
            for (int i = 0; i < size; i++)
                J[i] = Math.Abs(a[i, i]) < 1e-300 ? 0.0 : a[i, size] / a[i, i];
        }
    }
}
