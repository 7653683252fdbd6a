/*
 * Describes the shadow drawn for chart text: a drop color, a contrast color, a style and an
 * integer drop offset. Dependency property callbacks copy each new value into an internal field
 * and, when it differs, call NotifyChanged, which raises ChildPropertyChanged and invalidates the
 * chart once no nested notification is pending. The offset is a PointIntXY child node. The
 * constructors give it a default of (1, 1), and SetOffset re-owns a new offset or falls back to
 * that default on null. CreateShadowBlocks reads the fields, not the properties, to turn one A.HH
 * block into zero, one or eight shadow copies depending on the style.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;

using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// TextShadow class shows a shadow behind it's master text
    /// </summary>
    [Serializable]
    [DescriptionAttribute("TextShadow class shows a shadow behind it's master text")]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public class TextShadow : ChartNode
	{
		/// <summary>
		/// Both constructors create a default offset and SetOffset replaces null with one.
		/// SetSubNodeOwners and CreateShadowBlocks rely on this and dereference it without a check.
		/// </summary>
		internal PointIntXY m_offset;
        internal System.Drawing.Color m_color = System.Drawing.Color.FromArgb(160, System.Drawing.Color.Black);
        internal System.Drawing.Color m_contrastColor = System.Drawing.Color.FromArgb(100, System.Drawing.Color.White);
		internal TextShadowStyle m_style = TextShadowStyle.DropShadow;

		#region Constructors

        /// <summary>
        /// Empty constructor
        /// </summary>
		public TextShadow() : base()
		{
            // Creates the (1, 1) offset and publishes it through DropOffset. The property default
            // is null, so without this call DropOffset would read null.
            CreateDefaultOffset();
		}

        /// <summary>
        /// Constructor with another ChartNode as the owner.
        /// </summary>
        /// <param name="owner">Owner</param>
        public TextShadow(IChartNode owner) : base(owner)
        {
            // Same default offset as the parameterless constructor, created after the base has
            // taken the owner.
            CreateDefaultOffset();
        }

		#endregion

        #region DropColorProperty

        /// <summary>
        /// The default is black with alpha 160, the same as the m_color initializer.
        /// </summary>
        public static readonly DependencyProperty DropColorProperty = DependencyProperty.Register
            (
                global::A.DK.B(1298),
                typeof(Color),
                typeof(TextShadow),
                new PropertyMetadata(Color.FromArgb(160, Colors.Black.R, Colors.Black.G, Colors.Black.B), DropColorChanged)
            );

        internal static void DropColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextShadow obj = (TextShadow)d;

            // The WPF color is passed through ConversionRoutines.B, and the result is what gets
            // compared with and stored in the System.Drawing.Color field.
            System.Drawing.Color newValue = ConversionRoutines.B((Color)e.NewValue);

            if (obj.m_color == newValue)
            {
                return;
            }

            obj.m_color = newValue;

            obj.NotifyChanged(0);
        }

        /// <summary>
        /// Gets or sets color. This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets color. This is a dependency property.")]
        public Color DropColor
        {
            get { return (Color)GetValue(DropColorProperty); }
            set { SetValue(DropColorProperty, value); }
        }

        #endregion

        #region ContrastColorProperty

        public static readonly DependencyProperty ContrastColorProperty = DependencyProperty.Register
            (
                global::A.DK.B(1317),
                typeof(Color),
                typeof(TextShadow),
                new PropertyMetadata(Color.FromArgb(160, Colors.White.R, Colors.White.G, Colors.White.B), ContrastColorChanged)
            );

        internal static void ContrastColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextShadow obj = (TextShadow)d;

            System.Drawing.Color newValue = ConversionRoutines.B((Color)e.NewValue);

            if (obj.m_contrastColor == newValue)
            {
                return;
            }

            obj.m_contrastColor = newValue;

            obj.NotifyChanged(0);
        }

        /// <summary>
        /// Gets or sets high-contrast shadow color. This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets high-contrast shadow color. This is a dependency property.")]
        public Color ContrastColor
        {
            get { return (Color)GetValue(ContrastColorProperty); }
            set { SetValue(ContrastColorProperty, value); }
        }

        #endregion

		#region StyleProperty

        /// <summary>
        /// The DropShadow default matches m_style, so CreateShadowBlocks takes the drop-shadow path
        /// before any style is set.
        /// </summary>
        public static readonly DependencyProperty StyleProperty = DependencyProperty.Register
            (
                global::A.DK.B(1344),
                typeof(TextShadowStyle),
                typeof(TextShadow),
                new PropertyMetadata(TextShadowStyle.DropShadow, StyleChanged, null)
            );

        internal static void StyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextShadow obj = (TextShadow)d;

            TextShadowStyle newValue = (TextShadowStyle)e.NewValue;

            if (obj.m_style == newValue)
            {
                return;
            }

            obj.m_style = newValue;

            obj.NotifyChanged(0);
        }

        /// <summary>
        /// Gets or sets text shadow style. This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets text shadow style. This is a dependency property.")]
        [DefaultValue(TextShadowStyle.DropShadow)]
        public TextShadowStyle Style
        {
            get { return (TextShadowStyle)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }

		#endregion

		#region DropShadowOffsetProperty

        /// <summary>
        /// Defaults to null, but each constructor immediately sets a (1, 1) offset as the current
        /// value.
        /// </summary>
        public static readonly DependencyProperty DropOffsetProperty = DependencyProperty.Register
            (
                global::A.DK.B(1355),
                typeof(PointIntXY),
                typeof(TextShadow),
                new PropertyMetadata(null, DropOffsetChanged)
            );

        internal static void DropOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextShadow obj = (TextShadow)d;

            PointIntXY newValue = (PointIntXY)e.NewValue;

            // When SetCurrentValue in CreateDefaultOffset passes the object just stored in
            // m_offset, this comparison matches and the callback returns early.
            if (newValue == obj.m_offset)
            {
                return;
            }

            // SetOffset runs before NotifyChanged, so a null value has already been replaced by a
            // fresh (1, 1) offset when the chart is told. That replacement re-enters this
            // callback, which exits at the comparison above.
            obj.SetOffset(newValue);

            obj.NotifyChanged(0);
        }

        /// <summary>
        /// Gets or sets drop-shadow offset from the object. This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets drop-shadow offset from the object. This is a dependency property.")]
        public PointIntXY DropOffset
        {
            get { return (PointIntXY)GetValue(DropOffsetProperty); }
            set { SetValue(DropOffsetProperty, value); }
        }

		#endregion

		#region Public

        /// <summary>
        /// Same counter scheme as the other nodes: a null result from EQB skips everything.
        /// Otherwise ACB, locked on CBB, brackets ChildPropertyChanged, and only a return to zero
        /// triggers InvalidateVisual.
        /// </summary>
        internal void NotifyChanged(UInt32 dirtyFlag)
        {
            LightningChartUltimate c = EQB(this);
            if (c != null)
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(c.CBB, ref lockTaken);
                    c.ACB++;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(c.CBB);
                    }
                }
                this.ChildPropertyChanged(this, this, dirtyFlag, "");

                lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(c.CBB, ref lockTaken);
                    c.ACB--;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(c.CBB);
                    }
                }

                if (c.ACB == 0)
                {
                    c.InvalidateVisual();
                }
            }
        }

		/// <summary>
		/// Freezable cloning uses this to create the empty TextShadow that receives the copied
		/// property values.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new TextShadow();
		}

		#endregion

		#region Private

        private void CreateDefaultOffset()
        {
            // Passing this as the owner attaches the new offset to this shadow node.
            m_offset = new PointIntXY(this, 1, 1);

            // SetCurrentValue makes the new object the effective DropOffset value while keeping
            // any existing binding in place.
            SetCurrentValue(DropOffsetProperty, m_offset);
        }

		private void SetOffset(PointIntXY offset)
		{
			m_offset = offset;
			// A supplied offset is re-owned by this shadow before being used.
			if (m_offset != null)
			{
				m_offset.SetSubNodeOwners(this);
				return;
			}
			// Null falls back to a fresh default offset of (1, 1).
			CreateDefaultOffset();
		}

		#endregion

		#region Internal

		internal global::A.HH[] CreateShadowBlocks(global::A.HH block)
		{
			global::A.HH[] ret;
			// A drop shadow is one copy moved by the offset. With B at (10, 20), offset (1, 1)
			// gives (11, 21), and offset (-2, 3) gives (8, 23).
			if (m_style == TextShadowStyle.DropShadow)
			{
				ret = new global::A.HH[1];
				ret[0] = new global::A.HH(block, block.L, block.A,
					new PointFloat(block.B.X + m_offset.m_iX, block.B.Y + m_offset.m_iY),
					block.C, m_color, block.G, block.H, block.I, ref block.J);
			}
			else if (m_style == TextShadowStyle.HighContrast)
			{
				// HighContrast ignores m_offset and surrounds the block with eight copies one unit
				// away, at every diagonal, horizontal and vertical neighbour, all in
				// m_contrastColor.
				ret = new global::A.HH[8];
				// The first four copies take the diagonals (+1,+1), (-1,+1), (+1,-1) and (-1,-1).
				// The last four take (+1,0), (-1,0), (0,+1) and (0,-1).
				ret[0] = new global::A.HH(block, block.L, block.A,
					new PointFloat(block.B.X + 1, block.B.Y + 1),
					block.C, m_contrastColor, block.G, block.H, block.I, ref block.J);
				ret[1] = new global::A.HH(block, block.L, block.A,
					new PointFloat(block.B.X - 1, block.B.Y + 1),
					block.C, m_contrastColor, block.G, block.H, block.I, ref block.J);
				ret[2] = new global::A.HH(block, block.L, block.A,
					new PointFloat(block.B.X + 1, block.B.Y - 1),
					block.C, m_contrastColor, block.G, block.H, block.I, ref block.J);
				ret[3] = new global::A.HH(block, block.L, block.A,
					new PointFloat(block.B.X - 1, block.B.Y - 1),
					block.C, m_contrastColor, block.G, block.H, block.I, ref block.J);
				ret[4] = new global::A.HH(block, block.L, block.A,
					new PointFloat(block.B.X + 1, block.B.Y),
					block.C, m_contrastColor, block.G, block.H, block.I, ref block.J);
				ret[5] = new global::A.HH(block, block.L, block.A,
					new PointFloat(block.B.X - 1, block.B.Y),
					block.C, m_contrastColor, block.G, block.H, block.I, ref block.J);
				ret[6] = new global::A.HH(block, block.L, block.A,
					new PointFloat(block.B.X, block.B.Y + 1),
					block.C, m_contrastColor, block.G, block.H, block.I, ref block.J);
				ret[7] = new global::A.HH(block, block.L, block.A,
					new PointFloat(block.B.X, block.B.Y - 1),
					block.C, m_contrastColor, block.G, block.H, block.I, ref block.J);
			}
			else
			{
				// Any other style yields an empty array of shadow blocks.
				ret = new global::A.HH[0];
			}
			return ret;
		}

		#endregion

        #region OnDeserialized

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Relinks owners after binary deserialization, passing the shadow itself as the owner
            // node.
            SetSubNodeOwners(this);
        }

        #region SetSubNodeOwners

        /// <summary>
        /// The result is true if either the base call or the offset's call returned true.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool Cv = base.SetSubNodeOwners(ownerNode);

            // Re-owns the offset to this shadow on every call, whatever ownerNode was passed.
            Cv |= m_offset.SetSubNodeOwners(this);

            return Cv;
        }

        #endregion

        #endregion

        #region ToString

        /// <summary>
        /// Returns an empty string rather than the default type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #endregion
	}
}
