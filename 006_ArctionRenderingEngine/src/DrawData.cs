/*
 * Base for drawable data with disposal bookkeeping. Each instance gets a sequential ID from a
 * static counter and counts as active until Dispose(bool) runs, which also calls DisposeTextures
 * when disposing is true. UnDispose clears the disposed flag and registers the object for
 * finalization again. The static Dispose and DisposeAndNull free a DrawData, every element of an
 * IList, or the DrawData along an EngineMesh chain, and reject anything else.
 */
using System;
using System.Collections.Generic;

namespace Arction.RenderingEngine
{
	public abstract class DrawData : IDisposable
	{
		bool m_DataDisposed = false;
		bool m_bBatchable = false;
		static ulong ulDDObjectCount = 0;
		static ulong ulActiveDDObjects = 0;
		ulong ulDDID = 0;
		public virtual void MarkVertexDataDirty() { m_bVertexDataDirty = true; }

		private bool m_bVertexDataDirty = false;
		public bool VertexDataDirty
		{
			get
			{
				return m_bVertexDataDirty;
			}
			set
			{
				m_bVertexDataDirty = value;
			}
		}

		private bool m_bInstanceDataDirty = false;
		public bool InstanceDataDirty
		{
			get
			{
				return m_bInstanceDataDirty;
			}
			set
			{
				m_bInstanceDataDirty = value;
			}
		}

		protected string m_Name = "";



		protected DrawData()
		{


			// The first instance gets ID 1 and the second gets 2; this counter is never decreased.
			ulDDID = ulDDObjectCount = ulDDObjectCount + 1;
			ulActiveDDObjects++;

		}



		public virtual DrawData Copy()
		{

			return null;

		}



		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		public virtual void UnDispose()
		{
			if (m_DataDisposed)
			{
				m_DataDisposed = false;
				GC.ReRegisterForFinalize(this);
			}
		}
		protected virtual void Dispose(bool disposing)
		{

			ulActiveDDObjects--;
			m_DataDisposed = true;

			if (disposing) DisposeTextures();

		}

		public bool Disposed
		{
			get
			{
				return m_DataDisposed;
			}
		}


		public void DisposeDrawData()
		{

			Dispose();

		}

		public virtual void DisposeTextures()
		{
		}


		[System.Diagnostics.Conditional("DEBUG")]
		public void AssertIfInvalid()
		{
		}



		public virtual bool IsValid(bool verticeCheck = false)
		{

			return true;
		}

		/// <summary>
		/// Rejects NaN and positive or negative infinity; for example, 1f/0f gives false.
		/// </summary>
		public static bool IsFloatValid(float value)
		{
			if (float.IsNaN(value) || float.IsInfinity(value))
			{
				return false;
			}
			return true;
		}



		public void PrintDebugStacks()
		{

		}

		public static void Dispose(object dd)
		{

			if (dd == null) return;

			if (dd is DrawData)
			{
				(dd as DrawData).Dispose();
			}
			else if (dd is System.Collections.IList)
			{
				// Each element goes through DisposeAndNull, so nested lists and meshes are handled
				// recursively; the list is then emptied.
				foreach (object o in dd as System.Collections.IList)
				{
					object or = o;
					DisposeAndNull(ref or);
				}

				(dd as System.Collections.IList).Clear();

			}
			else if (dd is EngineMesh)
			{


				// Walks the chain through Next, disposing each mesh's DrawData and detaching it.
				for (EngineMesh s = dd as EngineMesh; s != null; s = s.Next)
				{
					if (s.DrawData != null)
					{
						s.DrawData.Dispose();
						s.DrawData = null;
					}
				}



			}
			else
			{
				// Any type other than DrawData, IList or EngineMesh throws ArgumentException.
				throw new ArgumentException("Cannot dispose given argument!");

			}




		}

		public static void DisposeAndNull(ref object dd)
		{

			// The reference is cleared before disposal, so the variable is already null even if
			// Dispose throws.
			var o = dd;
			dd = null;
			Dispose(o);

		}

		public static void DisposeAndNull(ref DrawData dd)
		{

			var o = dd;
			dd = null;
			Dispose(o);

		}



		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				// NameChanged runs only when the value actually changes.
				if (m_Name != value)
				{
					m_Name = value;
					NameChanged();

				}
			}
		}

		protected virtual void NameChanged()
		{

		}


	}
}
