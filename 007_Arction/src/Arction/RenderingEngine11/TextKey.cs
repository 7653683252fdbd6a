/*
 * Serves as a value key for a rendered text: font, text, angle and quality decide the hash and
 * equality, while color and the two alignments ride along and do not. Validity is worked out
 * lazily: setting Font, Text or Angle marks the key dirty, and reading IsValid then recomputes it.
 * An invalid key answers through its getters with a default 10-point font, empty text and a zero
 * angle. A default TextKey is invalid until one of those setters runs.
 */
namespace Arction.RenderingEngine11
{
	using System;

    using Arction.RenderingDefinitions;

    internal struct TextKey
    {
        /// <summary>
        /// Two angles that differ by less than this count as equal in EqualsKey.
        /// </summary>
        private const double AngleTolerance = 0.001;
        private const string EmptyText = "";
        private static readonly SharedFont DefaultFont = new SharedFont("Verdana", 10, global::Arction.RenderingDefinitions.SharedFontStyle.Normal, global::Arction.RenderingDefinitions.SharedFontWeight.Normal, 10f, 16f);
        private SharedFont font;
        private string text;
        private int color;
        private double angle;
        private bool isValid;
        private bool isDirty;
        public FontsRenderingQuality Quality;
        public Alignment HorizontalAlignment;
        public Alignment VerticalAlignment;

        /// <summary>
        /// isDirty is never cleared, so after any of the three setters has run, every read of
        /// IsValid recomputes validity.
        /// </summary>
        internal bool IsValid
        {
            get
            {
                if (isDirty)
                {
                    UpdateValidity();
                }

                return isValid;
            }
        }

        public SharedFont Font
        {
            get
            {
                return IsValid ? this.font : DefaultFont;
            }
            set
            {
                this.font = value;
                isDirty = true;
            }
        }

        public string Text
        {
            get
            {
                return IsValid ? text : EmptyText;
            }
            set
            {
                text = value;
                isDirty = true;
            }
        }

        /// <summary>
        /// Stored as a packed ARGB int, so Color and ColorArgb read and write the same field.
        /// </summary>
        public ColorRD Color
        {
            get
            {
                return new ColorRD(this.color);
            }

            set
            {
                this.color = value.ToArgb();
            }
        }

        public int ColorArgb
        {
            get
            {
                return this.color;
            }

            set
            {
                this.color = value;
            }
        }

        public double Angle
        {
            get
            {
                return IsValid ? angle : 0.0;
            }
            set
            {
                angle = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The angle is cut down to three decimals before hashing, so, for example, 1.23456 and
        /// 1.2349 both hash as 1.234.
        /// </summary>
        public override int GetHashCode()
        {
            int hash;

            if (!IsValid)
            {
                // Goes through the public getters, so an invalid key hashes the default font,
                // empty text and zero angle.
                hash = 3 * gwuih.qgvpa(Font) + (Text.GetHashCode() + (System.Math.Floor(Angle * 1000) / 1000).GetHashCode() + (int)Quality);
            }
            else
            {
                hash = 3 * gwuih.qgvpa(font) + (text.GetHashCode() + (System.Math.Floor(angle * 1000) / 1000).GetHashCode() + (int)Quality);
            }

            return hash;
        }

        public override bool Equals(object obj)
        {
            return EqualsKey((TextKey)obj);
        }

        public bool EqualsKey(TextKey other)
        {
            bool result;

            if (this.IsValid)
            {
                // The length check runs before the full string comparison so that texts of
                // different lengths are rejected cheaply.
                result = other.IsValid && text.Length == other.text.Length && System.Math.Abs(angle - other.angle) < AngleTolerance &&
                                 System.Math.Abs(this.font.Size - other.font.Size) < 0.01 && text.Equals(other.text) && this.font.Family.Equals(other.font.Family) &&
                               this.font.Style == other.font.Style && this.Quality == other.Quality;
            }
            else
            {
                // Uses the getters on both keys, so an invalid key compares as its fallback values
                // even against a valid key.
                result = this.Text.Length == other.Text.Length && System.Math.Abs(Angle - other.Angle) < AngleTolerance &&
                                 System.Math.Abs(this.Font.Size - other.Font.Size) < 0.01 && this.Text.Equals(other.Text) && this.Font.Family.Equals(other.Font.Family) &&
                                this.Font.Style == other.Font.Style && this.Quality == other.Quality;
            }

            return result;
        }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// A key is valid only when the angle is a number and both font and text are set.
        /// </summary>
        private void UpdateValidity()
        {
            this.isValid = !double.IsNaN(angle) && this.font != null && this.text != null;
        }

        /// <summary>
        /// Copies only the fields left out of equality, so the target key's identity does not
        /// change.
        /// </summary>
        internal void CopyAppearance(TextKey source)
        {
            this.HorizontalAlignment = source.HorizontalAlignment;
            this.VerticalAlignment = source.VerticalAlignment;
            this.color = source.color;
        }
    }
}
