/*
 * Per-item worker objects for parallel geometry work. Each class holds one job's input and output
 * arrays in public fields, and its int-index method writes only that item's slice, so calls for
 * different indexes can run at the same time. The fill methods turn 2D centers plus offset tables
 * into colored triangle vertices. The normal methods compute flat per-triangle or summed
 * per-vertex normals. The picking methods keep the nearest ray-triangle hit under a spin lock.
 * Every field must be set before the first call, and shared results are read only after all calls
 * finish.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9: RenderingEngineBase
    {
        private sealed partial class wnjcf
        {
            /// <summary>
            /// Builds a closed band for item index around its center glovu[index], using two offset
            /// tables. Each of the glovv segments writes six vertices as triangles (glovx[s],
            /// glovz[s], glovx[next]) and (glovz[s], glovz[next], glovx[next]), which fills the
            /// space between the two outlines. Output starts at index * glovt, so glovt must be at
            /// least 6 * glovv or neighboring items overwrite each other.
            /// </summary>
            internal void gaatd( int index )
            {
                // Example: with glovt = 24 and glovv = 4, index 3 writes slots 72 through 95.
                int vertex = index * glovt;
                for( int segment = 0 ; segment < glovv ; segment++ )
                {
                    PointFloat center = glovu[ index ];
                    int next = segment + 1;
                    // The last segment pairs with offset 0 so the band closes; with glovv = 4,
                    // segment 3 joins to segment 0.
                    if( segment == glovv - 1 )
                    {
                        next = 0;
                    }
                    glovw[ vertex ].ysllo = center.X + glovx[ segment ].X;
                    glovw[ vertex ].ysllp = center.Y + glovx[ segment ].Y;
                    // vertex / glovt gives back the item index while vertex stays inside this
                    // item's block, so each of the six vertices takes the item's color from glovy.
                    glovw[ vertex ].ysllq = glovy[ vertex / glovt ];
                    vertex++;
                    glovw[ vertex ].ysllo = center.X + glovz[ segment ].X;
                    glovw[ vertex ].ysllp = center.Y + glovz[ segment ].Y;
                    glovw[ vertex ].ysllq = glovy[ vertex / glovt ];
                    vertex++;
                    glovw[ vertex ].ysllo = center.X + glovx[ next ].X;
                    glovw[ vertex ].ysllp = center.Y + glovx[ next ].Y;
                    glovw[ vertex ].ysllq = glovy[ vertex / glovt ];
                    vertex++;
                    glovw[ vertex ].ysllo = center.X + glovz[ segment ].X;
                    glovw[ vertex ].ysllp = center.Y + glovz[ segment ].Y;
                    glovw[ vertex ].ysllq = glovy[ vertex / glovt ];
                    vertex++;
                    glovw[ vertex ].ysllo = center.X + glovz[ next ].X;
                    glovw[ vertex ].ysllp = center.Y + glovz[ next ].Y;
                    glovw[ vertex ].ysllq = glovy[ vertex / glovt ];
                    vertex++;
                    glovw[ vertex ].ysllo = center.X + glovx[ next ].X;
                    glovw[ vertex ].ysllp = center.Y + glovx[ next ].Y;
                    glovw[ vertex ].ysllq = glovy[ vertex / glovt ];
                    vertex++;
                }
            }
            /// <summary>
            /// Forwards one item to glowa, so this operation has the same single int-index
            /// signature as gaatd.
            /// </summary>
            internal void gaate( int index )
            {
                glowa( index );
            }
        }
        /// <summary>
        /// Fills a triangle fan per item: hupjt triangles, each joining the center hupjp[index] to
        /// two neighboring rim offsets from hupjr. The center vertex gets color hupjq[index] and
        /// the rim vertices get hupjs[index].
        /// </summary>
        private sealed class wnjcg
        {
            /// <summary>
            /// Vertex stride per item; it must be at least 3 * hupjt. Example: hupjt = 8 gives 24,
            /// so item 5 starts at slot 120.
            /// </summary>
            public int hupjn;
            public dyhwf[] hupjo;
            public PointFloat[] hupjp;
            public ArgbColorArray hupjq;
            public Vector2[] hupjr;
            public ArgbColorArray hupjs;
            public int hupjt;
            public wnjcg()
            {
            }
            /// <summary>
            /// Writes three vertices per segment in the order center, rim at segment, rim at next,
            /// so neighboring triangles share rim positions but not vertex slots.
            /// </summary>
            internal void neppv( int index )
            {
                int vertex = index * hupjn;
                for( int segment = 0 ; segment < hupjt ; segment++ )
                {
                    hupjo[ vertex ].ysllo = hupjp[ index ].X;
                    hupjo[ vertex ].ysllp = hupjp[ index ].Y;
                    hupjo[ vertex ].ysllq = hupjq[ index ];
                    vertex++;
                    hupjo[ vertex ].ysllo = hupjp[ index ].X + hupjr[ segment ].X;
                    hupjo[ vertex ].ysllp = hupjp[ index ].Y + hupjr[ segment ].Y;
                    hupjo[ vertex ].ysllq = hupjs[ index ];
                    vertex++;
                    int next = segment + 1;
                    // Wrapping to 0 on the last segment closes the fan, so the offset table needs
                    // no repeated first entry.
                    if( segment == hupjt - 1 )
                    {
                        next = 0;
                    }
                    hupjo[ vertex ].ysllo = hupjp[ index ].X + hupjr[ next ].X;
                    hupjo[ vertex ].ysllp = hupjp[ index ].Y + hupjr[ next ].Y;
                    hupjo[ vertex ].ysllq = hupjs[ index ];
                    vertex++;
                }
            }
        }
        /// <summary>
        /// A fan fill like wnjcg that can first write an outline band. Its per-item stride is
        /// (egxhd + egxhe) * 3 vertices, which leaves room for egxhe triangles beyond the egxhd fan
        /// triangles.
        /// </summary>
        private sealed class wnjch
        {
            public int egxhd;
            public int egxhe;
            public bool egxhf;
            public Vector2[] egxhg;
            public Vector2[] egxhh;
            public dyhwf[] egxhi;
            public PointFloat[] egxhj;
            public ArgbColorArray egxhk;
            public int egxhl;
            public ArgbColorArray egxhm;
            public ArgbColorArray egxhn;
            public int egxho;
            public wnjch()
            {
            }
            /// <summary>
            /// When egxhf is set, the outline vertices are written first and the fan follows them.
            /// When it is clear, the fan starts at the item's base slot and the outline space is
            /// left as it was.
            /// </summary>
            internal void osiqz( int index )
            {
                int vertex = index * ( egxhd + egxhe ) * 3;
                if( egxhf )
                {
                    // The table combines entries 0 to 11 of egxhg and egxhh into 72 vertices (24
                    // triangles) that wrap from 11 back to 0, so both arrays need at least 12
                    // entries. The table is built again on every call.
                    Vector2[] outline = new Vector2 [] {
														egxhg[ 1 ],
														egxhg[ 2 ],
														egxhh[ 2 ],
														egxhg[ 1 ],
														egxhh[ 2 ],
														egxhh[ 1 ],
														egxhg[ 2 ],
														egxhg[ 3 ],
														egxhh[ 2 ],
														egxhh[ 2 ],
														egxhg[ 3 ],
														egxhh[ 3 ],
														egxhg[ 3 ],
														egxhg[ 4 ],
														egxhh[ 4 ],
														egxhg[ 3 ],
														egxhh[ 4 ],
														egxhh[ 3 ],
														egxhg[ 4 ],
														egxhg[ 5 ],
														egxhh[ 4 ],
														egxhh[ 4 ],
														egxhg[ 5 ],
														egxhh[ 5 ],
														egxhh[ 5 ],
														egxhg[ 5 ],
														egxhg[ 6 ],
														egxhh[ 6 ],
														egxhh[ 5 ],
														egxhg[ 6 ],
														egxhg[ 6 ],
														egxhg[ 7 ],
														egxhh[ 7 ],
														egxhh[ 6 ],
														egxhg[ 6 ],
														egxhh[ 7 ],
														egxhh[ 8 ],
														egxhg[ 7 ],
														egxhg[ 8 ],
														egxhh[ 8 ],
														egxhh[ 7 ],
														egxhg[ 7 ],
														egxhg[ 9 ],
														egxhh[ 8 ],
														egxhg[ 8 ],
														egxhh[ 9 ],
														egxhh[ 8 ],
														egxhg[ 9 ],
														egxhh[ 10 ],
														egxhg[ 9 ],
														egxhg[ 10 ],
														egxhh[ 10 ],
														egxhh[ 9 ],
														egxhg[ 9 ],
														egxhg[ 11 ],
														egxhh[ 10 ],
														egxhg[ 10 ],
														egxhg[ 11 ],
														egxhh[ 11 ],
														egxhh[ 10 ],
														egxhg[ 11 ],
														egxhg[ 0 ],
														egxhh[ 11 ],
														egxhg[ 0 ],
														egxhh[ 0 ],
														egxhh[ 11 ],
														egxhg[ 1 ],
														egxhh[ 1 ],
														egxhg[ 0 ],
														egxhh[ 1 ],
														egxhh[ 0 ],
														egxhg[ 0 ]
													};
                    // Only the first egxhl table entries are copied, so egxhl must be between 0
                    // and 72; every one takes the color egxhk[index].
                    for( int corner = 0 ; corner < egxhl ; corner++ )
                    {
                        egxhi[ vertex ].ysllo = egxhj[ index ].X + outline[ corner ].X;
                        egxhi[ vertex ].ysllp = egxhj[ index ].Y + outline[ corner ].Y;
                        egxhi[ vertex ].ysllq = egxhk[ index ];
                        vertex++;
                    }
                }
                // Fan vertices: the center is colored egxhm[index] and the two rim vertices
                // egxhn[index].
                for( int segment = 0 ; segment < egxhd ; segment++ )
                {
                    egxhi[ vertex ].ysllo = egxhj[ index ].X;
                    egxhi[ vertex ].ysllp = egxhj[ index ].Y;
                    egxhi[ vertex ].ysllq = egxhm[ index ];
                    vertex++;
                    egxhi[ vertex ].ysllo = egxhj[ index ].X + egxhh[ segment ].X;
                    egxhi[ vertex ].ysllp = egxhj[ index ].Y + egxhh[ segment ].Y;
                    egxhi[ vertex ].ysllq = egxhn[ index ];
                    vertex++;
                    int next = segment + 1;
                    // The wrap back to rim offset 0 is decided by egxho, a field separate from the
                    // loop count egxhd.
                    if( segment == egxho - 1 )
                    {
                        next = 0;
                    }
                    egxhi[ vertex ].ysllo = egxhj[ index ].X + egxhh[ next ].X;
                    egxhi[ vertex ].ysllp = egxhj[ index ].Y + egxhh[ next ].Y;
                    egxhi[ vertex ].ysllq = egxhn[ index ];
                    vertex++;
                }
            }
        }
        /// <summary>
        /// Shared input for wnjcj and wnjck: the output vertex array, item positions, rim offsets
        /// and rim segment count. Both jobs read positions from here and write into the same vertex
        /// array.
        /// </summary>
        private sealed class wnjci
        {
            public dyhwf[] ivtvl;
            public PointFloat[] ivtvm;
            public Vector2[] ivtvn;
            public int ivtvo;
            public wnjci()
            {
            }
        }
        /// <summary>
        /// Writes two triangles per item at six fixed offsets from the item position; each offset
        /// is an (x, y) pair of float fields, and the colors come from four per-item color arrays.
        /// </summary>
        private sealed class wnjcj
        {
            public int nqihw;
            public float nqihx;
            public float nqihy;
            public ArgbColorArray nqihz;
            public float nqiia;
            public float nqiib;
            public ArgbColorArray nqiic;
            public float nqiid;
            public float nqiie;
            public ArgbColorArray nqiif;
            public float nqiig;
            public float nqiih;
            public float nqiii;
            public float nqiij;
            public ArgbColorArray nqiik;
            public float nqiil;
            public float nqiim;
            public wnjci nqiin;
            public wnjcj()
            {
            }
            /// <summary>
            /// Output starts at index * nqihw, so nqihw must be at least 6. Vertex 0 takes nqihz,
            /// vertices 1 and 3 take nqiic, vertices 2 and 5 take nqiif, and vertex 4 takes nqiik.
            /// </summary>
            internal void btenw( int index )
            {
                int vertex = index * nqihw;
                nqiin.ivtvl[ vertex ].ysllo = nqiin.ivtvm[ index ].X + nqihx;
                nqiin.ivtvl[ vertex ].ysllp = nqiin.ivtvm[ index ].Y + nqihy;
                nqiin.ivtvl[ vertex ].ysllq = nqihz[ index ];
                vertex++;
                nqiin.ivtvl[ vertex ].ysllo = nqiin.ivtvm[ index ].X + nqiia;
                nqiin.ivtvl[ vertex ].ysllp = nqiin.ivtvm[ index ].Y + nqiib;
                nqiin.ivtvl[ vertex ].ysllq = nqiic[ index ];
                vertex++;
                nqiin.ivtvl[ vertex ].ysllo = nqiin.ivtvm[ index ].X + nqiid;
                nqiin.ivtvl[ vertex ].ysllp = nqiin.ivtvm[ index ].Y + nqiie;
                nqiin.ivtvl[ vertex ].ysllq = nqiif[ index ];
                vertex++;
                nqiin.ivtvl[ vertex ].ysllo = nqiin.ivtvm[ index ].X + nqiig;
                nqiin.ivtvl[ vertex ].ysllp = nqiin.ivtvm[ index ].Y + nqiih;
                nqiin.ivtvl[ vertex ].ysllq = nqiic[ index ];
                vertex++;
                nqiin.ivtvl[ vertex ].ysllo = nqiin.ivtvm[ index ].X + nqiii;
                nqiin.ivtvl[ vertex ].ysllp = nqiin.ivtvm[ index ].Y + nqiij;
                nqiin.ivtvl[ vertex ].ysllq = nqiik[ index ];
                vertex++;
                nqiin.ivtvl[ vertex ].ysllo = nqiin.ivtvm[ index ].X + nqiil;
                nqiin.ivtvl[ vertex ].ysllp = nqiin.ivtvm[ index ].Y + nqiim;
                nqiin.ivtvl[ vertex ].ysllq = nqiif[ index ];
                vertex++;
            }
        }
        /// <summary>
        /// Fan fill over the shared wnjci data with its own stride nwdtg, which must be at least 3
        /// * ivtvo. The center is colored nwdth[index] and the rim nwdti[index].
        /// </summary>
        private sealed class wnjck
        {
            public int nwdtg;
            public ArgbColorArray nwdth;
            public ArgbColorArray nwdti;
            public wnjci nwdtj;
            public wnjck()
            {
            }
            internal void urjcu( int index )
            {
                int vertex = index * nwdtg;
                for( int segment = 0 ; segment < nwdtj.ivtvo ; segment++ )
                {
                    nwdtj.ivtvl[ vertex ].ysllo = nwdtj.ivtvm[ index ].X;
                    nwdtj.ivtvl[ vertex ].ysllp = nwdtj.ivtvm[ index ].Y;
                    nwdtj.ivtvl[ vertex ].ysllq = nwdth[ index ];
                    vertex++;
                    nwdtj.ivtvl[ vertex ].ysllo = nwdtj.ivtvm[ index ].X + nwdtj.ivtvn[ segment ].X;
                    nwdtj.ivtvl[ vertex ].ysllp = nwdtj.ivtvm[ index ].Y + nwdtj.ivtvn[ segment ].Y;
                    nwdtj.ivtvl[ vertex ].ysllq = nwdti[ index ];
                    vertex++;
                    int next = segment + 1;
                    // The last segment wraps to offset 0 so the fan closes.
                    if( segment == nwdtj.ivtvo - 1 )
                    {
                        next = 0;
                    }
                    nwdtj.ivtvl[ vertex ].ysllo = nwdtj.ivtvm[ index ].X + nwdtj.ivtvn[ next ].X;
                    nwdtj.ivtvl[ vertex ].ysllp = nwdtj.ivtvm[ index ].Y + nwdtj.ivtvn[ next ].Y;
                    nwdtj.ivtvl[ vertex ].ysllq = nwdti[ index ];
                    vertex++;
                }
            }
        }
        /// <summary>
        /// Copies a flat list of points into vertex records, three consecutive points per index,
        /// all with the same value lbouw.
        /// </summary>
        private sealed class wnjcl
        {
            public dyhwf[] lbouu;
            public PointFloat[] lbouv;
            public int lbouw;
            public wnjcl()
            {
            }
            /// <summary>
            /// Index n copies points 3n to 3n+2 into the same slots in the same order.
            /// </summary>
            internal void qtcct( int index )
            {
                lbouu[ index * 3 ].ysllo = lbouv[ index * 3 ].X;
                lbouu[ index * 3 ].ysllp = lbouv[ index * 3 ].Y;
                lbouu[ index * 3 ].ysllq = lbouw;
                lbouu[ index * 3 + 1 ].ysllo = lbouv[ index * 3 + 1 ].X;
                lbouu[ index * 3 + 1 ].ysllp = lbouv[ index * 3 + 1 ].Y;
                lbouu[ index * 3 + 1 ].ysllq = lbouw;
                lbouu[ index * 3 + 2 ].ysllo = lbouv[ index * 3 + 2 ].X;
                lbouu[ index * 3 + 2 ].ysllp = lbouv[ index * 3 + 2 ].Y;
                lbouu[ index * 3 + 2 ].ysllq = lbouw;
            }
            /// <summary>
            /// Same copy, but the second and third points are written swapped, which reverses each
            /// triangle's winding. Example: index 1 writes points 3, 5, 4 into slots 3, 4, 5.
            /// </summary>
            internal void qtccu( int index )
            {
                lbouu[ index * 3 ].ysllo = lbouv[ index * 3 ].X;
                lbouu[ index * 3 ].ysllp = lbouv[ index * 3 ].Y;
                lbouu[ index * 3 ].ysllq = lbouw;
                lbouu[ index * 3 + 1 ].ysllo = lbouv[ index * 3 + 2 ].X;
                lbouu[ index * 3 + 1 ].ysllp = lbouv[ index * 3 + 2 ].Y;
                lbouu[ index * 3 + 1 ].ysllq = lbouw;
                lbouu[ index * 3 + 2 ].ysllo = lbouv[ index * 3 + 1 ].X;
                lbouu[ index * 3 + 2 ].ysllp = lbouv[ index * 3 + 1 ].Y;
                lbouu[ index * 3 + 2 ].ysllq = lbouw;
            }
        }
        /// <summary>
        /// Writes one record per point into hevau.hdrve: the point's X and Y, the shared value
        /// hevat, and a fixed 1 in cxmsx. The field cxmsw is not touched.
        /// </summary>
        private sealed class wnjcm
        {
            public PointFloat[] hevas;
            public int hevat;
            public dyhwb hevau;
            public wnjcm()
            {
            }
            internal void dslbf( int index )
            {
                hevau.hdrve[ index ].cxmsu = hevas[ index ].X;
                hevau.hdrve[ index ].cxmsv = hevas[ index ].Y;
                hevau.hdrve[ index ].cxmsy = hevat;
                hevau.hdrve[ index ].cxmsx = 1f;
            }
        }
        /// <summary>
        /// Reads positions and the value from a wnjcm, so that object's hevas and hevat must be set
        /// first. It writes the same point data into a plain dyhwf array at the same index.
        /// </summary>
        private sealed class wnjcn
        {
            public dyhwf[] tlxmr;
            public wnjcm tlxms;
            public wnjcn()
            {
            }
            internal void avpkq( int index )
            {
                tlxmr[ index ].ysllo = tlxms.hevas[ index ].X;
                tlxmr[ index ].ysllp = tlxms.hevas[ index ].Y;
                tlxmr[ index ].ysllq = tlxms.hevat;
            }
        }
        /// <summary>
        /// Holds the engine and one buffer set so that each draw can run as a method with no
        /// arguments.
        /// </summary>
        private sealed class wnjco
        {
            public RenderingEngine9 hshks;
            public dyhwa hshkt;
            public bool hshku;
            public wnjco()
            {
            }
            /// <summary>
            /// Draws hdruy as a 32-bit indexed triangle list over hdrvd. The vertex count is
            /// hdrvd.Length and the triangle count is hdruy.Length / 3, so integer division drops a
            /// remainder. Example: 300 indices draw 100 triangles, and 301 draw 100 as well.
            /// </summary>
            internal void cbsuj()
            { hshks.swukp.DrawIndexedUserPrimitives( PrimitiveType.TriangleList , 0 , hshkt.hdrvd.Length , hshkt.hdruy.Length / 3 , hshkt.hdruy , Format.Index32 , hshkt.hdrvd ); }
            /// <summary>
            /// The three yegyj forwards differ only in array, primitive type and flag: hdrvn with
            /// hshku, hdrve as triangles with false, and hdrve as lines with true.
            /// </summary>
            internal void cbsuk()
            { hshks.yegyj( PrimitiveType.TriangleList , hshkt.hdrvn , hshku ); }
            internal void cbsul()
            { hshks.yegyj( PrimitiveType.TriangleList , hshkt.hdrve , false ); }
            internal void cbsum()
            { hshks.yegyj( PrimitiveType.LineList , hshkt.hdrve , true ); }
        }
        /// <summary>
        /// Stamps the single value ihnoa into one field of an element at the given index: fbadp in
        /// hdrvd or mkpeq in hdrve.
        /// </summary>
        private sealed class wnjcp
        {
            public dyhwa ihnnz;
            public int ihnoa;
            public wnjcp()
            {
            }
            internal void qkhlu( int index )
            {
                ihnnz.hdrvd[ index ].fbadp = ihnoa;
            }
            internal void qkhlv( int index )
            {
                ihnnz.hdrve[ index ].mkpeq = ihnoa;
            }
        }
        /// <summary>
        /// Copies records from vpnvu into vpnvt at the same index. Positions are kept, and the
        /// color field is replaced by CalcGradient of the source value with vpnvv and vpnvw. Both
        /// buffers must be at least index + 1 long.
        /// </summary>
        private sealed class wnjcq
        {
            public dyhwb vpnvt;
            public dyhwb vpnvu;
            public int vpnvv;
            public double vpnvw;
            public wnjcq()
            {
            }
            /// <summary>
            /// The X and Y fields are copied unchanged; only ysllq passes through CalcGradient.
            /// </summary>
            internal void buccc( int index )
            {
                vpnvt.hdrvx[ index ].ysllo = vpnvu.hdrvx[ index ].ysllo;
                vpnvt.hdrvx[ index ].ysllp = vpnvu.hdrvx[ index ].ysllp;
                vpnvt.hdrvx[ index ].ysllq = CalcGradient( vpnvu.hdrvx[ index ].ysllq , vpnvv , vpnvw );
            }
            /// <summary>
            /// Copies four fields unchanged; only cxmsy passes through CalcGradient.
            /// </summary>
            internal void buccd( int index )
            {
                vpnvt.hdrve[ index ].cxmsu = vpnvu.hdrve[ index ].cxmsu;
                vpnvt.hdrve[ index ].cxmsv = vpnvu.hdrve[ index ].cxmsv;
                vpnvt.hdrve[ index ].cxmsw = vpnvu.hdrve[ index ].cxmsw;
                vpnvt.hdrve[ index ].cxmsx = vpnvu.hdrve[ index ].cxmsx;
                vpnvt.hdrve[ index ].cxmsy = CalcGradient( vpnvu.hdrve[ index ].cxmsy , vpnvv , vpnvw );
            }
        }
        /// <summary>
        /// Flat normals for a non-indexed triangle list of dyhwr vertices, taking three consecutive
        /// vertices per index.
        /// </summary>
        private sealed class wnjcr
        {
            public dyhwr[] ixhny;
            public float ixhnz;
            public wnjcr()
            {
            }
            /// <summary>
            /// The normal is the cross product (p1 - p0) x (p2 - p0), rescaled to length ixhnz and
            /// negated, then written to all three vertices so the face shades flat. Example: p0 =
            /// (0,0,0), p1 = (1,0,0), p2 = (0,1,0) give cross (0,0,1), and with ixhnz = 1 the
            /// normal is (0,0,-1).
            /// </summary>
            internal void oepkz( int index )
            {
                Vector3 p0, p1, p2, normal, edge1, edge2;
                float length, scale;
                int first = index * 3;
                p0 = ixhny[ first ].fbadn;
                p1 = ixhny[ first + 1 ].fbadn;
                p2 = ixhny[ first + 2 ].fbadn;
                edge1.X = p1.X - p0.X;
                edge1.Y = p1.Y - p0.Y;
                edge1.Z = p1.Z - p0.Z;
                edge2.X = p2.X - p0.X;
                edge2.Y = p2.Y - p0.Y;
                edge2.Z = p2.Z - p0.Z;
                normal.X = edge1.Y * edge2.Z - edge1.Z * edge2.Y;
                normal.Y = edge1.Z * edge2.X - edge1.X * edge2.Z;
                normal.Z = edge1.X * edge2.Y - edge1.Y * edge2.X;
                length = (float) Math.Sqrt( (double)( normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z ) );
                // A degenerate triangle has a zero cross product; scaling by 1 keeps the normal at
                // zero and avoids dividing by zero.
                if( length != 0 )
                {
                    scale = -ixhnz / length;
                    normal.X *= scale;
                    normal.Y *= scale;
                    normal.Z *= scale;
                }
                else
                {
                    scale = 1f;
                    normal.X *= scale;
                    normal.Y *= scale;
                    normal.Z *= scale;
                }
                ixhny[ first + 2 ].fbado.X = ixhny[ first + 1 ].fbado.X = ixhny[ first ].fbado.X = normal.X;
                ixhny[ first + 2 ].fbado.Y = ixhny[ first + 1 ].fbado.Y = ixhny[ first ].fbado.Y = normal.Y;
                ixhny[ first + 2 ].fbado.Z = ixhny[ first + 1 ].fbado.Z = ixhny[ first ].fbado.Z = normal.Z;
            }
        }
        private sealed class wnjcs
        {
            public dyhws[] xhhrj;
            public float xhhrk;
            public wnjcs()
            {
            }
            /// <summary>
            /// Same flat-normal step for dyhws vertices, with target length xhhrk; a degenerate
            /// triangle again gets a zero normal.
            /// </summary>
            internal void uopgs( int index )
            {
                Vector3 p0, p1, p2, normal, edge1, edge2;
                float length, scale;
                int first = index * 3;
                p0 = xhhrj[ first ].idhfb;
                p1 = xhhrj[ first + 1 ].idhfb;
                p2 = xhhrj[ first + 2 ].idhfb;
                edge1.X = p1.X - p0.X;
                edge1.Y = p1.Y - p0.Y;
                edge1.Z = p1.Z - p0.Z;
                edge2.X = p2.X - p0.X;
                edge2.Y = p2.Y - p0.Y;
                edge2.Z = p2.Z - p0.Z;
                normal.X = edge1.Y * edge2.Z - edge1.Z * edge2.Y;
                normal.Y = edge1.Z * edge2.X - edge1.X * edge2.Z;
                normal.Z = edge1.X * edge2.Y - edge1.Y * edge2.X;
                length = (float) Math.Sqrt( (double)( normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z ) );
                if( length != 0 )
                {
                    scale = -xhhrk / length;
                    normal.X *= scale;
                    normal.Y *= scale;
                    normal.Z *= scale;
                }
                else
                {
                    scale = 1f;
                    normal.X *= scale;
                    normal.Y *= scale;
                    normal.Z *= scale;
                }
                xhhrj[ first + 2 ].idhfc.X = xhhrj[ first + 1 ].idhfc.X = xhhrj[ first ].idhfc.X = normal.X;
                xhhrj[ first + 2 ].idhfc.Y = xhhrj[ first + 1 ].idhfc.Y = xhhrj[ first ].idhfc.Y = normal.Y;
                xhhrj[ first + 2 ].idhfc.Z = xhhrj[ first + 1 ].idhfc.Z = xhhrj[ first ].idhfc.Z = normal.Z;
            }
        }
        /// <summary>
        /// Merges per-vertex normal sums from ehggx wnjbb parts into one smooth normal per vertex.
        /// </summary>
        private sealed class wnjct
        {
            public wnjbb[] ehggw;
            public int ehggx;
            public float ehggy;
            public dyhwt[] ehggz;
            public wnjct()
            {
            }
            /// <summary>
            /// Adds cnwyb[index] from each part, then scales the sum to length ehggy. Example:
            /// parts holding (0,2,0) and (0,1,0) sum to (0,3,0), and with ehggy = 1 the normal is
            /// (0,1,0).
            /// </summary>
            internal void fnlrn( int index )
            {
                Vector3 sum;
                sum.X = 0;
                sum.Y = 0;
                sum.Z = 0;
                float length;
                for( int part = 0 ; part < ehggx ; part++ )
                {
                    sum.X += ehggw[ part ].cnwyb[ index ].X;
                    sum.Y += ehggw[ part ].cnwyb[ index ].Y;
                    sum.Z += ehggw[ part ].cnwyb[ index ].Z;
                }
                length = (float) Math.Sqrt( (double)( sum.X * sum.X + sum.Y * sum.Y + sum.Z * sum.Z ) );
                // A zero sum leaves the normal already stored in ehggz[index] unchanged instead of
                // dividing by zero.
                if( length != 0 )
                {
                    float scale = ehggy / length;
                    ehggz[ index ].itmfc.X = scale * sum.X;
                    ehggz[ index ].itmfc.Y = scale * sum.Y;
                    ehggz[ index ].itmfc.Z = scale * sum.Z;
                }
            }
        }
        /// <summary>
        /// Wrapper with no arguments that runs yehao on the wnjbb stored in oofsq, so each part can
        /// be handed on as its own call.
        /// </summary>
        private sealed class wnjcu
        {
            public wnjbb oofsq;
            public wnjcu()
            {
            }
            internal void skwby()
            { yehao( oofsq ); }
        }
        /// <summary>
        /// Same merge as wnjct, for wnjbc parts, writing into the fbado field of dyhwr vertices; a
        /// zero sum again leaves the old normal.
        /// </summary>
        private sealed class wnjcv
        {
            public wnjbc[] twnlo;
            public int twnlp;
            public float twnlq;
            public dyhwr[] twnlr;
            public wnjcv()
            {
            }
            internal void pqmuo( int index )
            {
                Vector3 sum;
                sum.X = 0;
                sum.Y = 0;
                sum.Z = 0;
                float length;
                for( int part = 0 ; part < twnlp ; part++ )
                {
                    sum.X += twnlo[ part ].vmqba[ index ].X;
                    sum.Y += twnlo[ part ].vmqba[ index ].Y;
                    sum.Z += twnlo[ part ].vmqba[ index ].Z;
                }
                length = (float) Math.Sqrt( (double)( sum.X * sum.X + sum.Y * sum.Y + sum.Z * sum.Z ) );
                if( length != 0 )
                {
                    float scale = twnlq / length;
                    twnlr[ index ].fbado.X = scale * sum.X;
                    twnlr[ index ].fbado.Y = scale * sum.Y;
                    twnlr[ index ].fbado.Z = scale * sum.Z;
                }
            }
        }
        /// <summary>
        /// Wrapper with no arguments that runs yehar on the wnjbc stored in ijvuc.
        /// </summary>
        private sealed class wnjcw
        {
            public wnjbc ijvuc;
            public wnjcw()
            {
            }
            internal void jetyw()
            { yehar( ijvuc ); }
        }
        /// <summary>
        /// Same merge for wnjbd parts, writing into the idhfc field of dyhws vertices scaled to
        /// wcvlw.
        /// </summary>
        private sealed class wnjcx
        {
            public wnjbd[] wcvlu;
            public int wcvlv;
            public float wcvlw;
            public dyhws[] wcvlx;
            public wnjcx()
            {
            }
            internal void ancoc( int index )
            {
                Vector3 sum;
                sum.X = 0;
                sum.Y = 0;
                sum.Z = 0;
                float length;
                for( int part = 0 ; part < wcvlv ; part++ )
                {
                    sum.X += wcvlu[ part ].eqleb[ index ].X;
                    sum.Y += wcvlu[ part ].eqleb[ index ].Y;
                    sum.Z += wcvlu[ part ].eqleb[ index ].Z;
                }
                length = (float) Math.Sqrt( (double)( sum.X * sum.X + sum.Y * sum.Y + sum.Z * sum.Z ) );
                if( length != 0 )
                {
                    float scale = wcvlw / length;
                    wcvlx[ index ].idhfc.X = scale * sum.X;
                    wcvlx[ index ].idhfc.Y = scale * sum.Y;
                    wcvlx[ index ].idhfc.Z = scale * sum.Z;
                }
            }
        }
        /// <summary>
        /// Wrapper with no arguments that runs yehas on the wnjbd stored in cedlb.
        /// </summary>
        private sealed class wnjcy
        {
            public wnjbd cedlb;
            public wnjcy()
            {
            }
            internal void kbtyj()
            { yehas( cedlb ); }
        }
        /// <summary>
        /// Ray picking over dyhwr vertices: each call tests one triangle and keeps the nearest hit
        /// distance in nouuy and that triangle's first index in nouuz. nouuy must start above every
        /// possible distance, or no hit is recorded, and nouuz keeps its starting value when
        /// nothing is hit.
        /// </summary>
        private sealed class wnjcz
        {
            public Ray nouuu;
            public dyhwr[] nouuv;
            public uint[] nouuw;
            /// <summary>
            /// SpinLock is a mutable struct held in a class field, so Enter and Exit act on this
            /// one shared lock; copying it into a local would give each caller its own lock.
            /// </summary>
            public SpinLock nouux;
            public float nouuy;
            public int nouuz;
            public wnjcz()
            {
            }
            /// <summary>
            /// Indexed form: nouuw[first] to nouuw[first+2] select the three vertices, so nouuz is
            /// a position in the index array. Example: index 4 tests the vertices named by
            /// nouuw[12], nouuw[13] and nouuw[14].
            /// </summary>
            internal void hilep( int index )
            {
                int first = index * 3;
                Vector3 hit;
                // The intersection test runs outside the lock; only the compare-and-store is
                // serialized, so nouuy and nouuz always describe the same triangle.
                if( nouuu.Intersects( ref nouuv[ (int) nouuw[ first ] ].fbadn , ref nouuv[ (int) nouuw[ first + 1 ] ].fbadn , ref nouuv[ (int) nouuw[ first + 2 ] ].fbadn , out hit ) )
                {
                    float dist = Vector3.Distance( nouuu.Position , hit );
                    bool spinLockTaken = false;
                    nouux.Enter( ref spinLockTaken );
                    // Example: two threads report 5.0 and 3.2 in either order, and the final nouuy
                    // is 3.2 because each update can only lower it.
                    if( dist < nouuy )
                    {
                        nouuy = dist;
                        nouuz = first;
                    }
                    if( spinLockTaken )
                    {
                        // The lock is released only if Enter reported it taken; passing false
                        // skips the extra memory barrier on release.
                        nouux.Exit( false );
                    }
                }
            }
            /// <summary>
            /// Non-indexed form: three consecutive vertices make each triangle, so nouuz is a
            /// position in the vertex array.
            /// </summary>
            internal void hileq( int index )
            {
                int first = index * 3;
                Vector3 hit;
                if( nouuu.Intersects( ref nouuv[ first ].fbadn , ref nouuv[ first + 1 ].fbadn , ref nouuv[ first + 2 ].fbadn , out hit ) )
                {
                    float dist = Vector3.Distance( nouuu.Position , hit );
                    bool spinLockTaken = false;
                    nouux.Enter( ref spinLockTaken );
                    if( dist < nouuy )
                    {
                        nouuy = dist;
                        nouuz = first;
                    }
                    if( spinLockTaken )
                    {
                        nouux.Exit( false );
                    }
                }
            }
        }
        /// <summary>
        /// Same nearest-hit search over the itmfb positions of dyhwt vertices, with the result in
        /// juxbs and juxbt; demkx is the indexed form and demky the consecutive-triple form.
        /// </summary>
        private sealed class wnjda
        {
            public Ray juxbo;
            public dyhwt[] juxbp;
            public uint[] juxbq;
            public SpinLock juxbr;
            public float juxbs;
            public int juxbt;
            public wnjda()
            {
            }
            internal void demkx( int index )
            {
                int first = index * 3;
                Vector3 hit;
                if( juxbo.Intersects( ref juxbp[ (int) juxbq[ first ] ].itmfb , ref juxbp[ (int) juxbq[ first + 1 ] ].itmfb , ref juxbp[ (int) juxbq[ first + 2 ] ].itmfb , out hit ) )
                {
                    float dist = Vector3.Distance( juxbo.Position , hit );
                    bool spinLockTaken = false;
                    juxbr.Enter( ref spinLockTaken );
                    if( dist < juxbs )
                    {
                        juxbs = dist;
                        juxbt = first;
                    }
                    if( spinLockTaken )
                    {
                        juxbr.Exit( false );
                    }
                }
            }
            internal void demky( int index )
            {
                int first = index * 3;
                Vector3 hit;
                if( juxbo.Intersects( ref juxbp[ first ].itmfb , ref juxbp[ first + 1 ].itmfb , ref juxbp[ first + 2 ].itmfb , out hit ) )
                {
                    float dist = Vector3.Distance( juxbo.Position , hit );
                    bool spinLockTaken = false;
                    juxbr.Enter( ref spinLockTaken );
                    if( dist < juxbs )
                    {
                        juxbs = dist;
                        juxbt = first;
                    }
                    if( spinLockTaken )
                    {
                        juxbr.Exit( false );
                    }
                }
            }
        }
        /// <summary>
        /// Same nearest-hit search over the idhfb positions of dyhws vertices, with the result in
        /// aounb and aounc; gyjcq is the indexed form and gyjcr the consecutive-triple form.
        /// </summary>
        private sealed class wnjdb
        {
            public Ray aoumx;
            public dyhws[] aoumy;
            public uint[] aoumz;
            public SpinLock aouna;
            public float aounb;
            public int aounc;
            public wnjdb()
            {
            }
            internal void gyjcq( int index )
            {
                int first = index * 3;
                Vector3 hit;
                if( aoumx.Intersects( ref aoumy[ (int) aoumz[ first ] ].idhfb , ref aoumy[ (int) aoumz[ first + 1 ] ].idhfb , ref aoumy[ (int) aoumz[ first + 2 ] ].idhfb , out hit ) )
                {
                    float dist = Vector3.Distance( aoumx.Position , hit );
                    bool spinLockTaken = false;
                    aouna.Enter( ref spinLockTaken );
                    if( dist < aounb )
                    {
                        aounb = dist;
                        aounc = first;
                    }
                    if( spinLockTaken )
                    {
                        aouna.Exit( false );
                    }
                }
            }
            internal void gyjcr( int index )
            {
                int first = index * 3;
                Vector3 hit;
                if( aoumx.Intersects( ref aoumy[ first ].idhfb , ref aoumy[ first + 1 ].idhfb , ref aoumy[ first + 2 ].idhfb , out hit ) )
                {
                    float dist = Vector3.Distance( aoumx.Position , hit );
                    bool spinLockTaken = false;
                    aouna.Enter( ref spinLockTaken );
                    if( dist < aounb )
                    {
                        aounb = dist;
                        aounc = first;
                    }
                    if( spinLockTaken )
                    {
                        aouna.Exit( false );
                    }
                }
            }
        }
        /// <summary>
        /// Flat normals for dyhwt vertex triples, scaled to length qxihs and negated. There is no
        /// else branch here, but a zero cross product still gives a zero normal because nothing
        /// rescales it.
        /// </summary>
        private sealed class wnjdc
        {
            public dyhwt[] qxihr;
            public float qxihs;
            public wnjdc()
            {
            }
            internal void subnf( int index )
            {
                Vector3 p0, p1, p2, normal, edge1, edge2;
                float length, scale;
                int first = index * 3;
                p0 = qxihr[ first ].itmfb;
                p1 = qxihr[ first + 1 ].itmfb;
                p2 = qxihr[ first + 2 ].itmfb;
                edge1.X = p1.X - p0.X;
                edge1.Y = p1.Y - p0.Y;
                edge1.Z = p1.Z - p0.Z;
                edge2.X = p2.X - p0.X;
                edge2.Y = p2.Y - p0.Y;
                edge2.Z = p2.Z - p0.Z;
                normal.X = edge1.Y * edge2.Z - edge1.Z * edge2.Y;
                normal.Y = edge1.Z * edge2.X - edge1.X * edge2.Z;
                normal.Z = edge1.X * edge2.Y - edge1.Y * edge2.X;
                length = (float) Math.Sqrt( (double)( normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z ) );
                if( length != 0 )
                {
                    scale = -qxihs / length;
                    normal.X *= scale;
                    normal.Y *= scale;
                    normal.Z *= scale;
                }
                qxihr[ first + 2 ].itmfc.X = qxihr[ first + 1 ].itmfc.X = qxihr[ first ].itmfc.X = normal.X;
                qxihr[ first + 2 ].itmfc.Y = qxihr[ first + 1 ].itmfc.Y = qxihr[ first ].itmfc.Y = normal.Y;
                qxihr[ first + 2 ].itmfc.Z = qxihr[ first + 1 ].itmfc.Z = qxihr[ first ].itmfc.Z = normal.Z;
            }
        }
        internal enum wnjaz
        {
            mniuv = 0,
            mniuw = 1
        }
        /// <summary>
        /// One part of a split computation over dyhwt vertices and a uint index array. cnwyb holds
        /// this part's per-vertex normal sums, which wnjct adds together by vertex index, so its
        /// length must cover every vertex that wnjct processes.
        /// </summary>
        internal struct wnjbb
        {
            internal dyhwt[] cnwxw;
            internal uint[] cnwxx;
            internal int cnwxy;
            internal int cnwxz;
            internal bool cnwya;
            internal Vector3[] cnwyb;
            internal ManualResetEvent cnwyc;
        }
        /// <summary>
        /// The dyhwr counterpart of wnjbb; its vmqba sums are added together by wnjcv, and vmqbb is
        /// the event handle carried with the part.
        /// </summary>
        internal struct wnjbc
        {
            internal dyhwr[] vmqav;
            internal uint[] vmqaw;
            internal int vmqax;
            internal int vmqay;
            internal bool vmqaz;
            internal Vector3[] vmqba;
            internal ManualResetEvent vmqbb;
        }
    }
}
