/*
 * Runs PlugInUpdater.UpdateAll over both sample databases, then reads back the update description
 * it writes to the temp folder under the manufacturer name. It checks one
 * DatabaseUpdateInformation entry per database in list order, the catalogue path beside each
 * search table, and the index URL built from the manufacturer and database names. It also checks
 * that the startup arguments, split at spaces outside double quotes, equal the test process's own
 * arguments after its path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Updater;
using Xunit;

namespace Dial.PlugIns.Standard.Offline.Tests
{
    public class PlugInUpdaterTests
    {
        [Fact]
        public void UpdateAllWritesOneEntryPerDatabase()
        {
            var config = SampleDatabases.CreateConfiguration();
            var name = config.ManufacturerOpkName;
            var databases = SampleDatabases.Find();
            // Only the Indoor database is opened, yet both are passed in. The two expected entries
            // therefore have to come from the list, not from the open DatabaseAccess.
            var updater = new PlugInUpdater(new LoggingController(name), new DatabaseAccess(databases[0], config), databases, name);

            // The test runner's folder holds no updater, so starting it fails after the file is written.
            Record.Exception(() => updater.UpdateAll());

            var information = XElement.Load(Path.Combine(Path.GetTempPath(), name + "_UpdateInfo.xml"));
            var entries = information.Elements("DatabaseUpdateInformation").ToList();
            Assert.Equal(new[] { "Indoor", "Outdoor" }, entries.Select(x => (string)x.Element("UpdateLabel")));
            Assert.Equal(Path.Combine(Path.GetDirectoryName(databases[1].SearchTablePath), "Catalogue.dxb"),
                (string)entries[1].Element("DatabasePath"));
            Assert.Equal("http://catalogue-updates.example/" + name + "/Outdoor/CatalogueDatabaseUpdateIndex.bin",
                (string)entries[1].Element("CatalogueDatabaseUpdateIndexUrl"));
            // The relaunch gets the program's own arguments back, without its path.
            Assert.Equal(Environment.GetCommandLineArgs().Skip(1), Regex.Matches((string)information.Element("CatalogueStartupArguments"),
                "\"([^\"]*)\"|(\\S+)").Cast<Match>().Select(x => x.Groups[1].Success ? x.Groups[1].Value : x.Groups[2].Value));
        }
    }
}
