/*
 * Specializes the shared scroll bar base for vertical use. Each constructor runs Init, which
 * writes vertical defaults both to internal fields and to their dependency properties so the two
 * agree. The Alignment dependency property is mirrored into m_alignment by the AlignmentChanged
 * callback, which notifies the base only when the stored value actually changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.SemibindableCharting.TypeConverters;
using Size = System.Windows.Size;
using Arction.Wpf.SemibindableCharting.Designer;
namespace Arction.Wpf.SemibindableCharting
{
	/// <summary>
	/// Vertical scrolla bar
	/// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Represents a vertical scroll bar control. Values use unsigned 64-bit integer value range.")]
    public class VerticalScrollBar : ScrollBarBase
    {
        //data
        internal VerticalScrollBarAlignment m_alignment = VerticalScrollBarAlignment.RightToGraph;

        /// <summary>
        /// Constructor
        /// </summary>
        public VerticalScrollBar()
            : base()
        {
            // Init runs after the base constructor so these defaults overwrite the ones the base
            // set.
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        public VerticalScrollBar(LightningChartUltimate owner)
            :base(owner)
        {
            Init();
        }

        internal VerticalScrollBar(IChartNode iChartNode)
            : base(iChartNode)
        {
            Init();
        }

		[Description("Alignment.")]
		[DefaultValue(VerticalScrollBarAlignment.RightToGraph)]
        public VerticalScrollBarAlignment Alignment
        {
            get { return (VerticalScrollBarAlignment)GetValue(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }

        /// <summary>
        /// Registered with AlignmentChanged as callback so that m_alignment stays in step with the
        /// dependency property value.
        /// </summary>
        public static readonly DependencyProperty AlignmentProperty =
        DependencyProperty.Register("Alignment", typeof(VerticalScrollBarAlignment), typeof(VerticalScrollBar), new PropertyMetadata(VerticalScrollBarAlignment.RightToGraph, AlignmentChanged));

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each default is set twice, once on the backing field and once through SetCurrentValue,
        /// so the field and the dependency property start equal without replacing any binding or
        /// local value.
        /// </summary>
        private void Init()
        {
            //set default values
            m_backgroundFill.m_dGradientDirection = 180.0;
            m_buttonOptions.m_buttonShape.m_enumLinearGradientDirection = Direction.Right;
            m_buttonOptions.m_symbol.m_fAngle = 180.0f;
            m_scrollThumbOptions.m_buttonShape.m_enumLinearGradientDirection = Direction.Right;
            // Default size is 20 wide by 100 tall, matched by the SizeProperty value set below.
            m_size = new System.Drawing.Size(20, 100);
            m_backgroundFill.SetCurrentValue(Fill.GradientDirectionProperty, 180.0);
            m_buttonOptions.m_buttonShape.SetCurrentValue(PointShapeStyleBase<Shape>.LinearGradientDirectionProperty, Direction.Right);
            m_buttonOptions.m_symbol.SetCurrentValue(PointShapeStyleBase<Shape>.AngleProperty, 180.0f);
            m_scrollThumbOptions.m_buttonShape.SetCurrentValue(PointShapeStyleBase<Shape>.LinearGradientDirectionProperty, Direction.Right);
            this.SetCurrentValue(ScrollBarBase.SizeProperty, new System.Windows.Size(20d, 100d));
        }

        public static void AlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VerticalScrollBar scrollBar = d as VerticalScrollBar;
            // Reads the new value from the change arguments.
            VerticalScrollBarAlignment oldVer = (VerticalScrollBarAlignment)e.NewValue;
            // Returns early when m_alignment already holds this value, so no notification is
            // raised for it.
            if (scrollBar.m_alignment == oldVer) return;
            scrollBar.m_alignment = oldVer;
            // Notifies the base through PropChdEX with flag 512 and no extra argument.
            scrollBar.PropChdEX(512u, null);
        }
    }
}
