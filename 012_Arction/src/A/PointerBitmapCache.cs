/*
 * Keeps bitmap slots whose sizes halve from the larger of two pointer counts, and hands out the
 * smallest slot big enough for a request. A slot's bitmap, wrapper and Graphics are created the
 * first time that slot is requested and reused afterwards, and Dispose frees them while keeping
 * the sizes so slots can refill.
 */
using System.Drawing;

namespace A
{
	internal class PointerBitmapCache
	{
		private PointerBitmap[] m_arrBitmaps;
		private JJ m_displayParams;

		const int m_iLowerThreshold = 20;

		internal PointerBitmapCache( int iMaxPointersCount, int iFastScrollMaxPointersCount, JJ displayParams )
		{			
			m_displayParams = displayParams;
				
			int iMaxTexSize = iMaxPointersCount;
			if( iFastScrollMaxPointersCount > iMaxPointersCount )
				iMaxTexSize = iFastScrollMaxPointersCount;

			int iTexSizeCount = 0;
			// Counts halvings while the size stays above 20: for 100 the loop sees 100, 50 and 25
			// and stops at 12, giving 3.
			for( int i = iMaxTexSize; i > m_iLowerThreshold; i /= 2 )
			{
				iTexSizeCount++;
			}
			// One more slot holds the size at or below 20, so a maximum of 20 or less still gets
			// one slot.
			iTexSizeCount++;

			m_arrBitmaps = new PointerBitmap[iTexSizeCount];
			int iTexSize = iMaxTexSize;
			// Fills from the end so index 0 holds the smallest size; for 100 the sizes are 12, 25,
			// 50, 100.
			for( int i = iTexSizeCount - 1; i >= 0; i-- )
			{
				m_arrBitmaps[i] = new PointerBitmap();
				m_arrBitmaps[i].m_iSize = iTexSize;
					
				iTexSize /= 2;
			}
		}

		internal PointerBitmap[] GetBitmaps()
		{
			return m_arrBitmaps;
		}

		internal void Dispose()
		{
			if( m_arrBitmaps != null )
			{
				int iCount = m_arrBitmaps.Length;
				for( int i = 0; i < iCount; i++)
				{
					if( m_arrBitmaps[i].m_bitmap != null )
					{
						m_arrBitmaps[i].m_bitmap.Dispose();
						m_arrBitmaps[i].m_bitmap = null;
					}
					if( m_arrBitmaps[i].m_lockBitmap != null )
					{
						m_arrBitmaps[i].m_lockBitmap.Dispose();
						m_arrBitmaps[i].m_lockBitmap = null;
					}

					if(m_arrBitmaps[i].m_graphics != null)
					{
						m_arrBitmaps[i].m_graphics.Dispose();
						m_arrBitmaps[i].m_graphics = null;
					}
				}

			}
		}

		internal PointerBitmap GetBitmap( int iValueCount, int iFastScrollValueCount  )
		{
			int iCount = m_arrBitmaps.Length;
			int iAdjustedValueCount = iValueCount;
			if( iFastScrollValueCount > iAdjustedValueCount )
				iAdjustedValueCount = iFastScrollValueCount;

			int iTexIndex = -1;
			
			// Slots run smallest first, so the first fit is the tightest.
			for( int i = 0; i < iCount; i++ )
			{
				if( m_arrBitmaps[i].m_iSize >= iAdjustedValueCount )
				{
					iTexIndex = i;
					break;
				}
			}

			// A request larger than every slot gets the largest slot, which is then smaller than
			// the request.
			if( iTexIndex < 0 )
			{
				iTexIndex = iCount - 1;
			}

			if( m_arrBitmaps[iTexIndex].m_bitmap == null )
			{
				m_arrBitmaps[iTexIndex].m_bitmap = new Bitmap( m_arrBitmaps[iTexIndex].m_iSize, m_arrBitmaps[iTexIndex].m_iSize );
			}
			// The wrapper is made from the bitmap, so it must come after the bitmap's creation.
			if( m_arrBitmaps[iTexIndex].m_lockBitmap == null )
			{
				m_arrBitmaps[iTexIndex].m_lockBitmap = m_displayParams.JH( m_arrBitmaps[iTexIndex].m_bitmap, System.Byte.MaxValue, false );
			}
			if(m_arrBitmaps[iTexIndex].m_graphics == null)
			{
				m_arrBitmaps[iTexIndex].m_graphics = System.Drawing.Graphics.FromImage(m_arrBitmaps[iTexIndex].m_bitmap);
			}
			return m_arrBitmaps[iTexIndex];			
		}
	}

}
