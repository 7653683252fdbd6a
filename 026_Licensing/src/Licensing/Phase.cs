/*
 * Internal three-member enumeration where None is the default zero, Value1 is 1 and Value2 is 2.
 */
namespace Licensing
{
	internal enum Phase
	{
		None,
		Value1,
		Value2
	}
}
