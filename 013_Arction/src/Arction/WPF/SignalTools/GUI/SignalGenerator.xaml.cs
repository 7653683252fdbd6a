/*
 * Wraps a signal generator model in a user control: Generator is simply the control's DataContext,
 * so XAML bindings see the assigned model, and both page properties read and write the tab
 * control's selected index.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Arction.WPF.SignalTools;

namespace Arction.WPF.SignalTools.GUI
{
  public partial class SignalGenerator : UserControl
  {
    public SignalGenerator()
    {
      InitializeComponent();
    }

    [Browsable(true)]
    public Arction.WPF.SignalTools.SignalGenerator Generator
    {
      get
      {
        return this.DataContext as Arction.WPF.SignalTools.SignalGenerator;
      }
      set
      {
        this.DataContext = value;
      }
    }
    [Description("Gets or sets selected page in UI.")]
    public SelectedPage SelectedPage
    {
      get
      {
        // The tab index is cast straight to the enum, so enum values must follow tab order; e.g.
        // index 1 becomes the member whose value is 1.
        return (SelectedPage)PageTabs.SelectedIndex;
      }
      set
      {
        PageTabs.SelectedIndex = (int)value;
      }
    }
    [Description("Gets or sets selected page index in UI.")]
    public int SelectedPageIndex
    {
      get
      {
        return PageTabs.SelectedIndex;
      }
      set
      {
        PageTabs.SelectedIndex = value;
      }
    }
  }
}
