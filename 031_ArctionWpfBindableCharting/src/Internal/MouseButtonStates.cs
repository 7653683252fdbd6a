/*
 * Captures the five mouse button states from one mouse event, so two captures can be compared for
 * a change or checked for any pressed button.
 */
using System.Windows.Input;

namespace Arction.Wpf.BindableCharting.Internal
{
  internal struct MouseButtonStates
  {
    private MouseButtonState Left;
    private MouseButtonState Middle;
    private MouseButtonState Right;
    private MouseButtonState XButton1;
    private MouseButtonState XButton2;

    public MouseButtonStates(MouseEventArgs args)
    {
      this.Left = args.LeftButton;
      this.Middle = args.MiddleButton;
      this.Right = args.RightButton;
      this.XButton1 = args.XButton1;
      this.XButton2 = args.XButton2;
    }

    /// <summary>
    /// Two captures are equal only when every one of the five buttons matches.
    /// </summary>
    public static bool operator ==(MouseButtonStates first, MouseButtonStates second) => first.Left == second.Left && first.Middle == second.Middle && first.Right == second.Right && first.XButton1 == second.XButton1 && first.XButton2 == second.XButton2;

    /// <summary>
    /// In WPF, Released is 0 and Pressed is 1, so a state above Released means pressed; the != test
    /// on XButton2 gives the same result.
    /// </summary>
    public bool AnyPressed() => this.Left > MouseButtonState.Released || this.Middle > MouseButtonState.Released || this.Right > MouseButtonState.Released || this.XButton1 > MouseButtonState.Released || this.XButton2 != MouseButtonState.Released;

    public static bool operator !=(MouseButtonStates first, MouseButtonStates second) => !(first == second);

    /// <summary>
    /// Uses ValueType's field-by-field equality over the same five fields that == compares.
    /// </summary>
    public override bool Equals(object obj) => base.Equals(obj);

    public override int GetHashCode() => base.GetHashCode();

    public override string ToString() => base.ToString();
  }
}
