/*
 * Two integers stored side by side as a mutable value type.
 */
namespace Arction.RenderingEngine11
{
	internal struct IntPair
	{
		public int First;
		public int Second;
	}
}
