/*
 * Exposes the keyword id and item that mapping checks compare against.
 */
namespace BRANELOR.Cyrarex.FastInterface
{
    interface ISingleMappable
    {
        byte KeywordId { get; }
        
        string Item { get; }
    }
}
