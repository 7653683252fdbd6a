using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine11
{
    /// <summary>Vertex with a position (used to compute face normals).</summary>
    internal interface tgkxo
    {
        Vector3 qfoyr { get; }
    }

    /// <summary>Vertex with a normal that can be replaced.</summary>
    internal interface tgkxp
    {
        Vector3 whvqb { get; set; }
    }

    /// <summary>2D plane vertex: X, Y and ARGB color (12 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct tgkxs
    {
        public float ilawj;
        public float ilawk;
        public int ilawl;
    }

    /// <summary>2D line vertex: position, two line parameters, ARGB color and texture coordinates.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct tgkxv
    {
        public float lnrwi;
        public float lnrwj;
        public float lnrwk;
        public float lnrwl;
        public int lnrwm;
        public float lnrwn;
        public float lnrwo;

        public tgkxv(float x, float y, float parameter1, float parameter2, int color, float u, float v)
        {
            lnrwi = x;
            lnrwj = y;
            lnrwk = parameter1;
            lnrwl = parameter2;
            lnrwm = color;
            lnrwn = u;
            lnrwo = v;
        }
    }

    /// <summary>Text vertex: 2D position and value (12 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct tgkxt
    {
        public Vector2 gbmhd;
        public float gbmhe;
    }

    /// <summary>3D point vertex: position and normal.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct tgkxw : tgkxo, tgkxp
    {
        public Vector3 hwoih;
        public Vector3 hwoii;

        public Vector3 qfoyr => hwoih;
        public Vector3 whvqb { get => hwoii; set => hwoii = value; }
    }

    /// <summary>3D vertex: position, normal and ARGB color (28 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct tgkxq : tgkxo, tgkxp
    {
        public Vector3 iidqs;
        public Vector3 iidqt;
        public int iidqu;

        public Vector3 qfoyr => iidqs;
        public Vector3 whvqb { get => iidqt; set => iidqt = value; }
    }

    /// <summary>3D vertex: position, normal and value (28 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct tgkxr : tgkxo, tgkxp
    {
        public Vector3 hppay;
        public Vector3 hppaz;
        public float hppba;

        public Vector3 qfoyr => hppay;
        public Vector3 whvqb { get => hppaz; set => hppaz = value; }
    }
}
