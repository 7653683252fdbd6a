/*
 * Horizontal placement of a title; the members take the implicit values 0, 1 and 2.
 */
namespace Arction.Wpf.BindableCharting.Internal
{
  internal enum TitleAlignment
  {
    Left,
    Center,
    Right
  }
}
