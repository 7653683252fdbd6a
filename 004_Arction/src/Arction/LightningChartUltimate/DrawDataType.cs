/*
 * Two enumerations of draw data kinds, one for 2D and one for 3D; the same names have different
 * numbers in each, so values cannot be cast between them.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace Arction.LightningChartUltimate
{
		/// <summary>
		/// Draw data type.
		/// </summary>
		[ComVisible(true)]
		[Description("Draw data type.")]
		internal enum DrawDataType {
				/// <summary>
				/// Numbering starts at 1, so a default value of 0 matches no member.
				/// </summary>
				LineListPrimitives = 1,
				LineStripPrimitives = 2,
				LinesDxLine = 3,
				LineStripDxLine = 4,
				TriangleListPrimitives = 5,
				TexturedTriangleListPrimitives = 6,
				Dots = 7,
		}
		/// <summary>
		/// Draw data type.
		/// </summary>
		enum DrawDataType3D
		{
			TriangleListPrimitives = 0,
			TexturedTriangleListPrimitives = 1,
			LineListPrimitives = 2,
			LineStripPrimitives = 3,
			LinesDxLine = 4,
			LineStripDxLine = 5,
			Dots = 6,
			Mesh = 7,
		}
}
