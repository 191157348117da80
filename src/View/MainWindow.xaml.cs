using System.Windows;
using System.Windows.Controls;
using Dial.PlugIns.Standard.Offline.ViewModel;

namespace Dial.PlugIns.Standard.Offline.View
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only a change from one sort order to another is the user's choice; filling or clearing the
        /// box through its binding leaves one side empty.
        /// </summary>
        private void SortComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && e.RemovedItems.Count > 0)
            {
                ((ArticleSearchViewModel)((FrameworkElement)sender).DataContext).SortArticleListCommand.Execute(null);
            }
        }
    }
}
