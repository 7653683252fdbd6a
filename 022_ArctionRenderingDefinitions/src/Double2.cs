namespace Arction.RenderingDefinitions
{
}
