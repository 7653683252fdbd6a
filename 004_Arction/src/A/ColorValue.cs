/*
 * Holds a System.Drawing color together with the text it was read from, and parses that text as a
 * prefixed hex code, as one of two functional forms matched by regular expressions, or as a known
 * color name. Parse tries these in that order, and each form that fails raises YC with the text it
 * could not read. ToString returns the stored text when there is one, and otherwise builds a
 * string from the red, green and blue channels, so values made from a Color alone still print.
 */
namespace A {
    using System;
    using System.Collections;
    using System.Drawing;

    internal class ColorValue : ICloneable {
        private Color m_color;
        private string m_text;
        private static Hashtable s_colorTable = new Hashtable();

        public ColorValue(string text) {
            this.Parse(text);
        }

        public ColorValue(Color color) {
            this.m_color = color;
        }

        public ColorValue(Color color, string text) {
            this.m_color = color;
            this.m_text = text;
        }

        public object Clone() {
            return new ColorValue(this.m_color, this.m_text);
        }

        public void Parse(string text) {
            // The text is stored before parsing, so a direct call that throws leaves the instance
            // with the new text and its previous color.
            this.m_text = text;
            if (text.StartsWith(TI.B(0x4026))) {
                this.ParseHex(text);
                return;
            }
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(TI.B(0x4029));
            if (regex.Match(text).Success) {
                this.ParseRgb(text);
                return;
            }
            // Color.FromName gives a zero-alpha color for an unknown name, which is how a bad name
            // is caught here; a known name whose alpha is zero is rejected the same way.
            this.m_color = Color.FromName(text);
            if (this.m_color.A == 0) {
                throw new YC(TI.B(0x4040), text);
            }
        }

        public override string ToString() {
            // Null text, as left by the Color-only constructor or FromColor, falls through to
            // building the string from the channels; alpha is not written.
            if (this.m_text != null) {
                return this.m_text;
            }
            string result = TI.B(0x387c);
            result = result + this.m_color.R;
            result = result + TI.B(0x3885);
            result = result + this.m_color.G;
            result = result + TI.B(0x3885);
            result = result + this.m_color.B;
            result = result + TI.B(0x3888);
            return result;
        }

        public Color Color {
            get {
                return this.m_color;
            }
            set {
                this.m_color = value;
            }
        }

        public static ColorValue FromColor(Color color) {
            return new ColorValue(color);
        }

        public static ColorValue FromString(string text) {
            return new ColorValue(text);
        }

        private void ParseHex(string text) {
            // Drops the first character, the prefix Parse checked, leaving only the digits; only
            // three or six digits are accepted, and a non-hex digit makes int.Parse throw.
            text = text.Substring(1);
            int red, green, blue;
            if (text.Length != 3) {
                if (text.Length != 6) {
                    throw new YC(TI.B(0x4040), text);
                }
                red = int.Parse(text.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                green = int.Parse(text.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                blue = int.Parse(text.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                this.m_color = Color.FromArgb(red, green, blue);
                return;
            }
            else {
                red = int.Parse(text.Substring(0, 1), System.Globalization.NumberStyles.HexNumber);
                green = int.Parse(text.Substring(1, 1), System.Globalization.NumberStyles.HexNumber);
                blue = int.Parse(text.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
                // Widens a single digit d to d + d*16 = d*17, so a digit of 10 gives 170, the same
                // as writing that digit twice in the six-digit form.
                red += red * 16;
                green += green * 16;
                blue += blue * 16;
                this.m_color = Color.FromArgb(red, green, blue);
            }
        }

        private void ParseRgb(string text) {
            int red;
            int green;
            int blue;
            // The first pattern's captured values are used as they are; Color.FromArgb throws
            // ArgumentException for any channel above 255.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(TI.B(0x4061));
            System.Text.RegularExpressions.Match match = regex.Match(text);
            if (match.Success) {
                red = int.Parse(match.Groups[TI.B(0x3a1e)].Captures[0].Value);
                green = int.Parse(match.Groups[TI.B(0x3916)].Captures[0].Value);
                blue = int.Parse(match.Groups[TI.B(0x40d0)].Captures[0].Value);
                this.m_color = Color.FromArgb(red, green, blue);
                return;
            }
            regex = new System.Text.RegularExpressions.Regex(TI.B(0x40d3));
            match = regex.Match(text);
            if (match.Success) {
                // The second pattern's values are scaled from 0–100 to 0–255 with integer
                // division, so 50 gives 12750/100 = 127 and 100 gives 255.
                red = int.Parse(match.Groups[TI.B(0x3a1e)].Captures[0].Value) * 255 / 100;
                green = int.Parse(match.Groups[TI.B(0x3916)].Captures[0].Value) * 255 / 100;
                blue = int.Parse(match.Groups[TI.B(0x40d0)].Captures[0].Value) * 255 / 100;
                this.m_color = Color.FromArgb(red, green, blue);
                return;
            }
            throw new YC(TI.B(0x4040), text);
        }
    }
}
