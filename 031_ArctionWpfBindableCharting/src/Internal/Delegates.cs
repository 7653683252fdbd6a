namespace Arction.Wpf.BindableCharting.Internal
{
  // generic Action(void)
  internal delegate void VoidAction();
}
