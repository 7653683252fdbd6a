/*
 * Factors a matrix with Householder reflections and uses the factors to find the least-squares
 * solution of A·X = B. The constructor overwrites a private copy of A. Afterwards, each column's
 * part on and below the diagonal holds one reflection vector and the part above holds R, with R's
 * diagonal kept separately in m_aRdiag. Solve replays the reflections on a copy of B and then
 * back-substitutes.
 */
namespace Arction.Wpf.SemibindableCharting.Mathematics
{
    using System;

    internal class QRDecomposition
    {
        private double[][] m_aQR;
        private double[] m_aRdiag;

        internal QRDecomposition(Matrix A)
        {
            this.m_aQR = A.CloneData();
            int length1 = this.m_aQR.Length;
            int length2 = this.m_aQR[0].Length;
            this.m_aRdiag = new double[length2];
            for (int index1 = 0; index1 < length2; ++index1)
            {
                double norm = 0.0;
                for (int index2 = index1; index2 < length1; ++index2)
                {
                    // Running length computed as sqrt(norm² + x²) for each element; for a column
                    // segment (3, 4) it goes to 3, then 5.
                    norm = Math.Sqrt(norm*norm + this.m_aQR[index2][index1]*this.m_aQR[index2][index1]);
                }

                // A column that is already zero from the diagonal down is left unchanged and gives
                // R a zero diagonal, which Solve later divides by.
                if (norm != 0.0)
                {
                    // Giving the norm the diagonal's sign makes the later +1.0 add rather than
                    // cancel. With (3, 4), dividing by 5 gives (0.6, 0.8), the diagonal becomes
                    // 1.6, and m_aRdiag gets -5.
                    if (this.m_aQR[index1][index1] < 0.0)
                    {
                        norm = -norm;
                    }

                    for (int index2 = index1; index2 < length1; ++index2)
                    {
                        this.m_aQR[index2][index1] /= norm;
                    }

                    this.m_aQR[index1][index1] = this.m_aQR[index1][index1] + 1.0;
                    for (int index2 = index1 + 1; index2 < length2; ++index2)
                    {
                        double dot = 0.0;
                        for (int index3 = index1; index3 < length1; ++index3)
                        {
                            dot += this.m_aQR[index3][index1]*this.m_aQR[index3][index2];
                        }

                        double factor = -dot/this.m_aQR[index1][index1];
                        for (int index3 = index1; index3 < length1; ++index3)
                        {
                            this.m_aQR[index3][index2] += factor*this.m_aQR[index3][index1];
                        }
                    }
                }

                this.m_aRdiag[index1] = -norm;
            }
        }

        internal Matrix Solve(Matrix B)
        {
            int columnCount = B.ColumnCount;
            double[][] numArray = B.CloneData();
            int length1 = this.m_aQR.Length;
            int length2 = this.m_aQR[0].Length;
            // Applies the stored reflections to B in the same column order the constructor used,
            // which yields Qᵀ·B.
            for (int index1 = 0; index1 < length2; ++index1)
            {
                for (int index2 = 0; index2 < columnCount; ++index2)
                {
                    double dot = 0.0;
                    for (int index3 = index1; index3 < length1; ++index3)
                    {
                        dot += this.m_aQR[index3][index1]*numArray[index3][index2];
                    }

                    double factor = -dot/this.m_aQR[index1][index1];
                    for (int index3 = index1; index3 < length1; ++index3)
                    {
                        numArray[index3][index2] += factor*this.m_aQR[index3][index1];
                    }
                }
            }

            // Back substitution with R, starting from the last row. Only the top rows, one per
            // column of A, hold the answer, so GetMatrix trims the result to that many rows by B's
            // column count.
            for (int index1 = length2 - 1; index1 >= 0; --index1)
            {
                for (int index2 = 0; index2 < columnCount; ++index2)
                {
                    numArray[index1][index2] /= this.m_aRdiag[index1];
                }

                for (int index2 = 0; index2 < index1; ++index2)
                {
                    for (int index3 = 0; index3 < columnCount; ++index3)
                    {
                        numArray[index2][index3] -= numArray[index1][index3]*this.m_aQR[index2][index1];
                    }
                }
            }

            return new Matrix(numArray).GetMatrix(0, length2 - 1, 0, columnCount - 1);
        }
    }
}
