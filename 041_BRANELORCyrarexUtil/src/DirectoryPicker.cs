using System.Windows.Forms;

namespace BRANELOR.Cyrarex.Util
{
    public static class DirectoryPicker
    {
        /// <summary>
        /// Lets the user pick a folder, starting at the given one; true and the folder when the
        /// user confirmed.
        /// </summary>
        public static bool PickDirectory(ref string directory)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = directory ?? string.Empty;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                directory = dialog.SelectedPath;
                return true;
            }
        }
    }
}
