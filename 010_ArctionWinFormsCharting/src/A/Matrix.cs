/*
 * Holds a dense matrix of doubles as an array of row arrays, with the row and column counts kept
 * in their own fields. The constructors build a zeroed matrix, wrap an existing jagged array, or
 * unpack a column-major flat array. The other methods copy the matrix, read columns, replace rows,
 * transpose, slice and multiply, and solving is handed to MatrixSolver. The counts are set only by
 * the constructors, so SetRow accepts only rows of the stored column length to keep them true.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using System.Threading;
using Timer = System.Threading.Timer;
using Arction.Licensing;
using System.Security.Cryptography;

namespace A
{
	internal class Matrix {

		private double[][] m_tabData;

		private int m_iCol;

		private int m_iRow;

		internal Matrix(int rowCount, int columnCount) {
			this.m_iCol = columnCount;
			this.m_iRow = rowCount;
			this.m_tabData = new double[rowCount][];
			for (int i = 0; i < rowCount; i++) {
				this.m_tabData[i] = new double[columnCount];
			}
		}

		/// <summary>
		/// Wraps the caller's array without copying, so later edits to it show through Data. The
		/// column count is taken from the first row only. A null argument leaves zero rows, zero
		/// columns and no storage.
		/// </summary>
		internal Matrix(double[][] data) {
			if (data != null) {
				this.m_iRow = data.Length;
				if (this.m_iRow > 0) {
					this.m_iCol = data[0].Length;
				}
				this.m_tabData = data;
			}
		}

		/// <summary>
		/// Reads the values column by column. With values {1,2,3,4,5,6} and rowCount 2 there are 3
		/// columns: row 0 becomes 1,3,5 and row 1 becomes 2,4,6. If the length is not a multiple of
		/// rowCount, the constructor returns with no storage and zero counts. A rowCount of 0
		/// throws DivideByZeroException at the modulo.
		/// </summary>
		internal Matrix(double[] values, int rowCount) {
			int num = values.Length;
			if (num % rowCount != 0) {
				return;
			}
			this.m_iCol = num / rowCount;
			this.m_iRow = rowCount;
			this.m_tabData = new double[this.m_iRow][];
			for (int i = 0; i < this.m_iRow; i++) {
				double[] array = new double[this.m_iCol];
				for (int j = 0; j < this.m_iCol; j++) {
					array[j] = values[i + j * this.m_iRow];
				}
				this.m_tabData[i] = array;
			}
		}

		internal double[][] Data {
			get {
				return this.m_tabData;
			}
		}

		internal int ColumnCount {
			get {
				return this.m_iCol;
			}
		}

		internal int RowCount {
			get {
				return this.m_iRow;
			}
		}

		internal double[][] GetArrayCopy() {
			double[][] array = new double[this.m_iRow][];
			for (int i = 0; i < this.m_iRow; i++) {
				array[i] = new double[this.m_iCol];
				for (int j = 0; j < this.m_iCol; j++) {
					array[i][j] = this.m_tabData[i][j];
				}
			}
			return array;
		}

		/// <summary>
		/// Stores the given array itself, not a copy. It returns false and changes nothing for a
		/// null row, an index outside 0..RowCount-1, missing storage, or a length other than
		/// ColumnCount.
		/// </summary>
		internal bool SetRow(double[] row, int rowIndex) {
			if (row == null) {
				return false;
			}
			int num = row.Length;
			if (rowIndex < 0 || rowIndex >= this.m_iRow || this.m_tabData == null || num != this.m_iCol) {
				return false;
			}
			this.m_tabData[rowIndex] = row;
			return true;
		}

		/// <summary>
		/// Returns a new array, or null for an index outside 0..ColumnCount-1.
		/// </summary>
		internal double[] GetColumn(int columnIndex) {
			if (columnIndex < 0 || columnIndex >= this.m_iCol) {
				return null;
			}
			double[] array = new double[this.m_iRow];
			for (int i = 0; i < this.m_iRow; i++) {
				array[i] = this.m_tabData[i][columnIndex];
			}
			return array;
		}

		internal static Matrix Transpose(Matrix matrix) {
			Matrix result = new Matrix(matrix.m_iCol, matrix.m_iRow);
			for (int i = 0; i < matrix.m_iRow; i++) {
				for (int j = 0; j < matrix.m_iCol; j++) {
					result.m_tabData[j][i] = matrix.m_tabData[i][j];
				}
			}
			return result;
		}
		/// <summary>
		/// Both ends are inclusive, so rows 1..2 with columns 0..2 give a 2 by 3 result. A source
		/// index past the stored data raises IndexOutOfRangeException, which is caught; any cells
		/// not yet copied stay 0.
		/// </summary>
		internal Matrix GetSubMatrix(int rowStart, int rowEnd, int columnStart, int columnEnd) {
			int num = rowEnd - rowStart + 1;
			int num2 = columnEnd - columnStart + 1;
			double[][] array = new double[num][];
			for (int i = 0; i < num; i++) {
				array[i] = new double[num2];
			}
			try {
				for (int j = rowStart; j <= rowEnd; j++) {
					for (int k = columnStart; k <= columnEnd; k++) {
						array[j - rowStart][k - columnStart] = this.m_tabData[j][k];
					}
				}
			} catch (IndexOutOfRangeException) {
			}
			return new Matrix(array);
		}
		/// <summary>
		/// Returns null when other is null or when its row count differs from this matrix's column
		/// count. Otherwise an m by n matrix times an n by p matrix gives m by p. Each column of
		/// other is first copied into a contiguous array, then dotted with every row of this
		/// matrix.
		/// </summary>
		internal Matrix Multiply(Matrix other) {
			if (other == null) {
				return null;
			}
			if (other.m_iRow != this.m_iCol) {
				return null;
			}
			double[][] array = new double[this.m_iRow][];
			for (int i = 0; i < this.m_iRow; i++) {
				array[i] = new double[other.m_iCol];
			}
			for (int j = 0; j < other.m_iCol; j++) {
				double[] array2 = new double[this.m_iCol];
				for (int k = 0; k < this.m_iCol; k++) {
					array2[k] = other.m_tabData[k][j];
				}
				for (int l = 0; l < this.m_iRow; l++) {
					double num = 0.0;
					for (int m = 0; m < this.m_iCol; m++) {
						num += this.m_tabData[l][m] * array2[m];
					}
					array[l][j] = num;
				}
			}
			return new Matrix(array);
		}

		/// <summary>
		/// left must not be null, because Multiply is called on it; a null or mismatched right
		/// gives null.
		/// </summary>
		public static Matrix operator *(Matrix left, Matrix right) {
			return left.Multiply(right);
		}

		/// <summary>
		/// Builds a MatrixSolver over this matrix and returns whatever its Solve gives for other.
		/// </summary>
		internal Matrix Solve(Matrix other) {
			MatrixSolver solver = new MatrixSolver(this);
			return solver.Solve(other);
		}
	}
}
