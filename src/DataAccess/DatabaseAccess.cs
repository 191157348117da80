/*
 * The constructor loads the whole search table into memory and then opens the catalogue beside it,
 * so both are ready before SendToDialux runs. SendToDialux joins the two by looking up the
 * search-table article's NodeId in the catalogue and writing the result as XML.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Dial.PlugIns.Models;
using Structure;

using Article = Dial.PlugInComponents.Model.Article;

namespace Dial.PlugIns.Standard.Offline.DataAccess
{
    /// <summary>
    /// One opened database: its search table, keyed by article id, and its catalogue. The host
    /// program takes sent luminaires from the hand-over folder under the temp path.
    /// </summary>
    public class DatabaseAccess
    {
        private readonly string _handOverPath;

        public SearchTableLocationInformation Database { get; }
        public DBA Dba { get; }
        public int LanguageId { get; }
        public Dictionary<int, Article> Articles { get; }

        public DatabaseAccess(SearchTableLocationInformation database, LocalizedConfiguration config)
        {
            Database = database;
            LanguageId = config.LanguageId;
            _handOverPath = Path.Combine(Path.GetTempPath(), config.ManufacturerOpkName, "HandOver");

            using (var stream = File.OpenRead(database.SearchTablePath))
            {
                // ToDictionary throws if two articles share an Id. A missing or malformed
                // SearchTable.xml makes the constructor throw before the catalogue is opened.
                Articles = ((List<Article>)new XmlSerializer(typeof(List<Article>)).Deserialize(stream)).ToDictionary(x => x.Id);
            }

            // Catalogue.dxb must sit in the same folder as SearchTable.xml.
            Dba = new DBA(Path.Combine(Path.GetDirectoryName(database.SearchTablePath), "Catalogue.dxb"));
            Dba.OpenDBConnection();
        }

        public void SendToDialux(int articleId)
        {
            // An unknown articleId throws KeyNotFoundException before anything is written.
            var luminaire = Dba.GetLuminaireUsingFileCache(Articles[articleId].NodeId, LanguageId);
            // Runs on every send; when the folder already exists, CreateDirectory leaves it as it
            // is.
            Directory.CreateDirectory(_handOverPath);
            // The file is named by the luminaire's NodeId, so sending the same luminaire again
            // overwrites the earlier file.
            using (var stream = File.Create(Path.Combine(_handOverPath, luminaire.NodeId + ".xml")))
            {
                new XmlSerializer(typeof(Structure.Article)).Serialize(stream, luminaire);
            }
        }
    }
}
