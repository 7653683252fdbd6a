/*
 * Defines a set of element classes that each report a fixed element name through the overridden V
 * property and keep their attributes in the inherited C table, keyed by strings that HM.C returns
 * for numeric codes. Nearly every property is a typed view over one entry: the setter writes the
 * value under a fixed key, and the getter casts the stored object back. Classes that use the same
 * code, such as Width, X or ViewBox, read and write the same attribute name. Constructors only
 * assign properties and check nothing. The gradient stop, the text reference and the M members are
 * the only places that do more than store and cast.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
namespace A
{
    /// <summary>
    /// Keeps a centre and two radii as four entries in C. It derives from JG and adds no children
    /// of its own.
    /// </summary>
    internal class SvgEllipse : JG
    {
        public SvgEllipse()
        {
        }
        /// <summary>
        /// Each argument goes through its property setter, so it lands in C under that property's
        /// key. The four keys are distinct, so the order of assignment does not matter.
        /// </summary>
        public SvgEllipse(SG centerX, SG centerY, SG radiusX, SG radiusY)
        {
            this.CenterX = centerX;
            this.CenterY = centerY;
            this.RadiusX = radiusX;
            this.RadiusY = radiusY;
        }
        /// <summary>
        /// The element name comes from HM.C(52408) on every read. Nothing is cached, so each read
        /// calls HM.C again.
        /// </summary>
        public override string V
        {
            get
            {
                return HM.C(52408);
            }
        }
        /// <summary>
        /// Code 52423 is also used by SvgRadialGradient.CenterX, so both classes write the same
        /// attribute name for their centre.
        /// </summary>
        public SG CenterX
        {
            get
            {
                // The cast assumes that only an SG was stored under this key, as the setter below
                // does. An entry written directly into C with another type would not come back as
                // an SG.
                return (SG)this.C[HM.C(52423)];
            }
            set
            {
                this.C[HM.C(52423)] = value;
            }
        }
        public SG CenterY
        {
            get
            {
                return (SG)this.C[HM.C(52428)];
            }
            set
            {
                this.C[HM.C(52428)] = value;
            }
        }
        /// <summary>
        /// RadiusX and RadiusY use separate codes (52433 and 52438), so the two radii are stored
        /// independently and may differ.
        /// </summary>
        public SG RadiusX
        {
            get
            {
                return (SG)this.C[HM.C(52433)];
            }
            set
            {
                this.C[HM.C(52433)] = value;
            }
        }
        public SG RadiusY
        {
            get
            {
                return (SG)this.C[HM.C(52438)];
            }
            set
            {
                this.C[HM.C(52438)] = value;
            }
        }
    }
    /// <summary>
    /// Unlike SvgEllipse, this class derives from GG. It stores a region (X, Y, Width, Height) plus
    /// three string settings that are kept as given, without parsing.
    /// </summary>
    internal class SvgFilter : GG
    {
        public SvgFilter()
        {
        }
        /// <summary>
        /// Y is assigned without a this prefix. It still resolves to this class's Y property, so
        /// all four values go into C the same way.
        /// </summary>
        public SvgFilter(SG x, SG y, SG width, SG height)
        {
            this.X = x;
            Y = y;
            this.Width = width;
            this.Height = height;
        }
        public override string V
        {
            get
            {
                return HM.C(52443);
            }
        }
        /// <summary>
        /// Code 52456 is the Width key shared with SvgPattern, SvgRectangle, SvgDocumentRoot,
        /// SvgImage and SvgImageReference.
        /// </summary>
        public SG Width
        {
            get
            {
                return (SG)this.C[HM.C(52456)];
            }
            set
            {
                this.C[HM.C(52456)] = value;
            }
        }
        public SG Height
        {
            get
            {
                return (SG)this.C[HM.C(52467)];
            }
            set
            {
                this.C[HM.C(52467)] = value;
            }
        }
        /// <summary>
        /// Code 31132 is the X key used by every class here that has an X property.
        /// </summary>
        public SG X
        {
            get
            {
                return (SG)this.C[HM.C(31132)];
            }
            set
            {
                this.C[HM.C(31132)] = value;
            }
        }
        public SG Y
        {
            get
            {
                return (SG)this.C[HM.C(52480)];
            }
            set
            {
                this.C[HM.C(52480)] = value;
            }
        }
        /// <summary>
        /// The string settings below are stored exactly as supplied. A null is stored as null and
        /// nothing is checked against any allowed set of values.
        /// </summary>
        public string FilterResolution
        {
            get
            {
                return (string)this.C[HM.C(52483)];
            }
            set
            {
                this.C[HM.C(52483)] = value;
            }
        }
        public string FilterUnits
        {
            get
            {
                return (string)this.C[HM.C(52502)];
            }
            set
            {
                this.C[HM.C(52502)] = value;
            }
        }
        public string PrimitiveUnits
        {
            get
            {
                return (string)this.C[HM.C(52525)];
            }
            set
            {
                this.C[HM.C(52525)] = value;
            }
        }
    }
    /// <summary>
    /// Adds nothing to JG except the element name from HM.C(44798). The constructor with an
    /// argument passes its string straight to the base class.
    /// </summary>
    internal class SvgLeafElement : JG
    {
        public SvgLeafElement()
        {
        }
        /// <summary>
        /// What JG does with content is decided in JG. This class only forwards the string.
        /// </summary>
        public SvgLeafElement(string content)
            : base(content)
        {
        }
        public override string V
        {
            get
            {
                return HM.C(44798);
            }
        }
    }
    /// <summary>
    /// Identical to SvgLeafElement in members and in V (both use code 44798), so instances of the
    /// two classes report the same element name.
    /// </summary>
    internal class SvgLeafElementAlt : JG
    {
        public SvgLeafElementAlt()
        {
        }
        public SvgLeafElementAlt(string content)
            : base(content)
        {
        }
        public override string V
        {
            get
            {
                return HM.C(44798);
            }
        }
    }
    /// <summary>
    /// A GG-derived container that only supplies its element name. Its content constructor forwards
    /// the string to GG.
    /// </summary>
    internal class SvgClipPath : GG
    {
        public SvgClipPath()
        {
        }
        public SvgClipPath(string content)
            : base(content)
        {
        }
        public override string V
        {
            get
            {
                return HM.C(52554);
            }
        }
    }
    /// <summary>
    /// Combines a link target (O), a Target string and the M accessor required alongside FG. O and
    /// Target are separate entries in C.
    /// </summary>
    internal class SvgAnchor : JG, FG
    {
        public SvgAnchor()
        {
        }
        /// <summary>
        /// The href goes into the O property, not into M, so no AH object is involved at
        /// construction.
        /// </summary>
        public SvgAnchor(string href)
        {
            O = href;
        }
        public override string V
        {
            get
            {
                return HM.C(44972);
            }
        }
        /// <summary>
        /// M keeps no state of its own. Reading it wraps this element, and writing it delegates to
        /// the supplied value.
        /// </summary>
        public AH M
        {
            get
            {
                // A new AH is built on every read, so two reads return two distinct objects that
                // both refer to this element.
                return new AH(this);
            }
            set
            {
                // The given AH is not stored. Instead, its L method is called with this element,
                // and whatever L writes is what later reads see. Assigning null throws
                // NullReferenceException, because L is an instance call.
                value.L(this);
            }
        }
        /// <summary>
        /// Code 45275 is the O key shared with SvgImage, SvgImageReference and SvgTextReference.
        /// </summary>
        public string O
        {
            get
            {
                return (string)this.C[HM.C(45275)];
            }
            set
            {
                this.C[HM.C(45275)] = value;
            }
        }
        /// <summary>
        /// Target is stored independently of O under code 52571, so setting one never changes the
        /// other.
        /// </summary>
        public string Target
        {
            get
            {
                return (string)this.C[HM.C(52571)];
            }
            set
            {
                this.C[HM.C(52571)] = value;
            }
        }
    }
    /// <summary>
    /// A GG container that contributes only the element name from HM.C(52584). Its content
    /// constructor forwards to GG.
    /// </summary>
    internal class SvgDefinitions : GG
    {
        public SvgDefinitions()
        {
        }
        public SvgDefinitions(string content)
            : base(content)
        {
        }
        public override string V
        {
            get
            {
                return HM.C(52584);
            }
        }
    }
    /// <summary>
    /// The only class here whose element name is chosen per instance rather than fixed for the
    /// type.
    /// </summary>
    internal class SvgNamedContainer : GG
    {
        /// <summary>
        /// Written only by the constructors and returned as is by V, so the name cannot change
        /// after construction.
        /// </summary>
        private string elementName;
        public SvgNamedContainer()
        {
            // Without an argument, the name defaults to the string for code 52593.
            this.elementName = HM.C(52593);
        }
        /// <summary>
        /// The name is taken verbatim. Passing null makes V return null.
        /// </summary>
        public SvgNamedContainer(string name)
        {
            this.elementName = name;
        }
        public override string V
        {
            get
            {
                return this.elementName;
            }
        }
    }
    /// <summary>
    /// Holds two end points plus gradient settings. X1 to Y2 use the same codes (52655 to 52670) as
    /// SvgLine, so both classes write the same attribute names.
    /// </summary>
    internal class SvgLinearGradient : JG
    {
        public SvgLinearGradient()
        {
        }
        /// <summary>
        /// The points are stored through the setters in the order x1, y1, x2, y2. Each has its own
        /// key, so the order has no effect.
        /// </summary>
        public SvgLinearGradient(SG x1, SG y1, SG x2, SG y2)
        {
            this.X1 = x1;
            this.Y1 = y1;
            this.X2 = x2;
            Y2 = y2;
        }
        public override string V
        {
            get
            {
                return HM.C(52626);
            }
        }
        /// <summary>
        /// X1 shares code 52655 with SvgLine.X1. The same applies to Y1, X2 and Y2 below.
        /// </summary>
        public SG X1
        {
            get
            {
                return (SG)this.C[HM.C(52655)];
            }
            set
            {
                this.C[HM.C(52655)] = value;
            }
        }
        public SG Y1
        {
            get
            {
                return (SG)this.C[HM.C(52660)];
            }
            set
            {
                this.C[HM.C(52660)] = value;
            }
        }
        public SG X2
        {
            get
            {
                return (SG)this.C[HM.C(52665)];
            }
            set
            {
                this.C[HM.C(52665)] = value;
            }
        }
        public SG Y2
        {
            get
            {
                return (SG)this.C[HM.C(52670)];
            }
            set
            {
                this.C[HM.C(52670)] = value;
            }
        }
        /// <summary>
        /// GradientUnits, GradientTransform and SpreadMethod use the same codes in
        /// SvgRadialGradient, so code that reads these settings works the same way for both
        /// gradient classes.
        /// </summary>
        public string GradientUnits
        {
            get
            {
                return (string)this.C[HM.C(52675)];
            }
            set
            {
                this.C[HM.C(52675)] = value;
            }
        }
        /// <summary>
        /// The transform is stored as an NG object, not as a string. The getter casts it back to
        /// NG.
        /// </summary>
        public NG GradientTransform
        {
            get
            {
                return (NG)this.C[HM.C(52702)];
            }
            set
            {
                this.C[HM.C(52702)] = value;
            }
        }
        /// <summary>
        /// The spread setting is a plain string under code 52737 and is not validated.
        /// </summary>
        public string SpreadMethod
        {
            get
            {
                return (string)this.C[HM.C(52737)];
            }
            set
            {
                this.C[HM.C(52737)] = value;
            }
        }
    }
    /// <summary>
    /// Has only a parameterless constructor, so every value must be set through the properties
    /// after creation.
    /// </summary>
    internal class SvgRadialGradient : JG
    {
        public SvgRadialGradient()
        {
        }
        public override string V
        {
            get
            {
                return HM.C(52762);
            }
        }
        /// <summary>
        /// Shares code 52423 with SvgEllipse.CenterX. CenterY likewise shares 52428 with
        /// SvgEllipse.CenterY.
        /// </summary>
        public SG CenterX
        {
            get
            {
                return (SG)this.C[HM.C(52423)];
            }
            set
            {
                this.C[HM.C(52423)] = value;
            }
        }
        public SG CenterY
        {
            get
            {
                return (SG)this.C[HM.C(52428)];
            }
            set
            {
                this.C[HM.C(52428)] = value;
            }
        }
        /// <summary>
        /// One radius under code 44795, unlike SvgEllipse, which keeps two radii under other codes.
        /// </summary>
        public SG Radius
        {
            get
            {
                return (SG)this.C[HM.C(44795)];
            }
            set
            {
                this.C[HM.C(44795)] = value;
            }
        }
        /// <summary>
        /// FocusX and FocusY have their own keys (52791 and 52796) and are not derived from the
        /// centre. Nothing sets them automatically.
        /// </summary>
        public SG FocusX
        {
            get
            {
                return (SG)this.C[HM.C(52791)];
            }
            set
            {
                this.C[HM.C(52791)] = value;
            }
        }
        public SG FocusY
        {
            get
            {
                return (SG)this.C[HM.C(52796)];
            }
            set
            {
                this.C[HM.C(52796)] = value;
            }
        }
        public string GradientUnits
        {
            get
            {
                return (string)this.C[HM.C(52675)];
            }
            set
            {
                this.C[HM.C(52675)] = value;
            }
        }
        public NG GradientTransform
        {
            get
            {
                return (NG)this.C[HM.C(52702)];
            }
            set
            {
                this.C[HM.C(52702)] = value;
            }
        }
        public string SpreadMethod
        {
            get
            {
                return (string)this.C[HM.C(52737)];
            }
            set
            {
                this.C[HM.C(52737)] = value;
            }
        }
    }
    /// <summary>
    /// Stores an offset and an opacity in C. The colour is written through HB rather than C.
    /// </summary>
    internal class SvgGradientStop : JG
    {
        public SvgGradientStop()
        {
        }
        /// <summary>
        /// Takes a colour and splits it into two outputs: the colour goes to HB, and its alpha
        /// becomes a separate opacity entry.
        /// </summary>
        public SvgGradientStop(SG offset, UG color)
        {
            Offset = offset;
            // The whole UG is passed to HB.F under the name from code 52848. How HB.F stores it is
            // decided there.
            this.HB.F(HM.C(52848), color);
            // Opacity is the A value of color.I divided by 255f. For example, A = 255 gives 1, A =
            // 0 gives 0, and A = 128 gives about 0.502. The float is then wrapped by SG.I before
            // it is stored.
            StopOpacity = SG.I(color.I.A / 255f);
        }
        public override string V
        {
            get
            {
                return HM.C(52801);
            }
        }
        /// <summary>
        /// Setting this after construction replaces the value the constructor derived from alpha,
        /// and HB is left unchanged.
        /// </summary>
        public SG StopOpacity
        {
            get
            {
                return (SG)this.C[HM.C(52810)];
            }
            set
            {
                this.C[HM.C(52810)] = value;
            }
        }
        /// <summary>
        /// Code 52835 holds the stop's position as an SG, written either by the constructor or by
        /// this setter.
        /// </summary>
        public SG Offset
        {
            get
            {
                return (SG)this.C[HM.C(52835)];
            }
            set
            {
                this.C[HM.C(52835)] = value;
            }
        }
    }
    /// <summary>
    /// A JG element that combines position and size, a YG view box and four optional settings,
    /// including a PatternTransform that is stored as an NG.
    /// </summary>
    internal class SvgPattern : JG
    {
        public SvgPattern()
        {
        }
        /// <summary>
        /// Without x and y, the X and Y entries are simply not written by this constructor.
        /// </summary>
        public SvgPattern(SG width, SG height, YG viewBox)
        {
            this.Width = width;
            this.Height = height;
            ViewBox = viewBox;
        }
        /// <summary>
        /// This overload also sets X and Y. It is otherwise the same as the three-argument
        /// overload.
        /// </summary>
        public SvgPattern(SG x, SG y, SG width, SG height, YG viewBox)
        {
            this.X = x;
            Y = y;
            this.Width = width;
            this.Height = height;
            ViewBox = viewBox;
        }
        public override string V
        {
            get
            {
                return HM.C(52869);
            }
        }
        public SG Width
        {
            get
            {
                return (SG)this.C[HM.C(52456)];
            }
            set
            {
                this.C[HM.C(52456)] = value;
            }
        }
        public SG Height
        {
            get
            {
                return (SG)this.C[HM.C(52467)];
            }
            set
            {
                this.C[HM.C(52467)] = value;
            }
        }
        public SG X
        {
            get
            {
                return (SG)this.C[HM.C(31132)];
            }
            set
            {
                this.C[HM.C(31132)] = value;
            }
        }
        public SG Y
        {
            get
            {
                return (SG)this.C[HM.C(52480)];
            }
            set
            {
                this.C[HM.C(52480)] = value;
            }
        }
        /// <summary>
        /// Code 52884 is the ViewBox key also used by SvgDocumentRoot and SvgSymbol.
        /// </summary>
        public YG ViewBox
        {
            get
            {
                return (YG)this.C[HM.C(52884)];
            }
            set
            {
                this.C[HM.C(52884)] = value;
            }
        }
        /// <summary>
        /// Code 52899 is the aspect-ratio key shared with SvgDocumentRoot, SvgSymbol and SvgImage.
        /// </summary>
        public string PreserveAspectRatio
        {
            get
            {
                return (string)this.C[HM.C(52899)];
            }
            set
            {
                this.C[HM.C(52899)] = value;
            }
        }
        public string PatternUnits
        {
            get
            {
                return (string)this.C[HM.C(52938)];
            }
            set
            {
                this.C[HM.C(52938)] = value;
            }
        }
        public string PatternContentUnits
        {
            get
            {
                return (string)this.C[HM.C(52963)];
            }
            set
            {
                this.C[HM.C(52963)] = value;
            }
        }
        /// <summary>
        /// Stored under code 53002, which is different from the 52702 that the gradients use for
        /// GradientTransform.
        /// </summary>
        public NG PatternTransform
        {
            get
            {
                return (NG)this.C[HM.C(53002)];
            }
            set
            {
                this.C[HM.C(53002)] = value;
            }
        }
    }
    /// <summary>
    /// Same four coordinate properties and codes as SvgLinearGradient, but with its own element
    /// name and no gradient settings.
    /// </summary>
    internal class SvgLine : JG
    {
        public SvgLine()
        {
        }
        public SvgLine(SG x1, SG y1, SG x2, SG y2)
        {
            this.X1 = x1;
            this.Y1 = y1;
            this.X2 = x2;
            Y2 = y2;
        }
        public override string V
        {
            get
            {
                return HM.C(53035);
            }
        }
        public SG X1
        {
            get
            {
                return (SG)this.C[HM.C(52655)];
            }
            set
            {
                this.C[HM.C(52655)] = value;
            }
        }
        public SG Y1
        {
            get
            {
                return (SG)this.C[HM.C(52660)];
            }
            set
            {
                this.C[HM.C(52660)] = value;
            }
        }
        public SG X2
        {
            get
            {
                return (SG)this.C[HM.C(52665)];
            }
            set
            {
                this.C[HM.C(52665)] = value;
            }
        }
        public SG Y2
        {
            get
            {
                return (SG)this.C[HM.C(52670)];
            }
            set
            {
                this.C[HM.C(52670)] = value;
            }
        }
    }
    /// <summary>
    /// Holds the path data as a WG and a length as an RG, both in C, and has only a parameterless
    /// constructor.
    /// </summary>
    internal class SvgPath : JG
    {
        public SvgPath()
        {
        }
        public override string V
        {
            get
            {
                return HM.C(53044);
            }
        }
        /// <summary>
        /// The setter stores the WG itself in the attribute table. The getter casts whatever is
        /// stored under that name to WG.
        /// </summary>
        public WG Data
        {
            get
            {
                return (WG)this.C[HM.C(53053)];
            }
            set
            {
                this.C[HM.C(53053)] = value;
            }
        }
        /// <summary>
        /// PathLength is typed as RG, not SG, so values for it come from that type rather than from
        /// SG.I.
        /// </summary>
        public RG PathLength
        {
            get
            {
                return (RG)this.C[HM.C(53056)];
            }
            set
            {
                this.C[HM.C(53056)] = value;
            }
        }
    }
    /// <summary>
    /// Differs from SvgPolyline only in V (53077 versus 53105). Both store their points under code
    /// 53092.
    /// </summary>
    internal class SvgPolygon : JG
    {
        public SvgPolygon()
        {
        }
        public SvgPolygon(XG points)
        {
            Points = points;
        }
        public override string V
        {
            get
            {
                return HM.C(53077);
            }
        }
        /// <summary>
        /// The whole XG is stored under one key. The setter does not break it into separate
        /// coordinates.
        /// </summary>
        public XG Points
        {
            get
            {
                return (XG)this.C[HM.C(53092)];
            }
            set
            {
                this.C[HM.C(53092)] = value;
            }
        }
    }
    /// <summary>
    /// Same layout as SvgPolygon, including the Points key, but it reports the element name for
    /// code 53105.
    /// </summary>
    internal class SvgPolyline : JG
    {
        public SvgPolyline()
        {
        }
        public SvgPolyline(XG points)
        {
            Points = points;
        }
        public override string V
        {
            get
            {
                return HM.C(53105);
            }
        }
        public XG Points
        {
            get
            {
                return (XG)this.C[HM.C(53092)];
            }
            set
            {
                this.C[HM.C(53092)] = value;
            }
        }
    }
    /// <summary>
    /// Stores X, Y, Width and Height under the same codes as the other rectangular classes here, so
    /// these values carry over between them unchanged.
    /// </summary>
    internal class SvgRectangle : JG
    {
        public SvgRectangle()
        {
        }
        public SvgRectangle(SG x, SG y, SG width, SG height)
        {
            this.X = x;
            Y = y;
            this.Width = width;
            this.Height = height;
        }
        public override string V
        {
            get
            {
                return HM.C(53122);
            }
        }
        public SG Width
        {
            get
            {
                return (SG)this.C[HM.C(52456)];
            }
            set
            {
                this.C[HM.C(52456)] = value;
            }
        }
        public SG Height
        {
            get
            {
                return (SG)this.C[HM.C(52467)];
            }
            set
            {
                this.C[HM.C(52467)] = value;
            }
        }
        public SG X
        {
            get
            {
                return (SG)this.C[HM.C(31132)];
            }
            set
            {
                this.C[HM.C(31132)] = value;
            }
        }
        public SG Y
        {
            get
            {
                return (SG)this.C[HM.C(52480)];
            }
            set
            {
                this.C[HM.C(52480)] = value;
            }
        }
    }
    /// <summary>
    /// A GG container with size, position, Version, ViewBox and aspect ratio. Its four constructors
    /// each set a growing subset of these values.
    /// </summary>
    internal class SvgDocumentRoot : GG
    {
        public SvgDocumentRoot()
        {
        }
        /// <summary>
        /// Sets only Width and Height. X, Y and ViewBox are not written.
        /// </summary>
        public SvgDocumentRoot(SG width, SG height)
        {
            this.Width = width;
            this.Height = height;
        }
        /// <summary>
        /// Adds a view box to the size. Position is still not written.
        /// </summary>
        public SvgDocumentRoot(SG width, SG height, YG viewBox)
        {
            this.Width = width;
            this.Height = height;
            ViewBox = viewBox;
        }
        /// <summary>
        /// The fullest overload. Version and PreserveAspectRatio are still left for the properties
        /// to set.
        /// </summary>
        public SvgDocumentRoot(SG x, SG y, SG width, SG height, YG viewBox)
        {
            this.X = x;
            Y = y;
            this.Width = width;
            this.Height = height;
            ViewBox = viewBox;
        }
        public override string V
        {
            get
            {
                return HM.C(43091);
            }
        }
        public SG Width
        {
            get
            {
                return (SG)this.C[HM.C(52456)];
            }
            set
            {
                this.C[HM.C(52456)] = value;
            }
        }
        public SG Height
        {
            get
            {
                return (SG)this.C[HM.C(52467)];
            }
            set
            {
                this.C[HM.C(52467)] = value;
            }
        }
        public SG X
        {
            get
            {
                return (SG)this.C[HM.C(31132)];
            }
            set
            {
                this.C[HM.C(31132)] = value;
            }
        }
        public SG Y
        {
            get
            {
                return (SG)this.C[HM.C(52480)];
            }
            set
            {
                this.C[HM.C(52480)] = value;
            }
        }
        /// <summary>
        /// Code 53131 is used only by this class. The version string is stored as given.
        /// </summary>
        public string Version
        {
            get
            {
                return (string)this.C[HM.C(53131)];
            }
            set
            {
                this.C[HM.C(53131)] = value;
            }
        }
        public YG ViewBox
        {
            get
            {
                return (YG)this.C[HM.C(52884)];
            }
            set
            {
                this.C[HM.C(52884)] = value;
            }
        }
        public string PreserveAspectRatio
        {
            get
            {
                return (string)this.C[HM.C(52899)];
            }
            set
            {
                this.C[HM.C(52899)] = value;
            }
        }
    }
    /// <summary>
    /// A GG container with only ViewBox and PreserveAspectRatio, under the same codes as
    /// SvgDocumentRoot, and no size or position.
    /// </summary>
    internal class SvgSymbol : GG
    {
        public SvgSymbol()
        {
        }
        public override string V
        {
            get
            {
                return HM.C(53146);
            }
        }
        public YG ViewBox
        {
            get
            {
                return (YG)this.C[HM.C(52884)];
            }
            set
            {
                this.C[HM.C(52884)] = value;
            }
        }
        public string PreserveAspectRatio
        {
            get
            {
                return (string)this.C[HM.C(52899)];
            }
            set
            {
                this.C[HM.C(52899)] = value;
            }
        }
    }
    /// <summary>
    /// Has the same members as SvgImage except PreserveAspectRatio, and reports the same element
    /// name (code 53159).
    /// </summary>
    internal class SvgImageReference : JG, FG
    {
        public SvgImageReference()
        {
        }
        /// <summary>
        /// Passing an AH goes through the M setter, so reference.L(this) runs during construction,
        /// and a null reference throws.
        /// </summary>
        public SvgImageReference(AH reference)
        {
            M = reference;
        }
        /// <summary>
        /// The string goes into O directly. No AH is involved at any point.
        /// </summary>
        public SvgImageReference(string href)
        {
            O = href;
        }
        /// <summary>
        /// M is set before X and Y. X and Y use their own keys, so L cannot be affected by them
        /// unless L writes those same entries.
        /// </summary>
        public SvgImageReference(SG x, SG y, AH reference)
        {
            M = reference;
            this.X = x;
            Y = y;
        }
        public SvgImageReference(SG x, SG y, string href)
        {
            O = href;
            this.X = x;
            Y = y;
        }
        /// <summary>
        /// Shares code 53159 with SvgImage, so instances of the two classes report the same element
        /// name.
        /// </summary>
        public override string V
        {
            get
            {
                return HM.C(53159);
            }
        }
        public SG Width
        {
            get
            {
                return (SG)this.C[HM.C(52456)];
            }
            set
            {
                this.C[HM.C(52456)] = value;
            }
        }
        public SG Height
        {
            get
            {
                return (SG)this.C[HM.C(52467)];
            }
            set
            {
                this.C[HM.C(52467)] = value;
            }
        }
        public SG X
        {
            get
            {
                return (SG)this.C[HM.C(31132)];
            }
            set
            {
                this.C[HM.C(31132)] = value;
            }
        }
        public SG Y
        {
            get
            {
                return (SG)this.C[HM.C(52480)];
            }
            set
            {
                this.C[HM.C(52480)] = value;
            }
        }
        /// <summary>
        /// As in SvgAnchor, reading M builds a new AH, and writing it calls value.L(this) instead
        /// of storing the value.
        /// </summary>
        public AH M
        {
            get
            {
                return new AH(this);
            }
            set
            {
                value.L(this);
            }
        }
        public string O
        {
            get
            {
                return (string)this.C[HM.C(45275)];
            }
            set
            {
                this.C[HM.C(45275)] = value;
            }
        }
    }
    /// <summary>
    /// Same constructors and members as SvgImageReference, plus PreserveAspectRatio.
    /// </summary>
    internal class SvgImage : JG, FG
    {
        public SvgImage()
        {
        }
        public SvgImage(AH reference)
        {
            M = reference;
        }
        public SvgImage(SG x, SG y, AH reference)
        {
            M = reference;
            this.X = x;
            Y = y;
        }
        public SvgImage(string href)
        {
            O = href;
        }
        public SvgImage(SG x, SG y, string href)
        {
            O = href;
            this.X = x;
            Y = y;
        }
        public override string V
        {
            get
            {
                return HM.C(53159);
            }
        }
        public SG Width
        {
            get
            {
                return (SG)this.C[HM.C(52456)];
            }
            set
            {
                this.C[HM.C(52456)] = value;
            }
        }
        public SG Height
        {
            get
            {
                return (SG)this.C[HM.C(52467)];
            }
            set
            {
                this.C[HM.C(52467)] = value;
            }
        }
        public SG X
        {
            get
            {
                return (SG)this.C[HM.C(31132)];
            }
            set
            {
                this.C[HM.C(31132)] = value;
            }
        }
        public SG Y
        {
            get
            {
                return (SG)this.C[HM.C(52480)];
            }
            set
            {
                this.C[HM.C(52480)] = value;
            }
        }
        /// <summary>
        /// This is the only member SvgImage has that SvgImageReference lacks. It uses the shared
        /// code 52899.
        /// </summary>
        public string PreserveAspectRatio
        {
            get
            {
                return (string)this.C[HM.C(52899)];
            }
            set
            {
                this.C[HM.C(52899)] = value;
            }
        }
        public AH M
        {
            get
            {
                return new AH(this);
            }
            set
            {
                value.L(this);
            }
        }
        public string O
        {
            get
            {
                return (string)this.C[HM.C(45275)];
            }
            set
            {
                this.C[HM.C(45275)] = value;
            }
        }
    }
    /// <summary>
    /// Like the image classes, it combines an O link and an M accessor with position, offsets and
    /// text layout values. Its Text property reads the first child in A rather than C.
    /// </summary>
    internal class SvgTextReference : JG, FG
    {
        public SvgTextReference()
        {
        }
        public SvgTextReference(string href)
        {
            O = href;
        }
        /// <summary>
        /// The float coordinates are wrapped by SG.I before storage, so X and Y end up as SG
        /// entries like every other position here.
        /// </summary>
        public SvgTextReference(string href, float x, float y)
        {
            O = href;
            this.X = SG.I(x);
            Y = SG.I(y);
        }
        /// <summary>
        /// Code 53273 is used only by this class.
        /// </summary>
        public override string V
        {
            get
            {
                return HM.C(53273);
            }
        }
        /// <summary>
        /// Dx and Dy (codes 53206 and 53211) are stored apart from X and Y. Nothing combines them.
        /// </summary>
        public SG Dx
        {
            get
            {
                return (SG)this.C[HM.C(53206)];
            }
            set
            {
                this.C[HM.C(53206)] = value;
            }
        }
        public SG Dy
        {
            get
            {
                return (SG)this.C[HM.C(53211)];
            }
            set
            {
                this.C[HM.C(53211)] = value;
            }
        }
        public SG X
        {
            get
            {
                return (SG)this.C[HM.C(31132)];
            }
            set
            {
                this.C[HM.C(31132)] = value;
            }
        }
        public SG Y
        {
            get
            {
                return (SG)this.C[HM.C(52480)];
            }
            set
            {
                this.C[HM.C(52480)] = value;
            }
        }
        /// <summary>
        /// Rotate is stored as a YG under code 44351, the same type that ViewBox uses elsewhere in
        /// this document.
        /// </summary>
        public YG Rotate
        {
            get
            {
                return (YG)this.C[HM.C(44351)];
            }
            set
            {
                this.C[HM.C(44351)] = value;
            }
        }
        public SG TextLength
        {
            get
            {
                return (SG)this.C[HM.C(53216)];
            }
            set
            {
                this.C[HM.C(53216)] = value;
            }
        }
        public string DominantBaseline
        {
            get
            {
                return (string)this.C[HM.C(53237)];
            }
            set
            {
                this.C[HM.C(53237)] = value;
            }
        }
        /// <summary>
        /// Text does not come from C. It goes to the L member of the first item in A, so that item
        /// must exist and be a KG before Text is read or written. The constructors here do not add
        /// it.
        /// </summary>
        public string Text
        {
            get
            {
                // Reads A[0] and casts it to KG. If A is empty, or its first item is another type,
                // the read fails rather than returning null.
                return ((KG)this.A[0]).L;
            }
            set
            {
                ((KG)this.A[0]).L = value;
            }
        }
        /// <summary>
        /// Behaves the same as M in SvgAnchor and the image classes: a new AH on each read, and
        /// L(this) on each write.
        /// </summary>
        public AH M
        {
            get
            {
                return new AH(this);
            }
            set
            {
                value.L(this);
            }
        }
        public string O
        {
            get
            {
                return (string)this.C[HM.C(45275)];
            }
            set
            {
                this.C[HM.C(45275)] = value;
            }
        }
    }
}
