/*
 * Holds a number with a unit of type GE, read from text made of a numeral followed by an optional
 * unit suffix, and written back in the same form. Numbers are parsed and formatted with one fixed
 * culture, so the decimal separator does not depend on the machine's settings.
 */
namespace A {
    using System;

    internal class LengthValue : ICloneable {
        private float m_value;
        private GE m_unit;
        private System.Globalization.CultureInfo m_culture;

        public LengthValue(string text) {
            // The false argument turns off user overrides of the culture's settings; Clone goes
            // through the other constructor, which builds the same culture again.
            this.m_culture = new System.Globalization.CultureInfo(TI.B(0x1b63), false);
            this.Parse(text);
        }

        public LengthValue(float value, GE unit) {
            this.m_culture = new System.Globalization.CultureInfo(TI.B(0x1b63), false);
            this.m_value = value;
            this.m_unit = unit;
        }

        public object Clone() {
            return new LengthValue(this.m_value, this.m_unit);
        }

        public void Parse(string text) {
            int lastDigit;
            // Everything up to the last digit is the number and the rest is the unit, so "-3"
            // splits into "-3" and an empty suffix that maps to GE.B; text with no digit at all
            // leaves value and unit unchanged.
            lastDigit = text.LastIndexOfAny(new char[] { 
                '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'
             });
            if (lastDigit != -1) {
                this.m_value = float.Parse(text.Substring(0, lastDigit + 1), this.m_culture);
                string unit = text.Substring(lastDigit + 1);
                if (unit == TI.B(0x3fee)) {
                    this.m_unit = GE.G;
                }
                else if (unit == TI.B(0x3ff7)) {
                    this.m_unit = GE.F;
                }
                else if (unit == TI.B(0x3ffe)) {
                    this.m_unit = GE.C;
                }
                else if (unit == "") {
                    this.m_unit = GE.B;
                }
                else {
                    // A suffix other than the three known ones or the empty string is rejected
                    // with YC carrying the whole text.
                    throw new YC(TI.B(0x4005), text);
                }
            }
        }

        public override string ToString() {
            string result;
            result = this.m_value.ToString(this.m_culture);
            switch (this.m_unit) {
                // GE.B and GE.C print the same suffix, so a value parsed without a unit is written
                // back with the GE.C suffix and reads in again as GE.C.
                case GE.B:
                    case GE.C:
                result = result + TI.B(0x3ffe);
                break;
                case GE.G:
                result = result + TI.B(0x3fee);
                break;
                case GE.F:
                result = result + TI.B(0x3ff7);
                break;
            }
            return result;
        }

        public static LengthValue FromString(string text) {
            return new LengthValue(text);
        }

        public float Value {
            get {
                return this.m_value;
            }
            set {
                this.m_value = value;
            }
        }

        public GE Unit {
            get {
                return this.m_unit;
            }
            set {
                this.m_unit = value;
            }
        }
    }
}
