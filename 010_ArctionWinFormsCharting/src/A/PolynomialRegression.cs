/*
 * Fits coefficients of a polynomial of the given degree to paired x and y samples and evaluates
 * the polynomial they define. The constructor turns each x into its powers 1, x, x², … and hands
 * those rows, with the y values, to a chain of HJ calls whose result becomes the coefficient
 * array. Both Evaluate overloads sum each power of x times the coefficient at the same index.
 */
using System;
namespace A
{
	internal class PolynomialRegression
	{
		private double[] m_xValues;

		private double[] m_yValues;

		private double[] m_coefficients;

		private int m_degree;

		internal PolynomialRegression(double[] xValues, double[] yValues, int degree)
		{
			// Unequal sample counts are rejected before any field is set.
			bool lengthMismatch = xValues.Length != yValues.Length;
			if (lengthMismatch)
			{
				throw new IndexOutOfRangeException();
			}
			// Only references are stored, so later edits to the caller's arrays show in XValues
			// and YValues but not in the coefficients.
			this.m_xValues = xValues;
			this.m_yValues = yValues;
			this.m_degree = degree;
			int count = xValues.Length;
			HJ designMatrix = new HJ(count, degree + 1);
			for (int i = 0; i < count; i++)
			{
				designMatrix.L(this.GetPowers(xValues[i]), i);
			}
			HJ transposed = HJ.O(designMatrix);
			HJ yMatrix = new HJ(yValues, count);
			this.m_coefficients = HJ.T(transposed, designMatrix).U(HJ.T(transposed, yMatrix)).M(0);
		}

		private double[] GetPowers(double x)
		{
			// Length is degree + 1; a degree below -1 makes this size negative and the allocation
			// throws.
			double[] powers = new double[this.m_degree + 1];
			int power = 0;
			while (power <= this.m_degree)
			{
				powers[power] = Math.Pow(x, power);
				power++;
			}
			return powers;
		}

		internal double Evaluate(double x)
		{
			double[] powers = this.GetPowers(x);
			double result = 0.0;
			int length = powers.Length;
			int i = 0;
			while (i < length)
			{
				// With coefficients {1, 2, 3} and x = 2 this sums 1·1 + 2·2 + 3·4 = 17.
				result += powers[i] * this.m_coefficients[i];
				i++;
			}
			return result;
		}

		internal double[] Evaluate(double[] xValues)
		{
			int count = xValues.Length;
			double[] results = new double[count];
			for (int i = 0; i < count; i++)
			{
				double[] powers = this.GetPowers(xValues[i]);
				int length = powers.Length;
				int j = 0;
				while (j < length)
				{
					results[i] += powers[j] * this.m_coefficients[j];
					j++;
				}
			}
			return results;
		}

		internal int Degree
		{
			get
			{
				return this.m_degree;
			}
		}

		internal double[] Coefficients
		{
			get
			{
				return this.m_coefficients;
			}
		}

		internal double[] XValues
		{
			get
			{
				return this.m_xValues;
			}
		}

		internal double[] YValues
		{
			get
			{
				return this.m_yValues;
			}
		}
	}
}
