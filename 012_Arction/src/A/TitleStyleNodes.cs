/*
 * Defines four node types that keep all their values in the inherited B collection, each under a
 * fixed key, and that identify themselves through M. Typed values are read through the inherited
 * ReadEdAttribute and ReadUAttribute, while string values are cast directly from the stored
 * object. OI and PI share the keys for JC, KC and LC, and OI uses the same margin keys as NI, so
 * the same entry names recur across these nodes. QI derives one stored value from a color, and RI
 * parses its style from text on first read.
 */
namespace A
{
    using System;

    internal class OI : HB
    {
        #region Public methods.

        /// <summary>
        /// Constructor.
        /// </summary>
        public OI() : base()
        {
        }

        /// <summary>
        /// Constructor overload.
        /// </summary>
        /// <param name="leftMargin">Left margin.</param>
        /// <param name="topMargin">Top margin.</param>
        /// <param name="rightMargin">Right margin.</param>
        /// <param name="bottomMargin">Bottom margin.</param>
        public OI(ED leftMargin, ED topMargin, ED rightMargin, ED bottomMargin)
            : base()
        {
            // Margins are set through the properties so they land in B under the same keys NI
            // uses.
            this.FC = leftMargin;
            this.GC = topMargin;
            this.HC = rightMargin;
            this.IC = bottomMargin;
        }

        #endregion

        #region Public properties.

        public override string M
        {
            get { return DK.B(55355); }
        }

        public ED FC
        {
            get { return ReadEdAttribute(DK.B(55335)); }
            set { B[DK.B(55335)] = value; }
        }

        public ED GC
        {
            get { return ReadEdAttribute(DK.B(55340)); }
            set { B[DK.B(55340)] = value; }
        }

        public ED HC
        {
            get { return ReadEdAttribute(DK.B(55345)); }
            set { B[DK.B(55345)] = value; }
        }

        public ED IC
        {
            get { return ReadEdAttribute(DK.B(55350)); }
            set { B[DK.B(55350)] = value; }
        }

        public string JC
        {
            // This is a direct cast, so any stored entry that is not a string throws
            // InvalidCastException.
            get { return (string)B[DK.B(55384)]; }
            set { B[DK.B(55384)] = value; }
        }

        public U KC
        {
            get { return ReadUAttribute(DK.B(55411)); }
            set { B[DK.B(55411)] = value; }
        }

        public string LC
        {
            get { return (string)B[DK.B(55446)]; }
            set { B[DK.B(55446)] = value; }
        }

        #endregion
    }

    /// <summary>
    /// Holds five ED values and reuses OI's keys for JC, KC and LC. Its only constructor sets
    /// nothing, so every entry is written through the properties.
    /// </summary>
    internal class PI : HB
    {
        #region Public methods.

        /// <summary>
        /// Constructor.
        /// </summary>
        public PI() : base()
        {
        }

        #endregion

        #region Public properties.

        public override string M
        {
            get { return DK.B(55471); }
        }

        public ED UB
        {
            get { return ReadEdAttribute(DK.B(39291)); }
            set { B[DK.B(39291)] = value; }
        }

        public ED VB
        {
            get { return ReadEdAttribute(DK.B(39296)); }
            set { B[DK.B(39296)] = value; }
        }

        public ED MC
        {
            get { return ReadEdAttribute(DK.B(28776)); }
            set { B[DK.B(28776)] = value; }
        }

        public ED NC
        {
            get { return ReadEdAttribute(DK.B(55500)); }
            set { B[DK.B(55500)] = value; }
        }

        public ED OC
        {
            get { return ReadEdAttribute(DK.B(55505)); }
            set { B[DK.B(55505)] = value; }
        }

        public string JC
        {
            get { return (string)B[DK.B(55384)]; }
            set { B[DK.B(55384)] = value; }
        }

        public U KC
        {
            get { return ReadUAttribute(DK.B(55411)); }
            set { B[DK.B(55411)] = value; }
        }

        public string LC
        {
            get { return (string)B[DK.B(55446)]; }
            set { B[DK.B(55446)] = value; }
        }

        #endregion
    }

    internal class QI : HB
    {
        #region Public methods.

        /// <summary>
        /// Constructor.
        /// </summary>
        public QI() : base()
        {
        }

