using System.ComponentModel;
namespace Arction.LightningChartUltimate {
	/// <summary>
	/// Additional draw data info required by Line thickness rendering.
	/// </summary>
	[Description("Line style draw data info.")]
	struct LineStyleDrawDataInfo {
		/// <summary>
		/// Amount of primtivive indices required to draw line.
		/// </summary>
		[Description("Primitive count for line.")]
		public int PrimitiveCountForLine;
		/// <summary>
		/// Amount of primtivive indices required to draw joint.
		/// </summary>
		[Description("Primitive count for joint.")]
		public int PrimitiveCountForJoint;
	}
}
