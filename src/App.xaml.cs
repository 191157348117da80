/*
 * Builds every object once at startup and keeps a single MainContentViewModel for the whole run. A
 * later database choice does not rebuild that view model: OpenDatabase hands it a fresh
 * DatabaseAccess, and only the article search is built again. The logging controller, statistics
 * controller, updater and the list of found databases are made only here, and the updater is given
 * the DatabaseAccess of the first opened database. The name of the chosen database is kept in the
 * user settings so the next start can find it again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Serialization;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Properties;
using Dial.PlugIns.Standard.Offline.Resources;
using Dial.PlugIns.Standard.Offline.Updater;
using Dial.PlugIns.Standard.Offline.View;
using Dial.PlugIns.Standard.Offline.ViewModel;

namespace Dial.PlugIns.Standard.Offline
{
    /// <summary>
    /// The start: reads the configuration, finds the databases beside the program, opens the last
    /// used one (else the first) and shows the main window. The argument -demo starts demo mode.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Kept so OpenDatabase can build each later DatabaseAccess with the same configuration.
        /// </summary>
        private LocalizedConfiguration _config;
        /// <summary>
        /// The one view model that the window binds to; OpenDatabase and ShowArticleSearch both
        /// work on it.
        /// </summary>
        private MainContentViewModel _mainContent;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The configuration comes from XML bytes compiled into the resources, not from a file
            // beside the program.
            using (var stream = new MemoryStream(Resource.Configuration))
            {
                _config = (LocalizedConfiguration)new XmlSerializer(typeof(LocalizedConfiguration)).Deserialize(stream);
            }

            var loggingController = new LoggingController(_config.ManufacturerOpkName);
            var searchTablePaths = FindDatabases();
            // When the saved name matches no found database, the first one is used; First throws
            // when no database was found, so at least one is required.
            var database = searchTablePaths.FirstOrDefault(x => x.DatabaseInternalName == Settings.Default.LastDatabase)
                ?? searchTablePaths.First();
            var databaseAccess = new DatabaseAccess(database, _config);
            var updater = new PlugInUpdater(loggingController, databaseAccess, searchTablePaths, _config.ManufacturerOpkName);

            // Demo mode is on only when an argument equals -demo exactly; the comparison is
            // case-sensitive.
            _mainContent = new MainContentViewModel(_config, loggingController, new StatisticsController(_config), updater,
                searchTablePaths, e.Args.Contains("-demo"));
            // Database choices made in the view come back here, and the handler replaces only the
            // article search, not this view model.
            _mainContent.DatabaseSelected += OpenDatabase;
            ShowArticleSearch(databaseAccess);

            new MainWindow { DataContext = _mainContent }.Show();
        }

        private static List<SearchTableLocationInformation> FindDatabases()
        {
            var databasesPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Databases");
            // Each subfolder of Databases that holds a SearchTable.xml counts as one database,
            // named after that folder; for example, Databases\EU\SearchTable.xml gives the
            // internal name and label EU. Subfolders without the file are skipped, and a missing
            // Databases folder makes GetDirectories throw.
            return Directory.GetDirectories(databasesPath)
                .Where(x => File.Exists(Path.Combine(x, "SearchTable.xml")))
                .Select(x => new SearchTableLocationInformation
                {
                    SearchTablePath = Path.Combine(x, "SearchTable.xml"),
                    DatabaseInternalName = Path.GetFileName(x),
                    DatabaseLabel = Path.GetFileName(x)
                }).ToList();
        }

        private void OpenDatabase(SearchTableLocationInformation database)
        {
            // The setting is saved before the new database is opened, so the choice is remembered
            // even if opening it then throws.
            Settings.Default.LastDatabase = database.DatabaseInternalName;
            Settings.Default.Save();
            ShowArticleSearch(new DatabaseAccess(database, _config));
        }

        private void ShowArticleSearch(DatabaseAccess databaseAccess)
        {
            // The reset comes after InitializeArticleSearch because it works on the ArticleSearch
            // that this call sets up; the first database and every later one go through the same
            // two steps.
            _mainContent.InitializeArticleSearch(databaseAccess);
            _mainContent.ArticleSearch.Filter.ResetSearch();
        }
    }
}
