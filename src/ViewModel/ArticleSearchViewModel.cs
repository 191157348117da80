/*
 * Coordinates the search page by owning the result list, the filter and an optional details page.
 * Filter results and text searches both end in ShowArticles, which keeps the unsorted list, sorts
 * it by the selected definition, hands it to the result list and closes any open details. A text
 * search first calls ResetFilters(false), then searches the articles of the selected region. A
 * database choice from the filter is forwarded through DatabaseSelected, and sort changes are
 * ignored while _changingDatabase is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dial.PlugIns.Backend.ArticleSearch;
using Dial.PlugIns.Backend.ResultList;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugInComponents.Model;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    internal class ArticleSearchViewModel : ViewModelBase
    {
        private readonly DatabaseAccess _databaseAccess;
        private readonly LoggingController _loggingController;
        private readonly StatisticsController _statisticsController;
        private readonly LocalizedConfiguration _config;
        private readonly ArticleSorter _articleSorter;
        private readonly List<SearchTableLocationInformation> _searchTablePaths;
        private readonly bool _demoMode;

        /// <summary>
        /// The last unsorted result, kept so a sort change can reorder it without searching again.
        /// </summary>
        private List<Article> _articles;
        private SortDefinition _selectedSortDefinition;
        private string _searchText;
        private ArticleDetailsViewModel _articleDetails;
        /// <summary>
        /// Set when the filter reports a database selection; while it is true, sort changes are
        /// ignored.
        /// </summary>
        private bool _changingDatabase;

        public ICommand TextSearchCommand { get; set; }
        public ICommand TextSearchButtonCommand { get; set; }
        public ICommand ResetTextSearchButtonCommand { get; set; }
        public ICommand SortArticleListCommand { get; set; }

        public ArticleListViewModel ArticleList { get; set; }
        public FilterViewModel Filter { get; set; }
        public List<SortDefinition> Sorting { get; set; }
        public SortDefinition SelectedSortDefinition
        {
            get => _selectedSortDefinition;
            set
            {
                _selectedSortDefinition = value;
                RaisePropertyChanged(nameof(SelectedSortDefinition));
            }
        }
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }
        public ArticleDetailsViewModel ArticleDetails
        {
            get => _articleDetails;
            set
            {
                _articleDetails = value;
                RaisePropertyChanged(nameof(ArticleDetails));
            }
        }


        public ArticleSearchViewModel(
            DatabaseAccess databaseAccess,
            LocalizedConfiguration config,
            LoggingController loggingController,
            StatisticsController statisticsController,
            List<SearchTableLocationInformation> searchTablePaths,
            bool demoMode)
        {
            _databaseAccess = databaseAccess;
            _config = config;
            _loggingController = loggingController;
            _statisticsController = statisticsController;
            _searchTablePaths = searchTablePaths;
            _demoMode = demoMode;
            _articleSorter = new ArticleSorter();

            // Order matters: SelectedSortDefinition must exist before any result is sorted, and
            // ArticleList must exist before LoadFilter subscribes a handler that shows results in
            // it.
            LoadSorting();

            InitializeCommands();

            InitializeArticleList();

            LoadFilter();
        }

        private void InitializeCommands()
        {
            TextSearchCommand = new RelayCommand(TextSearch);
            TextSearchButtonCommand = new RelayCommand(param =>
            {
                SearchArticlesForText(SearchText);
            });
            ResetTextSearchButtonCommand = new RelayCommand(param =>
            {
                ResetTextSearch();
            });
            SortArticleListCommand = new RelayCommand(param =>
            {
                ChangeSortOrder();
            });
        }

        private void InitializeArticleList()
        {
            var newArticleList = new ArticleListViewModel(_databaseAccess, _statisticsController);

            newArticleList.ShowArticle += ShowArticleDetails;

            ArticleList = newArticleList;
        }

        private void LoadFilter()
        {
            // The filter gets the same search table locations, and its events are wired below so
            // its results, resets and database choices reach this view model.
            Filter = new FilterViewModel(_databaseAccess, _config, _loggingController, _searchTablePaths);

            Filter.ShowResult += result =>
            {
                ShowArticles(result);

                // A filter-driven result replaces any text search, so the search box is cleared;
                // text searches call ShowArticles directly and keep their text.
                SearchText = "";
            };
            Filter.ResetArticleSearch += ResetArticleSearch;
            Filter.DatabaseSelected += InvokeDatabaseSelected;
        }
        private void LoadSorting()
        {
            var articleSortOrder = new ArticleSortOrder();
            Sorting = articleSortOrder.SortOrder;
            // SortOrder must hold at least one definition, because First throws on an empty list.
            SelectedSortDefinition = Sorting.First();
        }
        private void ShowArticles(List<Article> articles)
        {
            _articles = articles;
            var sortedArticles = _articleSorter.SortArticles(articles, SelectedSortDefinition);
            ArticleList.ShowArticles(sortedArticles);

            ArticleDetails = null;
        }
        /// <summary>
        /// A new details view model is built for each request, and its Close event clears
        /// ArticleDetails.
        /// </summary>
        private void ShowArticleDetails(int articleId)
        {
            var newArticleDetails = new ArticleDetailsViewModel(
                _databaseAccess,
                articleId,
                _config,
                _loggingController,
                _statisticsController,
                _demoMode);

            newArticleDetails.Close += () =>
            {
                ArticleDetails = null;
            };

            ArticleDetails = newArticleDetails;
        }
        private void TextSearch(object param)
        {
            // Acts only while Return is held down; a parameter that is not a string becomes null
            // and so leads to a search reset.
            if (Keyboard.IsKeyDown(Key.Return))
            {
                var searchText = param as string;
                SearchArticlesForText(searchText);
            }
        }
        private void SearchArticlesForText(string searchValue)
        {
            // Blank or whitespace text means no text search, so the filter's own search reset runs
            // instead.
            if (string.IsNullOrWhiteSpace(searchValue))
            {
                Filter.ResetSearch();
                return;
            }

            // The text search runs over GetArticlesFromSelectedRegion after ResetFilters(false),
            // not over the list currently shown.
            Filter.ResetFilters(false);

            var filteredArticles = Filter.GetArticlesFromSelectedRegion();

            var result = new TextSearch().SearchByText(filteredArticles, searchValue);

            ShowArticles(result);
        }
        /// <summary>
        /// Raised by the filter on reset; it closes the details and clears the search box.
        /// </summary>
        private void ResetArticleSearch()
        {
            ArticleDetails = null;
            SearchText = "";
        }
        private void ResetTextSearch()
        {
            // There is nothing to reset when no text was entered.
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                Filter.ResetSearch();
            }
        }
        private void ChangeSortOrder()
        {
            if (_changingDatabase)
            {
                return;
            }

            // Re-sorts the stored result with the newly selected definition; no search is
            // repeated.
            var sortedArticles = _articleSorter.SortArticles(_articles, SelectedSortDefinition);
            ArticleList.ShowArticles(sortedArticles);

            ArticleDetails = null;
        }

        public event Action<SearchTableLocationInformation> DatabaseSelected;

        private void InvokeDatabaseSelected(SearchTableLocationInformation database)
        {
            // The flag is set before forwarding, so any sort-change command raised during the
            // switch is ignored.
            this._changingDatabase = true;
            DatabaseSelected?.Invoke(database);
        }
    }
}
