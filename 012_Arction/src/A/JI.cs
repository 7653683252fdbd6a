/*
 * Holds a dense matrix of doubles as an array of row arrays and provides the basic operations on
 * it: building it, copying it, reading a column, replacing a row, transposing, taking a sub-block
 * and multiplying. The methods index m_data using the two count fields, so the counts must agree
 * with the arrays. The data constructor, F and J keep or hand out the caller's arrays rather than
 * copies, so writes through them change the matrix. Q passes the work on to YF.
 */
namespace A
{
    using System;

    internal class JI
    {
        private double[][] m_data;
        private int m_columnCount;
        private int m_rowCount;
        /// <summary>
        /// Creates a rowCount by columnCount matrix filled with zeros, with each row a separate
        /// array.
        /// </summary>
        internal JI(int rowCount, int columnCount)
        {
            this.m_columnCount = columnCount;
            this.m_rowCount = rowCount;
            this.m_data = new double[rowCount][];
            for (int i = 0; i < rowCount; i++)
            {
                this.m_data[i] = new double[columnCount];
            }
        }

        /// <summary>
        /// Keeps the given array itself, so later changes by the caller show in this matrix. The
        /// column count comes from the first row only, and a null or empty array leaves both counts
        /// at zero.
        /// </summary>
        internal JI(double[][] data)
        {
            if (data != null)
            {
                this.m_rowCount = data.Length;
                if (this.m_rowCount > 0)
                {
                    this.m_columnCount = data[0].Length;
                }
                this.m_data = data;
            }
        }

        /// <summary>
        /// Reads values in column-major order: with values {1,2,3,4,5,6} and rowCount 2, the column
        /// count is 3 and the rows become {1,3,5} and {2,4,6}. If the length is not a multiple of
        /// rowCount, it returns early and leaves m_data null with both counts zero. A rowCount of
        /// zero throws on the modulo.
        /// </summary>
        internal JI(double[] values, int rowCount)
        {
            int num = values.Length;
            if ((num % rowCount) != 0)
            {
                return;
            }
            this.m_columnCount = num / rowCount;
            this.m_rowCount = rowCount;
            this.m_data = new double[this.m_rowCount][];
            for (int i = 0; i < this.m_rowCount; i++)
            {
                double[] destinationArray = new double[this.m_columnCount];
                for (int j = 0; j < this.m_columnCount; j++)
                {
                    destinationArray[j] = values[i + (j * this.m_rowCount)];
                }
                this.m_data[i] = destinationArray;
            }
        }

        internal double[][] F
        {
            get
            {
                return this.m_data;
            }
        }

        internal int G
        {
            get
            {
                return this.m_columnCount;
            }
        }

        internal int H
        {
            get
            {
                return this.m_rowCount;
            }
        }

        /// <summary>
        /// Deep copy: every row is newly allocated, so the result shares no arrays with this
        /// matrix.
        /// </summary>
        internal double[][] I()
        {
            double[][] numArray = new double[this.m_rowCount][];
            for (int i = 0; i < this.m_rowCount; i++)
            {
                numArray[i] = new double[this.m_columnCount];
                for (int j = 0; j < this.m_columnCount; j++)
                {
                    numArray[i][j] = this.m_data[i][j];
                }
            }
            return numArray;
        }

        /// <summary>
        /// Stores the passed array itself as the row. It returns false and changes nothing when the
        /// row is null, the index is out of range, there is no data, or the length differs from the
        /// column count.
        /// </summary>
        internal bool J(double[] row, int rowIndex)
        {
            if (row == null)
            {
                return false;
            }
            int length = row.Length;
            if (((rowIndex < 0) || (rowIndex >= this.m_rowCount)) || ((this.m_data == null) || (length != this.m_columnCount)))
            {
                return false;
            }
            this.m_data[rowIndex] = row;
            return true;
        }

        /// <summary>
        /// Returns a new array holding the column from top to bottom, or null for an index outside
        /// 0 to G-1.
        /// </summary>
        internal double[] K(int columnIndex)
        {
            if ((columnIndex < 0) || (columnIndex >= this.m_columnCount))
            {
                return null;
            }
            double[] numArray = new double[this.m_rowCount];
            for (int i = 0; i < this.m_rowCount; i++)
            {
                numArray[i] = this.m_data[i][columnIndex];
            }
            return numArray;
        }

        /// <summary>
        /// Builds the transpose: element (i, j) of matrix becomes (j, i), so a 2 by 3 input gives a
        /// 3 by 2 result.
        /// </summary>
        internal static JI L(JI matrix)
        {
            JI ji = new JI(matrix.m_columnCount, matrix.m_rowCount);
            for (int i = 0; i < matrix.m_rowCount; i++)
            {
                for (int j = 0; j < matrix.m_columnCount; j++)
                {
                    ji.m_data[j][i] = matrix.m_data[i][j];
                }
            }
            return ji;
        }

        /// <summary>
        /// Bounds are inclusive on both ends: rows 1 to 2 and columns 0 to 1 give a 2 by 2 result.
        /// </summary>
        internal JI M(int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            int length = (lastRow - firstRow) + 1;
            int num2 = (lastColumn - firstColumn) + 1;
            double[][] destinationArray = new double[length][];
            for (int i = 0; i < length; i++)
            {
                destinationArray[i] = new double[num2];
            }
            // An index outside this matrix ends the whole copy at that point. Cells not yet copied
            // stay zero, and the block is still returned at full size.
            try
            {
                for (int j = firstRow; j <= lastRow; j++)
                {
                    for (int k = firstColumn; k <= lastColumn; k++)
                    {
                        destinationArray[j - firstRow][k - firstColumn] = this.m_data[j][k];
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
            }
            return new JI(destinationArray);
        }

        /// <summary>
        /// Returns this times other, or null when other is null or its row count differs from this
        /// matrix's column count. A 2 by 3 times a 3 by 4 gives a 2 by 4 result.
        /// </summary>
        internal JI O(JI other)
        {
            if (other == null)
            {
                return null;
            }
            if (other.m_rowCount != this.m_columnCount)
            {
                return null;
            }
            double[][] rows = new double[this.m_rowCount][];
            for (int i = 0; i < this.m_rowCount; i++)
            {
                rows[i] = new double[other.m_columnCount];
            }
            for (int j = 0; j < other.m_columnCount; j++)
            {
                // Column j of other is gathered once into x so each row's dot product reads from
                // one array.
                double[] x = new double[this.m_columnCount];
                for (int k = 0; k < this.m_columnCount; k++)
                {
                    x[k] = other.m_data[k][j];
                }
                for (int m = 0; m < this.m_rowCount; m++)
                {
                    double num6 = 0.0;
                    for (int n = 0; n < this.m_columnCount; n++)
                    {
                        num6 += this.m_data[m][n] * x[n];
                    }
                    rows[m][j] = num6;
                }
            }
            return new JI(rows);
        }


        /// <summary>
        /// Behaves like left.O(right), including a null result when the sizes do not match.
        /// </summary>
        public static JI operator *(JI left, JI right)
        {
            return left.O(right);
        }

        /// <summary>
        /// Creates a YF over this matrix and returns its C result for other; nothing is computed
        /// here.
        /// </summary>
        internal JI Q(JI other)
        {
            YF yf = new YF(this);
            return yf.C(other);
        }
    }
}
