namespace Arction.LightningChartUltimate
{
		/// <summary>
		/// Corners of 3D box.
		/// FTL = Front-Top-Left
		/// BTR = Back-Top-Right
		/// and so on.
		/// </summary>
		struct BoxCorners {
				/// <summary>
				/// Fields are ordered front face first, then back face, each as top-left,
				/// top-right, bottom-left, bottom-right.
				/// </summary>
				internal SlimDX.Vector3 FTL;
				internal SlimDX.Vector3 FTR;
				internal SlimDX.Vector3 FBL;
				internal SlimDX.Vector3 FBR;
				internal SlimDX.Vector3 BTL;
				internal SlimDX.Vector3 BTR;
				internal SlimDX.Vector3 BBL;
				internal SlimDX.Vector3 BBR;
		}
}
