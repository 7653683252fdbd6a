/*
 * Base for layers that draw series into an offscreen render-target texture kept between frames, so
 * series can be added over several calls. The constructor records the owner view and X axis and
 * adds the layer to the view's YCC list; Dispose removes it and releases the texture. QKE does the
 * drawing: it checks the owner, filters series by X axis, draws them between calls to SGD and VGD
 * on H, then calls RKE. OKE recreates the texture at H's size and queues a clear through DoClear,
 * which itself goes through QKE with an empty list.
 */
using A;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
namespace Arction.Wpf.Charting.Views.ViewXY
{
	/// <summary>
	/// PersistentSeriesRenderingLayer represents a persistent rendering target, that can be used to
	/// render different parts of series incrementally.
	/// </summary>
	[Serializable]
	public partial class PersistentSeriesRenderingLayerBase : ChartNode
	{
		/* Fields */

		[NonSerialized]
		internal ViewXY QB;

		[NonSerialized]
		internal AxisX MB;

		/// <summary>
		/// Texture handle returned by CreateRenderTargetTexture. A value of -1 means there is none,
		/// and every release path checks 0 &lt;= OM first.
		/// </summary>
		[NonSerialized]
		internal int OM = -1;

		/// <summary>
		/// Bitmap copy of the texture made by PKE. Each PKE call replaces it, and BIC disposes it.
		/// </summary>
		[NonSerialized]
		internal Bitmap ECC;

		internal System.Drawing.Color m_clearColor = System.Drawing.Color.Transparent;

		internal int m_iWidth;

		internal int m_iHeight;

		internal float m_fAlphaFactor = 1f;

		internal bool m_bClearPending;

		internal bool m_bAlphaMultiplyPending;

		[NonSerialized]
		internal int FCC = -1;

		internal bool m_bTextureRecreatingCloneFromOldTexture;

		internal bool m_bTexturePresentedOnBackbufferAtLeastOnce;

		internal bool m_bAntiAliasing;

		/* Constructors */

		public PersistentSeriesRenderingLayerBase()
		{
		}

		public PersistentSeriesRenderingLayerBase(ViewXY ownerView, AxisX xAxis)
		: base(ownerView)
		{
			// Without an owner view the layer is not registered and QB stays null, so QKE returns
			// InvalidOwnerView.
			if (ownerView == null)
			{
				return;
			}
			QB = ownerView;
			QB.YCC.Add(this);
			MB = xAxis;
		}

		/* Inherited methods */

		protected override void Dispose(bool disposing)
		{
			
			if (disposing)
			{
				BIC();
				if (QB != null && QB.YCC != null)
				{
					QB.YCC.Remove(this);
				}
			}
			MB = null;
			FCC = -1;
			ECC = null;
			QB = null;
			OM = -1;
			ECC = null;
			base.Dispose(disposing);
		}

		/* Methods */

		protected void DoClear(System.Drawing.Color color)
		{
			// The pending flag plus an empty series list makes QKE run a pass with no series. RKE
			// is called here on failure because QKE's owner-view and exception paths return before
			// reaching their own RKE.
			m_clearColor = color;
			m_bClearPending = true;
			if (QKE(new List<PointLineSeriesBase>()) != PersistentRenderingResult.Ok)
			{
				RKE();
			}
		}
		
		internal void OKE()
		{
			// The old texture is released first, and the new one matches H's current KS by JS size
			// and is marked as not yet presented. The final DoClear runs even when no texture
			// could be created.
			if (0 <= OM)
			{
				ExtensionsClass.CC(H, ref OM);
			}
			if (ExtensionsClass.TB(H, false))
			{
				m_iWidth = H.KS;
				m_iHeight = H.JS;
				Arction.RenderingEngine.IRenderingEngine engine = HIC();
				if (engine != null)
				{
					OM = engine.CreateRenderTargetTexture(m_iWidth, m_iHeight);
					m_bTexturePresentedOnBackbufferAtLeastOnce = false;
				}
			}
			DoClear(m_clearColor);
		}

		internal void PKE()
		{
			
			// Does nothing without a texture. Otherwise the old bitmap is disposed before a new
			// one is read back from the texture.
			if (0 <= OM)
			{
				if (ECC != null)
				{
					ECC.Dispose();
					ECC = null;
				}
				if (ExtensionsClass.TB(H, false) && H.m_rd != null)
				{
					ECC = H.m_rd.CreateBitmapFromTexture(OM);
				}
			}
		}

