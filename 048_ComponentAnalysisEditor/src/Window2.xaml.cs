using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Controls;

namespace ComponentAnalysisEditor
{
    /// <summary>
    /// Edits a peak table workbook (Export writes it, Import reads it back): ISTD, calibration
    /// target and comments are typed here.
    /// </summary>
    public partial class Window2 : Window
    {
        private string filePath;
        private bool isDirty;

        public Window2()
        {
            InitializeComponent();
            UpdateStatus();
        }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Filter = "Excel File(*.xlsx)|*.xlsx|All Files(*.*)|*.*",
                FilterIndex = 1
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            WorkbookView.GetLock();
            try
            {
                WorkbookView.ActiveWorkbook = SpreadsheetGear.Factory.GetWorkbook(dialog.FileName);
                filePath = dialog.FileName;
                isDirty = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Spreadsheet の読み込みに失敗しました: " + ex.Message);
            }
            finally
            {
                WorkbookView.ReleaseLock();
            }
            UpdateStatus();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Spreadsheet の保存に失敗しました: " + ex.Message);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WorkbookView_RangeChanged(object sender, RangeChangedEventArgs e)
        {
            isDirty = true;
            UpdateStatus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!isDirty)
            {
                return;
            }

            MessageBoxResult result = MessageBox.Show(
                "Spreadsheet に未保存の変更があります。保存しますか？",
                "Edit spreadsheet",
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);

            if (result == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
            }
            else if (result == MessageBoxResult.Yes)
            {
                try
                {
                    Save();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Spreadsheet の保存に失敗しました: " + ex.Message);
                    e.Cancel = true;
                }
            }
        }

        private void Save()
        {
            if (filePath == null)
            {
                return;
            }

            WorkbookView.GetLock();
            try
            {
                WorkbookView.ActiveWorkbook.SaveAs(filePath, FileFormat.OpenXMLWorkbook);
            }
            finally
            {
                WorkbookView.ReleaseLock();
            }
            isDirty = false;
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            string name = filePath == null ? "(no file)" : Path.GetFileName(filePath);
            StatusText.Text = name + (isDirty ? " *" : "");
            Title = "Edit spreadsheet - " + name + (isDirty ? " *" : "");
        }
    }
}