        /// <summary>
        /// Constructor overload.
        /// </summary>
        /// <param name="text">Contents.</param>
        /// <param name="colorTitle">Text color.</param>
        public QI(ED text, GD colorTitle)
            : base()
        {
            // The text goes into B through QC, while the color is stored under its own key in GB
            // rather than in B.
            this.QC = text;
            this.GB.C(DK.B(55557), colorTitle);
            // Divides colorTitle.G.A by 255 before passing it to ED.G: 51 gives 0.2 and 255 gives
            // 1.
            this.PC = ED.G((float)((float)colorTitle.G.A / 255f));
        }

        #endregion

        #region Public properties.

        public override string M
        {
            get { return DK.B(55510); }
        }

        /// <summary>
        /// Opacity of the background in percentage.
        /// </summary>
        public ED PC
        {
            get { return ReadEdAttribute(DK.B(55519)); }
            set { B[DK.B(55519)] = value; }
        }

        /// <summary>
        /// Text.
        /// </summary>
        public ED QC
        {
            get { return ReadEdAttribute(DK.B(55544)); }
            set { B[DK.B(55544)] = value; }
        }

        #endregion
    }

    internal class RI : HB
    {
        #region Public methods.

        /// <summary>
        /// Constructor.
        /// </summary>
        public RI() : base()
        {
        }

        /// <summary>
        /// Constructor overload.
        /// </summary>
        /// <param name="additionalOffset">Vertical additional offset in percentage.</param>
        /// <param name="gradientSpread">Gradient spread size in percentage.</param>
        /// <param name="style">Text shadow style.</param>
        public RI(ED additionalOffset, ED gradientSpread, KD style)
            : base()
        {
            // This overload leaves MB and NB unset; only the five-argument overload writes them.
            this.KB = additionalOffset;
            this.LB = gradientSpread;
            this.EB = style;
        }

        /// <summary>
        /// Constructor overload.
        /// </summary>
        /// <param name="offsetX">X offset in percentage.</param>
        /// <param name="offsetY">Y offset in percentage.</param>
        /// <param name="additionalOffset">Vertical additional offset in percentage.</param>
        /// <param name="gradientSpread">Gradient spread size in percentage.</param>
        /// <param name="style">Text shadow style.</param>
        public RI(ED offsetX, ED offsetY, ED additionalOffset, ED gradientSpread, KD style)
            : base()
        {
            this.MB = offsetX;
            this.NB = offsetY;
            this.KB = additionalOffset;
            this.LB = gradientSpread;
            this.EB = style;
        }

        #endregion

        #region Public properties.

        public override string M
        {
            get { return DK.B(55578); }
        }

        /// <summary>
        /// Vertical additional offset in percentage.
        /// </summary>
        public ED KB
        {
            get { return ReadEdAttribute(DK.B(14143)); }
            set { B[DK.B(14143)] = value; }
        }

        /// <summary>
        /// Gradient spread size in percentage.
        /// </summary>
        public ED LB
        {
            get { return ReadEdAttribute(DK.B(14154)); }
            set { B[DK.B(14154)] = value; }
        }

        /// <summary>
        /// X offset in percentage.
        /// </summary>
        public ED MB
        {
            get { return ReadEdAttribute(DK.B(14167)); }
            set { B[DK.B(14167)] = value; }
        }

        /// <summary>
        /// Y offset in percentage.
        /// </summary>
        public ED NB
        {
            get { return ReadEdAttribute(DK.B(14170)); }
            set { B[DK.B(14170)] = value; }
        }

        /// <summary>
        /// Text shadow style.
        /// </summary>
        public KD EB
        {
            get
            {
                object value = B[DK.B(14041)];

                // A value read from XML is still the attribute's text; it is parsed once and
                // cached back in its typed form.
                if (value is string)
                {
                    // Enum.Parse accepts only a KD member name or number. Any other text throws
                    // ArgumentException, and nothing is cached.
                    value = System.Enum.Parse(typeof(KD), (string)value);
                    B[DK.B(14041)] = value;
                }

                return (KD)value;
            }
            set { B[DK.B(14041)] = value; }
        }

        /// <summary>
        /// Cast directly like the other string values, so the entry must be a string or null.
        /// </summary>
        public string FB
        {
            get { return (string)B[DK.B(14056)]; }
            set { B[DK.B(14056)] = value; }
        }

        public string RC
        {
            get { return (string)B[DK.B(55593)]; }
            set { B[DK.B(55593)] = value; }
        }

        public string SC
        {
            get { return (string)B[DK.B(55618)]; }
            set { B[DK.B(55618)] = value; }
        }

        public U TC
        {
            get { return ReadUAttribute(DK.B(55657)); }
            set { B[DK.B(55657)] = value; }
        }

        #endregion
    }
}
