
namespace Arction.Wpf.Charting
{
}
