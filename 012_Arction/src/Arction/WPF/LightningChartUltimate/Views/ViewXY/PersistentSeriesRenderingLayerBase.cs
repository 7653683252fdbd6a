/*
 * Renders chosen PointLineSeriesBase series into m_texture for one ViewXY and one X axis. The
 * constructor adds the layer to the view's m_allPersistentLayers, and Dispose removes it and frees
 * the texture and the saved bitmap. RenderSeries and DoClear both go through InvalidateInternal.
 * For a PersistentSeriesRenderingLayer it may first swap in a fresh texture, then renders only
 * series on this layer's X axis. Device create and destroy handlers rebuild m_texture at chart
 * size and save its contents into m_bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using System.IO;
using System.Windows;
using SharpDX.Direct3D9;
using SharpDX;
using Arction.WPF.LightningChartUltimate.Axes;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
	[Serializable]
	public class PersistentSeriesRenderingLayerBase : ChartNode
	{
		public PersistentSeriesRenderingLayerBase()
		{
		}

		/// <summary>
		/// With a null view, nothing is registered and m_viewXY stays null. Every later
		/// InvalidateInternal then returns InvalidOwnerView.
		/// </summary>
		public PersistentSeriesRenderingLayerBase(ViewXY ownerView, AxisX xAxis) : base(ownerView)
		{
			if (ownerView != null)
			{
				this.m_viewXY = ownerView;
				this.m_viewXY.m_allPersistentLayers.Add(this);
				this.m_xAxis = xAxis;
			}
		}

		#region DependencyProperty AntiAliasing

		public static readonly DependencyProperty AntiAliasingProperty = DependencyProperty.Register("AntiAliasing", typeof(Boolean), typeof(PersistentSeriesRenderingLayerBase), new PropertyMetadata(false, AntiAliasingChanged));


		/// <summary>
		/// Gets or sets anti-aliasing. Works also if the GPU doesn't support anti-aliasing in hardware. This is a dependency property.
		/// </summary>
		[DefaultValue(false)]
		[Description("Gets or sets anti-aliasing. Works also if the GPU doesn't support anti-aliasing in hardware. This is a dependency property.")]
		public Boolean AntiAliasing
		{
			get { return ((Boolean)this.GetValue(PersistentSeriesRenderingLayerBase.AntiAliasingProperty)); }
			set { this.SetValue(PersistentSeriesRenderingLayerBase.AntiAliasingProperty, value); }
		}

		/// <summary>
		/// Copies the flag into m_bAntiAliasing and asks the chart to RenderThrottle. No
		/// ChildPropertyChanged relay is raised.
		/// </summary>
		internal static void AntiAliasingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PersistentSeriesRenderingLayerBase persistentSeriesRenderingLayerBase = (PersistentSeriesRenderingLayerBase)d;
			Boolean aa = (Boolean)e.NewValue;

			if (persistentSeriesRenderingLayerBase.m_bAntiAliasing == aa)
			{
				return;
			}

			persistentSeriesRenderingLayerBase.m_bAntiAliasing = aa;
			if (persistentSeriesRenderingLayerBase.m_chart != null)
			{
				persistentSeriesRenderingLayerBase.m_chart.RenderThrottle();
			}
		}

		#endregion





		#region Freezable, Clone overrides

		protected override Freezable CreateInstanceCore()
		{
			return (new PersistentSeriesRenderingLayerBase());
		}

		/// <summary>
		/// The clone does not share a texture. m_surface is reset and m_texture stays unset, so the
		/// clone gets one only when OwnerView_OnA_Type_GraphicsDeviceCreate runs. m_bitmap is
		/// deep-copied with Clone.
		/// </summary>
		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);

			PersistentSeriesRenderingLayerBase src = sourceFreezable as PersistentSeriesRenderingLayerBase;

			this.m_xAxis = src.m_xAxis;
			this.m_surface = null;  // release old reference
			this.m_bAlphaMultiplyPending = src.m_bAlphaMultiplyPending;
			this.m_bAntiAliasing = src.m_bAntiAliasing;
			this.m_bClearPending = src.m_bClearPending;
			this.m_bTexturePresentedOnBackbufferAtLeastOnce = src.m_bTexturePresentedOnBackbufferAtLeastOnce;
			this.m_bTextureRecreatingCloneFromOldTexture = src.m_bTextureRecreatingCloneFromOldTexture;
			this.m_clearColor = src.m_clearColor;
			this.m_fAlphaFactor = src.m_fAlphaFactor;
			this.m_iHeight = src.m_iHeight;
			this.m_iWidth = src.m_iWidth;
			this.m_bitmap = src.m_bitmap != null ? (Bitmap)src.m_bitmap.Clone() : null;
			this.m_parent = src.m_parent;
			this.m_viewXY = src.m_viewXY;
		}

		#endregion

		/// <summary>
		/// Nothing is cleared here directly: it stores the color, sets m_bClearPending and calls
		/// InvalidateInternal with an empty list. The chart's InvalidateInternal is then reached
		/// with no series and the current X axis.
		/// </summary>
		protected void DoClear(System.Drawing.Color color)
		{
			this.m_clearColor = color;
			this.m_bClearPending = true;
			this.InvalidateInternal(new List<PointLineSeriesBase>());
			this.NotifyOwnerChartToStartBackgroundRenderThreadIfSafe();
		}

		// In this throw-away persistent layer, it's normal to lose the texture contents occassionally.
		internal void OwnerView_OnA_Type_GraphicsDeviceCreate()
		{
			if (this.m_texture != null && !this.m_texture.I)
			{
				this.m_texture.Dispose();
			}

			if (this.m_chart != null)
			{
				// The size is the chart's actual size truncated to int. For example, 800.6 x 600.4
				// gives 800 x 600.
				this.m_iWidth = (Int32)this.m_chart.ActualWidth;
				this.m_iHeight = (Int32)this.m_chart.ActualHeight;

				if (this.m_chart.m_rd != null)
				{
					this.m_texture = this.m_chart.m_rd.PJ(m_iWidth, m_iHeight);

					// The texture swap in InvalidateInternal requires this flag, so no swap can
					// start on the new texture until the flag is set again.
					this.m_bTexturePresentedOnBackbufferAtLeastOnce = false;
				}
			}

			// Clear bitmap for the new context
			this.DoClear(this.m_clearColor);
		}

		internal void OwnerView_OnD_Type_GraphicsDeviceDestroy()
		{
			if (this.m_texture != null && !this.m_texture.I)
			{
				if (this.m_bitmap != null)
				{
					this.m_bitmap.Dispose();
					this.m_bitmap = null;
				}

				// Exports m_texture.G as BMP through SharpDX's BaseTexture.ToStream and decodes it
				// into the new m_bitmap.
				using (System.IO.Stream stream = BaseTexture.ToStream(this.m_texture.G, ImageFileFormat.Bmp))
                {
					this.m_bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream);
				}
			}
		}

		/// <summary>
		/// Wraps one series in a list. The result is Ok, or InvalidOwnerView when the view or its
		/// parent is missing or rendering throws.
		/// </summary>
		public PersistentRenderingResult RenderSeries(PointLineSeriesBase series)
		{
			List<PointLineSeriesBase> lsit = new List<PointLineSeriesBase>();
			lsit.Add(series);

			return (this.InvalidateInternal(lsit));
		}

		/// <summary>
		/// This is the internal entry for series rendering.
		/// </summary>
		/// <param name="list"></param>
		internal PersistentRenderingResult InvalidateInternal(List<PointLineSeriesBase> list)
		{
			PersistentRenderingResult r = PersistentRenderingResult.Ok;

			try
			{
				if (this.m_viewXY != null && this.m_viewXY.m_parent != null)
				{
					// Start recreating the persistent render layer
					if (this is PersistentSeriesRenderingLayer)
					{
						PersistentSeriesRenderingLayer persistentLayer = (PersistentSeriesRenderingLayer)this;
					
						// A swap starts only when no alpha multiply or clear is pending, no
						// earlier swap is flagged, and the current texture has been presented at
						// least once.
						if (!this.m_bAlphaMultiplyPending && this.m_bTexturePresentedOnBackbufferAtLeastOnce && !this.m_bTextureRecreatingCloneFromOldTexture && !this.m_bClearPending)
						{
							if (this.m_viewXY.m_chart.m_rd != null && this.m_texture != null && !this.m_texture.I)
							{
								// Whether to swap depends only on three members of m_rd: P must be
								// false, ZC true and CD non-zero.
								bool shouldUpscaleOldTextureContentsDuringThisRecreation = !this.m_viewXY.m_chart.m_rd.P && this.m_viewXY.m_chart.m_rd.ZC && this.m_viewXY.m_chart.m_rd.CD != 0u;
								if (shouldUpscaleOldTextureContentsDuringThisRecreation)
								{
									// Because m_texture is set to null,
									// OwnerView_OnA_Type_GraphicsDeviceCreate skips its dispose
									// step and creates a new texture. Its DoClear also sets
									// m_bClearPending.
									persistentLayer.m_oldTexture = this.m_texture; // Keep a reference to the old texture.
									this.m_texture = null;

									// This block does not reset the flag, so as long as it stays
									// set, the swap condition above fails.
									this.m_bTextureRecreatingCloneFromOldTexture = true;

									// Recreate the texture and clear it
									this.OwnerView_OnA_Type_GraphicsDeviceCreate();

									// Destroy the old texture cloned in PersistentLayer
									if (this.m_viewXY != null && this.m_viewXY.m_parent != null && this.m_viewXY.m_chart.m_rd != null)
									{
										persistentLayer.m_oldTexture.H = this.m_viewXY.m_chart.m_rd;
									}

                                    // The old texture is disposed right after the replacement
                                    // exists, with H pointed at the chart's m_rd when available.
                                    persistentLayer.m_oldTexture.Dispose();
									persistentLayer.m_oldTexture = null;
								}
							}
						}
					}

					// The chart enters this layer's rendering state. The revert sits in finally,
					// so a render that throws still restores the state before the outer catch
					// handles it.
					this.m_viewXY.m_chart.UpdateActiveRenderingState(this);

					// Ensure that we have only correct X-Axis series in the layer
					List<PointLineSeriesBase> validSeriesList = new List<PointLineSeriesBase>();
					// Series whose IB is not this layer's m_xAxis are left out of the render.
					foreach (PointLineSeriesBase pointLineSeries in list)
					{
						if (pointLineSeries.IB == this.m_xAxis)
						{
							validSeriesList.Add(pointLineSeries);
						}
						else
						{
							r = PersistentRenderingResult.InvalidXAxis;
						}

						// Make sure that the line is visible - use White as default
						if (pointLineSeries.m_lineStyle.m_color.A == 0)
						{
							pointLineSeries.m_lineStyle.m_color = System.Drawing.Color.White;
						}
					}

					try
					{
						this.m_viewXY.m_chart.InvalidateInternal(validSeriesList, this.m_xAxis);
					}
					finally
					{
						this.m_viewXY.m_chart.RevertActiveRenderingState(this);
					}

					this.NotifyOwnerChartToStartBackgroundRenderThreadIfSafe();

					return (PersistentRenderingResult.Ok);
				}
				else
				{
					r = PersistentRenderingResult.InvalidOwnerView;
					return (r);
				}
			}
			catch (System.Exception)
			{
				return (PersistentRenderingResult.InvalidOwnerView);
			}
		}

		internal void NotifyOwnerChartToStartBackgroundRenderThreadIfSafe()
		{
			if (this.m_chart != null)
			{
				this.m_chart.RenderThrottle();
			}
		}

		/// <summary>
		/// This is the official way to dispose a persistent render layer.
		/// </summary>
		public void Dispose()
		{
			// The virtual DisposeInternal releases the texture first. Then the layer leaves the
			// view's list and the saved bitmap is freed.
			this.DisposeInternal();
				
            // Remove from view
			if (this.m_viewXY != null && this.m_viewXY.m_allPersistentLayers != null)
			{
				this.m_viewXY.m_allPersistentLayers.Remove(this);
			}

			if (this.m_bitmap != null)
			{
				this.m_bitmap.Dispose();
				this.m_bitmap = null;
			}
		}

		/// <summary>
		/// Before disposal, m_texture.H is set to the chart's m_rd when the view, chart and m_rd
		/// all exist. The same is done for the swapped-out texture in InvalidateInternal.
		/// </summary>
		internal virtual void DisposeInternal()
		{
			if (this.m_texture != null)
			{
				if (this.m_viewXY != null)
				{
                    if (this.m_viewXY.m_chart != null && this.m_viewXY.m_chart.m_rd != null)
                    {
                        this.m_texture.H = this.m_viewXY.m_chart.m_rd;
                    }
                }

				this.m_texture.Dispose();
				this.m_texture = null;
			}
		}

		#region Overridden callback methods

		/// <summary>
		/// Returns false whatever the base call reports.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			base.SetSubNodeOwners(ownerNode);
			return (false);
		}

		/// <summary>
		/// Left empty, so a relay from this layer changes nothing beyond ACB and the possible
		/// redraw.
		/// </summary>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
		}

		#endregion

		#region Private dependency property callback methods after this line

		/// <summary>
		/// Raises chart.ACB under i_syncRoot, relays, and lowers it again. The chart is redrawn
		/// only when ACB reads 0 afterwards, and that read happens outside the lock.
		/// </summary>
		internal void NotifyOwnerChartWeRelayedAChangeInOurChildPropertiesFromABackgroundThread(uint flags)
		{
			if (this.m_chart != null)
			{
				lock (this.m_chart.i_syncRoot)
				{
                    this.m_chart.ACB++;
                }

                this.ChildPropertyChanged(this, this, flags, "");

                lock (this.m_chart.i_syncRoot)
                {
                    this.m_chart.ACB--;
                }

				// Only update when the graph is consistent
				if (this.m_chart.ACB == 0)
				{
					this.m_chart.InvalidateVisual();
				}
			}
		}

		#endregion

		internal delegate object CoerceValueDelegate(DependencyObject d, object e);

		#region Internal variables

		[NonSerialized]
        internal ViewXY m_viewXY = null;
		[NonSerialized]
		internal AxisX m_xAxis;
		[NonSerialized]
		internal A.BB m_texture;
		[NonSerialized]
		internal System.Drawing.Bitmap m_bitmap;

		/// <summary>
		/// Texture size in pixels, taken from the chart's actual size when the device is created.
		/// </summary>
		internal int m_iWidth, m_iHeight;
		/// <summary>
		/// Set by DoClear; while it is true, InvalidateInternal starts no texture swap.
		/// </summary>
		internal bool m_bClearPending = false;
		[NonSerialized]
		internal SharpDX.Direct3D9.Surface m_surface;
		/// <summary>
		/// While true, InvalidateInternal starts no texture swap.
		/// </summary>
		internal bool m_bAlphaMultiplyPending = false;
		internal bool m_bTextureRecreatingCloneFromOldTexture = false;
		internal bool m_bTexturePresentedOnBackbufferAtLeastOnce = false; // If the upscale occurs, then we should destroy the old texture once the first upscaled layer is actually rendered on backbuffer.
		internal bool m_bAntiAliasing = false;
		/// <summary>
		/// Stored by DoClear and reused in OwnerView_OnA_Type_GraphicsDeviceCreate, so a recreated
		/// texture is cleared to the last color used.
		/// </summary>
		internal System.Drawing.Color m_clearColor = System.Drawing.Color.Transparent;
		internal float m_fAlphaFactor = 1.0f; // 1.0f, no changes

		#endregion
	}
}
