using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.Views;
using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Arction.CustomControls.Wpf
{

    /// <summary>
    /// Half donut user defined chart control.
    /// </summary>
    public partial class HalfDonut : UserControl
    {
        #region Private fields

        private LightningChart _chart;
        private List<Sector> _sectorInventory;
        private List<double> _sectorList;
        private List<Color> _gradientFillColorList;
        private string _title = "";
        private bool _showToolTip = true;
        private double _startAngle;
        private double _endAngle = 220d;
        private double _angleOrigin = 160d;
        private double _rotateAngle = 220d;
        private double _annotationOffsetFromSector = 15d;
        private double _annotationAmplitudeOffSet = 85d;
        private int _digitsToPrint = 3;
        private SliceClickFunction _sliceClick;
        private double _startCalculation;
        private double _endCalculation;
        private double _needleValue;
        private double _markerValue;
        private int _markerTextOffsetFromCenter = 115;
        private string _indicatorStartText = "";
        private string _indicatorEndText = "";
        private double _startingColorValue;
        private double _colorStep = 3d;
        private double _missingValue;
        private WpfFont _halfDonutFonts = new WpfFont();
        private Color _needleColor = Colors.Gray;
        private Color _innerCircleColor = Colors.Gray;
        private Color _markerColor = Color.FromArgb(250, 0, 0, 0);
        private double _markerWidth = 0.5;
        private bool _showNeedle = true;
        private bool _showLegendBox = true;
        private ColorScale _selectedColorPalette;
        private string _customLeftSideText = "";
        private string _customRightSideText = "";
        private NeedleValueTypes _needleValueType;
        private EndAndStartPointTexts _endAndStartPointText;
        private string _customNeedleText = "";
        private AnnotationPolar _overlayAnnotation = new AnnotationPolar()
        {
            Style = AnnotationStyle.Rectangle,
            TargetCoordinateSystem = AnnotationTargetCoordinates.ScreenCoordinates,
            LocationCoordinateSystem = CoordinateSystem.ScreenCoordinates,
            Text = "",
            AllowUserInteraction = false,
            Visible = false
        };
        private Sector _sliceBackGround = new Sector();
        private AnnotationPolar _markerIndicatorStart;
        private AnnotationPolar _markerIndicatorEnd;
        private AnnotationPolar _markerValueText;
        private PointPolar _annotationLocation = new PointPolar(290d, 35d);
        private string _middleText = "";
        private double _alpha = 0.85;
        private double _value = 0.78;
        private double _saturation = 0.8;
        private HoverAnnotationText _hoverAnnotationText;
        private string _customHoverText = "";
        private string _customMarkerText = "";

        #endregion

        #region Public properties

        /// <summary>
        /// Get or set chart control title.
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                _chart.Title.Text = _title;
            }
        }
        /// <summary>
        /// Get or set MarkerText.
        /// </summary>
        public string CustomMarkerText
        {
            get => _customMarkerText;
            set
            {
                _customMarkerText = value;
                changeMarkerValue(false);
            }
        }
        /// <summary>
        /// Get or set text in the middle of the half donut.
        /// </summary>
        public string MiddleText
        {
            get => _middleText;
            set
            {
                _middleText = value;
                _markerValueText.Text = _middleText;
            }
        }
        /// <summary>
        /// Get or set location of the middle text.
        /// </summary>
        public PointPolar MiddleTextLocation
        {
            get => _annotationLocation;
            set
            {
                _annotationLocation = value;
                _markerValueText.LocationAxisValues = _annotationLocation;
            }
        }
        /// <summary>
        /// Get or set custom hover text.
        /// </summary>
        public string CustomHoverText
        {
            get => _customHoverText;
            set => _customHoverText = value;
        }
        /// <summary>
        /// Get or set annotation.
        /// </summary>
        public AnnotationPolar OverlayAnnotation
        {
            get => _overlayAnnotation;
            set => _overlayAnnotation = value;
        }
        /// <summary>
        /// Get or set legend box visibility.
        /// </summary>
        public bool ShowLegendBox
        {
            get => _showLegendBox;
            set
            {
                _showLegendBox = value;
                _chart.ViewPolar.LegendBox.Visible = _showLegendBox;
            }
        }
        /// <summary>
        /// Get or set color palette.
        /// </summary>
        public ColorScale SelectedColorPalette
        {
            get => _selectedColorPalette;
            set
            {
                _selectedColorPalette = value;
                changeColorPalette();
            }
        }
        /// <summary>
        /// Event to happen on click of the slices.
        /// </summary>
        public SliceClickFunction SliceClick
        {
            get => _sliceClick;
            set => _sliceClick = value;
        }
        /// <summary>
        /// Value type for value of the needle.
        /// </summary>
        public NeedleValueTypes NeedleValueType
        {
            get => _needleValueType;
            set
            {
                _needleValueType = value;
                changeValueOfNeedleText(true);
            }
        }
        /// <summary>
        /// Get or set value of the needle.
        /// </summary>
        public double NeedleValue
        {
            get => _needleValue;
            set => setValueOfNeedle(value);
        }
        /// <summary>
        /// Type for the start and end point text.
        /// </summary>
        public EndAndStartPointTexts EndAndStartPointText
        {
            get => _endAndStartPointText;
            set
            {
                _endAndStartPointText = value;
                updateSlices(true);
            }
        }
        /// <summary>
        /// Get or set customtext for value of the needle.
        /// </summary>
        public string CustomNeedleText
        {
            get => _customNeedleText;
            set
            {
                _customNeedleText = value;
                changeValueOfNeedleText(false);
            }
        }
        /// <summary>
        /// Get or set width of the marker.
        /// </summary>
        public double MarkerWidth
        {
            get => _markerWidth;
            set
            {
                _markerWidth = value;
                changeMarkerValue(false);
            }
        }
        /// <summary>
        /// Get or set needle's visibility.
        /// </summary>
        public bool ShowNeedle
        {
            get => _showNeedle;
            set
            {
                _showNeedle = value;
                setNeedleVisibility();
            }
        }
        /// <summary>
        /// Get or set first slice's indicator.
        /// </summary>
        public string CustomLeftSideText
        {
            get => _customLeftSideText;
            set
            {
                _customLeftSideText = value;
                changeStartOfMarkerText();
            }
        }
        /// <summary>
        /// Get or set second slice's indicator.
        /// </summary>
        public string CustomRightSideText
        {
            get => _customRightSideText;
            set
            {
                _customRightSideText = value;
                changeStartOfMarkerText();
            }
        }
        /// <summary>
        /// Get or set visibility of tooltip.
        /// </summary>
        public bool ShowToolTip
        {
            get => _showToolTip;
            set
            {
                // This only stores the flag, and Chart_MouseMove reads it on the next move.
                if (_showToolTip != value)
                {
                    _showToolTip = value;
                }
            }
        }
        /// <summary>
        /// Get or set start angle of half donut.
        /// </summary>
        public double StartAngle
        {
            get => _startAngle;
            set
            {
                // A value outside 0 to EndAngle is silently ignored, so StartAngle always stays
                // below EndAngle.
                if ((value < _endAngle) && (value >= 0d))
                {
                    _startAngle = value;

                    changeAngles();
                    changeIndicatorValues();
                }
            }
        }
        /// <summary>
        /// Get or set end angle of half donut.
        /// </summary>
        public double EndAngle
        {
            get => _endAngle;
            set
            {
                // A value outside StartAngle to 360 is silently ignored.
                if ((value > _startAngle) && (value <= 360))
                {
                    _endAngle = value;

                    changeAngles();
                    changeIndicatorValues();
                }
            }
        }
        /// <summary>
        /// Get or set angle origin.
        /// </summary>
        public double AngleOrigin
        {
            get => _angleOrigin;
            set
            {
                // Out-of-range origins are ignored, and the axis is only changed when the value is
                // accepted.
                if ((value <= 360d) && (value >= 0d))
                {
                    _angleOrigin = value;
                    _chart.ViewPolar.Axes[0].AngleOrigin = _angleOrigin;

                    changeAngles();
                }
            }
        }
        /// <summary>
        /// Get or set value of the marker indicator.
        /// </summary>
        public double MarkerValue
        {
            get => _markerValue;
            set
            {
                _markerValue = value;
                changeMarkerValue(true);
            }
        }
        /// <summary>
        /// Get or set digits converted from double.
        /// </summary>
        public int Digits
        {
            get => _digitsToPrint;
            set => _digitsToPrint = value;
        }
        /// <summary>
        /// Marker text offset from middle text in percentage.
        /// </summary>
        public int MarkerTextOffsetRadialPercentage
        {
            get => _markerTextOffsetFromCenter;
            set
            {
                BeginUpdate();
                _markerTextOffsetFromCenter = value;
                _sliceBackGround.Title.RadialOffsetPercentage = _markerTextOffsetFromCenter;
                _sliceBackGround.Invalidate(0u, null);
                // The marker angles stay the same, so only its title offset and text are
                // refreshed.
                changeMarkerValue();
                EndUpdate();
            }
        }
        /// <summary>
        /// Get or set start of the indicator text.
        /// </summary>
        public string IndicatorStartText
        {
            get => _indicatorStartText;
            set => _indicatorStartText = value;
        }
        /// <summary>
        /// Get or set end of the indicator text.
        /// </summary>
        public string IndicatorEndText
        {
            get => _indicatorEndText;
            set => _indicatorEndText = value;
        }
        /// <summary>
        /// Get or set first value of the donut color scaling.
        /// </summary>
        public double StartingColorValue
        {
            get => _startingColorValue;
            set => _startingColorValue = value;
        }
        /// <summary>
        /// Get or set the steps of the color change.
        /// </summary>
        public double ColorStep
        {
            get => _colorStep;
            set
            {
                _colorStep = value;
                changeColorPalette();
            }
        }
        /// <summary>
        /// Gets left side text annotation, normally used to set start point text and other information.
        /// </summary>
        /// <returns>Left side annotation</returns>
        public AnnotationPolar GetLeftSideText()
        {
            return _markerIndicatorStart;
        }
        /// <summary>
        /// Gets right side text annotation, normally used to set end point text and other information.
        /// </summary>
        /// <returns>Right side annotation</returns>
        public AnnotationPolar GetRightSideText()
        {
            return _markerIndicatorEnd;
        }
        /// <summary>
        /// Adds a new half donut slice.
        /// </summary>
        /// <param name="SliceValue"> Value for the slice's size. </param>
        /// <param name="SliceIndicator"> Indicator for the slice. </param>
        /// <param name="color"> Color of the slice. </param>
        public void AddSlice(double SliceValue, string SliceIndicator, Color color)
        {
            addSectorSliceInventory(SliceValue, SliceIndicator, color);
        }
        /// <summary>
        ///  Provides direct access to the internal chart instance that may be necessary for supporting rare features that are not included in the simple HalfDonut user-control class.
        /// </summary>
        /// <returns></returns>
        public LightningChart GetInternalChart()
        {
            return _chart;
        }
        /// <summary>
        /// Get or set background color of the chart.
        /// </summary>
        public Color HalfDonutBackgroundColor
        {
            get => _chart.ChartBackground.Color;
            set => _chart.ChartBackground.Color = value;
        }
        /// <summary>
        /// Get or set font of the texts.
        /// </summary>
        public WpfFont HalfDonutFonts
        {
            get => _halfDonutFonts;
            set
            {
                _halfDonutFonts = value;
                changeHalfDonutFonts(_halfDonutFonts);
            }
        }
        /// <summary>
        /// Get or set color of the needle.
        /// </summary>
        public Color NeedleColor
        {
            get => _needleColor;
            set
            {
                _needleColor = value;
                changeNeedleColor();
            }
        }
        /// <summary>
        /// Get or set color of the inner circle.
        /// </summary>
        public Color InnerCircleColor
        {
            get => _innerCircleColor;
            set
            {
                _innerCircleColor = value;
                changeInnerCircleColor();
            }
        }
        /// <summary>
        /// Get or set color of the marker.
        /// </summary>
        public Color MarkerColor
        {
            get => _markerColor;
            set
            {
                _markerColor = value;
                changeBackgoundSectorColor();
            }
        }
        /// <summary>
        /// Dispose the internal chart.
        /// </summary>
        public void Dispose()
        {
            disposeChart();
        }
        /// <summary>
        /// Remove slice from the half donut.
        /// </summary>
        /// <param name="i"> Index of the slice. </param>
        /// <returns> Weather remove process was done. </returns>
        public bool RemoveSlice(int i)
        {
            return removeSlice(i);
        }
        /// <summary>
        /// Hide or show slice of the half donut.
        /// </summary>
        /// <param name="i"> Index of the slice. </param>
        /// <param name="Visible"> Visibility value. </param>
        /// <returns> Weather finding slice was successful or not. </returns>
        public bool HideSlice(int i, bool Visible = false)
        {
            return hideSlice(i, Visible);
        }
        /// <summary>
        /// Gets count of the slices.
        /// </summary>
        /// <returns> Count of the slices. </returns>
        public int SliceCount()
        {
            // The two fixed sectors (marker and inner circle) are excluded from the count.
            return _sectorInventory.Count - 2;
        }
        /// <summary>
        /// Change the color of the slice.
        /// </summary>
        /// <param name="slice"> Slice to change the color of. </param>
        /// <param name="color"> New color. </param>
        /// <returns> Weather index is in range. </returns>
        public bool ChangeSliceColor(int slice, Color color)
        {
            if (checkIndexRange(slice))
            {
                // A slice index maps to sector index + 2 but to color list index + 0.
                _sectorInventory[slice + 2].Fill.Color = color;

                // Index list.
                _gradientFillColorList[slice] = color;

                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Gets half donut item.
        /// </summary>
        /// <returns>half donut</returns>
        public Sector GetMarker()
        {
            // Index 0 is the marker sector created in initializeChart.
            return _sectorInventory[0];
        }
        /// <summary>
        /// Gets needle.
        /// </summary>
        /// <returns>needle</returns>
        public AnnotationPolar GetNeedle()
        {
            // The needle is always Annotations[0], because it is added first in initializeChart.
            return _chart.ViewPolar.Annotations[0];
        }
        /// <summary>
        /// Gets or sets chart's color value.
        /// </summary>
        public double Value
        {
            get => _value;
            set
            {
                // The value is clamped to 0..1 rather than rejected, and the palette is reapplied
                // immediately.
                if (value < 0d)
                {
                    _value = 0d;
                }
                else if (value > 1d)
                {
                    _value = 1d;
                }
                else
                {
                    _value = value;
                }

                changeColorPalette();
            }
        }
        /// <summary>
        /// Gets or sets chart's color saturation.
        /// </summary>
        public double Saturation
        {
            get => _saturation;
            set
            {
                if (value < 0d)
                {
                    _saturation = 0d;
                }
                else if (value > 1d)
                {
                    _saturation = 1d;
                }
                else
                {
                    _saturation = value;
                }

                changeColorPalette();
            }
        }
        /// <summary>
        /// Gets or sets chart's color alpha.
        /// </summary>
        public double Alpha
        {
            get => _alpha;
            set
            {
                if (value < 0d)
                {
                    _alpha = 0d;
                }
                else if (value > 1d)
                {
                    _alpha = 1d;
                }
                else
                {
                    _alpha = value;
                }

                changeColorPalette();
            }
        }
        /// <summary>
        /// Change the location of the start and end point texts.
        /// </summary>
        internal void changeIndicatorValues()
        {
            suspendUpdates(true);

            // annotation that show current start of indicator text.
            _markerIndicatorStart.LocationAxisValues.Angle = _startAngle - 180d - _annotationOffsetFromSector;
            _markerIndicatorStart.LocationAxisValues.Amplitude = _annotationAmplitudeOffSet;

            // annotation that show current end of indicator text.
            _markerIndicatorEnd.LocationAxisValues.Angle = _endAngle + 180d + _annotationOffsetFromSector;
            _markerIndicatorEnd.LocationAxisValues.Amplitude = _annotationAmplitudeOffSet;

            suspendUpdates(false);
        }
        /// <summary>
        /// Update slices, needle and inner circle after angle change.
        /// </summary>
        private void changeAngles()
        {
            suspendUpdates(true);

            updateNeedleAngles();
            updateSlices(true);
            changeInnerCircleAngles();

            suspendUpdates(false);
        }
        /// <summary>
        /// Coloring scale to be used.
        /// </summary>
        public enum ColorScale
        {
            HSV,
            HSVA,
            Slice
        }
        /// <summary>
        /// Options for setting up end point or start point texts.
        /// </summary>
        public enum EndAndStartPointTexts
        {
            Default,    // Default text: custom side text, start text, value and end text
            Custom      // Custom texts (CustomLeftSideText - on left side and CustomRightSideText - on right side)
        }
        /// <summary>
        /// Options for setting hover annotation text.
        /// </summary>
        public enum HoverAnnotationText
        {
            Default,    // Default text: slice title and slice value
            Custom      // Custom text (CustomHoverText)
        }
        /// <summary>
        /// Options for the needle value text.
        /// </summary>
        public enum NeedleValueTypes
        {
            PercentualAndOverall,
            Custom
        }
        /// <summary>
        /// Options for clicking a slice.
        /// </summary>
        public enum SliceClickFunction
        {
            Disabled,
            Remove,
            Hides
        }

        #endregion

        public HalfDonut()
        {
            InitializeComponent();

            // This must run before initializeChart, because the needle's initial target angle is
            // read from _startCalculation.
            setStartAndEndAnglesFromCentralAngle();

            initializeChart();
        }

        /// <summary>
        /// Suspends updating of newly added slices and suspends operations of annotations etc until EndUpdate is called.
        /// </summary>
        public void BeginUpdate()
        {
            // Dispatcher.Invoke lets callers on other threads begin an update on the UI thread
            // that owns the chart.
            Dispatcher.Invoke(() =>
            {
                this._chart.BeginUpdate();
            });
        }
        /// <summary>
        /// End suspended operations like newly added slices by using EndUpdate and resume automatic update operations.
        /// </summary>
        public void EndUpdate()
        {
            Dispatcher.Invoke(() =>
            {
                this._chart.EndUpdate();
            });
        }

        #region initialize
        private void setStartAndEndAnglesFromCentralAngle()
        {
            // Both endpoints are shifted by 180 to match the needle's angle frame. With the
            // default end of 220, _endCalculation is 400.
            _startCalculation = 180 + StartAngle;
            _endCalculation = 180 + EndAngle;
        }

        private void initializeChart()
        {
            _chart = new LightningChart();
            this._chart.Title.Text = this._title;

            // Reverses the order of amplitude axis (default is clock wise direction).
            _chart.ViewPolar.Axes[0].AmplitudeReversed = true;

            // Reverses the angle direction of the angular axis (default is counter clock wise)
            _chart.ViewPolar.Axes[0].AngularReversed = true;

            // Offsets the angle origin.
            _chart.ViewPolar.Axes[0].AngleOrigin = _angleOrigin;

            //Call non-visual changes between begin and end update calls.
            suspendUpdates(true);

            // Create new list for sectors.
            _sectorInventory = new List<Sector>();

            // Update index list and color list.
            _sectorList = new List<double>();

            _gradientFillColorList = new List<Color>();

            // Create marker sector of the Half-donut chart.
            if (_sliceBackGround != null)
            {
                // The field initializer creates a Sector that is never added to the chart, and it
                // is disposed here before being replaced.
                _sliceBackGround.Dispose();
            }
            _sliceBackGround = new Sector()
            {
                EndAngle = _startAngle + 1d,
                BeginAngle = _startAngle,
                MaxAmplitude = 20,
                AllowUserInteraction = false,
                ShowInLegendBox = false,
                Fill = new Fill
                {
                    Color = _markerColor,
                    GradientColor = _markerColor
                },

                Behind = false,

            };

            // Order matters here: the marker must be index 0 and the inner circle index 1, because
            // the rest of the class uses these fixed indices.
            _sectorInventory.Add(_sliceBackGround);
            _sectorInventory[0].Title.Font = new WpfFont()
            {
                Bold = _halfDonutFonts.Bold,
                Family = _halfDonutFonts.Family,
                Size = _halfDonutFonts.Size,
                Italic = _halfDonutFonts.Italic,
                StretchFont = _halfDonutFonts.Size,
            };

            _sectorInventory[0].Title.Visible = true;
            _sectorInventory[0].Title.RadialOffsetPercentage = _markerTextOffsetFromCenter;

            // Create the inner circle sector.
            _sectorInventory.Add(
                 new Sector
                 {
                     EndAngle = _endAngle,
                     BeginAngle = _startAngle,
                     MaxAmplitude = 40,
                     MinAmplitude = 35,
                     AllowUserInteraction = false,
                     ShowInLegendBox = false,

                     Fill = new Fill
                     {
                         Color = Colors.LightGray
                     }
                 });

            _sectorInventory[1].Title.Font = new WpfFont()
            {
                Bold = _halfDonutFonts.Bold,
                Family = _halfDonutFonts.Family,
                Size = _halfDonutFonts.Size,
                Italic = _halfDonutFonts.Italic,
                StretchFont = _halfDonutFonts.Size,
            };
            _sectorInventory[1].Title.Visible = true;
            _sectorInventory[1].Title.Font.Size = 12;

            _sectorInventory[0].Title.AllowUserInteraction = false;
            _sectorInventory[1].Title.AllowUserInteraction = false;
            _sectorInventory[1].Title.RadialOffsetPercentage = -30;

            // Set chart as polar view chart type.
            _chart.ActiveView = ActiveView.ViewPolar;

            // Background fill.
            _chart.ChartBackground.GradientFill = GradientFill.Solid;
            _chart.ChartBackground.Color = Colors.White;

            // Hide axis.
            _chart.ViewPolar.Axes[0].Visible = false;
            _chart.ViewPolar.Axes[0].MaxAmplitude = 50;

            // Disable mouse button actions.
            _chart.ViewPolar.ZoomPanOptions.WheelZooming = false;
            _chart.ViewPolar.ZoomPanOptions.DevicePrimaryButtonAction = UserInteractiveDeviceButtonAction.None;
            _chart.ViewPolar.ZoomPanOptions.DeviceSecondaryButtonAction = UserInteractiveDeviceButtonAction.None;
            _chart.ViewPolar.ZoomPanOptions.DeviceTertiaryButtonAction = UserInteractiveDeviceButtonAction.None;
            _chart.ViewPolar.ZoomPanOptions.RightToLeftZoomAction = RightToLeftZoomActionRound.Off;
            _chart.ViewPolar.ZoomPanOptions.RectangleZoomAboutOrigin = false;

            _chart.ViewPolar.GraphBackground.Color = _chart.ViewPolar.GraphBackground.GradientColor = Colors.Transparent;

            // Assign sectors to the chart.
            _chart.ViewPolar.Sectors = _sectorInventory;

            // Move zoom center
            _chart.ViewPolar.ZoomCenter = new PointUnitCircle(0, 0.3);


            // Create arrow annotation that represents the needle.
            _chart.ViewPolar.Annotations.Add(
                new AnnotationPolar()
                {
                    Style = AnnotationStyle.Arrow,
                    ArrowLineStyle = new LineStyle()
                    {
                        Width = 5,
                        Color = _needleColor
                    },

                    ArrowEndAspectRatio = 10d,
                    RotateAngle = _rotateAngle,

                    TargetCoordinateSystem = AnnotationTargetCoordinates.AxisValues,
                    LocationCoordinateSystem = CoordinateSystem.AxisValues,
                    LocationAxisValues = new PointPolar()
                    {
                        Amplitude = 50d
                    },

                    TargetAxisValues = new PointPolar()
                    {
                        Amplitude = 95d,
                        Angle = _startCalculation
                    },

                    Text = "",
                    AllowUserInteraction = false,
                });




            // Add overlay annotation.
            _chart.ViewPolar.Annotations.Add(_overlayAnnotation);

            // Create annotation for the start point text.
            _chart.ViewPolar.Annotations.Add(
                 _markerIndicatorStart = new AnnotationPolar()
                 {
                     Style = AnnotationStyle.Rectangle,
                     BorderVisible = false,
                     CornerRoundRadius = 0,
                     Fill = new Fill()
                     {
                         Color = Colors.Transparent,
                         GradientColor = Colors.Transparent,
                         Style = RectFillStyle.None,
                     },
                     Shadow = new Shadow()
                     {
                         Visible = false,
                     },
                     TargetCoordinateSystem = AnnotationTargetCoordinates.AxisValues,
                     LocationCoordinateSystem = CoordinateSystem.AxisValues,
                     Text = _customLeftSideText,
                     AllowUserInteraction = false,
                     Visible = true,
                     LocationAxisValues = new PointPolar(_startAngle - 180d - _annotationOffsetFromSector, _annotationAmplitudeOffSet)
                 }

            );

            // Create annotation for the end point text.
            _chart.ViewPolar.Annotations.Add(
                _markerIndicatorEnd = new AnnotationPolar()
                {
                    Style = AnnotationStyle.Rectangle,
                    BorderVisible = false,
                    CornerRoundRadius = 0,
                    Fill = new Fill()
                    {
                        Color = Colors.Transparent,
                        GradientColor = Colors.Transparent,
                        Style = RectFillStyle.None,
                    },
                    Shadow = new Shadow()
                    {
                        Visible = false,
                    },
                    TargetCoordinateSystem = AnnotationTargetCoordinates.AxisValues,
                    LocationCoordinateSystem = CoordinateSystem.AxisValues,
                    Text = _customRightSideText,
                    AllowUserInteraction = false,
                    Visible = true,
                    LocationAxisValues = new PointPolar(_endAngle + 180d + _annotationOffsetFromSector, _annotationAmplitudeOffSet)
                }
             );

            // Create annotation for the middle text.
            _chart.ViewPolar.Annotations.Add(

                _markerValueText = new AnnotationPolar()
                {
                    Style = AnnotationStyle.Rectangle,
                    BorderVisible = false,
                    CornerRoundRadius = 0,
                    Fill = new Fill()
                    {
                        Color = Colors.Transparent,
                        GradientColor = Colors.Transparent,
                        Style = RectFillStyle.None,
                    },
                    Shadow = new Shadow()
                    {
                        Visible = false,
                    },
                    TargetCoordinateSystem = AnnotationTargetCoordinates.AxisValues,
                    LocationCoordinateSystem = CoordinateSystem.AxisValues,
                    Text = "",
                    AllowUserInteraction = false,
                    Visible = true,
                    LocationAxisValues = _annotationLocation,
                });

            _markerValueText.TextStyle.MultiLineTextHorizontalAlign = AlignmentHorizontal.Center;

            // LegendBox must be visible to handle CheckBoxStateChanged event.
            _chart.ViewPolar.LegendBox.Layout = LegendBoxLayout.HorizontalRowSpan;
            // The checkbox handler relayouts slices whenever their visibility changes in the
            // legend.
            _chart.ViewPolar.LegendBox.CheckBoxStateChanged += LegendBox_CheckBoxStateChanged;

            // Update slices.
            updateSlices(true);

            // Handle mouse hover.
            _chart.MouseMove += Chart_MouseMove;


            //Call non-visual changes between begin and end update calls.
            suspendUpdates(false);

            // Add to grid.
            this.chartGrid.Children.Add(_chart);
        }

        private void LegendBox_CheckBoxStateChanged(object sender, CheckBoxStateChangedEventArgs e)
        {
            // Toggling a legend checkbox changes Visible, so the arc has to be redistributed.
            updateSlices(true);
        }


        private void Chart_MouseMove(object sender, MouseEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                // Non-visual changes between begin and end update calls.
                suspendUpdates(true);

                // Get hover position.
                var _pointerPosition = e.GetPosition(_chart);

                // Go through all sectors to find out where is the hover location currently.
                var _sectors = _chart.ViewPolar.Sectors;

                var _overHover = false;
                var _hoverSectorID = 0;
                // The search starts at the first slice, so a slice under the marker or inner
                // circle is still found.
                for (int i = 2; i < _sectors.Count; i++)
                {
                    if (_sectors[i].IsPositionOver((int)_pointerPosition.X, (int)_pointerPosition.Y, true))
                    {
                        _overHover = true;
                        _hoverSectorID = i;
                        break;
                    }
                }


                // Indices 0 and 1 are the marker and inner circle, so they never show a tooltip.
                if ((_overHover) && (_hoverSectorID >= 2) && (_showToolTip))
                {
                    // Annotations[1] is _overlayAnnotation, because it is added right after the
                    // needle in initializeChart. That add order must be kept.
                    _chart.ViewPolar.Annotations[1].Visible = true;


                    if (_hoverAnnotationText == HoverAnnotationText.Default)
                    {
                        _chart.ViewPolar.Annotations[1].Text = _sectorInventory[_hoverSectorID].Title.Text + "\n" + _sectorList[_hoverSectorID - 2] + "";
                    }
                    else if (_hoverAnnotationText == HoverAnnotationText.Custom)
                    {
                        _chart.ViewPolar.Annotations[1].Text = _customHoverText;
                    }

                    // The tooltip is offset 25 DIPs up and left of the pointer and converted to
                    // pixels, since LocationScreenCoords is in pixels.
                    _chart.ViewPolar.Annotations[1].LocationScreenCoords = new PointDoubleXY(
                        DpiHelper.DipToPx(_pointerPosition.X - 25, true),
                        DpiHelper.DipToPx(_pointerPosition.Y - 25, true)
                    );
                }
                else
                {
                    _chart.ViewPolar.Annotations[1].Visible = false;
                }

                // Execute rendering.
                suspendUpdates(false);
            });
        }

        /// <summary>
        /// Method to change angles of the inner circle.
        /// </summary>
        private void changeInnerCircleAngles()
        {
            suspendUpdates(true);

            // BeginUpdate has already been called at this point, so this early return leaves the
            // chart without a matching EndUpdate.
            if (_sectorInventory == null || _sectorInventory.Count < 2)
            {
                return;
            }

            _sectorInventory[1].BeginAngle = _startAngle;
            _sectorInventory[1].EndAngle = _endAngle;

            suspendUpdates(false);
        }

        /// <summary>
        /// Method to update the angle range of the needle.
        /// </summary>
        private void updateNeedleAngles()
        {
            suspendUpdates(true);

            _startCalculation = 180d + _startAngle;
            _endCalculation = 180d + _endAngle;

            suspendUpdates(false);
        }
        #endregion

        #region public methods

        /// <summary>
        /// Method to recalculate slice angles from the slice values.
        /// </summary>
        /// <param name="interactiveUpdate"> Update marker and needle at the end of this method. </param>
        private void updateSlices(bool interactiveUpdate = true)
        {
            // The marker and inner circle are created before the first call here, so a count of 1
            // or less means the control is still being built.
            if (_sectorInventory.Count <= 1)
            {
                return;
            }

            Dispatcher.Invoke(() =>
            {
                suspendUpdates(true);

                // Total value of the visible slices.
                double total = changeStartOfMarkerText();

                // Slices live at _sectorInventory index 2 and up; index 0 is the marker and index
                // 1 is the inner circle. _sectorList and _gradientFillColorList hold the same
                // slices at index i - 2, so all three lists must be added to and removed from
                // together.
                for (int i = 2; i <= _sectorInventory.Count - 1; i++)
                {
                    if (_sectorInventory[i].Visible)
                    {
                        // Each visible slice gets a share of the arc that matches its share of the
                        // visible total. For example, on a 0 to 220 arc with visible values 30 and
                        // 70 (total 100), the first slice spans 66 degrees and the second spans
                        // 154. If every slice is hidden, total is 0 and the division gives NaN or
                        // Infinity.
                        double sliceAngle = (_endAngle - _startAngle) * (_sectorList[i - 2] / total);

                        if (i == 2)
                        {
                            _sectorInventory[i].BeginAngle = _startAngle;
                            _sectorInventory[i].EndAngle = _startAngle + sliceAngle;
                        }
                        else
                        {
                            // Continue from the previous visible slice.
                            for (int j = i; j > 2; j--)
                            {
                                if (j - 1 == 2 && !_sectorInventory[2].Visible)
                                {
                                    _sectorInventory[i].BeginAngle = _startAngle;
                                    _sectorInventory[i].EndAngle = _startAngle + sliceAngle;
                                    break;
                                }

                                if (_sectorInventory[j - 1].Visible)
                                {
                                    _sectorInventory[i].BeginAngle = _sectorInventory[j - 1].EndAngle;
                                    _sectorInventory[i].EndAngle = _sectorInventory[j - 1].EndAngle + sliceAngle;
                                    break;
                                }
                            }
                        }
                    }
                }

                // A single visible slice fills the whole half donut.
                if (_sectorInventory.Count == 3 && _sectorInventory[2].Visible)
                {
                    // With exactly one slice, its end is pinned to _endAngle. This avoids leaving
                    // a tiny gap from floating-point rounding in the ratio.
                    _sectorInventory[_sectorInventory.Count - 1].EndAngle = _endAngle;
                }

                if (interactiveUpdate)
                {
                    // The false arguments stop the marker and needle updates from calling
                    // updateSlices again.
                    changeMarkerValue(false);
                    changeValueOfNeedleText(false);
                }

                // Execute rendering.
                suspendUpdates(false);
            });
        }

        /// <summary>
        /// Method to update start and end point texts.
        /// </summary>
        /// <returns> Total value of the visible slices. </returns>
        private double changeStartOfMarkerText()
        {
            suspendUpdates(true);

            // Number (value) of every slice.
            double value = 0d;
            // _missingValue is rebuilt on every call as the sum of the hidden slices. In Default
            // mode the left text shows this sum and the right text shows the visible sum.
            _missingValue = 0d;
            for (int i = 0; i < _sectorList.Count; i++)
            {
                // Index i of _sectorList corresponds to sector i + 2, because the first two
                // sectors are the marker and the inner circle.
                if (_sectorInventory[i + 2].Visible)
                {
                    value += _sectorList[i];
                }
                else
                {
                    _missingValue += _sectorList[i];
                }
            }

            if (_endAndStartPointText == EndAndStartPointTexts.Default)
            {
                _markerIndicatorStart.Text = _customLeftSideText + "\n" + _indicatorStartText + _missingValue + _indicatorEndText;
                _markerIndicatorStart.TextStyle.MultiLineTextHorizontalAlign = AlignmentHorizontal.Center;
                _markerIndicatorEnd.Text = _customRightSideText + "\n" + _indicatorStartText + value + _indicatorEndText;
                _markerIndicatorEnd.TextStyle.MultiLineTextHorizontalAlign = AlignmentHorizontal.Center;
            }
            if (_endAndStartPointText == EndAndStartPointTexts.Custom)
            {
                _markerIndicatorStart.Text = _customLeftSideText;
                _markerIndicatorStart.TextStyle.MultiLineTextHorizontalAlign = AlignmentHorizontal.Center;
                _markerIndicatorEnd.Text = _customRightSideText;
                _markerIndicatorEnd.TextStyle.MultiLineTextHorizontalAlign = AlignmentHorizontal.Center;
            }

            // Execute rendering.
            suspendUpdates(false);

            // This returns the sum of the visible slice values. The marker and needle positions
            // are calculated as a fraction of this total.
            return value;
        }
        /// <summary>
        /// Adds a new donut sector with a value, indicator and color.
        /// </summary>
        /// <param name="SliceValue"> Value of the slice. </param>
        /// <param name="SliceIndicator"> Indicator of the slice. </param>
        /// <param name="color"> Color of the slice. </param>
        private void addSectorSliceInventory(double SliceValue, string SliceIndicator, Color color)
        {
            //  If value is less than zero. return.
            if (SliceValue < 0d)
            {
                return;
            }

            suspendUpdates(true);

            _sectorList.Add(SliceValue);
            _gradientFillColorList.Add(color);

            if (_selectedColorPalette == ColorScale.HSV)
            {
                _sectorInventory.Add(new Sector
                {
                    BeginAngle = _sectorInventory.Count > 1 ? _sectorInventory[_sectorInventory.Count - 1].EndAngle : _startAngle,
                    EndAngle = SliceValue,//resulted value
                    MaxAmplitude = 20,
                    AllowUserInteraction = true,
                    AllowDragging = false,
                    Highlight = Highlight.Simple,

                    Fill = new Fill
                    {
                        Color = ChartTools.ColorHSVA((_sectorInventory.Count * _colorStep) + _startingColorValue, 1, 1, 1),
                        GradientColor = Color.FromArgb(50, ChartTools.ColorHSVA((_sectorInventory.Count * _colorStep) + _startingColorValue, 1, 1, 1).R, ChartTools.ColorHSVA((_sectorInventory.Count * _colorStep) + _startingColorValue, 1, 1, 1).G, ChartTools.ColorHSVA((_sectorInventory.Count * _colorStep) + _startingColorValue, 1, 1, 1).B),
                        GradientFill = GradientFill.Solid
                    }
                });

            }
            else if (_selectedColorPalette == ColorScale.HSVA)
            {
                _sectorInventory.Add(new Sector
                {
                    BeginAngle = _sectorInventory.Count > 1 ? _sectorInventory[_sectorInventory.Count - 1].EndAngle : _startAngle,
                    EndAngle = SliceValue,//resulted value
                    MaxAmplitude = 20,
                    AllowUserInteraction = true,
                    AllowDragging = false,
                    Highlight = Highlight.Simple,

                    Fill = new Fill
                    {
                        Color = ChartTools.ColorHSVA((_sectorInventory.Count * _colorStep) + _startingColorValue, _saturation, _value, _alpha),
                        GradientColor = Color.FromArgb(50, ChartTools.ColorHSVA((_sectorInventory.Count * _colorStep) + _startingColorValue, 1, 1, 1).R, ChartTools.ColorHSVA((_sectorInventory.Count * _colorStep) + _startingColorValue, 1, 1, 1).G, ChartTools.ColorHSVA((_sectorInventory.Count * _colorStep) + _startingColorValue, 1, 1, 1).B),
                        GradientFill = GradientFill.Solid
                    }
                });
            }
            else if (_selectedColorPalette == ColorScale.Slice)
            {
                // The early return keeps Begin/End balanced. By this point the value and color
                // have already been appended to the lists, but no sector was added.
                if ((_gradientFillColorList == null) || (_gradientFillColorList.Count == 0))
                {
                    suspendUpdates(false);
                    return;
                }

                // The color is read from the list entry that was just added for this slice, which
                // is at index Count - 2 before the sector is added.
                var _colorIndex = _sectorInventory.Count - 2;

                _sectorInventory.Add(new Sector
                {
                    BeginAngle = _sectorInventory.Count > 1 ? _sectorInventory[_sectorInventory.Count - 1].EndAngle : _startAngle,
                    EndAngle = SliceValue,//resulted value
                    MaxAmplitude = 20,
                    AllowUserInteraction = true,
                    AllowDragging = false,
                    Highlight = Highlight.Simple,

                    Fill = new Fill
                    {
                        Color = _gradientFillColorList[_colorIndex],
                        GradientColor = Color.FromArgb(50, _gradientFillColorList[_colorIndex].R, _gradientFillColorList[_colorIndex].G, _gradientFillColorList[_colorIndex].B),
                        GradientFill = GradientFill.Solid
                    }
                });

            }

            // Annotation title
            _sectorInventory[_sectorInventory.Count - 1].Title.Text = SliceIndicator;
            _sectorInventory[_sectorInventory.Count - 1].Title.AllowUserInteraction = false;

            _sectorInventory[_sectorInventory.Count - 1].MouseClick += SectorSlice_MouseClicked;

            // Update slices.
            updateSlices(true);

            // Execute rendering.
            suspendUpdates(false);
        }

        private void SectorSlice_MouseClicked(object sender, MouseEventArgs e)
        {
            if (_sliceClick == SliceClickFunction.Disabled)
            {
                // Marking the event handled stops a click on a slice from also reaching the
                // chart's own mouse handling.
                e.Handled = true;
                return;
            }

            if (_sliceClick == SliceClickFunction.Remove)
            {
                for (int i = 0; i < _sectorInventory.Count; i++)
                {
                    if ((sender as Sector == _sectorInventory[i]))
                    {
                        // Sector index i maps to slice index i - 2. The loop keeps running after
                        // removal, so indices shift. A match at i can only happen once, because
                        // the list no longer holds the clicked sector.
                        RemoveSlice(i - 2);
                    }
                }

                e.Handled = true;
                return;
            }

            if (_sliceClick == SliceClickFunction.Hides)
            {
                for (int i = 0; i < _sectorInventory.Count; i++)
                {
                    if ((sender as Sector == _sectorInventory[i]))
                    {
                        HideSlice(i - 2);
                    }
                }

                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Method to update slices, needle and marker.
        /// </summary>
        internal void changeSlices()
        {
            // Non-visual changes between begin and end update calls.
            suspendUpdates(true);

            updateSlices(true);
            changeValueOfNeedleText(false);

            changeMarkerValue(false);

            // Execute rendering.
            suspendUpdates(false);
        }
        /// <summary>
        /// Method to change size of the marker to show part of overall amount.
        /// </summary>
        /// <param name="interactiveUpdate"> Call interactive update at the end of this method. </param>
        internal void changeMarkerValue(bool interactiveUpdate = false)
        {
            changeMarkerValue(_markerValue, interactiveUpdate);
        }

        /// <summary>
        ///  Method to change value of the needle.
        /// </summary>
        /// <param name="interactiveUpdate"> Call interactive update at the end of this method. </param>
        internal void changeValueOfNeedleText(bool interactiveUpdate = false)
        {
            setValueOfNeedle(_needleValue, interactiveUpdate);
        }
        /// <summary>
        /// Method to change value of the marker.
        /// </summary>
        /// <param name="value"> New value of the marker. </param>
        /// <param name="interactiveUpdate"> Call interactive update at the end of this method. </param>
        internal void changeMarkerValue(double value, bool interactiveUpdate = true)
        {
            if (_sectorInventory.Count <= 1)
            {
                return;
            }

            suspendUpdates(true);

            _markerValue = value;

            // Total number of enquiries 
            var _total = this.changeStartOfMarkerText();

            if (_total == 0d)
            {
                suspendUpdates(false);
                return;
            }

            // Calculate percentage and sector 1 size.
            if (_startAngle + ((_endAngle - _startAngle) * (value / _total)) > _endAngle)
            {
                _chart.ViewPolar.Sectors[0].BeginAngle = _endAngle - _markerWidth;
                _chart.ViewPolar.Sectors[0].EndAngle = _endAngle;
            }
            else if (_startAngle + ((_endAngle - _startAngle) * (value / _total)) < _startAngle)
            {
                _chart.ViewPolar.Sectors[0].BeginAngle = _startAngle;
                _chart.ViewPolar.Sectors[0].EndAngle = _startAngle + _markerWidth;
            }
            else
            {
                // The marker sliver ends at the computed angle and reaches back _markerWidth
                // degrees. Its start is clamped to _startAngle and its end to _endAngle so it
                // stays on the arc.
                _chart.ViewPolar.Sectors[0].BeginAngle = _startAngle + ((_endAngle - _startAngle) * (value / _total)) - _markerWidth < _startAngle ? _startAngle : _startAngle + ((_endAngle - _startAngle) * (value / _total)) - _markerWidth;
                _chart.ViewPolar.Sectors[0].EndAngle = _chart.ViewPolar.Sectors[0].BeginAngle + _markerWidth > _endAngle ? _endAngle : _chart.ViewPolar.Sectors[0].BeginAngle + _markerWidth;
            }

            if (CustomMarkerText != "")
            {
                _chart.ViewPolar.Sectors[0].Title.Text = CustomMarkerText + ": " + _indicatorStartText + value.ToString() + _indicatorEndText;
            }
            else
            {
                _chart.ViewPolar.Sectors[0].Title.Text = _indicatorStartText + value.ToString() + _indicatorEndText;
            }

            // This passes false for the same reason: updateSlices and the needle update must not
            // call back into the marker update.
            if (interactiveUpdate)
            {
                updateSlices(false);
                changeValueOfNeedleText(false);
            }

            // Execute rendering.
            suspendUpdates(false);
        }
        /// <summary>
        /// Method to change value of the needle.
        /// </summary>
        /// <param name="value"> New value of the needle. </param>
        /// <param name="interactiveUpdate"> Call interactive update at the end of this method. </param>
        internal void setValueOfNeedle(double value, bool interactiveUpdate = true)
        {
            Dispatcher.Invoke(() =>
            {
                // If half donut chart does not have any sector, return
                if (_sectorInventory.Count <= 1 || (!_showNeedle))
                {
                    return;
                }

                // Non-visual changes between begin and end update calls.
                suspendUpdates(true);

                _needleValue = value;

                // Total number of enquiries 
                var _total = this.changeStartOfMarkerText();

                if (_total == 0d)
                {
                    suspendUpdates(false);
                    return;
                }

                // The needle uses the 180-shifted frame (_startCalculation/_endCalculation)
                // because the arrow's target angle is measured there. Clamping keeps it on the arc
                // when the value lies outside 0..total.
                if (_startCalculation + ((_endCalculation - _startCalculation) * (value / _total)) > _endCalculation)
                {
                    _chart.ViewPolar.Annotations[0].TargetAxisValues.Angle = _endCalculation;
                }
                else if (_startCalculation + ((_endCalculation - _startCalculation) * (value / _total)) < _startCalculation)
                {
                    _chart.ViewPolar.Annotations[0].TargetAxisValues.Angle = _startCalculation;
                }
                else
                {
                    _chart.ViewPolar.Annotations[0].TargetAxisValues.Angle = _startCalculation + ((_endCalculation - _startCalculation) * (_needleValue / _total));
                }

                // Update annotation
                var _percentualValue = Math.Round(_needleValue * 100, 2);
                // When _markerValue is not 0, the percentage is the needle value relative to the
                // marker value. For example, a needle at 40 with a marker at 80 gives 50%. When
                // the marker is 0, the needle value is treated as a fraction, so 0.4 gives 40%.
                if (_markerValue != 0)
                {
                    _percentualValue = Math.Round((_needleValue / _markerValue) * 100, 2);
                }

                if (NeedleValueType == NeedleValueTypes.PercentualAndOverall)
                {
                    _sectorInventory[1].Title.Text = "  " + string.Format("{0}%", _percentualValue) + "  " + _indicatorStartText + Math.Round(value, _digitsToPrint) + _indicatorEndText + "  ";
                }
                else if (NeedleValueType == NeedleValueTypes.Custom)
                {
                    _sectorInventory[1].Title.Text = _customNeedleText;
                }

                // The interactive path calls updateSlices(false) and changeMarkerValue(false),
                // which do not call back into the needle. This prevents endless mutual recursion.
                if (interactiveUpdate)
                {
                    updateSlices(false);
                    changeMarkerValue(false);
                }

                // Execute rendering.
                suspendUpdates(false);
            });
        }
        /// <summary>
        /// Method to change visibility of the needle.
        /// </summary>
        internal void setNeedleVisibility()
        {
            // Non-visual changes between begin and end update calls.
            suspendUpdates(true);

            // Visibility of the needle and its value
            _sectorInventory[1].Visible = _sectorInventory[1].Title.Visible = _chart.ViewPolar.Annotations[0].Visible = _showNeedle;

            // Execute rendering.
            suspendUpdates(false);
        }
        /// <summary>
        /// Method to change font.
        /// </summary>
        /// <param name="font"> New font. </param>
        internal void changeHalfDonutFonts(WpfFont font)
        {
            // Non-visual changes between begin and end update calls.
            suspendUpdates(true);

            // Apply to annotations font.
            for (int i = 0; i < 4; i++)
            {
                // The loop covers annotations 0 to 3: the needle, overlay, start text and end
                // text. The middle text at index 4 is not included.
                _chart.ViewPolar.Annotations[i].TextStyle.Font = new WpfFont()
                {
                    Bold = font.Bold,
                    Family = font.Family,
                    Italic = font.Italic,
                    StretchFont = font.StretchFont,
                    Size = font.Size
                };
            }

            // Apply to slices.
            _sectorInventory[0].Title.Font = font;
            // Both fixed sector titles share the caller's font instance, so later changes to that
            // object affect both.
            _sectorInventory[1].Title.Font = font;

            // Execute rendering.
            suspendUpdates(false);
        }
        /// <summary>
        /// Method to change color of needle.
        /// </summary>
        internal void changeNeedleColor()
        {
            suspendUpdates(true);

            // Color of the needle
            _chart.ViewPolar.Annotations[0].ArrowLineStyle.Color = _needleColor;

            suspendUpdates(false);
        }
        /// <summary>
        /// Method to change color of the inner circle (middle area).
        /// </summary>
        internal void changeInnerCircleColor()
        {
            // Non-visual changes between begin and end update calls.
            suspendUpdates(true);

            // Apply new color to sector.
            _chart.ViewPolar.Sectors[1].Fill.Color = _innerCircleColor;
            _chart.ViewPolar.Sectors[1].Fill.GradientColor = _innerCircleColor;

            // Execute rendering.
            suspendUpdates(false);
        }
        /// <summary>
        /// Method to change color of marker sector.
        /// </summary>
        internal void changeBackgoundSectorColor()
        {
            // Non-visual changes between begin and end update calls.
            suspendUpdates(true);

            // Apply new color to sector.
            _chart.ViewPolar.Sectors[0].Fill.Color = _markerColor;
            _chart.ViewPolar.Sectors[0].Fill.GradientColor = _markerColor;

            // Execute rendering.
            suspendUpdates(false);
        }
        /// <summary>
        ///  Method to apply marker width to the marker sector.
        /// </summary>
        internal void markerSize()
        {
            suspendUpdates(true);

            // This keeps the marker's start angle and only changes its width.
            _chart.ViewPolar.Sectors[0].EndAngle = _chart.ViewPolar.Sectors[0].BeginAngle + _markerWidth;

            // Execute rendering.
            suspendUpdates(false);
        }

        /// <summary>
        ///  Suspend or continue quickly.<br></br>
        /// 
        ///  Basic non-visual changes are wrapped between begin-end update calls so that desired non-visual changes wont cause incomplete rendering.<br></br>
        /// </summary>
        /// <param name="begin"> Should we start or stop? </param>
        internal void suspendUpdates(bool begin)
        {
            // Property setters can run before initializeChart creates the chart, so a null chart
            // is skipped.
            if (_chart == null)
            {
                return;
            }

            if (begin)
            {
                _chart.BeginUpdate();
            }
            else
            {
                _chart.EndUpdate();
            }
        }
        /// <summary>
        /// Method to dispose unmanaged resources. 
        /// </summary>
        internal void disposeChart()
        {
            if (_chart != null)
            {
                _chart.Dispose();
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Method to check weather slice index is in range.
        /// </summary>
        /// <param name="index"> Index to check. </param>
        /// <returns> Weather index is in range or not. </returns>
        private bool checkIndexRange(int index)
        {
            // Valid slice indices are 0 through SliceCount() - 1. Negative indices and a null
            // inventory are rejected.
            return ((0 <= index) && (_sectorInventory != null) && (index < _sectorInventory.Count - 2));
        }

        /// <summary>
        /// Remove slice from pie chart.
        /// </summary>
        /// <param name="i"> Index of the slice. </param>
        /// <returns> Returns weather remove process was done. No index, return false. </returns>
        internal bool removeSlice(int i)
        {
            try
            {
                // If sectors has more than background and target value.
                if (_sectorInventory.Count() - 2 == 0 || !checkIndexRange(i))
                {
                    return false;
                }

                // Non-visual changes between begin and end update calls.
                suspendUpdates(true);

                // Remove slice.
                var _slice = _sectorInventory[i + 2];
                // The sector is removed from all three parallel lists at matching offsets (i + 2
                // and i) so they stay aligned.
                _sectorInventory.RemoveAt(i + 2);

                // The sector is disposed only after it is out of the list, so the chart never
                // draws a disposed sector.
                _slice.Dispose();

                _sectorList.RemoveAt(i);
                _gradientFillColorList.RemoveAt(i);

                updateSlices(true);

                // Execute rendering.
                suspendUpdates(false);

                return true;


            }
            catch (Exception)
            {
                // Execute rendering.
                suspendUpdates(false);

                return false;
            }
        }
        /// <summary>
        /// Hide or show a slice. Hidden slices are not removed. If searched slice is not found, nothing will be hidden.
        /// </summary>
        /// <param name="i"> Id number. </param>
        /// <param name="Visible"> Visibility value. </param>
        /// <returns> Weather finding slide with search id was successful or not. </returns>
        internal bool hideSlice(int i, bool Visible)
        {
            try
            {
                // If sectors has more than background and target value.
                if (_sectorInventory.Count() - 2 == 0 || !checkIndexRange(i))
                {
                    return false;
                }

                // Non-visual changes between begin and end update calls.
                suspendUpdates(true);

                // Hidden slices keep their values in _sectorList. They count toward _missingValue,
                // not toward the arc total.
                _sectorInventory[i + 2].Visible = Visible;

                updateSlices(true);

                // Execute rendering.
                suspendUpdates(false);

                return true;
            }
            catch (Exception)
            {
                // Execute rendering.
                suspendUpdates(false);

                return false;
            }
        }
        /// <summary>
        /// Method to update uses colordIDs or Color of the slices to chart.
        /// </summary>
        internal void changeColorPalette()
        {
            // Non-visual changes between begin and end update calls.
            suspendUpdates(true);

            if (_selectedColorPalette == ColorScale.Slice)
            {
                for (int i = 2; i < _sectorInventory.Count; i++)
                {
                    // The Slice palette relies on _gradientFillColorList staying index-aligned
                    // with the slices.
                    _sectorInventory[i].Fill.Color = _gradientFillColorList[i - 2];
                }
            }
            else if (_selectedColorPalette == ColorScale.HSV)
            {
                for (int i = 2; i < _sectorInventory.Count; i++)
                {
                    // Only Fill.Color is changed here, and GradientColor keeps the value from when
                    // the slice was added.
                    _sectorInventory[i].Fill.Color = ChartTools.ColorHSVA(((i - 2) * _colorStep) + _startingColorValue, 1, 1, 1);
                }
            }
            else if (_selectedColorPalette == ColorScale.HSVA)
            {
                for (int i = 2; i < _sectorInventory.Count; i++)
                {
                    _sectorInventory[i].Fill.Color = ChartTools.ColorHSVA(((i - 2) * _colorStep) + _startingColorValue, _saturation, _value, _alpha);
                }
            }

            // Execute rendering.
            suspendUpdates(false);
        }

        #endregion
    }
}
