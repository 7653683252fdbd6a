using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Gradient fill type.
	/// </summary>
	[Serializable]
    [Description("Gradient fill type.")]
	public enum GradientFill
	{
		/// <summary>
		/// Linear
		/// </summary>
		[Description("Linear.")]
		Linear,

		/// <summary>
		/// Reflective
		/// </summary>
		[Description("Reflective.")]
		Reflective,

		/// <summary>
		/// Cylindrical (Horizontal)
		/// </summary>
		[Description("Cylindrical (Horizontal).")]
		Cylindrical,

        /// <summary>
        /// Lift (Vertical).
        /// </summary>
        [Description("Lift (Vertical).")]
        Lift
	}
}
