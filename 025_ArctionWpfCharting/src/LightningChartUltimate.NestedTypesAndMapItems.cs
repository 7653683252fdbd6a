/*
 * Declares the chart control's nested enums and delegate types, a set of small helper classes, and
 * the map data classes BingOptions, MapItem and City. Each helper class holds in public fields the
 * state that a per-index worker needs. It then exposes a method that takes only an index and reads
 * those fields. That method projects one 3D point, hands one series to a chart drawing method, or
 * rewrites one element of an int array in place. The caller must fill the fields before the method
 * runs. Map items start with an empty coordinate range and a key/value dictionary, and City fills
 * its name, country, population, location, range and dictionary from one binary record in MMD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Threading;
using System.IO;
using System.Xml.Schema;


using Arction.Wpf.Charting;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Series3D;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;



namespace Arction.Wpf.Charting
{
    #region FW and WPF chart

    #region LightningChart

    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, A.A, IWeakEventListener, IChartNode, IDisposable
    {
        #region Public types

        #region Delegates

        [Obsolete("ChartError is obsolete. Use ChartMessage instead.")]
        [Description("Delegate for ChartError event."), Serializable]
        public delegate void ChartErrorHandler(ErrorType errorType, string errorDescription, string details, LightningChart chart, object source, DateTime timeStamp);


        #endregion Delegates

        #region Enums

        /// <summary>
        /// H is declared as A, so both names have the value 0 and a comparison or switch cannot
        /// tell CD.H from CD.A.
        /// </summary>
        private enum CD
        {
            A,
            C,
            F,
            H = A
        };

        private enum DD
        {
            A,
            C,
            F
        };

        /// <summary>
        /// Values are explicit and out of declaration order: A is 11 and C is 9, so casts between
        /// ints and ED depend on those numbers and not on member position.
        /// </summary>
        private enum ED
        {
            A = 11,
            C = 9
        };

        /// <summary>Where a title is placed in 025's title layout (A: nowhere yet, then its place kinds).</summary>
        internal enum EC
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
        };

        /// <summary>
        /// A to H take 0 to 3, so Rendering and Async take the implicit values 4 and 5, and
        /// Undefined, Hot and Cold equal 0, 1 and 2.
        /// </summary>
        internal enum FD
        {
            A,
            C,
            F,
            H,
            /// <summary>StartDevice's name: a frame is being drawn.</summary>
            Rendering,
            /// <summary>Forced GDI render's name: the frame runs asynchronously.</summary>
            Async,
            // BeginUpdate/EndUpdate's names of the same state (HotState), in declaration order.
            Undefined = A,
            Hot = C,
            Cold = F,
        };

        internal enum GD
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 6,
            // StartDevice's names of the surface states.
            NoSurface = A,
            Ready = C,
            Resizing = F,
            Recreate = J,
        };

        /// <summary>
        /// The 23 members run from 0 to 22 with no gaps or repeats, so each int cast in that range
        /// maps to exactly one member.
        /// </summary>
        internal enum ID
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 6,
            L = 7,
            M = 8,
            O = 9,
            P = 10,
            Q = 11,
            T = 12,
            U = 13,
            V = 14,
            AB = 15,
            BB = 16,
            CB = 17,
            DB = 18,
            EB = 19,
            FB = 20,
            GB = 21,
            HB = 22
        };

        /// <summary>
        /// The eight members run from 0 to 7 with no gaps.
        /// </summary>
        internal enum JD
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 6,
            L = 7
        };

        /// <summary>
        /// The 21 members run from 0 to 20 with no gaps, so any int from 0 to 20 cast to KD names
        /// exactly one member.
        /// </summary>
        internal enum KD
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 6,
            L = 7,
            M = 8,
            O = 9,
            P = 10,
            Q = 11,
            T = 12,
            U = 13,
            V = 14,
            AB = 15,
            BB = 16,
            CB = 17,
            DB = 18,
            EB = 19,
            FB = 20,
        };

        internal enum LD
        {
            A = 0,
            C = 1
        };

        internal enum MD
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 4,
            L = 5,
        };

        #endregion

        #region Delegate types

        internal delegate void ZC();
        private delegate void AD();
        internal delegate System.Drawing.Rectangle BD(string str, Font font);
        /// <summary>
        /// The -1 default for resolvePage comes from this delegate type, so a call made through ND
        /// without that argument passes -1 whatever default the target method declares.
        /// </summary>
        internal delegate LineSeriesCoordinateSolveResult ND(float x, int pageIndex, int resolvePage = -1);

        #endregion

        #endregion Public types

        #region Private types

        /// <summary>
        /// A must be assigned before C runs, or C throws a NullReferenceException; C only sets the
        /// event and never resets it.
        /// </summary>
        private sealed class OD
        {
            public ManualResetEvent A;
            public OD()
            {
            }
            public void C()
            {
                this.A.Set();
            }
        }

        /// <summary>
        /// Holds the chart and the 3D point-line series whose sorted points QD projects; QD reaches
        /// both through its A field.
        /// </summary>
        private sealed class PD
        {
            public LightningChart A;
            public Arction.Wpf.Charting.Series3D.PointLineSeries3D C;
            public PD()
            {
            }
        }

        /// <summary>
        /// A must point to a filled PD, and C must hold one projected screen point per entry of the
        /// series' sorted point list, at the same index.
        /// </summary>
        private sealed class QD
        {
            public LightningChart.PD A;
            public PointInt[] C;
            public QD()
            {
            }
            /// <summary>
            /// Handles one index and touches only that slot of the sorted list and of C, so
            /// different indexes never write the same element.
            /// </summary>
            public void F(int index)
            {
                Arction.Wpf.Charting.Series3D.PointLineSeries3D.Point3DWithIndex point = this.A.C.m_listPointsSorted[index];
                double x = point.Point.X;
                double y = point.Point.Y;
                double z = point.Point.Z;
                bool inRange = true;
                // When clipping is on, a point counts as out of range if any coordinate lies
                // outside its primary axis range; the bounds themselves count as in range, so with
                // an X axis of 0 to 10, x = 10 passes and x = 10.5 fails.
                if (this.A.A.m_view3D.m_bClipDrawingOnAxesRange)
                {
                    if (x < this.A.A.m_view3D.m_XAxisPrimary3D.m_dMinimum || this.A.A.m_view3D.m_XAxisPrimary3D.m_dMaximum < x || y < this.A.A.m_view3D.m_YAxisPrimary3D.m_dMinimum || this.A.A.m_view3D.m_YAxisPrimary3D.m_dMaximum < y || z < this.A.A.m_view3D.m_ZAxisPrimary3D.m_dMinimum || this.A.A.m_view3D.m_ZAxisPrimary3D.m_dMaximum < z)
                    {
                        inRange = false;
                    }
                }
                // An out-of-range point is left as it was, so its ProjectedPoint keeps whatever
                // value it had before this call.
                if (inRange)
                {
                    point.ProjectedPoint.X = C[index].X;
                    point.ProjectedPoint.Y = C[index].Y;
                    // The changed point is stored back into the list at the same index, so the new
                    // projected X and Y land in the series.
                    this.A.C.m_listPointsSorted[index] = point;
                }
            }
        }

        /// <summary>
        /// Forwards the series at the given index to OGD together with the other fields. The fields
        /// are passed in the order I, J, K, H, F, L rather than in declaration order, so the
        /// argument order must be kept if fields change.
        /// </summary>
        private sealed class RD
        {
            public LightningChart A;
            public List<Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase> C;
            public int F;
            public double H;
            public int I;
            public double J;
            public double K;
            public bool L;
            public RD()
            {
            }
            public void M(int index)
            {
                this.A.OGD(C[index], I, J, K, H, F, L);
            }
        }

        /// <summary>
        /// Like RD, L forwards the series at the given index to RGD with the fields in the order I,
        /// J, K, H, F, and every field must be set before L runs.
        /// </summary>
        private sealed class SD
        {
            public LightningChart A;
            public IList<Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase> C;
            public int F;
            public double H;
            public int I;
            public double J;
            public double K;
            public SD()
            {
            }
            public void L(int index)
            {
                this.A.RGD(C[index], I, J, K, H, F);
            }
        }

        /// <summary>
        /// M forwards the stock series at the given index to PGD with the axis J and the fields in
        /// the order I, J, K, L, H, F.
        /// </summary>
        private sealed class TD
        {
            public LightningChart A;
            public IList<Arction.Wpf.Charting.SeriesXY.StockSeries> C;
            public int F;
            public double H;
            public int I;
            public Arction.Wpf.Charting.Axes.AxisX J;
            public double K;
            public double L;
            public TD()
            {
            }
            public void M(int index)
            {
                this.A.PGD(C[index], I, J, K, L, H, F);
            }
        }

        private sealed class UD
        {
            public int[] A;
            public UD()
            {
            }
        }

        /// <summary>
        /// F replaces one element of the array held by A with ExtensionsClass.A applied to that
        /// element, C and 50. Each call writes only its own index.
        /// </summary>
        private sealed class VD
        {
            public LightningChart.UD A;
            public int C;
            public VD()
            {
            }
            public void F(int index)
            {
                this.A.A[index] = ExtensionsClass.A(this.A.A[index], C, 50D);
            }
        }

        private sealed class WD
        {
            public int[] A;
            public int[] C;
            public WD()
            {
            }
        }

        /// <summary>
        /// XD rewrites elements of WD's first array (A), and YD below rewrites elements of WD's
        /// second array (C). Both pass their own C and 50 to ExtensionsClass.A, and both need A set
        /// before F runs.
        /// </summary>
        private sealed class XD
        {
            public LightningChart.WD A;
            public int C;
            public XD()
            {
            }
            public void F(int index)
            {
                this.A.A[index] = ExtensionsClass.A(this.A.A[index], C, 50D);
            }
        }

        private sealed class YD
        {
            public LightningChart.WD A;
            public int C;
            public YD()
            {
            }
            public void F(int index)
            {
                this.A.C[index] = ExtensionsClass.A(this.A.C[index], C, 50D);
            }
        }

        #endregion Private types
    }

    #endregion

    #endregion FW and WPF chart
}

namespace Arction.Wpf.Charting.Maps
{
    #region Map control

    #region BingOptions

    /// <summary>
    /// Bing layer parameters.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public class BingOptions : ChartNode
    {
        #region Fields (2) 

        /// <summary>
        /// Backing field of LicenseKey; internal code that writes it directly skips the SDC call
        /// that the setter makes.
        /// </summary>
        internal string m_strLicenseKey;

        #endregion Fields


        #region Constructors (3) 

        /// <summary>
        /// Constructor.
        /// </summary>
        public BingOptions()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">TileLayer.</param>
        public BingOptions(TileLayer owner)
            : base(owner)
        {

        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion Constructors


        #region Properties (1) 

        /// <summary>
        /// Map license key. 
        /// </summary>
        [Description("Map license key.")]
        public string LicenseKey
        {
            get { return m_strLicenseKey; }
            // Stores any string, null included, without a check, then calls SDC with code 0u and
            // an empty string.
            set { m_strLicenseKey = value; this.SDC(this, this, 0u, ""); }
        }

        #endregion Properties
    }

    #endregion

    #region MapItem

    /// <summary>
    /// Map item.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Map item.")]
    public partial class MapItem : ChartNode, A.H
    {
        #region Fields (6) 

        internal string m_strName;
        /// <summary>
        /// LBB and MBB go with the X coordinate and NBB and OBB with Y, as City.MMD shows. Low ends
        /// start at MaxValue and high ends at MinValue, which marks the range as empty.
        /// </summary>
        [NonSerialized()]
        internal double LBB = double.MaxValue;
        [NonSerialized()]
        internal double MBB = double.MinValue;
        [NonSerialized()]
        internal double NBB = double.MaxValue;
        [NonSerialized()]
        internal double OBB = double.MinValue;
        /// <summary>
        /// PBB is the id from the three-argument constructor, and 0 otherwise.
        /// </summary>
        [NonSerialized()]
        internal int PBB;
        [NonSerialized()]
        internal bool QBB;
        [NonSerialized()]
        internal bool RBB = true;
        /// <summary>
        /// The layer kind starts as Other; the two- and three-argument constructors overwrite it
        /// after Construct has run.
        /// </summary>
        [NonSerialized()]
        internal MapLayer.LayerType SBB = MapLayer.LayerType.Other;

        internal Dictionary<string, string> m_dictValues;

        #endregion Fields


        #region Constructors (3) 

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MapItem()
        {
            // Construct is virtual, so a subclass override runs here, before the subclass's own
            // constructor body.
            this.Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Map layer.</param>
        /// <param name="type">MapLayer.LayerType.</param>
        public MapItem(MapLayer owner, MapLayer.LayerType type) : base(owner)
        {
            this.Construct();
            // SBB is assigned after Construct, so an override of Construct still sees
            // LayerType.Other.
            this.SBB = type;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Map layer.</param>
        /// <param name="type">MapLayer.LayerType.</param>
        /// <param name="id">ID.</param>
        public MapItem(MapLayer owner, MapLayer.LayerType type, int id)
            : base(owner)
        {
            this.Construct();
            this.SBB = type;
            this.PBB = id;
        }

        #endregion Constructors


        #region Methods (3) 

        /// <summary>
        /// Returns the item's own dictionary instance, so changes a caller makes to it change the
        /// item's values.
        /// </summary>
        public Dictionary<string, string> GetInfo()
        {
            return this.m_dictValues;
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// DeserializationCallback.
        /// </summary>
        void A.H.GEC()
        {
            // Forwards the interface call to the internal virtual GEC, so subclasses hook in by
            // overriding GEC; the base version does nothing.
            this.GEC();
        }

        internal virtual void GEC()
        {
        }

        /// <summary>
        /// Construct class.
        /// </summary>
        protected virtual void Construct()
        {
            // Each call replaces the dictionary with a new empty one, dropping any earlier
            // entries.
            this.m_dictValues = new Dictionary<string, string>();
        }

        #endregion Methods


        #region Properties (1) 

        /// <summary>
        /// Name of item. 
        /// </summary>
        [Description("Name of item.")]
        public string Name
        {
            get { return this.m_strName; }
            // Stores the name without the SDC call that BingOptions.LicenseKey makes.
            set { this.m_strName = value;  }
        }

        #endregion Properties
    }

    #endregion

    #region City

    /// <summary>
    /// City.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("City.")]
    public partial class City : MapItem
    {
        #region Fields (4) 

        internal PointFloat m_pointLocation;
        internal uint m_uiPopulation;
        internal string m_strCountry;
        [NonSerialized()]
        internal bool UBB = true;
        [NonSerialized()]
        internal RectangleF TBB;



        #endregion Fields


        #region Constructors (3) 

        /// <summary>
        /// Default constructor.
        /// </summary>
        public City()
            : base(null, MapLayer.LayerType.City)
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">MapLayer.</param>
        public City(MapLayer owner)
            : base(owner, MapLayer.LayerType.City)
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">MapLayer.</param>
        /// <param name="id">ID.</param>
        public City(MapLayer owner, int id)
            : base(owner, MapLayer.LayerType.City, id)
        {

        }

        #endregion Constructors


        #region Methods (1) 

        /// <summary>
        /// Reads one city record: name and country as length-prefixed strings, population as a
        /// UInt32, location X and Y as singles, then an Int32 count followed by that many key and
        /// value string pairs. The reader is left just past the record.
        /// </summary>
        internal void MMD(BinaryReader reader)
        {
            this.m_strName = reader.ReadString();
            this.m_strCountry = reader.ReadString();
            this.m_uiPopulation = reader.ReadUInt32();
            this.m_pointLocation = new PointFloat();
            this.m_pointLocation.X = reader.ReadSingle();
            this.m_pointLocation.Y = reader.ReadSingle();
            // The range collapses onto the single location: for X = 24.5 and Y = 60.25, LBB and
            // MBB become 24.5 and NBB and OBB become 60.25.
            this.LBB = this.m_pointLocation.X;
            this.MBB = this.m_pointLocation.X;
            this.NBB = this.m_pointLocation.Y;
            this.OBB = this.m_pointLocation.Y;
            // A count of zero or less runs no iteration and leaves the dictionary empty.
            Int32 count = reader.ReadInt32();
            // Clearing first keeps a second read from mixing the old record's pairs with the new
            // ones.
            this.m_dictValues.Clear();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                string value = reader.ReadString();
                // Dictionary.Add throws ArgumentException on a repeated key, and the pairs read
                // before it stay in the dictionary.
                this.m_dictValues.Add(key, value);
            }
        }

        #endregion Methods


        #region Properties (3) 

        /// <summary>
        /// Location. 
        /// </summary>
        [Description("Location.")]
        public PointFloat Location
        {
            get { return this.m_pointLocation; }
            set
            {
            }
        }

        /// <summary>
        /// Population. 
        /// </summary>
        [Description("Population.")]
        public uint Population
        {
            get { return this.m_uiPopulation; }
            set
            {
            }
        }

        /// <summary>
        /// Country name. 
        /// </summary>
        [Description("Country name.")]
        public string Country
        {
            get { return this.m_strCountry; }
            set
            {
            }
        }

        #endregion Properties
    }

    #endregion

    #endregion
}
