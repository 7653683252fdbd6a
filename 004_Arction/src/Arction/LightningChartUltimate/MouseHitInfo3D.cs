using System;
using System.Windows.Forms;
using System.ComponentModel;
namespace Arction.LightningChartUltimate
{
		/// <summary>
		/// Struct used to communicate hit info from mouse event when clicked on objects that are rendered in 3D space.
		/// </summary>
		[Description("Mouse hit info for 3D.")]
		struct MouseHitInfo3D
		{
			/// <summary>
			/// Object attached to mouse operation, never null.
			/// </summary>
			[Description("Object attached to mouse operation.")]
			public object MousedObject;
			/// <summary>
			/// Hit distance.
			/// </summary>
			[Description("Hit distance.")]
			public float HitDistance;
			/// <summary>
			/// The mouse button which was pressed.
			/// </summary>
			[Description("The mouse button which was pressed.")]
			public MouseButtons Button;
		}
}