		/// <summary>
		/// Renders the specified series to rendering target.
		/// </summary>
		/// <param name="series">The series to render.</param>
		/// <returns>Status of the rendering process.</returns>
		public PersistentRenderingResult RenderSeries(PointLineSeriesBase series)
		{
			
			List<PointLineSeriesBase> list = new List<PointLineSeriesBase>();
			list.Add(series);
			return QKE(list);
		}

		internal PersistentRenderingResult QKE(List<PointLineSeriesBase> seriesList)
		{
			PersistentRenderingResult result = PersistentRenderingResult.Ok;
			try
			{
				// QB.F must be set as well as QB, or the pass is refused.
				if (!(QB != null) || QB.F == null)
				{
					result = PersistentRenderingResult.InvalidOwnerView;
					return result;
				}
				PersistentSeriesRenderingLayer persistentSeriesRenderingLayer;
				if (this is PersistentSeriesRenderingLayer)
				{
					persistentSeriesRenderingLayer = (PersistentSeriesRenderingLayer)this;
					// This applies only to the plain layer, and only when the texture has been
					// presented once, no clear or alpha multiply is pending, and the engine has
					// anti-aliasing but cannot reuse the AA texture as a render target. In that
					// case OKE creates a new texture and the old handle is passed to CC. Setting
					// m_bTextureRecreatingCloneFromOldTexture first keeps the nested QKE, reached
					// through OKE's DoClear, out of this branch.
					if (!m_bAlphaMultiplyPending && m_bTexturePresentedOnBackbufferAtLeastOnce && !m_bTextureRecreatingCloneFromOldTexture && !m_bClearPending && QB.H.m_rd != null && 0 <= OM && !QB.H.m_rd.ReusingAATextureAsRenderTargetSupported() && QB.H.m_rd.IsAntiAliasSupported() && QB.H.m_rd.AntiAliasFactor() != 0u)
					{
						persistentSeriesRenderingLayer.m_oldTexture = OM;
						OM = -1;
						m_bTextureRecreatingCloneFromOldTexture = true;
						OKE();
						ExtensionsClass.CC(H, ref persistentSeriesRenderingLayer.m_oldTexture);
					}
				}
				QB.H.SGD(this);
				List<PointLineSeriesBase> list = new List<PointLineSeriesBase>();
				foreach (PointLineSeriesBase item in seriesList)
				{
					// Series bound to another X axis are skipped, the rest still draw, and the
					// result becomes InvalidXAxis.
					if (item.MB == this.MB)
					{
						list.Add(item);
					}
					else
					{
						result = PersistentRenderingResult.InvalidXAxis;
					}
					// Any listed series with a fully transparent line color, whether its axis
					// matched or not, has that color changed to white on the series itself.
					if (item.m_lineStyle.m_color.A == 0)
					{
						item.m_lineStyle.m_color = System.Drawing.Color.White;
					}
				}
				// The finally block pairs VGD(this) with the SGD call above even if WGD throws;
				// the outer catch then returns InvalidOwnerView.
				try
				{
					QB.H.WGD(list, this.MB);
				}
				finally
				{
					QB.H.VGD(this);
				}
				RKE();
				return result;
			}
			catch (Exception)
			{
				return PersistentRenderingResult.InvalidOwnerView;
			}
		}

		internal void RKE()
		{
			
			if (ExtensionsClass.TB(H, false))
			{
				H.CVC();
			}
		}

		/// <summary>
		/// Releases the texture, the FCC handle and the read-back bitmap. Subclass overrides call
		/// this first.
		/// </summary>
		internal virtual void BIC()
		{
			if (0 <= OM)
			{
				ExtensionsClass.CC(H, ref OM);
			}
			if (0 <= FCC)
			{
				ExtensionsClass.CC(H, ref FCC);
			}
			if (ECC != null)
			{
				ECC.Dispose();
				ECC = null;
			}
		}

		internal override bool TDC(A.A owner)
		{
			
			base.TDC(owner);
			return false;
		}

		/// <summary>
		/// This is empty, so a change notification sent at the base level has no effect unless a
		/// subclass overrides it.
		/// </summary>
		internal override void SDC(object sender, object source, uint flags, string info)
		{
		}

		/* Properties */

		[DefaultValue(false)]
		[Description("Anti-aliasing. Works also if the GPU doesn't support anti-aliasing in hardware.")]
		public bool AntiAliasing
		{
			get
			{
				
				return m_bAntiAliasing;
			}
			set
			{
				m_bAntiAliasing = value;
				// Does not go through SDC; it calls CVC on the view's H directly when H passes TB.
				if (QB != null && ExtensionsClass.TB(QB.H, false))
				{
					QB.H.CVC();
				}
			}
		}
	}
}
