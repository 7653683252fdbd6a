/*
 * Holds the clipboard image format name in one static string.
 */
using System.Windows;
using A;

namespace A
{
	internal static class ClipboardFormats
	{
		internal static string ImageFormatName = FN.C(26261);
	}
}
