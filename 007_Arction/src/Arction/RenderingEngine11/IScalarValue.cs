/*
 * Lets any implementer expose a single readable and writable float value.
 */
namespace Arction.RenderingEngine11
{
    internal interface IScalarValue
    {
        float Value { get; set; }
    }
}
