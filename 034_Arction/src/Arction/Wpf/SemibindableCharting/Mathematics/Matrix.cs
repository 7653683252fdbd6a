/*
 * A dense matrix of doubles kept as a jagged array of rows together with its row and column
 * counts. It can be built from a size, from existing rows (kept by reference), or from a flat
 * column-major array. It can then be read, transposed, sliced, multiplied, or handed to
 * QRDecomposition to solve a linear system. Bad input mostly yields null or false rather than an
 * exception.
 */
namespace Arction.Wpf.SemibindableCharting.Mathematics
{
    using System;

    internal class Matrix
    {
        /// <summary>
        /// Indexed as m_aValues[row][col]. It stays null when built from null rows or from a flat
        /// array whose length the row count does not divide.
        /// </summary>
        private double[][] m_aValues;
        private int m_iCols;
        private int m_iRows;

        internal double[][] Values
        {
            get
            {
                return this.m_aValues;
            }
        }

        internal int ColumnCount
        {
            get
            {
                return this.m_iCols;
            }
        }

        internal int RowCount
        {
            get
            {
                return this.m_iRows;
            }
        }

        internal Matrix(int rows, int columns)
        {
            this.m_iCols = columns;
            this.m_iRows = rows;
            this.m_aValues = new double[rows][];
            for (int index = 0; index < rows; ++index)
            {
                this.m_aValues[index] = new double[columns];
            }
        }

        /// <summary>
        /// Adopts the caller's arrays without copying them. The column count comes from the first
        /// row only, so rows of other lengths are not checked. A null argument leaves a 0x0 matrix
        /// with no storage.
        /// </summary>
        internal Matrix(double[][] values)
        {
            if (values != null)
            {
                this.m_iRows = values.Length;
                if (this.m_iRows > 0)
                {
                    this.m_iCols = values[0].Length;
                }

                this.m_aValues = values;
            }
        }

        /// <summary>
        /// Deep copy of every row, so QRDecomposition can work in place without altering the source
        /// matrix.
        /// </summary>
        internal double[][] CloneData()
        {
            double[][] numArray = new double[this.m_iRows][];
            for (int index1 = 0; index1 < this.m_iRows; ++index1)
            {
                numArray[index1] = new double[this.m_iCols];
                for (int index2 = 0; index2 < this.m_iCols; ++index2)
                {
                    numArray[index1][index2] = this.m_aValues[index1][index2];
                }
            }

            return numArray;
        }

        /// <summary>
        /// Unpacks a column-major flat array, so element (i, j) comes from row[i + j*rows]. For row
        /// = {1,2,3,4,5,6} and rows = 2 the result is 2x3, with rows {1,3,5} and {2,4,6}. A length
        /// not divisible by rows returns early with no storage and zero counts. A rows value of
        /// zero makes the modulo throw DivideByZeroException.
        /// </summary>
        internal Matrix(double[] row, int rows)
        {
            int length = row.Length;
            if (length%rows != 0)
            {
                return;
            }

            this.m_iCols = length/rows;
            this.m_iRows = rows;
            this.m_aValues = new double[this.m_iRows][];
            for (int index1 = 0; index1 < this.m_iRows; ++index1)
            {
                double[] numArray = new double[this.m_iCols];
                for (int index2 = 0; index2 < this.m_iCols; ++index2)
                {
                    numArray[index2] = row[index1 + index2*this.m_iRows];
                }

                this.m_aValues[index1] = numArray;
            }
        }

        internal bool SetRow(double[] values, int rowIndex)
        {
            if (values == null)
            {
                return false;
            }

            int length = values.Length;
            if (rowIndex < 0 || rowIndex >= this.m_iRows || this.m_aValues == null || length != this.m_iCols)
            {
                return false;
            }

            // Stores the caller's array itself, so later changes to that array show up in the
            // matrix.
            this.m_aValues[rowIndex] = values;
            return true;
        }

        internal double[] GetColumnVector(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= this.m_iCols)
            {
                return null;
            }

            double[] numArray = new double[this.m_iRows];
            for (int index = 0; index < this.m_iRows; ++index)
            {
                numArray[index] = this.m_aValues[index][columnIndex];
            }

            return numArray;
        }

        internal static Matrix Transpose(Matrix matrix)
        {
            Matrix matrix1 = new Matrix(matrix.m_iCols, matrix.m_iRows);
            for (int index1 = 0; index1 < matrix.m_iRows; ++index1)
            {
                for (int index2 = 0; index2 < matrix.m_iCols; ++index2)
                {
                    matrix1.m_aValues[index2][index1] = matrix.m_aValues[index1][index2];
                }
            }

            return matrix1;
        }

        /// <summary>
        /// Copies rows i0..i1 and columns j0..j1, with both bounds inclusive; GetMatrix(0, 1, 0, 1)
        /// on a 3x3 matrix gives its top-left 2x2 block.
        /// </summary>
        internal Matrix GetMatrix(int i0, int i1, int j0, int j1)
        {
            int index1 = i1 - i0 + 1;
            int length1 = j1 - j0 + 1;
            double[][] numArray = new double[index1][];
            for (int index2 = 0; index2 < index1; ++index2)
            {
                numArray[index2] = new double[length1];
            }

            // An index past this matrix's edges stops the copy silently. Cells not yet reached
            // stay zero and the full-size result is still returned.
            try
            {
                for (int index2 = i0; index2 <= i1; ++index2)
                {
                    for (int index3 = j0; index3 <= j1; ++index3)
                    {
                        numArray[index2 - i0][index3 - j0] = this.m_aValues[index2][index3];
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
            }

            return new Matrix(numArray);
        }

        internal Matrix Multiply(Matrix B)
        {
            if (B == null)
            {
                return null;
            }

            if (B.m_iRows != this.m_iCols)
            {
                return null;
            }

            double[][] numArray = new double[this.m_iRows][];
            for (int index = 0; index < this.m_iRows; ++index)
            {
                numArray[index] = new double[B.m_iCols];
            }

            // Builds one output column per pass: column j of B is first copied into a contiguous
            // array, then each row of this matrix is dotted with it. A 2x3 times a 3x4 gives a
            // 2x4, while a null B or mismatched inner sizes return null.
            for (int index1 = 0; index1 < B.m_iCols; ++index1)
            {
                double[] column = new double[this.m_iCols];
                for (int index2 = 0; index2 < this.m_iCols; ++index2)
                {
                    column[index2] = B.m_aValues[index2][index1];
                }

                for (int index2 = 0; index2 < this.m_iRows; ++index2)
                {
                    double sum = 0.0;
                    for (int index3 = 0; index3 < this.m_iCols; ++index3)
                    {
                        sum += this.m_aValues[index2][index3]*column[index3];
                    }

                    numArray[index2][index1] = sum;
                }
            }

            return new Matrix(numArray);
        }

        public static Matrix operator *(Matrix m1, Matrix m2)
        {
            return m1.Multiply(m2);
        }

        /// <summary>
        /// Factors this matrix afresh on every call. B needs as many rows as this matrix, and the
        /// result has one row per column of this matrix.
        /// </summary>
        internal Matrix Solve(Matrix B)
        {
            QRDecomposition qrDecomposition = new QRDecomposition(this);
            return qrDecomposition.Solve(B);
        }
    }
}
