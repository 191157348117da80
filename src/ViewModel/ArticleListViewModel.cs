/*
 * Holds the result list shown to the user. ShowArticles converts database articles into
 * ResultListArticle items on a background task and publishes them through Articles. It then
 * selects the first item and, from the second call on, shows a notification. Both commands take an
 * article id as their parameter: one passes it to DatabaseAccess.SendToDialux and records a
 * statistic, the other raises ShowArticle for the owning view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Dial.PlugIns.Backend.ResultList;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;

using DatabaseArticle = Dial.PlugInComponents.Model.Article;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    internal class ArticleListViewModel : ViewModelBase
    {
        private readonly DatabaseAccess _databaseAccess;
        private readonly StatisticsController _statisticsController;
        private readonly ArticleToResultListArticleConverter _articleConverter;
        /// <summary>
        /// False until the first ShowArticles call finishes, so the initial load does not trigger
        /// the notification.
        /// </summary>
        private bool _loaded;
        private Visibility _notificationVisibility;
        private IEnumerable<ResultListArticle> _articles;
        private ResultListArticle _selectedItem;

        public Visibility NotificationVisibility
        {
            get => this._notificationVisibility;
            set
            {
                _notificationVisibility = value;
                RaisePropertyChanged(nameof(NotificationVisibility));
            }
        }
        public ICommand SendToDialuxCommand { get; set; }
        public ICommand ViewArticleCommand { get; set; }

        public IEnumerable<ResultListArticle> Articles
        {
            get => this._articles;
            set
            {
                this._articles = value;
                RaisePropertyChanged(nameof(Articles));
            }
        }

        public ResultListArticle SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public ArticleListViewModel(DatabaseAccess databaseAccess, StatisticsController statisticsController)
        {
            NotificationVisibility = Visibility.Hidden;
            _databaseAccess = databaseAccess;
            _statisticsController = statisticsController;
            _articleConverter = new ArticleToResultListArticleConverter();
            SendToDialuxCommand = new RelayCommand(SendToDialux);
            ViewArticleCommand = new RelayCommand(ViewArticle);
        }

        /// <summary>
        /// This method is async void, so callers cannot await it and Articles changes some time
        /// after the call returns. After the await it resumes on the caller's synchronization
        /// context, so the property setters run where ShowArticles was called.
        /// </summary>
        public async void ShowArticles(List<DatabaseArticle> articles)
        {
            var convertedArticles = await Task.Run(() =>
            {
                return articles.Select(article => this._articleConverter.ConvertArticle(article)).ToList();
            });

            Articles = convertedArticles;

            // An empty result leaves SelectedItem at its previous value.
            if (Articles.Any()) SelectedItem = Articles.First();

            if (_loaded)
            {
                NotificationVisibility = Visibility.Visible;
            }
            else
            {
                _loaded = true;
            }
        }

        private void SendToDialux(object value)
        {
            // Convert.ToInt32 turns a null parameter into 0, which the check below ignores, and a
            // non-numeric string throws FormatException; for example, "42" becomes 42 and is sent.
            int articleId = Convert.ToInt32(value);

            if (articleId > 0)
            {
                this._databaseAccess.SendToDialux(articleId);
                _statisticsController.SendStatisticEntry(
                    Dial.Css.Api.Client.PlugIns.Enums.PlugInAction.SearchAndLoadInProject, 
                    this._databaseAccess.Articles[articleId]);
            }
        }

        private void ViewArticle(object value)
        {
            int articleId = Convert.ToInt32(value);

            // Ids of zero or below are treated as no article.
            if (articleId > 0)
            {
                InvokeShowArticle(articleId);
            }
        }

        /// <summary>
        /// Raised with the chosen article id; ArticleSearchViewModel responds by opening a details
        /// page for it.
        /// </summary>
        public event Action<int> ShowArticle;

        private void InvokeShowArticle(int articleId)
        {
            ShowArticle?.Invoke(articleId);
        }
    }
}
