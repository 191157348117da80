// Stand-in for the maker's catalogue database library (namespace Structure). The catalogue file
// Catalogue.dxb is plain XML here: <Catalogue><Status Name=".." Value=".." /><Luminaires><Article>..
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Structure
{
    public class DBA
    {
        public enum DatabaseState { Closed, Open }

        private readonly string _path;
        private XDocument _catalogue;
        private Dictionary<int, Article> _luminaires;

        public DatabaseState State { get; private set; }

        public DBA(string path)
        {
            _path = path;
        }

        public void OpenDBConnection()
        {
            _catalogue = XDocument.Load(_path);
            State = DatabaseState.Open;
        }

        public void CloseDBConnection()
        {
            _catalogue = null;
            State = DatabaseState.Closed;
        }

        public string GetDatabaseStatus(string name)
        {
            return _catalogue.Root.Elements("Status").Single(x => (string)x.Attribute("Name") == name).Attribute("Value").Value;
        }

        public Article GetLuminaireUsingFileCache(int nodeId, int languageId = 0)
        {
            if (_luminaires == null)
            {
                var serializer = new XmlSerializer(typeof(Article));
                _luminaires = XDocument.Load(_path).Root.Element("Luminaires").Elements()
                    .Select(x => (Article)serializer.Deserialize(x.CreateReader()))
                    .ToDictionary(x => x.NodeId);
            }

            return _luminaires[nodeId];
        }
    }

    /// <summary>
    /// A luminaire of the catalogue with its photometry: intensities in cd/klm at evenly
    /// spaced angles from 0 to 180 degrees.
    /// </summary>
    public class Article
    {
        public int NodeId { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string LampName { get; set; }
        public double Flux { get; set; }
        public List<double> Intensities { get; set; } = new List<double>();

        public object Clone()
        {
            var clone = (Article)MemberwiseClone();
            clone.Intensities = new List<double>(Intensities);
            return clone;
        }
    }
}
