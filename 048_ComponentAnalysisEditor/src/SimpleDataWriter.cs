/*
 * Declares a writer type implementing IDataWriter, with no members.
 */
namespace ComponentAnalysisEditor
{
    internal class SimpleDataWriter : IDataWriter
    {
        
    }
}
