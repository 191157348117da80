/*
 * Drives a FilterViewModel over the Indoor sample database and records every list it shows through
 * ShowResult. The tests check how list options combine, how the flux and power ranges cut, how the
 * two resets behave, how a region switch works and when DatabaseSelected is raised. xUnit builds a
 * new instance for each test, so every test starts from a freshly constructed filter.
 */
using System.Collections.Generic;
using System.Linq;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Properties;
using Dial.PlugIns.Standard.Offline.ViewModel;
using Dial.PlugInComponents.Model;
using Xunit;

namespace Dial.PlugIns.Standard.Offline.Tests
{
    /// <summary>
    /// Over the indoor sample database, whose first region, Europe, holds articles 1 to 3.
    /// </summary>
    public class FilterViewModelTests
    {
        private readonly List<SearchTableLocationInformation> _databases = SampleDatabases.Find();
        /// <summary>
        /// Each list shown through ShowResult is appended here, so a test can check the latest
        /// result or that nothing new was shown.
        /// </summary>
        private readonly List<List<Article>> _results = new List<List<Article>>();
        private readonly FilterViewModel _filter;

        public FilterViewModelTests()
        {
            // Settings.Default outlives a single test, and
            // ARegionShowsOnlyItsArticlesAndIsRemembered writes LastRegion. It is reset before the
            // filter is built so a region chosen by one test cannot carry into the next.
            Settings.Default.LastRegion = "";
            var config = SampleDatabases.CreateConfiguration();
            _filter = new FilterViewModel(new DatabaseAccess(_databases[0], config), config,
                new LoggingController(config.ManufacturerOpkName), _databases);
            _filter.ShowResult += _results.Add;
        }

        /// <summary>
        /// Ids are sorted so the assertions ignore result order. Last throws
        /// InvalidOperationException if nothing has been shown yet.
        /// </summary>
        private int[] LastResult => _results.Last().Select(x => x.Id).OrderBy(x => x).ToArray();

        /// <summary>
        /// Single throws if the list has no option of that name, or has more than one.
        /// </summary>
        private static FilterOption Option(FilterList list, string name) => list.Options.Single(x => x.Name == name);

        [Fact]
        public void OptionsNarrowTheResultWithinAndAcrossLists()
        {
            // Options in one list widen the result, while lists narrow each other. Office gives 1
            // and 2, adding 4000 K keeps only 1, and adding Retail to Group1 brings in 3, because
            // 3 is Retail at 4000 K.
            Option(_filter.Group1, "Office").IsSelected = true;
            Assert.Equal(new[] { 1, 2 }, LastResult);

            _filter.LightColours.SelectedOption = Option(_filter.LightColours, "4000 K");
            Assert.Equal(new[] { 1 }, LastResult);

            Option(_filter.Group1, "Retail").IsSelected = true;
            Assert.Equal(new[] { 1, 3 }, LastResult);
        }

        [Fact]
        public void RangesLeaveOutTheArticlesOutsideThem()
        {
            // The flux range opens at 1500 for this region. Raising Lower to 2000 drops article 2,
            // and capping Power.Upper at 35 then drops article 3.
            Assert.Equal(1500, _filter.Flux.Minimum);

            _filter.Flux.Lower = 2000;
            Assert.Equal(new[] { 1, 3 }, LastResult);

            _filter.Power.Upper = 35;
            Assert.Equal(new[] { 1 }, LastResult);
        }

        [Fact]
        public void ResetFiltersShowsNothingUnlessAskedWhileResetSearchShowsTheRegion()
        {
            var resetArticleSearch = 0;
            _filter.ResetArticleSearch += () => resetArticleSearch++;
            Option(_filter.Group1, "Retail").IsSelected = true;
            _filter.Flux.Upper = 2000;
            // Results shown while the filters were being set are discarded, so only what the reset
            // calls show is checked.
            _results.Clear();

            // With false, the filters are cleared (no Group1 option selected, Flux.Upper back at
            // Maximum) but no result is shown. ResetSearch then raises ResetArticleSearch once and
            // shows the whole Europe region.
            _filter.ResetFilters(false);
            Assert.Empty(_results);
            Assert.All(_filter.Group1.Options, x => Assert.False(x.IsSelected));
            Assert.Equal(_filter.Flux.Maximum, _filter.Flux.Upper);

            _filter.ResetSearch();
            Assert.Equal(1, resetArticleSearch);
            Assert.Equal(new[] { 1, 2, 3 }, LastResult);
        }

        [Fact]
        public void ARegionShowsOnlyItsArticlesAndIsRemembered()
        {
            _filter.SelectedRegion = "North America";

            // Article 4 lies outside Europe, and article 2 outside North America. The socket
            // options are rebuilt for the new region, and the choice is stored in LastRegion.
            Assert.Equal(new[] { 1, 3, 4 }, LastResult);
            Assert.Equal(new[] { 1, 3, 4 }, _filter.GetArticlesFromSelectedRegion().Select(x => x.Id).OrderBy(x => x));
            Assert.Contains(_filter.Sockets.Options, x => x.Name == "GU10");
            Assert.Equal("North America", Settings.Default.LastRegion);
        }

        [Fact]
        public void AnotherDatabaseIsAnnouncedOnlyWhenChosen()
        {
            var selected = new List<SearchTableLocationInformation>();
            _filter.DatabaseSelected += selected.Add;

            // Setting the database already in use raises nothing. Only the switch to the Outdoor
            // database is announced, and only once.
            _filter.SelectedDatabase = _databases[0];
            _filter.SelectedDatabase = _databases[1];

            Assert.Equal(new[] { _databases[1] }, selected);
        }
    }
}
