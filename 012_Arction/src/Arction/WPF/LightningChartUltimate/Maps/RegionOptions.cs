using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting;

namespace Arction.Wpf.Charting.Maps {
    /// <summary>
    /// Region Options
    /// </summary>
    /// <summary xml:lang="zh">
    /// 区域选项
    /// </summary>
    /// <summary xml:lang="fr">
    /// Options de Région
    /// </summary>
    [Serializable]
    [Description("Region Options.")]
    [System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    public class RegionOptions : ChartNode {
        /// <summary>
        /// These hold the current sub node objects, with this instance as their owner node.
        /// </summary>
        internal LineStyle m_lineStyle;
        internal Fill m_fill;
        internal MapItemTitle m_itemNameTextStyle;

        /// <summary>
        /// These mirrors must start equal to the metadata defaults (false, true, true). Otherwise
        /// the first real change could match the field and be dropped.
        /// </summary>
        internal bool m_bAntialiasFill;
        internal bool m_bShowLine = true;
        internal bool m_bFillVisible = true;

        /// <exclude />
        public RegionOptions() {
            Construct();
        }
        /// <exclude />
        public RegionOptions(Map owner)
            : base(owner) {
            Construct();
        }

        #region DependencyProperty
        /// <summary>
        /// The identifier for the LineStyle dependency property.
        /// </summary>
        /// <summary xml:lang="zh">
        /// LineStyle 依赖属性的标识符。
        /// </summary>
        /// <summary xml:lang="fr">
        /// L'identification de la propriété de dépendance de LineStyle.
        /// </summary>
        public static readonly DependencyProperty LineStyleProperty =
            DependencyProperty.Register(
                "LineStyle",
                typeof(LineStyle),
                typeof(RegionOptions),
                new PropertyMetadata(null, new PropertyChangedCallback(LineStyleChanged)));
        /// <summary>
        /// The identifier for the LineVisible dependency property.
        /// </summary>
        /// <summary xml:lang="zh">
        /// LineVisible 依赖属性的标识符。
        /// </summary>
        /// <summary xml:lang="fr">
        /// L'identification de la propriété de la dépendance de LineVisible.
        /// </summary>
        public static readonly DependencyProperty LineVisibleProperty = DependencyProperty.Register(
            "LineVisible",
            typeof(bool),
            typeof(RegionOptions),
            new PropertyMetadata(true, new PropertyChangedCallback(LineVisibleChanged)));
        /// <summary>
        /// The identifier for the Fill dependency property.
        /// </summary>
        /// <summary xml:lang="zh">
        /// The Fill 依赖属性的标识符。
        /// </summary>
        /// <summary xml:lang="fr">
        /// L'identification de la propriété de la dépendance de Fill.
        /// </summary>
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register(
                "Fill",
                typeof(Fill),
                typeof(RegionOptions),
                new PropertyMetadata(null, new PropertyChangedCallback(FillChanged)));
        /// <summary>
        /// The identifier for the LabelStyle dependency property.
        /// </summary>
        /// <summary xml:lang="zh">
        /// The LabelStyle 依赖属性的标识符。
        /// </summary>
        /// <summary xml:lang="fr">
        /// L'identification de la propriété de la dépendance de LabelStyle.
        /// </summary>
        public static readonly DependencyProperty LabelStyleProperty =
            DependencyProperty.Register(
                "LabelStyle",
                typeof(MapItemTitle),
                typeof(RegionOptions),
                new PropertyMetadata(null, new PropertyChangedCallback(LabelStyleChanged)));

        /// <summary>
        /// The identifier for the FillVisible dependency property.
        /// </summary>
        /// <summary xml:lang="zh">
        /// The FillVisible 依赖属性的标识符。
        /// </summary>
        /// <summary xml:lang="fr">
        /// L'identification de la propriété de la dépendance de FillVisible.
        /// </summary>
        public static readonly DependencyProperty FillVisibleProperty =
            DependencyProperty.Register(
                "FillVisible",
                typeof(bool),
                typeof(RegionOptions),
                new PropertyMetadata(true, new PropertyChangedCallback(FillVisibleChanged)));

        /// <summary>
        /// The identifier for the AntialiasFill dependency property.
        /// </summary>
        /// <summary xml:lang="zh">
        /// The AntialiasFill 依赖属性的标识符。
        /// </summary>
        /// <summary xml:lang="fr">
        /// L'identification de la propriété de la dépendance de AntialiasFill.
        /// </summary>
        public static readonly DependencyProperty AntialiasFillProperty =
            DependencyProperty.Register(
                "AntialiasFill",
                typeof(bool),
                typeof(RegionOptions),
                new PropertyMetadata(false, new PropertyChangedCallback(AntialiasFillChanged)));

        internal static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var me = (RegionOptions)d;
            var value = (LineStyle)e.NewValue;
            // The check is against the cached field, not e.OldValue. CreateNewLineStyle stores the
            // field before calling SetCurrentValue, so this callback returns here and construction
            // neither re-runs OnLineStyleSet nor notifies the chart.
            if (me.m_lineStyle == value)
                return;
            me.OnLineStyleSet(value);
            // All six callbacks pass the same flag, and ChildPropertyChanged adds it to changes
            // relayed from the fill.
            me.OptionsChanged(0x4000);
        }
        internal static void LineVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var me = (RegionOptions)d;
            var value = (bool)e.NewValue;
            if (me.m_bShowLine == value)
                return;
            me.m_bShowLine = value;
            me.OptionsChanged(0x4000);
        }
        internal static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var me = (RegionOptions)d;
            var value = (Fill)e.NewValue;
            if (me.m_fill == value)
                return;
            me.OnFillSet(value);
            me.OptionsChanged(0x4000);
        }
        internal static void LabelStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var me = (RegionOptions)d;
            var value = (MapItemTitle)e.NewValue;
            if (me.m_itemNameTextStyle == value)
                return;
            me.OnLabelStyleSet(value);
            me.OptionsChanged(0x4000);
        }
        internal static void FillVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var me = (RegionOptions)d;
            var value = (bool)e.NewValue;
            if (me.m_bFillVisible == value)
                return;
            me.m_bFillVisible = value;
            me.OptionsChanged(0x4000);
        }
        internal static void AntialiasFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var me = (RegionOptions)d;
            var value = (bool)e.NewValue;
            if (me.m_bAntialiasFill == value)
                return;
            me.m_bAntialiasFill = value;
            me.OptionsChanged(0x4000);
        }

        /// <summary>
        /// Every change goes through here. The chart's m_toolsRefCount is raised around the relay,
        /// so any change triggered while relaying adds to the same count, and only the call that
        /// brings it back to zero redraws. With no chart found, the change is neither relayed nor
        /// drawn.
        /// </summary>
        // Written from its caller below: the chart the options belong to.
        private static LightningChart GetLightningChartBase(object node) {
            return ChartNode.GetLightningChartUltimate(node);
        }

        internal void OptionsChanged(uint flags) {
            var chart = GetLightningChartBase(this);
            if (chart != null) {
                // The counter is shared on the chart and is changed only under m_toolsLock.
                lock (chart.m_toolsLock) {
                    chart.m_toolsRefCount++;
                }

                ChildPropertyChanged(this, this, flags, "");

                lock (chart.m_toolsLock) {
                    chart.m_toolsRefCount--;
                }
                // While another update still holds the counter, this change skips the redraw and
                // leaves it to that update.
                if (chart.m_toolsRefCount == 0)
                    chart.InvalidateVisual();
            }
        }
        #endregion DependencyProperty
        #region CLR Properties
        /// <summary>
        /// Line style.
        /// </summary>
        /// <summary xml:lang="zh">
        /// 线型样式。
        /// </summary>
        /// <summary xml:lang="fr">
        /// Style de la ligne
        /// </summary>
        [Description("Line style.")]
        public LineStyle LineStyle {
            get {
                return (LineStyle)GetValue(LineStyleProperty);
            }
            set {
                SetValue(LineStyleProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets if line is visible. This is a dependency property.
        /// </summary>
        /// <summary xml:lang="zh">
        /// 获取或设置线是否可见。这是一个依赖属性。
        /// </summary>
        /// <summary xml:lang="fr">
        /// Obtient ou définit si la ligne est visible.
        /// C'est une propriété de dépendance.
        /// </summary>
        [Description("Gets or sets if line is visible. This is a dependency property.")]
        public bool LineVisible {
            get {
                return (bool)GetValue(LineVisibleProperty);
            }
            set {
                SetValue(LineVisibleProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets fill. This is a dependency property.
        /// </summary>
        /// <summary xml:lang="zh">
        /// 获取或设置填充。这是一个依赖属性。
        /// </summary>
        /// <summary xml:lang="fr">
        /// Obtient ou définit remplissage. C'est une propriété de dépendance.
        /// </summary>
        [Description("Gets or sets fill. This is a dependency property.")]
        public Fill Fill {
            get {
                return (Fill)GetValue(FillProperty);
            }
            set {
                SetValue(FillProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets label style. This is a dependency property.
        /// </summary>
        /// <summary xml:lang="zh">
        /// 获取或设置标签样式。这是一个依赖属性。
        /// </summary>
        /// <summary xml:lang="fr">
        /// Obtient ou définit la légende. c'est une propriété de dépendance.
        /// </summary>
        [Description("Gets or sets label style. This is a dependency property.")]
        public MapItemTitle LabelStyle {
            get {
                return (MapItemTitle)GetValue(LabelStyleProperty);
            }
            set {
                SetValue(LabelStyleProperty, value);
            }
        }

        /// <summary>
        /// Fill visible.
        /// </summary>
        /// <summary xml:lang="zh">
        /// 填充可见。
        /// </summary>
        /// <summary xml:lang="fr">
        /// Remplissage visible.
        /// </summary>
        [Description("Fill visible."), DefaultValue(true)]
        public bool FillVisible {
            get {
                return (bool)GetValue(FillVisibleProperty);
            }
            set {
                SetValue(FillVisibleProperty, value);
            }
        }

        /// <summary>
        /// Antialias fill.
        /// </summary>
        /// <summary xml:lang="zh">
        /// 填充抗锯齿。
        /// </summary>
        /// <summary xml:lang="fr">
        /// Fonction anti-alias.
        /// </summary>
        [Description("Antialias fill."), DefaultValue(false)]
        public bool AntialiasFill {
            get {
                return (bool)GetValue(AntialiasFillProperty);
            }
            set {
                SetValue(AntialiasFillProperty, value);
            }
        }
        #endregion CLR Properties
        #region Freezable
        /// <exclude />
        protected override System.Windows.Freezable CreateInstanceCore() {
            return new RegionOptions();
        }
        #endregion Freezable
        #region Sub nodes
        /// <summary>
        /// A null line style is replaced with a new default. Its SetCurrentValue re-enters
        /// LineStyleChanged, which returns at the equality check, so LineStyle never stays null.
        /// The previous line style is not disposed here.
        /// </summary>
        private void OnLineStyleSet(LineStyle value) {
            m_lineStyle = value;
            if (m_lineStyle != null)
                m_lineStyle.SetSubNodeOwners(this);
            else
                CreateNewLineStyle();
        }

        /// <summary>
        /// The replaced fill is disposed, so a Fill must not be used again once it has been
        /// replaced here. Null is kept as null.
        /// </summary>
        private void OnFillSet(Fill value) {
            if (m_fill != null)
                m_fill.Dispose();
            m_fill = value;
            if (m_fill != null)
                m_fill.SetSubNodeOwners(this);
        }

        /// <summary>
        /// The replaced label style is disposed like the fill. Null is accepted and kept.
        /// </summary>
        private void OnLabelStyleSet(MapItemTitle value) {
            if (m_itemNameTextStyle != null)
                m_itemNameTextStyle.Dispose();
            m_itemNameTextStyle = value;
            if (m_itemNameTextStyle != null)
                m_itemNameTextStyle.SetSubNodeOwners(this);
        }
        #endregion Sub nodes
        #region Destructor
        /// <exclude />
        ~RegionOptions() {
            if (m_fill != null)
                m_fill.Dispose();
        }
        #endregion Destructor

        #region Constructor
        /// <exclude />
        protected virtual void Construct() {
            CreateNewLineStyle();
            CreateNewLabelStyle();
            CreateNewFill();
        }

        void CreateNewLineStyle() {
            m_lineStyle = new LineStyle(this);
            SetCurrentValue(LineStyleProperty, m_lineStyle);
        }
        void CreateNewLabelStyle() {
            m_itemNameTextStyle = new MapItemTitle(this);
            SetCurrentValue(LabelStyleProperty, m_itemNameTextStyle);
        }
        void CreateNewFill() {
            m_fill = new Fill(this);
            SetCurrentValue(FillProperty, m_fill);
        }
        #endregion Constructor
        #region Misc

        /// <exclude />
        public override string ToString() {
            return "";
        }
        /// <exclude />
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param) {
            // Fill changes gain the options flag. Line and label changes pass on their flags
            // unchanged.
            if (relayer == m_fill)
                flags |= 0x4000;
            // This object is passed up as the relayer, so the parent sees the change as coming
            // from these options.
            base.ChildPropertyChanged(this, source, flags, param);
        }
        /// <exclude />
        public override bool SetSubNodeOwners(IChartNode ownerNode) {
            // Any null sub node is created with this as owner before the calls below, so those
            // calls never see null.
            bool result = base.SetSubNodeOwners(ownerNode);

            if (m_lineStyle == null)
                m_lineStyle = new LineStyle(this);
            if (m_itemNameTextStyle == null)
                m_itemNameTextStyle = new MapItemTitle(this);
            if (m_fill == null)
                m_fill = new Fill(this);

            // The result is true if the base call or any sub node reported true. All three sub
            // nodes are always visited.
            result |= m_lineStyle.SetSubNodeOwners(this);
            result |= m_itemNameTextStyle.SetSubNodeOwners(this);
            result |= m_fill.SetSubNodeOwners(this);

            return result;
        }
        #endregion Misc
    }
}
