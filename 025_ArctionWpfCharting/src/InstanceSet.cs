// Written from its callers (012's tile layer collects them and hands them to the rendering engine to release): a
// set of instanced draw data of the engine.
namespace Arction.Wpf.Charting
{
    internal class InstanceSet
    {
    }
}
