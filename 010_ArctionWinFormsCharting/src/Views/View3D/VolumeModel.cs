/*
 * Holds a 3D volume image for a chart's 3D view as raw 32-bit slice bytes plus render settings,
 * and keeps a renderer-side volume object in step with them. Data arrives through the Load
 * methods: a folder of images, a bitmap array, one sprite-map bitmap or a byte array. Each of them
 * ends in LoadFromBytes, which stores the bytes and raises the out-of-date and changed flags.
 * ChartD3DDeviceLost later uploads or creates the volume, resends the transfer and sampling
 * settings, and rebuilds the model matrix from size, rotation and the axis-mapped position.
 * Property setters only record values and mark the model dirty, so nothing reaches the renderer
 * until that method runs again; mouse picking and camera fitting reuse the same matrix and
 * position mapping.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;
using SharpDX;
using Rectangle = System.Drawing.Rectangle;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Arction.WinForms.Charting.Views.View3D;

namespace Arction.WinForms.Charting.Views.View3D
{
    #region documentation
    /// <type>
    /// 	<summary> Volume model. </summary>
    /// </type>
    /// <remarks> You can use this class without Volume render. </remarks>
    #endregion
    [Serializable]
    [System.ComponentModel.Description("Volume model.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class VolumeModel : HighlightingItemBase
    {
        #region Private fields

        /// <summary>
        /// Set only after a folder load returns, marking m_sliceImages as bitmaps this model
        /// created and must dispose; arrays passed in by callers stay theirs. Not serialized, so a
        /// deserialized model owns none.
        /// </summary>
        [NonSerialized]
        private bool m_loadSync = false;

        /// <summary>
        /// Size, rotation in degrees and position in axis values; each is re-parented to this model
        /// when assigned, and replaced by its default when set to null.
        /// </summary>
        internal SizeFloatXYZ m_size;
        internal PointFloatXYZ m_rotation;
        internal PointFloatXYZ m_position;

        /// <summary>
        /// Chooses the primary or secondary axis of the owning View3D for each position coordinate;
        /// GetBindedAxes reads these, so the view constructors set them before Construct.
        /// </summary>
        internal Axis3DBinding m_xAxisBinding;
        internal Axis3DBinding m_yAxisBinding;
        internal Axis3DBinding m_zAxisBinding;

        /// <summary>
        /// Per-channel transfer setting copied to the renderer on each ChartD3DDeviceLost;
        /// Construct starts it at white.
        /// </summary>
        internal PointRGB m_brightness;

        /// <summary>
        /// Per-channel transfer setting, black by default, sent alongside brightness.
        /// </summary>
        internal PointRGB m_darkness;

        /// <summary>
        /// Visible fraction of the volume per dimension, 0 to 1 by default; it also fixes the size
        /// and centre of the cube built in VolumeManagerPhysicalCoordinatesToLogical.
        /// </summary>
        internal RangeXYZ m_sliceRange;

        /// <summary>
        /// Per-channel lower and upper cut-off passed to the renderer, 0.1 to 1 by default.
        /// </summary>
        internal RangeRGB m_threshold;

        internal float m_opacity;

        /// <summary>
        /// Adaptive sampling settings; Construct enables them with a 128 to 512 range and a 20 FPS
        /// target.
        /// </summary>
        internal SamplingRateOptions m_samplingRateOptions;

        /// <summary>
        /// Raw 32-bit ARGB bytes of all slices as given to LoadFromBytes; the renderer volume is
        /// built from this array together with m_width, m_height and m_amountOfSlices.
        /// </summary>
        internal byte[] m_imgData;

        /// <summary>
        /// True while m_imgData has not yet been sent to the renderer; set by every load and by
        /// ReleasePlatformResources, cleared once ChartD3DDeviceLost has created or updated the
        /// volume.
        /// </summary>
        internal bool m_imgOutOfDate = true;
        /// <summary>Slices as Bitmap objects.</summary>
        [NonSerialized]
        internal Bitmap[] m_sliceImages = null;

        /// <summary>
        /// Sent to the renderer with the bytes; ChartD3DDeviceLost warns when this or m_height
        /// exceeds the renderer's maximum texture size.
        /// </summary>
        internal int m_width;

        internal int m_height;

        /// <summary>
        /// Slice count given with the data; Construct starts it at int.MaxValue until a load
        /// replaces it.
        /// </summary>
        internal int m_amountOfSlices;

        /// <summary>
        /// Forwarded unchanged to the renderer, like the ray function below, whose default is
        /// Isosurface.
        /// </summary>
        internal float m_smoothness;

        internal RayFunction m_rayFunction = RayFunction.Isosurface;

        /// <summary>
        /// Sampling rate for empty-space skipping, 128 by default, forwarded without a range check.
        /// </summary>
        internal int m_emptySpaceSkipping;

        /// <summary>
        /// Dirty flag raised by every setting change, load and release; ChartD3DDeviceLost clears
        /// it only after rebuilding the matrix with an owner view present.
        /// </summary>
        [NonSerialized]
        internal bool m_changed = true;

        /// <summary>Last mouse ray.</summary>
        [NonSerialized]
        private Ray m_lastMouseRay;

        /// <summary>
        /// Resolved from the bindings; not serialized, so UpdatePhysicalCoordinates looks them up
        /// again whenever one is null.
        /// </summary>
        [NonSerialized]
        internal Axis3DBase m_xAxis;

        [NonSerialized]
        internal Axis3DBase m_yAxis;

        [NonSerialized]
        internal Axis3DBase m_zAxis;

        /// <summary>Model data for the renderer.</summary>
        [NonSerialized]
        internal VolumeData m_volumeData = null;

        /// <summary>Scale x rotation, x translation, y translation, z translation.</summary>
        [NonSerialized]
        internal Matrix m_modelMatrix = new Matrix();

        #endregion Private fields


        #region Constructors

        /// <summary>
        /// Default constructor, needed for designer.
        /// </summary>
        public VolumeModel()
        {
            // Construct sets every default; with no owner view yet, its axis lookup does nothing.
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public VolumeModel(LightningChartUltimate chart)
        {
            // The chart is set first so later loads can log failures and query texture limits
            // through it.
            OwnerChart = chart;
            Construct();
        }

        /// <summary>
        /// Constructor, loading volume slices from a directory
        /// </summary>
        /// <param name="filePath">Path to the directory with images.</param>
        public VolumeModel(LightningChartUltimate chart, string filePath)
        {
            // OwnerChart goes in before the load because the load's catch blocks log through it.
            OwnerChart = chart;
            Construct();
            LoadFromSlices(filePath);
        }

        /// <summary>
        /// Constructor, loading volume slices from a directory
        /// </summary>
        /// <param name="filePath">Path to the directory with images.</param>
        public VolumeModel(string filePath)
        {
            Construct();
            LoadFromSlices(filePath);
        }

        /// <summary>
        /// Constructor, loading volume slices from a map with a set amount of slices
        /// </summary>
        /// <param name="filePath">Slice map file.</param>
        /// <param name="AmountOfSlices">Amount of slices in the map.</param>
        public VolumeModel(string filePath, int AmountOfSlices)
        {
            Construct();
            LoadFromSliceMap(filePath, AmountOfSlices);
        }

        public VolumeModel(LightningChartUltimate chart, string filePath, int amountOfSlices)
        {
            OwnerChart = chart;
            Construct();
            LoadFromSliceMap(filePath, amountOfSlices);
        }

        /// <summary>
        /// The bitmaps stay the caller's: they are kept for the Data property but not disposed by
        /// this model.
        /// </summary>
        public VolumeModel(LightningChartUltimate chart, Bitmap[] imgs)
        {
            OwnerChart = chart;
            Construct();
            LoadFromSlices(imgs);
        }

        public VolumeModel(LightningChartUltimate chart, Bitmap img, int amountOfSlices)
        {
            OwnerChart = chart;
            Construct();
            LoadFromSliceMap(img, amountOfSlices);
        }

        /// <summary>
        /// The array is stored as given; LoadFromBytes describes the one length it rejects.
        /// </summary>
        public VolumeModel(LightningChartUltimate chart, byte[] data, int width, int height, int slicesAmount)
        {
            OwnerChart = chart;
            Construct();
            LoadFromBytes(data, width, height, slicesAmount);
        }

        public VolumeModel(View3D owner) : base(owner)
        {
            // Bindings are written before Construct because Construct ends with GetBindedAxes,
            // which reads them.
            m_xAxisBinding = Axis3DBinding.Primary;
            m_yAxisBinding = Axis3DBinding.Primary;
            m_zAxisBinding = Axis3DBinding.Primary;
            Construct();
        }

        public VolumeModel(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis) : base(owner)
        {
            m_xAxisBinding = xAxis;
            m_yAxisBinding = yAxis;
            m_zAxisBinding = zAxis;
            Construct();
        }

        #endregion Constructors


        #region Property functions

        /// <summary>
        /// Null restores the default 100 x 100 x 100 size; a non-null value is re-parented to this
        /// model before the change is reported.
        /// </summary>
        void SetSize( SizeFloatXYZ size )
        {
            m_size = size;
            if ( m_size != null ) {
                m_size.SetChartLogicalOwner( this );
            }
            else {
                Construct_Size();
            }
            OnPropertyChanged( this, this, 0, "" );
        }

        void SetRotation( PointFloatXYZ rot )
        {
            m_rotation = rot;
            if ( m_rotation != null ) { m_rotation.SetChartLogicalOwner( this ); }
            else {

                Construct_Rotation();
            }
            OnPropertyChanged( this, this, 0, "" );
        }

        void SetPosition( PointFloatXYZ pos )
        {
            m_position = pos;
            if ( m_position != null ) {
                m_position.SetChartLogicalOwner( this );
            }
            else {
                Construct_Position();
            }
            OnPropertyChanged( this, this, 0, "" );
        }

        /// <summary>
        /// Resolves the axis at once when the owner is a View3D; with no such view the earlier axis
        /// reference stays until GetBindedAxes runs.
        /// </summary>
        void SetXAxisBinding( Axis3DBinding axis )
        {
            m_xAxisBinding = axis;
            var view = OwnerView as View3D;
            if ( view != null && m_xAxisBinding == Axis3DBinding.Primary ) {
                m_xAxis = view.m_XAxisPrimary3D;
            }
            else if ( view != null ) {
                m_xAxis = view.m_XAxisSecondary3D;
            }

            OnPropertyChanged( this, this, 96u, "" );
        }

        void SetYAxisBinding( Axis3DBinding axis )
        {
            m_yAxisBinding = axis;
            var view = OwnerView as View3D;
            if ( view != null && m_yAxisBinding == Axis3DBinding.Primary ) {
                m_yAxis = view.m_YAxisPrimary3D;
            }
            else if ( view != null ) {
                m_yAxis = view.m_YAxisSecondary3D;
            }

            OnPropertyChanged( this, this, 4192u, "" );
        }

        void SetZAxisBinding( Axis3DBinding axis )
        {
            m_zAxisBinding = axis;
            var view = OwnerView as View3D;
            if ( view != null && m_zAxisBinding == Axis3DBinding.Primary ) {
                m_zAxis = view.m_ZAxisPrimary3D;
            }
            else if ( view != null ) {
                m_zAxis = view.m_ZAxisSecondary3D;
            }

            OnPropertyChanged( this, this, 96u, "" );
        }

        #endregion Property functions


        #region Other functions


        /// <summary>
        /// Calculates proper amount of rows for a sprite map to fit in texture.
        /// </summary>
        /// <param name="imgWidth"></param>
        /// <param name="imgHeight"></param>
        /// <param name="imgsAmount"></param>
        /// <returns></returns>
        int CalculateRows( int imgWidth, int imgHeight, int imgsAmount )
        {
            //How many rows needed.
            int rows = (int)Math.Ceiling( Math.Sqrt( imgsAmount ) );
            // Rows are the square root of the slice count rounded up, checked against the
            // renderer's maximum texture size; for example 10 slices of 256 x 128 give 4 rows, and
            // 4 x 256 = 1024 must be below that limit, otherwise 0 is returned.
            int maxTextureDimension = imgWidth > imgHeight ? imgWidth : imgHeight;

            //If resultant will fit into max subsprite.
            if ( rows * maxTextureDimension < OwnerChart.m_rd.MaxTextureSize() ) {
                return rows;
            }
            return 0;
        }

        /// <summary>
        /// Imports volume model from a Bitmap with a set amount of slices.
        /// </summary>
        /// <param name="img">Slices in one map</param>
        /// <param name="AmountOfSlices">Amount of slices in the map.</param>
        public void LoadFromSliceMap( Bitmap img, int AmountOfSlices )
        {
            // The whole bitmap is locked as 32bpp ARGB whatever its stored format, so GDI+
            // converts it and each row holds Width x 4 bytes; a 512 x 256 map gives 524,288 bytes.
            System.Drawing.Imaging.BitmapData dataSource = img.LockBits( new Rectangle( 0, 0, img.Width, img.Height ), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb );
            byte[] data = new byte[ img.Width * 4 * img.Height ];

            // The pixels are copied into managed memory before UnlockBits, so m_imgData no longer
            // depends on the bitmap, which callers dispose right after this returns.
            Marshal.Copy( dataSource.Scan0, data, 0, data.Length );

            img.UnlockBits( dataSource );

            LoadFromBytes( data, img.Width, img.Height, AmountOfSlices );
        }

        /// <summary>
        /// Imports volume from an array of bytes and array dimensions.
        /// </summary>
        /// <param name="data">Data in an array of bytes.</param>
        /// <param name="width">Width of one slice.</param>
        /// <param name="height">Height of one slice.</param>
        /// <param name="slicesAmount">Amount of slices in the data.</param>
        public void LoadFromBytes( byte[] data, int width, int height, int slicesAmount )
        {
            // Only an array that is exactly one row of 32-bit pixels is rejected, for example 1024
            // bytes when width is 256; any other length is stored as given.
            if ( data.Length == 4 * width ) {
                throw new ArgumentException( "data array is pixel data. Should be an array with a size, returned by LockBits()" );
            }

            // The array is kept by reference, so later writes by the caller change what the next
            // upload sends.
            m_imgData = data;
            m_width = width;
            m_height = height;
            m_amountOfSlices = slicesAmount;
            // Both flags make the next ChartD3DDeviceLost re-upload the data and resend every
            // setting.
            m_imgOutOfDate = true;
            m_changed = true;
        }

        /// <summary>
        /// Imports volume model from a Bitmap with a set amount of slices.
        /// </summary>
        /// <param name="filePath">Path to the file.</param>
        /// <param name="amountOfSlices">Amount of slices in the file.</param>
        public void LoadFromSliceMap( string filePath, int amountOfSlices )
        {
            // Only out-of-memory and missing file or folder errors are caught and logged as
            // warnings; any other exception reaches the caller.
            try {
                Bitmap img = (Bitmap)Image.FromFile( filePath );

                LoadFromSliceMap( img, amountOfSlices );

                // The file bitmap can be disposed here because LoadFromSliceMap has already copied
                // its pixels.
                img.Dispose();
                img = null;
            }
            catch ( OutOfMemoryException ex ) {
                OwnerChart.Log( MessageSeverity.Warning, MessageType.VolumeModelError, this, "Not enough memory to load a volume.", "", false, ex );
            }
            catch ( FileNotFoundException ex ) {
                OwnerChart.Log( MessageSeverity.Warning, MessageType.VolumeModelNotFound, this, "Can't load a volume. Directory or file can't be find.", "", false, ex );
            }
            catch ( DirectoryNotFoundException ex ) {
                OwnerChart.Log( MessageSeverity.Warning, MessageType.VolumeModelNotFound, this, "Can't load a volume. Directory or file can't be find.", "", false, ex );
            }
        }

        /// <summary>
        /// Imports volume model from multiple Bitmaps. Bitmaps are merged into one image. Each bitmap represents one slice. 
        /// Files must be ordered by z value.
        /// </summary>
        /// <param name="imgs"></param>
        public void LoadFromSlices( Bitmap[] imgs )
        {
            // The previous slices are disposed only when this model created them from a folder;
            // the flag is cleared because the new array belongs to the caller unless the folder
            // overload sets it again.
            if ( m_loadSync && m_sliceImages != null ) {
                foreach ( Bitmap i in m_sliceImages ) {
                    i.Dispose();
                }
                m_loadSync = false;
            }

            // Kept for the Data property, whose setter compares new arrays against it.
            m_sliceImages = imgs;

            // ChartTools.CreateMap merges the slices into one map; the map is needed only until
            // its pixels are copied, so it is disposed right after.
            Bitmap map = ChartTools.CreateMap( imgs );
            LoadFromSliceMap( map, imgs.Length );
            map.Dispose();
            map = null;
        }

        /// <summary>
        /// Imports volume model from the directory. Files must be ordered by z value.
        /// </summary>
        /// <param name="filePath"></param>
        public void LoadFromSlices( string filePath )
        {

            try {
                // The flag is set after the inner call, which clears it, so the folder's bitmaps
                // are marked as owned; it is set only when the load returns without an exception.
                LoadFromSlices( ChartTools.LoadImages( filePath ) );
                m_loadSync = true;
            }
            catch ( OutOfMemoryException ex ) {
                OwnerChart.Log( MessageSeverity.Warning, MessageType.VolumeModelError, this, "Not enough memory to load a volume.", "", false, ex );
            }
            catch ( FileNotFoundException ex ) {
                OwnerChart.Log( MessageSeverity.Warning, MessageType.VolumeModelNotFound, this, "Can't load a volume. Directory or file can't be find.", "", false, ex );
            }
            catch ( DirectoryNotFoundException ex ) {
                OwnerChart.Log( MessageSeverity.Warning, MessageType.VolumeModelNotFound, this, "Can't load a volume. Directory or file can't be find.", "", false, ex );
            }
        }

        public void SetChart( LightningChartUltimate chart )
        {
            OwnerChart = chart;
        }

        #endregion Other functions


        #region Construction and destruction

        /// <summary>
        /// Is used in any constructor to setup require members.
        /// </summary>
        protected void Construct()
        {
            m_brightness = new PointRGB( this, 1.0f, 1.0f, 1.0f );

            m_darkness = new PointRGB( this, 0.0f, 0.0f, 0.0f );

            // The whole volume is visible by default: 0 to 1 on each axis.
            m_sliceRange = new RangeXYZ( this, new PointFloatXYZ( 0, 0, 0 ), new PointFloatXYZ( 1.0f, 1.0f, 1.0f ) );
            m_sliceRange.SetChartLogicalOwner( this );

            m_threshold = new RangeRGB( this, new PointRGB( 0.1f, 0.1f, 0.1f ), new PointRGB( 1.0f, 1.0f, 1.0f ) );
            m_threshold.SetChartLogicalOwner( this );

            // Adaptive sampling on, kept between 128 and 512 and aiming at 20 FPS, with 512 as the
            // manual rate.
            m_samplingRateOptions = new SamplingRateOptions {
                Enabled = true,
                Inerthness = 25,
                ManualSamplingRate = 512,
                TargetFPS = 20,
                SamplingRateRange = new RangeInt( 128, 512 ),
            };
            m_samplingRateOptions.SetChartLogicalOwner( this );

            m_rayFunction = RayFunction.Isosurface;

            m_changed = true;
            m_amountOfSlices = int.MaxValue;
            m_opacity = 1.0f;
            m_smoothness = 1.0f;
            m_emptySpaceSkipping = 128;

            // Size, rotation and position defaults come last, followed by the axis lookup.
            Construct_Size();
            Construct_Rotation();
            Construct_Position();
            GetBindedAxes();
        }

        void Construct_Size()
        {
            m_size = new SizeFloatXYZ( this, 100, 100, 100 );
        }

        void Construct_Rotation()
        {
            m_rotation = new PointFloatXYZ( this, 0, 0, 0 );
        }

        void Construct_Position()
        {
            // The default position is in axis values and is mapped through the bound axes when
            // drawn.
            m_position = new PointFloatXYZ( this, 55, 50, 50 );
        }

        /// <summary>
        /// Frees any resources used by this instance.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Parts, renderer data and owned slices are disposed only on an explicit Dispose; the
            // references are cleared in both cases.
            if ( disposing ) {
                if ( m_position != null ) {
                    m_position.Dispose();
                }
                if ( m_rotation != null ) {
                    m_rotation.Dispose();
                }
                if ( m_size != null ) {
                    m_size.Dispose();
                }
                if ( m_brightness != null ) {
                    m_brightness.Dispose();
                }
                if ( m_darkness != null ) {
                    m_darkness.Dispose();
                }
                if ( m_sliceRange != null ) {
                    m_sliceRange.Dispose();
                }
                if ( m_threshold != null ) {
                    m_threshold.Dispose();
                }
                if ( m_samplingRateOptions != null ) {
                    m_samplingRateOptions.Dispose();
                }
                if ( m_volumeData != null ) {
                    m_volumeData.Dispose();
                }
                // Slice bitmaps are disposed only when this model loaded them from a folder.
                if ( m_sliceImages != null && m_loadSync ) {
                    ExtensionsClass.DisposeAll( m_sliceImages );
                    m_sliceImages = null;
                }
                ReleasePlatformResources();
            }
            m_position = null;
            m_rotation = null;
            m_size = null;
            m_xAxis = null;
            m_yAxis = null;
            m_zAxis = null;
            m_brightness = null;
            m_darkness = null;
            m_sliceRange = null;
            m_threshold = null;
            m_samplingRateOptions = null;
            m_sliceImages = null;
            m_volumeData = null;
            m_imgData = null;
            m_changed = true;
            base.Dispose( disposing );
        }

        /// <summary>
        /// Releases the platform resources that were allocated specifically for this instance.
        /// </summary>
        internal void EmptyPlatformResources()
        {
            // Releases only while a chart and its renderer are attached; otherwise the volume
            // object is kept.
            if ( this.OwnerChart != null && this.OwnerChart.m_rd != null ) {
                this.ReleasePlatformResources();
            }
        }

        /// <summary>Frees the model's volume on the renderer (ReleasePlatformResources), under the 3D view's name.</summary>
        internal void QEC()
        {
            // Same as ReleasePlatformResources; the byte data stays, so the next
            // ChartD3DDeviceLost can rebuild the volume.
            ReleasePlatformResources();
        }

        /// <summary>
        /// Frees the renderer volume but keeps m_imgData; the out-of-date and dirty flags make
        /// ChartD3DDeviceLost create a new volume from those bytes and resend every setting.
        /// </summary>
        internal void ReleasePlatformResources()
        {
            if ( m_volumeData != null ) {
                m_volumeData.Dispose();
                m_volumeData = null;
                m_imgOutOfDate = true;
            }
            m_changed = true;
        }

        #endregion Construction and destruction


        #region Drawing internals

        /// <summary>
        /// Brings the renderer in line with this model: it uploads data when needed, creates the
        /// volume when missing, resends every setting and rebuilds the matrix. It needs a chart,
        /// its renderer and loaded data, and returns with nothing changed when any is absent.
        /// </summary>
        internal void ChartD3DDeviceLost()
        {
            if ( this.OwnerChart == null || this.OwnerChart.m_rd == null || m_imgData == null ) {
                return;
            }
            // Pending data also counts as a change.
            this.m_changed |= m_imgOutOfDate;

            try {
                if ( m_imgOutOfDate ) {
                    int maxTextureSize = this.OwnerChart.m_rd.MaxTextureSize();
                    // This is only a warning; the upload still goes ahead, for example 8192-wide
                    // data on a renderer limited to 4096.
                    if ( maxTextureSize < m_width || maxTextureSize < m_height ) {
                        OwnerChart.Log( MessageSeverity.Warning, MessageType.VolumeModelError, this, "Data texture size exceds maximal supported size and may not be shown.", "", false, null );
                    }
                    // An existing volume is refilled in place; otherwise a new one is created from
                    // the same bytes, width, height and slice count.
                    if ( m_volumeData != null ) {
                        OwnerChart.m_rd.UpdateVolume( m_volumeData, m_imgData, m_width, m_height, m_amountOfSlices );
                    }
                    else {
                        m_volumeData = OwnerChart.m_rd.CreateVolume( m_imgData, m_width, m_height, m_amountOfSlices );
                    }
                    m_imgOutOfDate = false;
                }

                // Creates a volume that is missing while the data is not marked out of date, and
                // retries a create that returned null above.
                if ( m_volumeData == null ) {
                    m_volumeData = OwnerChart.m_rd.CreateVolume( m_imgData, m_width, m_height, m_amountOfSlices );
                }

                // With no volume the method returns here, so the matrix is not rebuilt and
                // m_changed stays set.
                if ( m_volumeData == null ) {
                    return;
                }

                // All settings are resent on each call, not only the ones that changed.
                this.OwnerChart.m_rd.UpdateVolumeSamplingRateOptions( m_volumeData,
                    m_samplingRateOptions.m_enabled, m_samplingRateOptions.m_manualSamplingRate,
                     m_samplingRateOptions.m_targetFPS, m_samplingRateOptions.m_samplingRateRange.m_min,
                     m_samplingRateOptions.m_samplingRateRange.m_max, m_samplingRateOptions.m_inerthness );

                this.OwnerChart.m_rd.UpdateVolumeBrtightness( m_volumeData,
                    m_brightness.m_fR, m_brightness.m_fG, m_brightness.m_fB );

                this.OwnerChart.m_rd.UpdateVolumeRayFunction( m_volumeData, m_rayFunction );

                this.OwnerChart.m_rd.UpdateVolumeDarkness( m_volumeData,
                    m_darkness.m_fR, m_darkness.m_fG, m_darkness.m_fB );

                this.OwnerChart.m_rd.UpdateVolumeSliceRange( m_volumeData,
                    m_sliceRange.m_min.m_fX, m_sliceRange.m_min.m_fY, m_sliceRange.m_min.m_fZ, m_sliceRange.m_max.m_fX,
                    m_sliceRange.m_max.m_fY, m_sliceRange.m_max.m_fZ );

                this.OwnerChart.m_rd.UpdateVolumeThreashold( m_volumeData,
                    m_threshold.m_min.m_fR, m_threshold.m_min.m_fG, m_threshold.m_min.m_fB,
                    m_threshold.m_max.m_fR, m_threshold.m_max.m_fG, m_threshold.m_max.m_fB );

                this.OwnerChart.m_rd.UpdateVolumeOpacity( m_volumeData, m_opacity );

                this.OwnerChart.m_rd.UpdateVolumeSmoothness( m_volumeData, m_smoothness );

                this.OwnerChart.m_rd.UpdateVolumeEmptySpaceSkippingSamplingRate( m_volumeData, m_emptySpaceSkipping );

            }
            catch ( Exception ex ) {
                // A renderer failure is logged as recoverable, and the matrix is still rebuilt
                // below.
                OwnerChart.Log( MessageSeverity.RecoverableError, MessageType.VolumeModelError, this, "Can't update the volume model.", ex.StackTrace, false, ex );
            }

            // m_changed is cleared only with an owner view, so a model without one stays dirty.
            if ( this.OwnerView != null ) {
                UpdatePhysicalCoordinates();
                m_changed = false;
            }
        }

        /// <summary>
        /// Calculates matrix to use drawing the model
        /// </summary>
        private void UpdatePhysicalCoordinates()
        {
            if ( this.m_xAxis == null || this.m_yAxis == null || this.m_zAxis == null ) {
                GetBindedAxes();
            }

            // If any piece is missing, the previous m_modelMatrix stays in place.
            if ( this.m_rotation == null || this.m_position == null || this.OwnerView == null ||
                this.m_xAxis == null || this.m_yAxis == null || this.m_zAxis == null || OwnerChart == null ||
                OwnerChart.m_rd == null ) {
                return;
            }

            // Degrees become radians, with yaw from Rotation.Y, pitch from X and roll from Z;
            // Rotation (0, 90, 0) gives a yaw of pi/2, a quarter turn about Y.
            Matrix rotation = Matrix.RotationYawPitchRoll( (float)( Math.PI * this.m_rotation.m_fY / 180.0 ), (float)( Math.PI * this.m_rotation.m_fX / 180.0 ), (float)( Math.PI * this.m_rotation.m_fZ / 180.0 ) );

            View3D view = this.OwnerView as View3D;
            // Each position coordinate is an axis value mapped to a physical coordinate along the
            // view's dimension for that axis, so the model follows changes to the axis range.
            float pX = this.m_xAxis.GetLogicalToPhysicalCoordinate( m_position.X, view.m_dimensions.m_fX );
            float pY = this.m_yAxis.GetLogicalToPhysicalCoordinate( m_position.Y, view.m_dimensions.m_fY );
            float pZ = this.m_zAxis.GetLogicalToPhysicalCoordinate( m_position.Z, view.m_dimensions.m_fZ );

            // scale, rotate and translate
            Matrix scaleMatrix = Matrix.Scaling( this.m_size.m_fWidth, this.m_size.m_fHeight, this.m_size.m_fDepth );

            // With SharpDX's row-vector convention a point is scaled by Size, then rotated, then
            // moved to the axis-mapped position, as the bounds below place the cube. Changing the
            // multiplication order changes where and how the volume appears.
            m_modelMatrix = scaleMatrix * rotation * Matrix.Translation( pX, pY, pZ );
        }

        /// <summary>The axes the model is bound to, under the 3D view's names.</summary>
        internal Axis3DBase AssignedXAxis
        {
            get { return m_xAxis; }
        }

        internal Axis3DBase AssignedYAxis
        {
            get { return m_yAxis; }
        }

        internal Axis3DBase AssignedZAxis
        {
            get { return m_zAxis; }
        }

        /// <summary>The bound axes are looked up in the view (GetBindedAxes).</summary>
        internal void ResolveAxes(View3D view)
        {
            // The view argument is not read; the axes come from OwnerView.
            GetBindedAxes();
        }

        /// <summary>
        /// A Primary binding picks the view's primary axis and any other value the secondary one;
        /// nothing changes while the model has no owner view.
        /// </summary>
        private void GetBindedAxes()
        {
            if ( OwnerView == null ) {
                return;
            }
            var view = OwnerView as View3D;
            if ( m_xAxisBinding == Axis3DBinding.Primary ) {
                m_xAxis = view.m_XAxisPrimary3D;
            }
            else {
                m_xAxis = view.m_XAxisSecondary3D;
            }

            if ( m_yAxisBinding == Axis3DBinding.Primary ) {
                m_yAxis = view.m_YAxisPrimary3D;
            }
            else {
                m_yAxis = view.m_YAxisSecondary3D;
            }

            if ( m_zAxisBinding == Axis3DBinding.Primary ) {
                m_zAxis = view.m_ZAxisPrimary3D;
            }
            else {
                m_zAxis = view.m_ZAxisSecondary3D;
            }
        }

        #endregion Drawing internals


        #region User interaction event internals

        /// <summary>A mouse event with the mouse's world ray (with the buttons now down), under the 3D view's name.</summary>
        internal override bool HandleMouseEvent(System.Windows.Forms.MouseEventArgs e, MouseEventType mouseEventType, Ray mouseRay, MouseCoordinateSpace space)
        {
            // Control.MouseButtons gives the buttons held at this moment, not those recorded in
            // the event.
            return VolumeModelMouseEvent(e, mouseEventType, mouseRay, System.Windows.Forms.Control.MouseButtons);
        }

        internal bool VolumeModelMouseEvent( System.Windows.Forms.MouseEventArgs e, MouseEventType mouseEventType, Ray mouseRay, MouseButtons lastMouseButtons )
        {
            // Stored so IsMouseOver can test later without a ray of its own.
            m_lastMouseRay = mouseRay;

            return base.HighlightingItemMouseEvent( e, mouseEventType, lastMouseButtons, true, false, false );
        }

        #endregion User interaction event internals

        /// <summary>
        /// Checks if mouse is hovering over the Volume Model.
        /// </summary>
        /// <remarks>
        /// This function is a virtual user interaction event that does not need to have any ongoing mouse interaction.
        /// </remarks>
        public bool IsMouseOver( int x, int y )
        {
            float distance;

            // Uses the ray saved by the last mouse event or pick test; before any such call it
            // tests against a default Ray.
            return VolumeModelIsMouseOver( x, y, m_lastMouseRay, out distance );
        }


        /// <summary>
        /// Determines if the specified point is over any of the model's faces. Distance returns the distance from the mouse 
        /// in the direction of the ray to the model's face.
        /// </summary>
        internal bool VolumeModelIsMouseOver( int screenX, int screenY, Ray ray, out float distance )
        {
            // The ray is saved before the early returns below, so it is kept even when no test is
            // made.
            m_lastMouseRay = ray;

            // Distance is -1 when no test is made, 0 when the test misses, and the renderer's
            // distance on a hit.
            distance = -1.0f;

            if ( m_volumeData == null ) return false;

            if ( !m_bMouseInteraction ) return false;

            // Inverse Model Matrix
            Matrix invModelMatrix = m_modelMatrix;
            // Inverting moves the ray into the model's own space instead of moving the volume;
            // Matrix is a struct, so only the local copy is inverted.
            invModelMatrix.Invert();

            // Transform ray's direction vector
            Vector3 rayDirection = new Vector3( ray.Direction.X, ray.Direction.Y, ray.Direction.Z );
            // TransformNormal ignores translation, so the direction is only unscaled and
            // unrotated, while TransformCoordinate on the position applies the full inverse.
            rayDirection = Vector3.TransformNormal( rayDirection, invModelMatrix );

            // Transform ray's position vector
            Vector3 rayPosition = new Vector3( ray.Position.X, ray.Position.Y, ray.Position.Z );
            rayPosition = Vector3.TransformCoordinate( rayPosition, invModelMatrix );

            Ray transformedRay = new Ray( rayPosition, rayDirection );

            // Intersect with model
            float returnedDistance = 0;
            Vector3[] dimensions = null;

            if ( OwnerChart.m_rd.IsMouseOverVolumeData( m_volumeData, screenX, screenY, transformedRay, dimensions, dimensions, out returnedDistance, true ) ) {
                distance = returnedDistance;
                return true;
            }
            else {
                distance = 0;
            }
            return false;
        }

        /// <summary>The corners of the model's cube are added to the list, for the view's camera fit.</summary>
        internal void HSD(ref List<Vector3> corners)
        {
            VolumeManagerPhysicalCoordinatesToLogical(ref corners);
        }

        /// <summary>
        /// Appends the corners of the visible sub-cube, rotated and moved to the axis-mapped
        /// position, without clearing the list; nothing is added when the owner is not a View3D.
        /// </summary>
        internal void VolumeManagerPhysicalCoordinatesToLogical<T>( ref T coords ) where T : IList<Vector3>
        {
            if ( this.OwnerView is View3D ) {
                // Centre of the slice range relative to the volume centre: the default 0 to 1
                // gives 0.5 - 0.5 = 0, while an X range of 0.2 to 0.6 gives 0.4 - 0.5 = -0.1,
                // which times width 100 is -10, with a size of 40.
                float originX = m_sliceRange.m_min.m_fX + ( m_sliceRange.m_max.m_fX - m_sliceRange.m_min.m_fX ) / 2 - 0.5f;
                float originY = m_sliceRange.m_min.m_fY + ( m_sliceRange.m_max.m_fY - m_sliceRange.m_min.m_fY ) / 2 - 0.5f;
                float originZ = m_sliceRange.m_min.m_fZ + ( m_sliceRange.m_max.m_fZ - m_sliceRange.m_min.m_fZ ) / 2 - 0.5f;

                float originXSize = originX * m_size.m_fWidth;
                float originYSize = originY * m_size.m_fHeight;
                float originZSize = originZ * m_size.m_fDepth;

                // Size is multiplied in here, so only rotation and translation are applied to the
                // corners below.
                Arction.RenderingDefinitions.SizeFloat3D size = new Arction.RenderingDefinitions.SizeFloat3D(
                    ( m_sliceRange.m_max.m_fX - m_sliceRange.m_min.m_fX ) * m_size.m_fWidth,
                    ( m_sliceRange.m_max.m_fY - m_sliceRange.m_min.m_fY ) * m_size.m_fHeight,
                    ( m_sliceRange.m_max.m_fZ - m_sliceRange.m_min.m_fZ ) * m_size.m_fDepth );

                Arction.RenderingDefinitions.RectFloat3D volumeCube = new Arction.RenderingDefinitions.RectFloat3D( new Arction.RenderingDefinitions.PointFloat3D( originXSize, originYSize, originZSize ), size );

                // rotation
                Matrix rotation = Matrix.RotationYawPitchRoll( (float)( Math.PI * this.m_rotation.m_fY / 180.0 ), (float)( Math.PI * this.m_rotation.m_fX / 180.0 ), (float)( Math.PI * this.m_rotation.m_fZ / 180.0 ) );

                // position
                View3D view0 = this.OwnerView as View3D;
                Vector3 volumePosition = new Vector3( this.m_xAxis.GetLogicalToPhysicalCoordinate( this.m_position.m_fX, view0.m_dimensions.m_fX ),
                                                      this.m_yAxis.GetLogicalToPhysicalCoordinate( this.m_position.m_fY, view0.m_dimensions.m_fY ),
                                                      this.m_zAxis.GetLogicalToPhysicalCoordinate( this.m_position.m_fZ, view0.m_dimensions.m_fZ ) );



                // Each corner is rotated about the model origin and then offset, the same scale,
                // rotate, translate order as m_modelMatrix.
                for ( int i = 0; i < volumeCube.Corners.Length; ++i ) {
                    Vector3 volumePhysicalPoint = new Vector3( volumeCube.Corners[ i ].X, volumeCube.Corners[ i ].Y, volumeCube.Corners[ i ].Z );

                    volumePhysicalPoint = Vector3.TransformCoordinate( volumePhysicalPoint, rotation );
                    volumePhysicalPoint += volumePosition;

                    coords.Add( volumePhysicalPoint );
                }
            }
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Every reported change marks the model dirty and is passed on with this model as sender,
        /// whoever raised it.
        /// </summary>
        internal override void OnPropertyChanged( object sender, object args, uint propertyTreeId, string propertyName )
        {
            m_changed = true;
            base.OnPropertyChanged( this, args, propertyTreeId, propertyName );
        }

        /// <summary>A change reported by a part (its ChartNode.WEC) goes to OnPropertyChanged.</summary>
        internal override void WEC( object sender, object item, uint flags = 0u, string name = "" )
        {
            OnPropertyChanged( sender, item, flags, name );
        }

        #region ILogicalOwner Members

        /// <summary>
        /// Re-resolves the axes for the new owner and re-parents each part; the result is true when
        /// the base owner or any part changed, but only a base change marks the model dirty here.
        /// </summary>
        internal override bool SetChartLogicalOwner( IChartNode owner )
        {
            var b = base.SetChartLogicalOwner( owner );
            m_changed |= b;

            GetBindedAxes();

            if ( m_size != null )
                b |= m_size.SetChartLogicalOwner( this );
            if ( m_rotation != null )
                b |= m_rotation.SetChartLogicalOwner( this );
            if ( m_position != null )
                b |= m_position.SetChartLogicalOwner( this );
            if ( m_brightness != null )
                b |= m_brightness.SetChartLogicalOwner( this );
            if ( m_darkness != null )
                b |= m_darkness.SetChartLogicalOwner( this );
            if ( m_sliceRange != null )
                b |= m_sliceRange.SetChartLogicalOwner( this );
            if ( m_threshold != null )
                b |= m_threshold.SetChartLogicalOwner( this );
            if ( m_samplingRateOptions != null )
                b |= m_samplingRateOptions.SetChartLogicalOwner( this );
            if ( m_position != null )
                b |= m_position.SetChartLogicalOwner( this );
            return b;
        }

        #endregion


        #region Property accessors

        #region Visual

        #region Dimension


        [Description( "Point size." )]
        public SizeFloatXYZ Size {
            get {
                return m_size;
            }
            set {
                SetSize( value );
            }
        }

        [Description( "Rotating angles, in degrees." )]
        public PointFloatXYZ Rotation {
            get {
                return m_rotation;
            }
            set {
                SetRotation( value );
            }
        }

        [Description( "Position." )]
        public PointFloatXYZ Position {
            get {
                return m_position;
            }
            set {
                SetPosition( value );
            }
        }

        #endregion Dimentions
        #region Bindings

        /// <summary>
        /// Setting a binding resolves the matching axis at once through SetXAxisBinding.
        /// </summary>
        [Description( "X axis binding." )]
        [DefaultValue(Axis3DBinding.Primary) ]
        public Axis3DBinding XAxisBinding {
            get {
                return m_xAxisBinding;
            }
            set {
                SetXAxisBinding( value );
            }
        }

        [Description( "Y axis binding." )]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding YAxisBinding {
            get {
                return m_yAxisBinding;
            }
            set {
                SetYAxisBinding( value );
            }
        }

        [Description( "Z axis binding." )]
        [DefaultValue( Axis3DBinding.Primary )]
        public Axis3DBinding ZAxisBinding {
            get {
                return m_zAxisBinding;
            }
            set {
                SetZAxisBinding(value);
            }
        }

        #endregion Bindings

        /// <summary>
        /// Returns the array last loaded; after a folder load it holds the model's own bitmaps.
        /// </summary>
        [Browsable( false )]
        [DefaultValue( "" )]
        [Description( "Model file name." )]
        public Bitmap[] Data {
            get {
                return m_sliceImages;
            }
            set {
                // Reloads when no slices exist yet, when the count differs, or when any element
                // differs by Equals; the same bitmaps in the same order cause no reload.
                if ( m_sliceImages == null ) {
                    LoadFromSlices( value );
                }else {
                    if ( value.Length != m_sliceImages.Length ) {
                        LoadFromSlices( value );
                    }else {
                        var valuesNotMatching = false;
                        for ( int i = 0; i < value.Length; i++ ) {
                            if ( !value[ i ].Equals( m_sliceImages[ i ] ) ) {
                                valuesNotMatching = true;
                                break;
                            }
                        }
                        if ( valuesNotMatching ) {
                            LoadFromSlices( value );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the flag changes and the renderer volume is kept.
        /// </summary>
        [Description( "Visible." )]
        [DefaultValue( true )]
        public bool Visible {
            get {
                return m_bVisible;
            }
            set {
                m_bVisible = value;
                OnPropertyChanged( this, 0, 0, "" );
            }
        }


        #endregion // Visual


        #region Sampling Rate Manager settings

        [Description( "Set of setting for Sampling Rate Manager." )]
        public SamplingRateOptions SamplingRateOptions {
            get {
                return m_samplingRateOptions;
            }
            set {
                m_samplingRateOptions = value;
                if ( m_samplingRateOptions != null ) {
                    m_samplingRateOptions.SetChartLogicalOwner( this );
                }
                m_changed = true;
                OnPropertyChanged( this, 0, 0, "" );
            }
        }

        #endregion // Sampling Rate Manager settings

        #region Transfer funcion related options


        [Description( "Enum specifies Ray Function, which is used to render the model." )]
        [DefaultValue( RayFunction.Isosurface )]
        public RayFunction RayFunction {
            get {
                return m_rayFunction;
            }
            set {
                m_rayFunction = value;
                m_changed = true;
                OnPropertyChanged( this, 0, 0, "" );
            }
        }


        [Description( "Brightness option of the transfer function." )]
        [DefaultValue(
            typeof( PointRGB ),
            "new PointRGB(1, 1, 1)"
        )]
        public PointRGB Brightness {
            get {
                return m_brightness;
            }
            set {
                m_brightness = value;
                if ( m_brightness != null ) {
                    m_brightness.SetChartLogicalOwner( this );
                }
                m_changed = true;
                OnPropertyChanged( this, this, 0, "" );
            }
        }

        [Description( "Darkness option of the transfer function." )]
        [DefaultValue(
                typeof( PointRGB ),
                "new PointRGB(0, 0, 0)"
         )]
        public PointRGB Darkness {
            get {
                return m_darkness;
            }
            set {
                m_darkness = value;
                if ( m_darkness != null ) {
                    m_darkness.SetChartLogicalOwner( this );
                }
                m_changed = true;
                OnPropertyChanged( this, 0, 0, "" );
            }
        }

        [Description( "Slice Range settings per every dimension." )]
        [DefaultValue(
          typeof( RangeXYZ ),
            "new PointFloat3D(0, 0, 0), new PointFloat3D(1, 1, 1)"
        )]
        public RangeXYZ SliceRange {
            get {
                return m_sliceRange;
            }
            set {
                m_sliceRange = value;
                if ( m_sliceRange != null ) {
                    m_sliceRange.SetChartLogicalOwner( this );
                }
                m_changed = true;
                OnPropertyChanged( this, 0, 0, "" );
            }
        }

        [Description( "Threshold settings, to cut away unaccepted part of the model." )]
        [DefaultValue(
          typeof( RangeRGB ),
            "new PointRGB(0, 0, 0), new PointRGB(1, 1, 1)"
        )]
        public RangeRGB Threshold {
            get {
                return m_threshold;
            }
            set {
                m_threshold = value;
                if ( m_threshold != null ) {
                    m_threshold.SetChartLogicalOwner( this );
                }
                m_changed = true;
                OnPropertyChanged( this, 0, 0, "" );
            }
        }

        /// <summary>
        /// Stored as float for the renderer, so the double value is rounded to float precision.
        /// </summary>
        [Description( "Opacity for semi-transparent volume rendering." )]
        [DefaultValue( typeof( Double ), "1" )]
        public Double Opacity {
            get {
                return m_opacity;
            }
            set {
                m_opacity = (float)value;
                m_changed = true;
                OnPropertyChanged( this, 0, 0, "" );
            }
        }

        [Description( "Smoothness settings for Iso-Surface rendering." )]
        [DefaultValue( typeof( Double ), "1" )]
        public Double Smoothness {
            get {
                return m_smoothness;
            }
            set {
                m_smoothness = (float)value;
                m_changed = true;
                OnPropertyChanged( this, 0, 0, "" );
            }
        }

        /// <summary>
        /// Forwarded to the renderer as given on the next ChartD3DDeviceLost; no range check is
        /// made here.
        /// </summary>
        [DefaultValue( typeof(int), "128" )]
        [Description( "Sampling rate for empty space skipping settings. Low level increases performance, but can reveal some artifacts." )]
        public int EmptySpaceSkipping {
            get {
                return m_emptySpaceSkipping;
            }
            set {
                m_emptySpaceSkipping = value;
                m_changed = true;
                OnPropertyChanged( this, 0, 0, "" );
            }
        }

        #endregion // Transfer function options
        #endregion // Property accessors
        /// <summary>The view the model belongs to (written for this build from its uses).</summary>
        internal A.JE OwnerView
        {
            // Returns the base owner; callers cast it to View3D, and
            // VolumeManagerPhysicalCoordinatesToLogical adds nothing when it is not one.
            get { return m_owner; }
        }
    }
}
