/*
 * Manages a render texture that point and line series are drawn into, tied to one ViewXY and one X
 * axis. Constructing it with a view adds it to the view's m_listPersistentSeriesLayers, and
 * Dispose removes it again and frees the texture and the bitmap copy. DoRenderSeries is the
 * drawing path. For a PersistentSeriesRenderingLayer it may first swap in a freshly created
 * texture, and it then wraps the data preparation for the series on this layer's X axis between
 * the owner's prepare-present and present calls before refreshing. DoClear and DoRecreateTexture
 * reuse that path with an empty series list, and UpdateBitmap copies the texture into a GDI+
 * bitmap.
 */
using System;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.ComponentModel;

using SharpDX.Direct3D9;
using Arction.WinForms.Charting.SeriesXY;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    [Serializable()]
    public partial class PersistentSeriesRenderingLayerBase : ChartNode
    {
        /// <summary>
        /// Set only by the constructor that takes a view; while null, DoRenderSeries returns
        /// InvalidOwnerView.
        /// </summary>
        [NonSerialized()]
        internal ViewXY m_viewXY;

        [NonSerialized()]
        internal AxisX m_axisX;


        /// <summary>
        /// Created at the owner's client size by DoRecreateTexture; not serialized.
        /// </summary>
        [NonSerialized()]
        internal RenderTexture m_newTexture;

        /// <summary>
        /// GDI+ copy of the texture made by UpdateBitmap.
        /// </summary>
        [NonSerialized()]
        internal Bitmap m_bitmap;


        /// <summary>
        /// Size of the last texture creation, taken from the owner's client size.
        /// </summary>
        internal int m_iWidth;
        internal int m_iHeight;


        /// <summary>
        /// Set by DoClear; while true, DoRenderSeries skips the texture swap.
        /// </summary>
        internal bool m_bClearPending = false;

        [NonSerialized()]
        internal Surface m_surfaceBackup;

        //If color and alpha are changed after last rendering succeeded, apply alpha factor in next step.
        internal bool m_bAlphaMultiplyPending;

        /// <summary>
        /// Set when DoRenderSeries starts rebuilding the texture; while true, it also blocks
        /// another swap.
        /// </summary>
        internal bool m_bTextureRecreatingCloneFromOldTexture = false;

        /// <summary>
        /// Reset whenever a new texture is created; while false, DoRenderSeries does not swap
        /// textures.
        /// </summary>
        internal bool m_bTexturePresentedOnBackbufferAtLeastOnce = false;


        #region Export/save

        /// <summary>
        /// Color a newly created texture is cleared with; transparent until DoClear records
        /// another.
        /// </summary>
        internal Color m_clearColor = Color.Transparent;

        internal float m_fAlphaFactor = 1;

        #endregion 

        #region Public properties

        internal bool m_bAntiAliasing;

        #endregion

        #region Constructors

        public PersistentSeriesRenderingLayerBase()
        {
        }

        public PersistentSeriesRenderingLayerBase(ViewXY ownerView, AxisX xAxis)
            : base(ownerView)
        {


            // Without a view the layer is neither registered with it nor tied to an axis.
            if (ownerView != null)
            {
                m_viewXY = ownerView;
                m_viewXY.m_listPersistentSeriesLayers.Add(this);

                m_axisX = xAxis;
            }
        }
        #endregion Constructors

        #region Internal interface

        /// <summary>
        /// The pending flag set here keeps the nested render with an empty list from swapping
        /// textures.
        /// </summary>
        protected void DoClear(Color color)
        {
            m_clearColor = color;

            m_bClearPending = true;

            DoRenderSeries(new List<PointLineSeriesBase>());
            DoRefresh();
        }

        internal void DoRecreateTexture()
        {
            // The old texture is disposed before the size is read, so it is gone even when no
            // render device exists to create a new one.
            if (m_newTexture != null && !m_newTexture.IsDisposed)
            {
                m_newTexture.Dispose();
            }

            if (m_ownerNode != null)
            {
                m_iWidth = m_ownerNode.ClientSize.Width;
                m_iHeight = m_ownerNode.ClientSize.Height;
                if (m_ownerNode.m_rd != null)
                {
                    m_newTexture = m_ownerNode.m_rd.CreateTextureParams(m_iWidth, m_iHeight);
                    m_bTexturePresentedOnBackbufferAtLeastOnce = false;
                }
            }



            // Clearing the new texture with the last clear color also runs a render pass and a
            // refresh.
            DoClear(m_clearColor);
        }

        internal void UpdateBitmap()
        {
            if (m_newTexture != null && !m_newTexture.IsDisposed)
            {
                if (m_bitmap != null)
                {
                    m_bitmap.Dispose();
                    m_bitmap = null;
                }

                // The texture is encoded to a BMP stream and decoded; copying into a new Bitmap
                // detaches it from the stream, which GDI+ otherwise needs open for the image's
                // lifetime.
                using (Stream str = BaseTexture.ToStream(m_newTexture.Texture, ImageFileFormat.Bmp))
                using (Image img = Bitmap.FromStream(str))
                {
                    m_bitmap = new Bitmap(img);
                }

            }
        }

        public PersistentRenderingResult RenderSeries(PointLineSeriesBase series)
        {
            List<PointLineSeriesBase> list = new List<PointLineSeriesBase>();
            list.Add(series);
            return DoRenderSeries(list);
        }

        internal PersistentRenderingResult DoRenderSeries(List<PointLineSeriesBase> listSeries)
        {
            PersistentRenderingResult result = PersistentRenderingResult.Ok;
            try
            {

                if (m_viewXY != null && m_viewXY.m_chart != null)
                {

                    if (this is PersistentSeriesRenderingLayer)
                    {
                        PersistentSeriesRenderingLayer ss = (PersistentSeriesRenderingLayer)this;

                        // The swap runs only when nothing is pending, the texture has been
                        // presented at least once, and a render device and a live texture exist.
                        if (!this.m_bAlphaMultiplyPending
                            && this.m_bTexturePresentedOnBackbufferAtLeastOnce
                            && !this.m_bTextureRecreatingCloneFromOldTexture
                            && !this.m_bClearPending 
                            && m_viewXY.m_ownerNode.m_rd != null
                            && m_newTexture != null && !m_newTexture.IsDisposed)
                        {
                            //Old texture cloning check

                            bool rebuildTexture = (m_viewXY.m_ownerNode.m_rd.FrameCount != 0);

                            // A frame count of zero on the render device skips the rebuild.
                            if (rebuildTexture)
                            {
                                // The current texture is parked in m_oldTexture while a new one is
                                // created; the recreating flag and DoClear's pending flag keep the
                                // nested render from entering this branch again.
                                ss.m_oldTexture = this.m_newTexture;
                                this.m_newTexture = null;


                                this.m_bTextureRecreatingCloneFromOldTexture = true;
                                this.DoRecreateTexture();

                                if (this.m_viewXY != null && this.m_viewXY.m_chart != null && m_viewXY.m_ownerNode.m_rd != null)
                                {
                                    // The render device is attached to the old texture before it
                                    // is disposed, when one is available.
                                    ss.m_oldTexture.m_d3dObj = m_viewXY.m_ownerNode.m_rd;
                                }

                                ss.m_oldTexture.Dispose();
                                ss.m_oldTexture = null;
                            }
                        }
                    }

                    // Prepare-present and the present in the finally block wrap the data
                    // preparation, so present runs even if preparation throws.
                    m_viewXY.m_ownerNode.DEngine_PreparePresent_DoForAllViews(this);

                    List<Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase> allSeries = new List<Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase>();

                    foreach (Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase s in listSeries)
                    {
                        // Series on another X axis are left out and make the result InvalidXAxis,
                        // while the matching ones are still drawn.
                        if (s.m_xaxis == this.m_axisX)
                        {
                            allSeries.Add(s);
                        }
                        else
                        {
                            result = PersistentRenderingResult.InvalidXAxis;
                        }

                        // A fully transparent line color is overwritten with white on the series
                        // itself, for every series passed in, including left-out ones.
                        if (s.m_lineStyle.m_color.A == 0)
                        {
                            s.m_lineStyle.m_color = Color.White;
                        }
                    }

                    try
                    {
                        m_viewXY.m_ownerNode.PrepareDataForMainGraphDrawing_PreCalculate(allSeries, this.m_axisX);
                    }
                    finally
                    {
                        m_viewXY.m_ownerNode.DEngine_Present_DoForAllViews(this);
                    }

                    DoRefresh();

                    return result;
                }
                else
                {
                    result = PersistentRenderingResult.InvalidOwnerView;
                }

                return result;

            }
            catch (Exception)
            {
            }
            // Exceptions from any step end here and are reported as InvalidOwnerView.
            return PersistentRenderingResult.InvalidOwnerView;
        }


        internal void DoRefresh()
        {
            if (m_ownerNode != null)
                m_ownerNode.Refresh();
        }

        #endregion

        #region Public interface

        [DefaultValue(false)]
        [Description("Anti-aliasing. Works also if the GPU doesn't support anti-aliasing in hardware.")]
        public bool AntiAliasing
        {
            get { return m_bAntiAliasing; }
            set
            {
                // Changing the flag makes the owner recreate its textures; without a view the
                // value is only stored.
                m_bAntiAliasing = value;
                if (m_viewXY != null && m_viewXY.m_ownerNode != null)
                {
                    m_viewXY.m_ownerNode.RecreateTextures();
                }
            }
        }

        public void Dispose()
        {
            // The overridable OnDispose releases the texture first, then the layer leaves the
            // view's list and the bitmap is freed.
            OnDispose();

            if (m_viewXY != null && m_viewXY.m_listPersistentSeriesLayers != null)
            {
                m_viewXY.m_listPersistentSeriesLayers.Remove(this);
            }

            if (m_bitmap != null)
            {
                m_bitmap.Dispose();
                m_bitmap = null;
            }
        }

        internal virtual void OnDispose()
        {
            if (m_newTexture != null)
            {
                if (m_viewXY != null)
                {
                    if (m_viewXY.m_ownerNode != null)
                    {
                        if (m_viewXY.m_ownerNode.m_rd != null)
                        {
                            // Attaches the owner's render device to the texture before disposing
                            // it, when the chain from view to device is complete.
                            m_newTexture.m_d3dObj = m_viewXY.m_ownerNode.m_rd;
                        }
                    }
                }
                m_newTexture.Dispose();
                m_newTexture = null;
            }
        }

        #endregion

        #region Overrides

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            base.SetSubNodeOwners(ownerNode);
            // Returns false whatever the base returned.
            return false;
        }

        /// <summary>
        /// Empty, so change notifications reaching this layer are ignored.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {

        }

        #endregion
    }
}
