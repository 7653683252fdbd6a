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

        #region Effects, textures and surfaces of the shader path

        private Effect m_pCurrentEffect;
        private Effect m_pEffect2D;
        private Effect m_pEffectCrossSlice2D;
        private Effect m_pEffectIrregularGridBorder;
        private Effect m_pEffectSurface;
        private Effect m_pEffectSurfaceWireframe;
        private Effect m_pEffectVolume;
        private Effect m_pEffectBox;
        private Effect m_pEffectBoxOpaque;
        private Effect m_pEmptyEffect;
        private Effect m_currentEffect;
        private Effect m_previousEffect;
        private Stream m_lastCompiledShader;
        private Stream m_compiledShader2D;
        private Stream m_compiledShaderIGBorder;
        private Stream m_compiledShader3DTable;
        private Stream m_compiledShader3DWireframeTable;
        private Stream m_compiledShader3DVolumeTable;
        private string m_effect2DErrors;
        private string m_effectCrossSlice2DErrors;
        private string m_effectIrregularGridBorderErrors;
        private string m_effectSurfaceErrors;
        private string m_effectSurfaceWireframeErrors;
        private string m_effectVolumeErrors;
        private int[] m_iEffect2DAllocCouns;
        private int[] m_iEffect2DAllocCounsMax;
        private int[] m_iEffectCrossSlice2DAllocCounts;
        private int[] m_iEffectCrossSlice2DAllocCounsMax;
        private int m_iEffectSurfaceTableAllocCounts;
        private int m_iEffectSurfaceTableAllocCounts_Max;
        private int m_iEffectWireframeSurfaceTableAllocCounts;
        private int m_iEffectWireframeSurfaceTableAllocCounts_Max;
        private int m_iEffectVolumeTableAllocCounts;
        private int m_iEffectVolumeTableAllocCounts_Max;
        private int m_iViewPortWidth;
        private int m_iViewPortHeight;
        private int m_iDepthStencilBufferW;
        private int m_iDepthStencilBufferH;
        private Matrix m_worldMatrix = Matrix.Identity;
        private VertexDeclaration m_dxVertexDeclaration;
        private VertexDeclaration m_dxVertexDeclarationColored;
        private Texture m_currentVolumeTexture;
        private Texture m_pEmptyTexture;
        private Texture m_pEmptyTexture3D;
        private Texture m_pHiLightTexture;
        private Texture m_pLowlightTexture;
        private Texture m_pColorTableTexture;
        private Surface m_Surface_anti;
        private Surface m_Surface_depth_anti;
        private Surface m_pEmptyDepthSurface;
        private Surface m_pEmptySurface;
        private Sprite m_FontSystemDrawer;
        private Sprite m_FontSystemDrawerPart;
        private DirectXFontBuffers m_FontSystem { get { return swuhz; } set { swuhz = value; } }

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
