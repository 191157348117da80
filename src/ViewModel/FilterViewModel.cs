/*
 * Data moves in one direction. The selected region picks the region's articles, LoadFilterLists
 * builds fresh option lists and ranges from them, and every change in a list or range calls
 * ShowFilteredArticles, which reports the matching articles through ShowResult. A region choice is
 * saved in the settings, while a database choice is only announced through DatabaseSelected. The
 * _resetting flag turns the many change callbacks of a reset into none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Properties;
using Dial.PlugInComponents.Model;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    /// <summary>
    /// Filters the articles of the selected region: an article is shown when it matches every option
    /// list and its flux and power lie within the two ranges.
    /// </summary>
    public class FilterViewModel : ViewModelBase
    {
        /// <summary>
        /// Fixed for the life of this instance; SelectedDatabase does not replace it.
        /// </summary>
        private readonly DatabaseAccess _databaseAccess;
        private SearchTableLocationInformation _selectedDatabase;
        private string _selectedRegion;
        /// <summary>
        /// The articles of the selected region, built again on each region change; both the filters
        /// and the unfiltered result start from this list.
        /// </summary>
        private List<Article> _regionArticles;
        private bool _resetting;

        public ICommand ResetSearchCommand { get; set; }
        public List<SearchTableLocationInformation> Databases { get; set; }
        public List<string> Regions { get; set; }
        public FilterList Group1 { get; set; }
        public FilterList Group2 { get; set; }
        public FilterList ProductTypes { get; set; }
        public FilterList Applications { get; set; }
        public FilterList MountingTypes { get; set; }
        public FilterList LightDistributions { get; set; }
        public FilterList LightDistributionTypes { get; set; }
        public FilterList LightColours { get; set; }
        public FilterList Shapes { get; set; }
        public FilterList Ips { get; set; }
        public FilterList Iks { get; set; }
        public FilterList Labels { get; set; }
        public FilterList LampTypes { get; set; }
        public FilterList Sockets { get; set; }
        public FilterList EmergencyLighting { get; set; }
        public FilterList EmergencyPowerSupplies { get; set; }
        public FilterRange Flux { get; set; }
        public FilterRange Power { get; set; }

        /// <summary>
        /// Choosing another database only announces it; the start opens it and builds a new search.
        /// </summary>
        public SearchTableLocationInformation SelectedDatabase
        {
            get => _selectedDatabase;
            set
            {
                // A null value, or the current database object chosen again, is ignored, so
                // binding the same item again does not reopen it.
                if (value == null || value == _selectedDatabase)
                {
                    return;
                }

                _selectedDatabase = value;
                RaisePropertyChanged(nameof(SelectedDatabase));
                InvokeDatabaseSelected(value);
            }
        }

        public string SelectedRegion
        {
            get => _selectedRegion;
            set
            {
                // Nothing checks the value against Regions. A region that no article carries gives
                // no options, 0 to 0 ranges and an empty result.
                _selectedRegion = value;
                // Saved before the lists are built again, so the constructor picks this region
                // next time, as long as the database still has it.
                Settings.Default.LastRegion = value;
                Settings.Default.Save();
                LoadFilterLists();
                // The whole region is shown, which fits the new lists having nothing selected.
                InvokeShowResult(GetArticlesFromSelectedRegion());
            }
        }

        /// <summary>
        /// A new array on every read, so it always holds the lists made by the last
        /// LoadFilterLists. Flux and Power are not in it and are checked on their own.
        /// </summary>
        private IEnumerable<FilterList> FilterLists => new[]
        {
            Group1, Group2, ProductTypes, Applications, MountingTypes, LightDistributions, LightDistributionTypes, LightColours,
            Shapes, Ips, Iks, Labels, LampTypes, Sockets, EmergencyLighting, EmergencyPowerSupplies
        };

        public FilterViewModel(
            DatabaseAccess databaseAccess,
            LocalizedConfiguration config,
            LoggingController loggingController,
            List<SearchTableLocationInformation> searchTablePaths)
        {
            _databaseAccess = databaseAccess;
            Databases = searchTablePaths;
            _selectedDatabase = databaseAccess.Database;
            // The regions of all articles in the database, with duplicates removed and sorted.
            Regions = databaseAccess.Articles.Values.SelectMany(x => x.Regions).Distinct().OrderBy(x => x).ToList();
            // When the saved region is not in this database, the first region is used; with no
            // articles this gives null and every list stays empty.
            _selectedRegion = Regions.Contains(Settings.Default.LastRegion) ? Settings.Default.LastRegion : Regions.FirstOrDefault();
            // Uses the backing field rather than SelectedRegion, so building the object neither
            // saves the settings nor raises ShowResult, which can have no handler yet.
            LoadFilterLists();
            ResetSearchCommand = new RelayCommand(param => ResetSearch());
        }

        private void LoadFilterLists()
        {
            _regionArticles = _databaseAccess.Articles.Values.Where(x => x.Regions.Contains(_selectedRegion)).ToList();
            Group1 = CreateFilterList(x => x.Group1);
            Group2 = CreateFilterList(x => x.Group2);
            ProductTypes = CreateFilterList(x => x.ProductType);
            Applications = CreateFilterList(x => x.Application);
            MountingTypes = CreateFilterList(x => x.MountingType);
            LightDistributions = CreateFilterList(x => x.LightDistribution);
            LightDistributionTypes = CreateFilterList(x => x.LightDistributionType);
            LightColours = CreateFilterList(x => x.LightColour);
            Shapes = CreateFilterList(x => x.Shape);
            Ips = CreateFilterList(x => x.Ip);
            Iks = CreateFilterList(x => x.Ik);
            Labels = CreateFilterList(x => x.Label);
            LampTypes = CreateFilterList(x => x.LampType);
            Sockets = CreateFilterList(x => x.Socket);
            EmergencyLighting = CreateFilterList(x => x.EmergencyLighting);
            EmergencyPowerSupplies = CreateFilterList(x => x.EmergencyPowerSupply);
            // The ranges span only the region's articles; for example, fluxes of 800, 1200 and
            // 3000 give Flux 800 to 3000.
            Flux = new FilterRange(_regionArticles.Select(x => x.Flux), ShowFilteredArticles);
            Power = new FilterRange(_regionArticles.Select(x => x.Power), ShowFilteredArticles);

            // An empty name tells the view that every property has changed.
            RaisePropertyChanged(string.Empty);
        }

        private FilterList CreateFilterList(Func<Article, string> value)
        {
            return new FilterList(_regionArticles, value, ShowFilteredArticles);
        }

        private void ShowFilteredArticles()
        {
            // Muted while ResetFilters runs, so a reset does not filter and report again for each
            // list and range it clears.
            if (_resetting)
            {
                return;
            }

            // All conditions must hold together: every option list must match, and both values
            // must lie within their ranges, bounds included.
            InvokeShowResult(_regionArticles.Where(x =>
                FilterLists.All(list => list.Matches(x)) && Flux.Contains(x.Flux) && Power.Contains(x.Power)).ToList());
        }

        /// <summary>
        /// Clears every selection and range; only when asked does it show the region's articles.
        /// </summary>
        public void ResetFilters(bool showResult)
        {
            // Clearing 16 lists and resetting two ranges can fire up to 20 change callbacks, and
            // this flag makes them all do nothing.
            _resetting = true;
            foreach (var filterList in FilterLists)
            {
                filterList.SelectedOption = null;
            }
            Flux.Reset();
            Power.Reset();
            _resetting = false;

            if (showResult)
            {
                InvokeShowResult(GetArticlesFromSelectedRegion());
            }
        }

        public void ResetSearch()
        {
            // Passes false because the region's articles are shown below, after the article search
            // has been reset, so the result is reported once.
            ResetFilters(false);
            InvokeResetArticleSearch();
            InvokeShowResult(GetArticlesFromSelectedRegion());
        }

        public List<Article> GetArticlesFromSelectedRegion()
        {
            // Returns a copy, so a handler can reorder or trim the list without changing the base
            // set of the filters.
            return _regionArticles.ToList();
        }

        public event Action<List<Article>> ShowResult;

        private void InvokeShowResult(List<Article> articles)
        {
            // When nothing is subscribed, the result is dropped.
            ShowResult?.Invoke(articles);
        }

        public event Action ResetArticleSearch;

        private void InvokeResetArticleSearch()
        {
            ResetArticleSearch?.Invoke();
        }

        public event Action<SearchTableLocationInformation> DatabaseSelected;

        private void InvokeDatabaseSelected(SearchTableLocationInformation database)
        {
            DatabaseSelected?.Invoke(database);
        }
    }
}
