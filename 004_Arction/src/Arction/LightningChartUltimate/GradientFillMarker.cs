using System.Runtime.InteropServices;
using System.ComponentModel;
namespace Arction.LightningChartUltimate {
		/// <summary>
		/// Gradient fill marker.
		/// NOTE: ADVANCED PROPERTY.
		/// Regular users don't need to use it.
		/// </summary>
		[ComVisible(true)]
		[Description("Gradient fill type.")]
			public enum GradientFillMarker {
				/// <summary>
				/// No gradient, solid fill.
				/// </summary>
				[Description("Solid fill, no gradient.")]
				Solid = 0,
				/// <summary>
				/// Linear gradient.
				/// </summary>
				[Description("Linear gradient.")]
				Linear,
				/// <summary>
				/// Edge gradient. Colors are gradiented towards area edges like ellipse.
				/// </summary>
				[Description("Gradient is shaded towards area edges like ellipse.")]
				Edge,
		}
}
