using SharpDX.DirectWrite;
using System;
using System.Linq;
using SharpDX;
using System.Drawing;

namespace Arction.RenderingDefinitions
{
    /// <summary>
    /// Font description. Replaces GDI+ fonts with DirectWrite fonts.
    /// </summary>
    public class SharedFont : IEquatable<SharedFont>
    {
        public string Family { get; set; }
        public float Size { get; set; }
        public SharedFontStyle Style { get; set; }
        public SharedFontWeight Weight { get; set; }
        public bool Underline { get; set; }
        public bool Strikeout { get; set; }
        public float Height { get; }

        /// <summary>
        /// Size in 72 DPI equivalent. 
        /// </summary>
        public float SizeInPoints { get; }

        public SharedFont(string family, float size, SharedFontStyle style, SharedFontWeight weight, float height, float sizeInPoints)
        {
            Family = family;
            Size = size;
            Style = style;
            Weight = weight;
            Height = height;
            SizeInPoints = sizeInPoints;
            Underline = false;
            Strikeout = false;
        }

        /// <summary>
        /// Creates a new instance of SharedFont with given size data.
        /// </summary>
        /// <param name="family">the name of font family.</param>
        /// <param name="size">the font size (in DirectX device independent pixels).</param>
        /// <param name="style">the font style.</param>
        /// <param name="weight">the font weight.</param>
        /// <param name="height">the height in DirectX device independent pixels.</param>
        public SharedFont(string family, float size, SharedFontStyle style, SharedFontWeight weight, float height)
        {
            Family = family;
            Size = size;
            Style = style;
            Weight = weight;
            Height = height;
            // the size in points is calculated with 72/96 "DPI" factor (a point is 1/72 inch, a pixel 1/96 inch).
            SizeInPoints = 72.0F / 96.0F * size;
            Underline = false;
            Strikeout = false;
        }

        public SharedFont(SharedFont font, float newSize)
        {
            Family = font.Family;
            Size = newSize;
            Style = font.Style;
            Weight = font.Weight;
            Height = font.Height;
            SizeInPoints = 72.0F / 96.0F * Size;
            Underline = font.Underline;
            Strikeout = font.Strikeout;
        }

        /// <summary>
        /// Creates a new instance of SharedFont with normal font style and weight.
        /// </summary>
        /// <param name="family">the name of font family.</param>
        /// <param name="size">the font size (in DirectX device independent pixels).</param>
        public SharedFont(string family, float size)
            : this(family, size, false, false)
        {
        }

        /// <summary>
        /// Creates a new instance of SharedFont with given size and style and weight.
        /// </summary>
        /// <param name="family">the name of font family</param>
        /// <param name="size">the font size (in DirectX device independent pixels).</param>
        /// <param name="bold">true for bold, false for normal</param>
        /// <param name="italics">true for italic, false for normal</param>
        public SharedFont(string family, float size, bool bold, bool italics)
        {
            Family = family;
            Size = size;
            Style = italics ? SharedFontStyle.Italic : SharedFontStyle.Normal;
            Weight = bold ? SharedFontWeight.Bold : SharedFontWeight.Normal;
            Height = size;
            SizeInPoints = 72.0F / 96.0F * size;
            Underline = false;
            Strikeout = false;
        }

        public bool Equals(SharedFont sharedFont)
        {
            if ((sharedFont as object) == null)
            {
                return false;
            }
            return
                sharedFont.Family == Family &&
                sharedFont.Height == Height &&
                sharedFont.Size == Size &&
                sharedFont.SizeInPoints == SizeInPoints &&
                sharedFont.Strikeout == Strikeout &&
                sharedFont.Style == Style &&
                sharedFont.Underline == Underline &&
                sharedFont.Weight == Weight
                ;
        }

        /// <summary>
        /// The font of a System.Drawing font (its size taken in points).
        /// </summary>
        public static implicit operator SharedFont(System.Drawing.Font font)
        {
            if (font == null)
            {
                return null;
            }
            return new SharedFont(font.FontFamily.Name, font.SizeInPoints, font.Bold, font.Italic) { Underline = font.Underline, Strikeout = font.Strikeout };
        }

        public static bool operator ==(SharedFont font1, SharedFont font2)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(font1, font2))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)font1 == null) || ((object)font2 == null))
            {
                return false;
            }

            // Return true if the fields match:
            return font1.Equals(font2);
        }

        public static bool operator !=(SharedFont font1, SharedFont font2)
        {
            return !(font1 == font2);
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }

            SharedFont pf = obj as SharedFont;
            return this.Equals(pf);
        }

        public override int GetHashCode()
        {
            return Family.GetHashCode() ^ ((int)Height) ^ ((int)Size) ^ ((int)SizeInPoints) ^ (Strikeout ? 0 : 0x12345678) ^ ((int)Style) ^ (Underline ? 0 : 0x23456789) ^ ((int)Weight);
        }
    }

    /// <summary>
    /// A generic struct implementing pseudo-array containing item of type T.
    /// If it is constructed from single item <see cref="SingleItemArrayConverter{T}"/>,
    /// all indices access the same one instance, otherwise behaviours like normal array.
    /// </summary>
    public struct SingleItemArrayConverter<T>
    {
        private T[] m_items;
        private bool m_bIsArray;
        public bool IsArray { get { return m_bIsArray; } }

        public static implicit operator SingleItemArrayConverter<T>(T item)
        {
            return new SingleItemArrayConverter<T>() { m_items = new T[] { item }, m_bIsArray = false };
        }

        public static implicit operator SingleItemArrayConverter<T>(T[] items)
        {
            return new SingleItemArrayConverter<T>() { m_items = items, m_bIsArray = true };
        }

        public static implicit operator T[](SingleItemArrayConverter<T> array)
        {
            return array.m_items;
        }

        public static implicit operator T(SingleItemArrayConverter<T> array)
        {
            return array[0];
        }

        /// <summary>
        /// Allows to index this object as pseudo-array.
        /// </summary>
        public T this[int index]
        {
            get
            {
                var itemsLength = m_items.Length;
                if (index < itemsLength)
                {
                    return m_items[index];
                }

                return m_items[itemsLength - 1];
            }
            set
            {
                index = Math.Min(index, m_items.Length - 1);
                m_items[index] = value;
            }
        }
    }

    /// <summary>
    /// A wrap class that allows to pass either single-item argb color or argb color array to a rendering method.
    /// </summary>
    public struct ArgbColorArray
    {
        private int[] m_iColors;

        public static implicit operator ArgbColorArray(int color)
        {
            return new ArgbColorArray() { m_iColors = new int[] { color } };
        }

        public static implicit operator ArgbColorArray(int[] colors)
        {
            return new ArgbColorArray() { m_iColors = colors };
        }

        public static implicit operator int[] (ArgbColorArray array)
        {
            return array.m_iColors;
        }

        public static implicit operator int(ArgbColorArray colorArray)
        {
            return colorArray[0];
        }

        public int Length
        {
            get
            {
                return m_iColors.Length;
            }
        }

        public int this[int index]
        {
            get
            {
                var size = m_iColors.Length;
                if (index < size)
                {
                    return m_iColors[index];
                }

                return m_iColors[size - 1];
            }
            set
            {
                index = Math.Min(index, m_iColors.Length - 1);
                m_iColors[index] = value;
            }
        }
    }
}
