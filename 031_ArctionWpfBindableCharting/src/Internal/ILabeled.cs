/*
 * Contract for objects that expose a readable and writable text label.
 */
namespace Arction.Wpf.BindableCharting.Internal
{
  internal interface ILabeled
  {
    string Label { get; set; }
  }
}
