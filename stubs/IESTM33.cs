// Stand-in for the maker's IES TM-33 library (Dial.IESTM33.Parsing): writes one TM-33 style XML file of
// the luminaire into the folder.
using System.IO;
using System.Xml.Linq;
using Structure;

namespace Dial.IESTM33.Parsing
{
    public class IESTM33Exporter
    {
        private readonly DBA _dba;

        public IESTM33Exporter(DBA dba)
        {
            _dba = dba;
        }

        public void ExportIESTM33s(Article luminaire, string folder, string remove)
        {
            new XElement("IESTM33",
                new XElement("Header",
                    new XElement("Manufacturer", _dba.GetDatabaseStatus("Manufacturer")),
                    new XElement("CatalogNumber", luminaire.Number),
                    new XElement("Description", luminaire.Name)),
                new XElement("Emitter",
                    new XElement("Description", luminaire.LampName),
                    new XElement("RatedLumens", luminaire.Flux),
                    new XElement("IntensityData", string.Join(" ", luminaire.Intensities))))
                .Save(Path.Combine(folder, string.Concat((luminaire.Number + ".xml").Split(Path.GetInvalidFileNameChars()))));
        }
    }
}
