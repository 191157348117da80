// Stand-in for the maker's updater file library (Dial.Catalogues.Updater.Xml): writes the update
// description that the updater program reads.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Dial.Catalogues.Updater.Xml
{
    public class UpdateInformation
    {
        public string CatalogueExecutablePath { get; set; }
        public string CatalogueStartupArguments { get; set; }
        public string CatalogueUpdateInformationUrl { get; set; }
        public IEnumerable<DatabaseUpdateInformation> DatabaseUpdateInformation { get; set; }
        public string ErrorLogPath { get; set; }
    }

    public class DatabaseUpdateInformation
    {
        public string CatalogueDatabaseUpdateIndexUrl { get; set; }
        public string DatabasePath { get; set; }
        public string UpdateLabel { get; set; }
        public string UpdateFolderPath { get; set; }
    }

    public class UpdateXmlBuilder
    {
        private readonly UpdateInformation _information;

        public UpdateXmlBuilder(UpdateInformation information)
        {
            _information = information;
        }

        public void Create(string path)
        {
            new XElement("UpdateInformation",
                new XElement("CatalogueExecutablePath", _information.CatalogueExecutablePath),
                new XElement("CatalogueStartupArguments", _information.CatalogueStartupArguments),
                new XElement("CatalogueUpdateInformationUrl", _information.CatalogueUpdateInformationUrl),
                new XElement("ErrorLogPath", _information.ErrorLogPath),
                _information.DatabaseUpdateInformation.Select(x => new XElement("DatabaseUpdateInformation",
                    new XElement("CatalogueDatabaseUpdateIndexUrl", x.CatalogueDatabaseUpdateIndexUrl),
                    new XElement("DatabasePath", x.DatabasePath),
                    new XElement("UpdateLabel", x.UpdateLabel),
                    new XElement("UpdateFolderPath", x.UpdateFolderPath)))).Save(path);
        }
    }
}
