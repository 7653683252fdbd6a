using System.Collections.Generic;
using System.Xml;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// The settings of a layer kind in a conversion configuration (written for this build from MapConverter, which
    /// has them read): the child elements of its section, by name, with
    /// their text; the attribute that names the items (NameAttribute), the one that gives their colour class
    /// (ColorClassAttribute), and the colour (Color, "r;g;b;a", 0..1).
    /// </summary>
    internal abstract class LayerInfoBase
    {
        internal Dictionary<string, string> Values = new Dictionary<string, string>();

        internal void readInfo(XmlReader reader)
        {
            string current = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                    current = reader.Name;
                else if (reader.NodeType == XmlNodeType.Text && current != null)
                    Values[current] = reader.Value.Trim();
            }
        }

        internal string Get(string name)
        {
            string value;
            return Values.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>The layer colour as r, g, b, a (0..1); white when the configuration gives none or it can't be read.</summary>
        internal float[] GetColor()
        {
            float[] color = new float[] { 1f, 1f, 1f, 1f };
            string text = Get("Color");
            if (text == null)
                return color;
            string[] parts = text.Split(';', ',');
            for (int i = 0; i < parts.Length && i < 4; i++)
            {
                float value;
                if (float.TryParse(parts[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                    color[i] = value;
            }
            return color;
        }
    }
}
