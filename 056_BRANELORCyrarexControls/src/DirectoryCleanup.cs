namespace BRANELOR.Cyrarex.Controls
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Lists the files under a folder, each with a box to tick; Delete removes the files ticked.
    /// </summary>
    public class DirectoryCleanup : Window
    {
        private readonly ListBox _files = new ListBox { SelectionMode = SelectionMode.Multiple, MinHeight = 300, MinWidth = 500 };

        public DirectoryCleanup(string rootPath, Window owner)
        {
            Title = "Directory Cleanup - " + rootPath;
            Owner = owner;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            foreach (var file in Directory.EnumerateFiles(rootPath, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                _files.Items.Add(new CheckBox { Content = file.Substring(rootPath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), Tag = file });

            var delete = new Button { Content = "Delete", Width = 75, Margin = new Thickness(0, 0, 8, 0) };
            delete.Click += (sender, e) => DeleteTicked();
            var close = new Button { Content = "Close", Width = 75, IsCancel = true };
            close.Click += (sender, e) => Close();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            buttons.Children.Add(delete);
            buttons.Children.Add(close);
            var panel = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(_files);
            Content = panel;
        }

        private void DeleteTicked()
        {
            var ticked = _files.Items.OfType<CheckBox>().Where(c => c.IsChecked == true).ToList();
            if (ticked.Count == 0 || MessageBox.Show(this, string.Format("Delete {0} file(s)?", ticked.Count), "Directory Cleanup",
                    MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;
            foreach (var box in ticked)
            {
                try
                {
                    File.Delete((string)box.Tag);
                    _files.Items.Remove(box);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, string.Format("Cannot delete {0}:{1}{2}", box.Tag, Environment.NewLine, ex.Message), "Directory Cleanup", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }
    }
}
