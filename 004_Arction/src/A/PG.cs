/*
 * Stores a dense matrix of doubles as an array of inner arrays, data[outer][inner], where cols
 * counts the inner arrays and rows is their common length. It supplies the steps of a
 * least-squares fit: filling from a flat array, transposing, multiplying and passing a system to
 * RG. In times the outer index acts as the row of the usual product, so A.times(B) needs B's outer
 * count to equal A's inner length.
 */
using System;

namespace A
{
    internal class PG
    {
        /// <summary>
        /// data[i] is the i-th inner array, and each inner array is expected to have length rows.
        /// </summary>
        private double[][] data;

        private int rows;

        private int cols;

        /// <summary>
        /// The column count comes first here, and each inner array starts zeroed.
        /// </summary>
        internal PG(int colCount, int rowCount)
        {
            rows = rowCount;
            cols = colCount;
            data = new double[colCount][];
            for (int i = 0; i < colCount; i++)
            {
                data[i] = new double[rowCount];
            }
        }

        /// <summary>
        /// Adopts aAll without copying it, so later writes through either reference are shared, and
        /// rows is read from the first inner array only. With null input data stays null and both
        /// counts stay 0; with an empty array rows stays 0.
        /// </summary>
        internal PG(double[][] aAll)
        {
            if (aAll != null)
            {
                cols = aAll.Length;
                if (cols > 0)
                {
                    rows = aAll[0].Length;
                }
                data = aAll;
            }
        }

        /// <summary>
        /// Reads values as consecutive groups of colCount and sends element i + j*cols to inner
        /// array i at position j. For values {1,2,3,4,5,6} and colCount 2, rows is 3 and the inner
        /// arrays are {1,3,5} and {2,4,6}.
        /// </summary>
        internal PG(double[] values, int colCount)
        {
            int length = values.Length;
            // A length that is not a multiple of colCount leaves the object with null data and
            // zero counts.
            if (length % colCount != 0)
            {
                return;
            }
            rows = length / colCount;
            cols = colCount;
            data = new double[cols][];
            for (int i = 0; i < cols; i++)
            {
                double[] array = new double[rows];
                for (int j = 0; j < rows; j++)
                {
                    array[j] = values[i + j * cols];
                }
                data[i] = array;
            }
        }

        internal double[][] A_All
        {
            get
            {
                return data;
            }
        }

        internal int ARows
        {
            get
            {
                return rows;
            }
        }

        internal int ACols
        {
            get
            {
                return cols;
            }
        }

        /// <summary>
        /// Makes a deep copy with fresh inner arrays, so changes to the result never reach this
        /// matrix.
        /// </summary>
        internal double[][] Copy()
        {
            double[][] array = new double[cols][];
            for (int i = 0; i < cols; i++)
            {
                array[i] = new double[rows];
                for (int j = 0; j < rows; j++)
                {
                    array[i][j] = data[i][j];
                }
            }
            return array;
        }

        internal bool setCol(double[] yArr, int iCol)
        {
            if (yArr == null)
            {
                return false;
            }
            int num = yArr.Length;
            // The replacement must match the inner length, and it is stored by reference, not
            // copied.
            if (iCol < 0 || iCol >= cols || data == null || num != rows)
            {
                return false;
            }
            data[iCol] = yArr;
            return true;
        }

        /// <summary>
        /// Checks iCol against rows and then gathers element iCol from every inner array, giving an
        /// array of length cols.
        /// </summary>
        internal double[] getCol(int iCol)
        {
            if (iCol < 0 || iCol >= rows)
            {
                return null;
            }
            double[] array = new double[cols];
            for (int i = 0; i < cols; i++)
            {
                array[i] = data[i][iCol];
            }
            return array;
        }

        internal static PG Transpose(PG matrix)
        {
            // The argument order is (colCount, rowCount), so the result has matrix.rows inner
            // arrays, each of length matrix.cols.
            PG transposed = new PG(matrix.rows, matrix.cols);
            for (int num = 0; num < matrix.cols; num++)
            {
                for (int num2 = 0; num2 < matrix.rows; num2++)
                {
                    transposed.data[num2][num] = matrix.data[num][num2];
                }
            }
            return transposed;
        }

        /// <summary>
        /// Both bounds are inclusive; for example, firstCol 1 and lastCol 3 give 3 inner arrays.
        /// </summary>
        internal PG Submatrix(int firstCol, int lastCol, int firstRow, int lastRow)
        {
            int num = lastCol - firstCol + 1;
            int num2 = lastRow - firstRow + 1;
            double[][] array = new double[num][];
            for (int i = 0; i < num; i++)
            {
                array[i] = new double[num2];
            }
            // If a bound lies outside data, copying stops at the first bad index and the cells not
            // yet filled stay 0, instead of the call throwing.
            try
            {
                for (int j = firstCol; j <= lastCol; j++)
                {
                    for (int k = firstRow; k <= lastRow; k++)
                    {
                        array[j - firstCol][k - firstRow] = data[j][k];
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
            }
            return new PG(array);
        }

        /// <summary>
        /// Returns null for a null argument or for mismatched sizes. Otherwise result[l][j] is the
        /// sum over m of data[l][m] * matrix.data[m][j], giving cols inner arrays of length
        /// matrix.rows.
        /// </summary>
        internal PG times(PG matrix)
        {
            if (matrix == null)
            {
                return null;
            }
            if (matrix.cols != rows)
            {
                return null;
            }
            double[][] array = new double[cols][];
            for (int i = 0; i < cols; i++)
            {
                array[i] = new double[matrix.rows];
            }
            for (int j = 0; j < matrix.rows; j++)
            {
                // Gathers index j from each of the argument's first rows inner arrays once, so the
                // innermost loop walks two flat arrays.
                double[] array2 = new double[rows];
                for (int k = 0; k < rows; k++)
                {
                    array2[k] = matrix.data[k][j];
                }
                for (int l = 0; l < cols; l++)
                {
                    double num = 0.0;
                    for (int m = 0; m < rows; m++)
                    {
                        num += data[l][m] * array2[m];
                    }
                    array[l][j] = num;
                }
            }
            return new PG(array);
        }

        public static PG Multiply(PG left, PG right)
        {
            return left.times(right);
        }

        /// <summary>
        /// Passes this matrix to RG and returns whatever RG.C gives for the argument.
        /// </summary>
        internal PG solveLH(PG matrix)
        {
            RG solver = new RG(this);
            return solver.C(matrix);
        }
    }
}
