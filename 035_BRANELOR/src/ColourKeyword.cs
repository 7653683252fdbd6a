/*
 * Fills the keyword's lines with colour definitions from ColourNamer.StandardColourNames, two
 * lines per colour: the quoted name, then its red, green and blue values separated by spaces.
 */
using System;
using BRANELOR.Cyrarex.PreKey;
using BRANELOR.Cyrarex.Util;

/// <summary>
/// Defines the <see cref="ColourKeyword" /> type.
/// </summary>
internal sealed class ColourKeyword : Keyword
{
    /// <summary>
    /// Intialize
    /// </summary>
    public ColourKeyword()
        : base(DecodeCache.DecodeString(-1542699401))
    {
    }

    /// <summary>
    /// Add all available color
    /// </summary>
    internal void AddColourNames()
    {
        foreach(var color in ColourNamer.StandardColourNames)
        {
            this.Lines.Add(string.Format("'{0}'", color.Item1));
            this.Lines.Add(string.Format("{0} {1} {2}", color.Item2.R, color.Item2.G, color.Item2.B));
            // A name containing an underscore gets a second entry, upper-cased with underscores
            // turned into spaces, so "a_b" also yields 'A B' with the same RGB line.
            if (color.Item1.Contains("_", StringComparison.OrdinalIgnoreCase))
            {
                string newColorName = color.Item1.ToUpper().Replace('_', ' ');
                this.Lines.Add(string.Format("'{0}'", newColorName));
                this.Lines.Add(string.Format("{0} {1} {2}", color.Item2.R, color.Item2.G, color.Item2.B));
            }
        }
    }
}
