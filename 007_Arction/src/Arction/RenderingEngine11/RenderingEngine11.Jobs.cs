using System;
using System.Threading;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.RenderingEngine11
{
    // The engine's per-item parallel jobs and the draw thread start, written from the methods that fill and run them.
    public partial class RenderingEngine11
    {
        /// <summary>Starts the engine's draw thread: its dispatcher becomes the engine's, then it runs.</summary>
        private sealed class fjtpa
        {
            internal RenderingEngine11 qfqgz;
            /// <summary>Set once the dispatcher of the draw thread exists.</summary>
            internal ManualResetEvent qfqha;

            internal void yqfeg()
            {
                var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                qfqgz.m_dispatcher = dispatcher;
                qfqgz.kmkjj = dispatcher;
                qfqha.Set();
                System.Windows.Threading.Dispatcher.Run();
            }
        }

        /// <summary>A range of a triangle index list and the normal sums of its triangles, one per vertex.</summary>
        internal sealed class fjtox
        {
            internal int lfunn;
            internal int lfuno;
            internal Vector3[] lfunp;
        }

        /// <summary>Normals of an indexed triangle list: per-range sums (pmjxc), then per-vertex normals (pmjxd).</summary>
        private sealed class fjtqo<T> where T : tgkxo, tgkxp
        {
            internal fjtox[] hcmpc;
            internal uint[] hcmpd;
            internal T[] hcmpe;
            internal int hcmpf;
            /// <summary>Sign of the normals (-1 right to left).</summary>
            internal float hcmpg;

            internal void pmjxc(int range)
            {
                AccumulateFaceNormals(hcmpc[range], hcmpd, hcmpe);
            }

            internal void pmjxd(int vertex)
            {
                Vector3 sum = Vector3.Zero;
                for (int range = 0; range < hcmpf; range++)
                    sum += hcmpc[range].lfunp[vertex];
                float length = sum.Length();
                if (length != 0f)
                    hcmpe[vertex].whvqb = sum * (hcmpg / length);
            }
        }

        /// <summary>A grid of vertices (row * columns + column) whose normals are computed from the cells around them.</summary>
        private sealed class fjtqn<T> where T : tgkxo, tgkxp
        {
            internal T[] eknry;
        }

        /// <summary>Normals of a triangle or quad list of point vertices, one face per call.</summary>
        private sealed class fjtqm
        {
            internal tgkxw[] yglud;
            /// <summary>Faces are triangles (else quads).</summary>
            internal bool ygluc;
            /// <summary>Sign of the normals.</summary>
            internal float yglue;

            internal void wmfqb(int face)
            {
                int perFace = ygluc ? 3 : 4;
                int first = face * perFace;
                Vector3 normal = Vector3.Cross(yglud[first + 1].hwoih - yglud[first].hwoih, yglud[first + 2].hwoih - yglud[first].hwoih);
                float length = normal.Length();
                if (length != 0f)
                    normal *= yglue / length;
                for (int i = 0; i < perFace; i++)
                    yglud[first + i].hwoii = normal;
            }
        }

        /// <summary>Hit test of a square's corners against a line triangle list, one offset per call.</summary>
        private sealed class fjtqi
        {
            internal PointFloat[] ermvr;
            internal tgkxv[] ermvs;
            internal Vector3 ermvt, ermvu, ermvv, ermvw;
            /// <summary>A hit was found.</summary>
            internal bool ermvx;
            internal int ermvy;

            internal void qnsfd(int offsetIndex)
            {
                PointFloat offset = ermvr[offsetIndex];
                for (int i = 0; i + 2 < ermvy && !ermvx; i += 3)
                {
                    Vector3 a = new Vector3(ermvs[i].lnrwi + offset.X, ermvs[i].lnrwj + offset.Y, 0);
                    Vector3 b = new Vector3(ermvs[i + 1].lnrwi + offset.X, ermvs[i + 1].lnrwj + offset.Y, 0);
                    Vector3 c = new Vector3(ermvs[i + 2].lnrwi + offset.X, ermvs[i + 2].lnrwj + offset.Y, 0);
                    if (RenderingEngineBase.CheckIfPointIsInsideTriangle(a, b, c, ermvt) || RenderingEngineBase.CheckIfPointIsInsideTriangle(a, b, c, ermvu)
                        || RenderingEngineBase.CheckIfPointIsInsideTriangle(a, b, c, ermvv) || RenderingEngineBase.CheckIfPointIsInsideTriangle(a, b, c, ermvw))
                        ermvx = true;
                }
            }
        }

        /// <summary>Hit test of a point, with a tolerance, against a plane triangle list: per triangle or per offset.</summary>
        private sealed class fjtqj
        {
            internal tgkxs[] pukpc;
            internal Vector3 pukpd;
            internal float pukpe;
            /// <summary>A hit was found.</summary>
            internal bool pukpf;
            internal PointFloat[] pukpg;
            internal int pukph;

            internal void mnopm(int triangle)
            {
                if (Hits(triangle * 3, 0, 0))
                    pukpf = true;
            }

            internal void mnopn(int offsetIndex)
            {
                PointFloat offset = pukpg[offsetIndex];
                for (int i = 0; i + 2 < pukph && !pukpf; i += 3)
                    if (Hits(i, offset.X, offset.Y))
                        pukpf = true;
            }

            private bool Hits(int i, float dx, float dy)
            {
                Vector3 a = new Vector3(pukpc[i].ilawj + dx, pukpc[i].ilawk + dy, 0);
                Vector3 b = new Vector3(pukpc[i + 1].ilawj + dx, pukpc[i + 1].ilawk + dy, 0);
                Vector3 c = new Vector3(pukpc[i + 2].ilawj + dx, pukpc[i + 2].ilawk + dy, 0);
                return RenderingEngineBase.CheckIfPointIsInsideTriangle(a, b, c, pukpd, pukpe);
            }
        }

        /// <summary>Hit test of a square's corners against a text triangle list: per triangle or per offset.</summary>
        private sealed class fjtqk
        {
            internal tgkxt[] sxdby;
            internal Vector3 sxdbz, sxdca, sxdcb, sxdcc;
            /// <summary>A hit was found.</summary>
            internal bool sxdcd;
            internal PointFloat[] sxdce;
            internal int sxdcf;

            internal void epogv(int triangle)
            {
                if (Hits(triangle * 3, 0, 0))
                    sxdcd = true;
            }

            internal void epogw(int offsetIndex)
            {
                PointFloat offset = sxdce[offsetIndex];
                for (int i = 0; i + 2 < sxdcf && !sxdcd; i += 3)
                    if (Hits(i, offset.X, offset.Y))
                        sxdcd = true;
            }

            private bool Hits(int i, float dx, float dy)
            {
                Vector3 a = new Vector3(sxdby[i].gbmhd.X + dx, sxdby[i].gbmhd.Y + dy, 0);
                Vector3 b = new Vector3(sxdby[i + 1].gbmhd.X + dx, sxdby[i + 1].gbmhd.Y + dy, 0);
                Vector3 c = new Vector3(sxdby[i + 2].gbmhd.X + dx, sxdby[i + 2].gbmhd.Y + dy, 0);
                return RenderingEngineBase.CheckIfPointIsInsideTriangle(a, b, c, sxdbz) || RenderingEngineBase.CheckIfPointIsInsideTriangle(a, b, c, sxdca)
                    || RenderingEngineBase.CheckIfPointIsInsideTriangle(a, b, c, sxdcb) || RenderingEngineBase.CheckIfPointIsInsideTriangle(a, b, c, sxdcc);
            }
        }

        /// <summary>What the cylinder builders share: the engine, the points, the radius and the color.</summary>
        private sealed class fjtpl
        {
            internal Vector3[] cnfqk;
            internal RenderingEngine11 cnfql;
            internal float cnfqm;
            internal ColorRD cnfqn;
        }

        /// <summary>The nearest-hit picker under its obfuscated member names.</summary>
        private sealed partial class fjtqp
        {
            internal ref tgkxq[] xorxv => ref Vertices;
            internal ref uint[] xorxw => ref Indices;
            internal ref Ray xorxx => ref PickRay;
            internal ref SpinLock xorxy => ref ResultLock;
            internal ref float xorxz => ref NearestDistance;
            internal ref int xorya => ref NearestIndex;
        }

        /// <summary>Cylinders along segments (two points each), one per call.</summary>
        private sealed partial class fjtpo
        {
            internal VertexPositionNormal[] deiuu;
            internal DrawData[] deiuv;
            internal CylinderSettings deiuw;
        }

        private sealed partial class CylinderSettings
        {
            internal ref int sappq => ref SideCount;
            internal ref fjtpl sappr => ref Context;
        }
    }
}
