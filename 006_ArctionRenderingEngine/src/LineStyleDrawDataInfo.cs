using System.ComponentModel;

namespace Arction.RenderingEngine
{
	/// <summary>
	/// Primitive counts that a line style needs, from RenderingEngineBase.GetLineStyleDrawDataInfo.
	/// </summary>
	[Description("Line style draw data info.")]
	internal struct LineStyleDrawDataInfo
	{
		[Description("Primitive count for line.")]
		public int PrimitiveCountForLine;
		[Description("Primitive count for joint.")]
		public int PrimitiveCountForJoint;
	}
}
