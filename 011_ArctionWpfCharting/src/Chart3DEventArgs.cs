using Arction.Wpf.Charting.Primitives;

namespace Arction.Wpf.Charting
{
}
