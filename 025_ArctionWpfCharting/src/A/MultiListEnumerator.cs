// Moved here from A/Arction.Wpf.Charting.LightningChartUltimate.cs (out of the build: an older tile loader) because
// the XY view's series enumerator uses these enumerators.
using System;

namespace A
{
   /// <summary>
   /// Combines several lists into single For Each-list.
   /// It automatically takes into account any list that is externally modified.
   /// Elements can be removed without risk of leaving For Each loop early.
   /// </summary>
   internal class MultiListEnumerator : System.Collections.IEnumerator
   {
      protected System.Collections.IList[] m_lists;
      protected bool m_bFinished = false;
      bool m_bReverse = false;

      int m_iCount = -1;
      protected int m_iListIndex = -1;
      protected int m_iItemIndex = -1;

      public MultiListEnumerator(System.Collections.IList[] lists, bool reverse = false)
      {
         m_bReverse = reverse;

         m_lists = lists;

         Reset();
      }

      public MultiListEnumerator(System.Collections.IList list, bool reverse = false)
      {
         m_bReverse = reverse;

         m_lists = new System.Collections.IList[] { list };

         Reset();
      }

      #region IDisposable Members

   #pragma warning disable 628
      public void Dispose()
#pragma warning restore 628
      {
         Dispose(true);
      }

      #endregion

      void Dispose(bool disposing)
      {
         if (disposing)
         {
            Reset();
         }
         m_lists = null;
         m_bFinished = true;
      }

      #region IEnumerator Members

      public void Reset()
      {
         m_iCount = -1;
         m_iListIndex = -1;
         m_iItemIndex = -1;
         m_bFinished = (m_lists == null);
      }

      /// <summary>
      /// MoveNextWithRestart
      /// </summary>
      public bool MoveNext()
      {
         if (m_bFinished)
            return false; 

         if (m_bReverse)
         {
            // A reverse walk starts at the last list and the last item of each list, moving
            // backwards.
            if (m_iItemIndex > 0 && m_iCount > 0)
            {
               m_iItemIndex--;
            }
            else
            {
               if (m_iListIndex < 0)
                  m_iListIndex = m_lists.Length;

               m_iCount = 0;
               while (--m_iListIndex >= 0)
               {
                  m_iCount = 0;
                  if (m_lists[m_iListIndex] != null)
                     m_iCount = m_lists[m_iListIndex].Count;
                  if (0 < m_iCount)
                     break;
               }

               if (m_iCount <= 0)
               {
                  m_bFinished = true;
                  return false;
               }

               m_iItemIndex = m_iCount - 1;
            }
         }
         else
         {
            // m_iCount is read when a list is entered, so items added to that list later are not
            // visited in this pass.
            if (m_iItemIndex < m_iCount - 1 && m_iCount > 0)
            {
               m_iItemIndex++;
            }
            else
            {
               m_iItemIndex = 0;
               m_iCount = 0;
               while (++m_iListIndex < m_lists.Length)
               {
                  m_iCount = 0;
                  if (m_lists[m_iListIndex] != null)
                     m_iCount = m_lists[m_iListIndex].Count;
                  if (0 < m_iCount)
                     break;
               }

               // End is reached when no remaining list has items; m_bFinished stays true until
               // Reset.
               if (m_iCount <= 0 || m_lists.Length <= m_iListIndex)
               {
                  m_bFinished = true;
                  return false;
               }
            }
         }

         return true;
      }

      public object Current
      {
         get 
         {
            if (m_bFinished)
            {
               throw new InvalidOperationException(DM.C(45677)); 
            }
            // Throws if the list shrank below the current index after MoveNext.
            return m_lists[m_iListIndex][m_iItemIndex]; 
         }
      }

      #endregion
   }

   internal class MultiListEnumerator<T> : MultiListEnumerator, System.Collections.Generic.IEnumerator<T>
   {
      public MultiListEnumerator(System.Collections.IList[] lists, bool reverse = false)
         : base(lists, reverse)
      {
      }

      public MultiListEnumerator(System.Collections.IList list, bool reverse = false)
         : base(list, reverse)
      {
      }

      #region IEnumerator<T> Members

      public new T Current
      {
         get
         {
            if (m_bFinished)
            {
               throw new InvalidOperationException(DM.C(45677));
            }
            return (T)m_lists[m_iListIndex][m_iItemIndex];
         }
      }

      #endregion
   }
}
