/*
 * Checks three data-access paths against the sample databases: reading the catalogue timestamp
 * through DbaMetadataReader, handing an article's luminaire over by its search-table id, and
 * recording a statistics entry for an article. The last two tests build a fresh configuration each
 * and read back the file written under the temp folder named by its manufacturer name.
 */
using System.IO;
using Dial.Css.Api.Client.PlugIns.Enums;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Updater;
using Structure;
using Xunit;

namespace Dial.PlugIns.Standard.Offline.Tests
{
    public class DataAccessTests
    {
        [Fact]
        public void DbaMetadataReaderReadsTheTimestampAndClosesTheConnection()
        {
            var dba = new DBA(Path.Combine(Path.GetDirectoryName(SampleDatabases.Find()[0].SearchTablePath), "Catalogue.dxb"));

            // The expected number is tied to the Indoor sample's Catalogue.dxb, so this assertion
            // changes whenever that file does.
            Assert.Equal(20260801120000, new DbaMetadataReader(dba).GetTimestamp());
            // A DBA that was never opened also reports Closed. The check means something only
            // because reading the timestamp needs the catalogue loaded, which OpenDBConnection
            // does.
            Assert.Equal(DBA.DatabaseState.Closed, dba.State);
        }

        [Fact]
        public void SendingAnArticleIdHandsItsLuminaireOver()
        {
            var config = SampleDatabases.CreateConfiguration();

            new DatabaseAccess(SampleDatabases.Find()[0], config).SendToDialux(3);

            // Article id 3 is expected to come out as 103.xml. LampName exists only on the
            // catalogue's Structure.Article, not on the search-table Article, so its presence
            // shows that catalogue data was handed over.
            var handedOver = File.ReadAllText(Path.Combine(Path.GetTempPath(), config.ManufacturerOpkName, "HandOver", "103.xml"));
            Assert.Contains("<Name>Pendant Line</Name>", handedOver);
            Assert.Contains("<LampName>LED 42W</LampName>", handedOver);
        }

        [Fact]
        public void StatisticEntryRecordsTheActionAndTheArticle()
        {
            var config = SampleDatabases.CreateConfiguration();
            var article = new DatabaseAccess(SampleDatabases.Find()[1], config).Articles[2];

            new StatisticsController(config).SendStatisticEntry(PlugInAction.SearchAndExportIES, article);

            var entry = File.ReadAllText(Path.Combine(Path.GetTempPath(), config.ManufacturerOpkName, "Statistics.csv"));
            // Each line is laid out as time;action;number. The leading semicolon pins the action
            // right after the timestamp, and Contains lets the time itself vary. Articles[2] of
            // the Outdoor database is expected to carry number OUT-2002.
            Assert.Contains(";SearchAndExportIES;OUT-2002", entry);
        }
    }
}
