// Stand-in for the Ookii.Dialogs.Wpf package, which is not served here: hands on to the WinForms
// folder browser.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; }

        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = SelectedPath })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
