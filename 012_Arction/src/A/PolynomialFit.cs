/*
 * Fits polynomial coefficients to paired X and Y samples once in the constructor, each sample
 * giving one row of powers x^0 up to x^order. The coefficients are kept to evaluate the polynomial
 * later at one X or an array of X values.
 */
namespace A
{
	internal class PolynomialFit
	{
		private double[] m_adWaveletX;
		private double[] m_adWaveletY;

		private double[] m_adWaveletA;

		private int m_iOrder;

		internal PolynomialFit( double[] adX, double[] adY, int iOrder )
		{
			// X and Y must pair up one to one; unequal lengths throw before any work is done.
			if( adX.Length != adY.Length )
				throw new System.IndexOutOfRangeException();

			// The arrays are kept by reference and returned by X and Y, so later changes by the
			// caller show through.
			m_adWaveletX = adX;
			m_adWaveletY = adY;
			m_iOrder = iOrder;
			int iWavCnt = adX.Length;

			// construct matrix of base functions (x^0; x^1; x^2...)
			JI mCBase = new JI( iWavCnt, iOrder+1 );
			int i;
			for( i = 0; i < iWavCnt; i++ )
			{
				mCBase.J( CalculateBaseFunctions( adX[i] ), i );
			}

			// find Amplitude vector group by least squares approximation.		
			JI mCBaseT = JI.L(mCBase);
			JI mAY= new JI( adY, iWavCnt );
			JI mA = JI.P( mCBaseT, mCBase ).Q( JI.P( mCBaseT, mAY ) );

			m_adWaveletA = mA.K( 0 );
		}

		private double[] CalculateBaseFunctions( double dX )
		{
			double[] adBaseValues = new double[ m_iOrder + 1 ];
			int i;
			for( i = 0; i <= m_iOrder; i++ )
			{
				// Math.Pow(dX, 0) is 1 even for dX = 0, so the first term is the constant; for
				// order 2 and dX = 3 the row is 1, 3, 9.
				adBaseValues[i] = System.Math.Pow( dX, i );
			}
			return adBaseValues;
		}

		internal double CalculateYAt( double dX )
		{
			double[] baseValues = CalculateBaseFunctions( dX );
			double dSum = 0;
			int i;
			for( i = 0; i < baseValues.Length; i++ )
			{				
				// Sums coefficient times power: coefficients 1, 2, 0.5 at dX = 2 give 1 + 4 + 2 =
				// 7.
				dSum += (double)baseValues[i] * m_adWaveletA[i];	
			}
			return dSum;
		}


		internal double[] CalculateYAt( double[] adX )
		{
			int size = adX.Length;
			double[] adResults = new double[size];
			int i;
			for( i = 0; i < size; i++ )
			{
				double[] baseValues = CalculateBaseFunctions( adX[i] );
				int j;
				for( j = 0; j < baseValues.Length; j++ )
				{
					// New double arrays start at zero, so the sum accumulates straight into the
					// result.
					adResults[i] += (double)baseValues[j] * m_adWaveletA[j];
				}		
			}
			return adResults;
		}
		
		internal int BaseFunctionOrder
		{
			get
			{
				return m_iOrder;
			}
		}

		internal double[] CalculatedAmplitudes
		{
			get
			{
				return m_adWaveletA;
			}
		}

		internal double[] X
		{
			get
			{
				return m_adWaveletX;
			}
		}

		internal double[] Y
		{
			get
			{
				return m_adWaveletY;
			}
		}
	}
}
