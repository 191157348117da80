/*
 * Detects catalogue updates in the background as soon as it is constructed and, when one is found,
 * offers to run an external updater. Each search table path gets its own URI-based detector
 * reading the timestamp of the Catalogue.dxb next to it. One more detector, using a zero
 * timestamp, covers the case with no local database. All are wrapped in a composite and checked on
 * a task. The first positive result prompts the user once. UpdateAll writes an XML file describing
 * the executable, its arguments and each database, then launches the updater with that file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Dial.Catalogues.UpdateDetection;
using Dial.Catalogues.Updater.Xml;
using Dial.Infrastructure.Logging;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugInComponents.Translations;
using Dial.PhotometryExport.Export;
using Dial.PlugIns.Standard.Offline.Resources;
using Structure;

namespace Dial.PlugIns.Standard.Offline.Updater
{
    public class PlugInUpdater
    {
        private readonly ILogger _logger;
        private readonly DatabaseAccess _databaseAccess;
        private readonly string _manufacturerOpkName;
        private readonly List<SearchTableLocationInformation> _searchTablePaths;

        /// <summary>
        /// The index checked by the detector that has no local database, paired with
        /// NullMetadataReader.
        /// </summary>
        private readonly string _nullDatabaseUpdateIndexUri = "http://catalogue-updates.example/dial/NullDatabaseUpdateIndex.bin";
        /// <summary>
        /// Set before prompting, so later positive results from any detector are ignored for the
        /// rest of this instance's life.
        /// </summary>
        private bool _updateNotificationDisplayed;
        /// <summary>
        /// The updater executable is expected in an Updater folder under the application's startup
        /// directory.
        /// </summary>
        private readonly string _updaterPath =
            Path.Combine(System.Windows.Forms.Application.StartupPath, "Updater", "CatalogueUpdater.exe");

        public PlugInUpdater(LoggingController loggingController, DatabaseAccess databaseAccess, List<SearchTableLocationInformation> searchTablePaths, string manufacturerOpkName)
        {
            _logger = loggingController.Factory.CreateForType<PlugInUpdater>();
            _databaseAccess = databaseAccess;
            _searchTablePaths = searchTablePaths;
            _manufacturerOpkName = manufacturerOpkName;
            
            // Detection starts in the constructor, and setup failures are logged instead of
            // thrown.
            CheckForUpdates();
        }

        private void CheckForUpdates()
        {
            try
            {
                var catalogueUpdateIndex = "http://catalogue-updates.example/" + _manufacturerOpkName + "/CatalogueUpdateInformation.bin";

                // The List constructor enumerates the Select at once, so every catalogue database
                // is opened here, in search-table order.
                List<IUpdateDetector> detectors = new List<IUpdateDetector>(
                    _searchTablePaths.Select(x => GetUriBasedUpdateDetector(x, catalogueUpdateIndex)));

                var nullDatabaseUpdateDetector = new UriBasedUpdateDetector(_nullDatabaseUpdateIndexUri,
                    catalogueUpdateIndex, new NullMetadataReader(), System.Windows.Forms.Application.ProductVersion, _logger);
                detectors.Add(nullDatabaseUpdateDetector);

                var updateDetector = new CompositeUpdateDetector(detectors);
                updateDetector.IsUpdateAvailable += OnUpdateAvailable;
                // Only scheduling is inside the try; an exception thrown by the check on the task
                // is not caught by this handler.
                Task.Factory.StartNew(updateDetector.CheckForDatabaseUpdate);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "CheckForUpdates failed");
            }
        }

        /// <summary>
        /// The database is taken to be Catalogue.dxb beside the search table and is opened here.
        /// DbaMetadataReader closes it after the first timestamp read. An exception here, for
        /// example from opening, reaches the catch in CheckForUpdates, and then no detector is
        /// started.
        /// </summary>
        private UriBasedUpdateDetector GetUriBasedUpdateDetector(SearchTableLocationInformation searchTableLocationInformation, string catalogueUpdateIndex)
        {
            DBA dba = new DBA(Path.Combine(Path.GetDirectoryName(searchTableLocationInformation.SearchTablePath), "Catalogue.dxb"));
            dba.OpenDBConnection();
            return new UriBasedUpdateDetector(GetCatalogueDatabaseUpdateIndexUrl(searchTableLocationInformation.DatabaseInternalName),
                catalogueUpdateIndex, new DbaMetadataReader(dba), System.Windows.Forms.Application.ProductVersion, _logger);
        }

        /// <summary>
        /// A blank or whitespace internal name gives the index directly under the manufacturer
        /// folder. Otherwise a subfolder named after the database is added, so database "Main"
        /// gives manufacturer/Main/CatalogueDatabaseUpdateIndex.bin.
        /// </summary>
        private string GetCatalogueDatabaseUpdateIndexUrl(string databaseInternalName)
        {
            return string.IsNullOrWhiteSpace(databaseInternalName) ? "http://catalogue-updates.example/" + _manufacturerOpkName + "/CatalogueDatabaseUpdateIndex.bin" :
                "http://catalogue-updates.example/" + _manufacturerOpkName + "/" + databaseInternalName + "/CatalogueDatabaseUpdateIndex.bin";
        }

        /// <summary>
        /// Only true prompts; false or null leave the flag unset so a later true from another
        /// detector can still prompt.
        /// </summary>
        private void OnUpdateAvailable(bool? updateAvailable)
        {
            if (_updateNotificationDisplayed)
            {
                return;
            }

            if (updateAvailable == true)
            {
                _updateNotificationDisplayed = true;

                SuggestUpdate();
            }
        }

        /// <summary>
        /// Answering No keeps the flag set, so no further prompt appears in this session.
        /// </summary>
        private void SuggestUpdate()
        {
            var caption = Translations.UpdateAvailable;
            var text = Translations.OneOrMoreUpdatesAvailable;
            var buttons = MessageBoxButton.YesNo;
            var image = MessageBoxImage.Question;
            if (MessageBox.Show(text, caption, buttons, image) == MessageBoxResult.Yes)
            {
                UpdateAll();
            }
        }

        /// <summary>
        /// Also bound to the update command, so it runs without any update having been detected.
        /// </summary>
        public void UpdateAll()
        {
            // Skips the executable path that GetCommandLineArgs puts first. Each remaining
            // argument is quoted and preceded by a space, so arguments a and "b c" give ` "a" "b
            // c"`.
            var arguments = Environment.GetCommandLineArgs().Skip(1);
            var concatenatedArguments = arguments.Aggregate(string.Empty, (cur, nxt) => cur + " \"" + nxt + "\"");
            var catalogueUpdateIndex = "http://catalogue-updates.example/" + _manufacturerOpkName + "/CatalogueUpdateInformation.bin";
            // The Select is deferred and runs when the builder enumerates it. For a search table
            // in folder D, the database is D\Catalogue.dxb and the update folder is D\Update. A
            // path with no directory part falls back to the search table path itself.
            var databaseUpdateInformations = _searchTablePaths.Select(x =>
                new DatabaseUpdateInformation()
                {
                    CatalogueDatabaseUpdateIndexUrl = GetCatalogueDatabaseUpdateIndexUrl(x.DatabaseInternalName),
                    DatabasePath = Path.Combine(Path.GetDirectoryName(x.SearchTablePath) ?? x.SearchTablePath, "Catalogue.dxb"),
                    UpdateLabel = x.DatabaseLabel,
                    UpdateFolderPath = Path.Combine(Path.GetDirectoryName(x.SearchTablePath) ?? x.SearchTablePath,
                        "Update")
                });
            var xmlBuilder = new UpdateXmlBuilder(new UpdateInformation
            {
                CatalogueExecutablePath = Assembly.GetExecutingAssembly().Location,
                CatalogueStartupArguments = concatenatedArguments,
                CatalogueUpdateInformationUrl = catalogueUpdateIndex,
                DatabaseUpdateInformation = databaseUpdateInformations,
                ErrorLogPath = Path.Combine(Path.GetTempPath(), _manufacturerOpkName, "Update", "Error.log")
            });
            // The file name is fixed per manufacturer in the temp folder, so each run uses the
            // same path.
            string xmlFilename = Path.Combine(Path.GetTempPath(), _manufacturerOpkName + "_UpdateInfo.xml");
            xmlBuilder.Create(xmlFilename);

            var updaterProcess = new Process
            {
                StartInfo = new ProcessStartInfo(_updaterPath, "-xml \"" + xmlFilename + "\""),
                EnableRaisingEvents = true
            };
            // EnableRaisingEvents is needed for Exited to fire; the XML file is deleted when the
            // updater exits, and Start does not wait for it.
            updaterProcess.Exited += (sender, args) => File.Delete(xmlFilename);
            updaterProcess.Start();
        }
    }
}
