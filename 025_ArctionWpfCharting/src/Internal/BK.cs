// Written from its one use (project1.cs: IConfiguratorElement.ConfigItem, which nothing implements): the item a
// configurator element edits. Nothing reads a member of it.
namespace Arction.Wpf.Charting.Internal
{
    internal class BK
    {
    }
}
