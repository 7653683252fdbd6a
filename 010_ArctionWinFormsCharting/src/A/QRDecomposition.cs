/*
 * Factors a matrix with Householder reflections and solves systems against that factorization. The
 * constructor rewrites the array from matrix.K(): from the diagonal down, each column keeps its
 * reflection vector, and above the diagonal it keeps the entries of R, while R's diagonal goes
 * into m_rDiagonal. Solve replays the reflections on the right-hand columns, then back-substitutes
 * through R, so it depends on exactly that layout.
 */
using System;
namespace A
{
	internal class QRDecomposition
	{
		private double[][] m_qr;

		private double[] m_rDiagonal;

		internal QRDecomposition(HJ matrix)
		{
			this.m_qr = matrix.K();
			int rows = this.m_qr.Length;
			int cols = this.m_qr[0].Length;
			this.m_rDiagonal = new double[cols];
			for (int k = 0; k < cols; k++)
			{
				double norm = 0.0;
				for (int i = k; i < rows; i++)
				{
					// Grows the column length one entry at a time: entries 3 then 4 give 3, then
					// 5.
					norm = Math.Sqrt(norm * norm + this.m_qr[i][k] * this.m_qr[i][k]);
				}
				if (norm != 0.0)
				{
					if (this.m_qr[k][k] < 0.0)
					{
						norm = -norm;
					}
					for (int i = k; i < rows; i++)
					{
						this.m_qr[i][k] /= norm;
					}
					// For column (3, 4), norm is 5 and the column is scaled to (0.6, 0.8), then
					// becomes (1.6, 0.8) as the reflection vector, with -5 stored below as R's
					// diagonal.
					this.m_qr[k][k] += 1.0;
					for (int j = k + 1; j < cols; j++)
					{
						double sum = 0.0;
						for (int i = k; i < rows; i++)
						{
							sum += this.m_qr[i][k] * this.m_qr[i][j];
						}
						sum = -sum / this.m_qr[k][k];
						for (int i = k; i < rows; i++)
						{
							this.m_qr[i][j] += sum * this.m_qr[i][k];
						}
					}
				}
				this.m_rDiagonal[k] = -norm;
			}
		}

		internal HJ Solve(HJ right)
		{
			int rightCols = right.I;
			double[][] values = right.K();
			int rows = this.m_qr.Length;
			int cols = this.m_qr[0].Length;
			for (int k = 0; k < cols; k++)
			{
				for (int j = 0; j < rightCols; j++)
				{
					double sum = 0.0;
					for (int i = k; i < rows; i++)
					{
						sum += this.m_qr[i][k] * values[i][j];
					}
					// m_qr[k][k] is read for every column, so Solve needs at least as many rows as
					// columns.
					sum = -sum / this.m_qr[k][k];
					for (int i = k; i < rows; i++)
					{
						values[i][j] += sum * this.m_qr[i][k];
					}
				}
			}
			for (int k = cols - 1; k >= 0; k--)
			{
				for (int j = 0; j < rightCols; j++)
				{
					values[k][j] /= this.m_rDiagonal[k];
				}
				for (int i = 0; i < k; i++)
				{
					for (int j = 0; j < rightCols; j++)
					{
						values[i][j] -= values[k][j] * this.m_qr[i][k];
					}
				}
			}
			return new HJ(values).P(0, cols - 1, 0, rightCols - 1);
		}
	}
}
