using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;
using Device = SharpDX.Direct3D9.Device;
using DeviceType = SharpDX.Direct3D9.DeviceType;
using Effect = SharpDX.Direct3D9.Effect;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// The engine's device state: the Direct3D objects, the hosts it renders into, the effects and their sources,
    /// the vertex declarations of the vertex structs, and the capabilities read when the device was created.
    /// Some members are known by a second name in the engine's files; those names read the same fields.
    /// </summary>
    public partial class RenderingEngine9
    {
        #region Device and hosts

        private Direct3D swuke;
        private Device swukp;
        private PresentParameters swukd;
        private DeviceType swuib;
        private IntPtr swukn;
        private System.Windows.Forms.UserControl swuhw;
        private ContentControl swuhx;
        private System.Windows.Controls.Image swuhy;
        private HwndSource swuli;
        private System.Drawing.Graphics swukw;
        private Int32Rect swulk;
        private string swuhv;
        private string swujm;

        private Device m_engine { get { return swukp; } }
        private Direct3D m_d3d9 { get { return swuke; } }
        private Direct3D m_d3d9Object { get { return swuke; } }
        private DeviceType m_eDeviceType { get { return swuib; } }
        private PresentParameters m_pPresentParams { get { return swukd; } }
        private IntPtr hTargetWindow { get { return swukn; } }
        private bool m_isDeviceEx { get { return swukp is DeviceEx; } }

        #endregion

        #region Surfaces and drawing helpers

        private Surface swukj;
        private Surface swukk;
        private Surface swukl;
        private Surface swukm;
        private Surface swulj;
        private Surface swull;
        private Sprite swuig;
        private Sprite swuii;
        private Line swuki;
        private DirectXFontBuffers swuhz;
        private SpareBitmapContainer swuim;
        private List<TextureUVBase> swuij = new List<TextureUVBase>();
        private List<dyhvy> swuik = new List<dyhvy>();
        private List<dyhvx> swuil = new List<dyhvx>();
        private List<Light> swuin = new List<Light>();

        #endregion

        #region Effects and vertex declarations

        private Effect swuip;
        private Effect swuis;
        private Effect swuiu;
        private Effect swuix;
        private Effect swuja;
        private Effect swujd;
        private Effect swujk;
        private Stream swuir;
        private Stream swuit;
        private Stream swuiv;
        private Stream swuiy;
        private Stream swujb;
        private Stream swuje;

        private VertexDeclaration swujn;
        private VertexDeclaration swujo;
        private VertexDeclaration swujp;
        private VertexDeclaration swujq;
        private VertexDeclaration swujr;
        private VertexDeclaration swujs;
        private VertexDeclaration swujt;
        private VertexDeclaration swuju;
        private VertexDeclaration swujv;
        private VertexDeclaration swujw;
        private VertexDeclaration swujx;
        private VertexDeclaration swujy;
        private VertexDeclaration swujz;
        private VertexDeclaration swuka;

        #endregion

        #region Capabilities and flags

        private bool swuia;
        private bool swuic;
        private bool swuid;
        private bool swuie;
        private bool swuif;
        private bool swuih;
        private bool swujg;
        private bool swujh;
        private bool swukb;
        private bool swukc;
        private bool swukf;
        internal bool swukg;
        private bool swuko;
        internal bool swukq;
        private bool swuku;
        private int swuio;
        private int swuji;
        private int swujj;
        private int swukh;
        private int swukx;
        private int swuln;
        private int swulg = DefaultSourceBlend;
        private int swulh = DefaultDestinationBlend;
        private int swulp;
        private int swulq;
        private int swulr = TransparentColor;
        private wnjaz swulm;
        private Matrix swuhu = Matrix.Identity;

        private readonly object swukr = new object();
        private readonly object swuks = new object();
        private readonly object swukt = new object();
        private readonly object swukv = new object();

        #endregion
    }
}
