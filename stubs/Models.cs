// Stand-in for the maker's plug-in model libraries (Dial.PlugIns.Models, Dial.PlugInComponents.Model,
// Dial.PlugInComponents.Translations): plain, XML-serializable data and the English strings.
using System.Collections.Generic;

namespace Dial.PlugIns.Models
{
    public class SearchTableLocationInformation
    {
        public string SearchTablePath { get; set; }
        public string DatabaseInternalName { get; set; }
        public string DatabaseLabel { get; set; }
    }

    public class LocalizedConfiguration
    {
        public string ManufacturerDisplayName { get; set; }
        public string ManufacturerOpkName { get; set; }
        public int LanguageId { get; set; }
        public double HeaderHeight { get; set; }
        public double LogoMarginLeft { get; set; }
        public double LogoMarginTop { get; set; }
        public double LogoHeight { get; set; }
        public string WebsiteLink { get; set; }
        public string AboutPageLink { get; set; }
        public bool IsUsingUniXmlExport { get; set; }
        public bool PhotometryExportDisabled { get; set; }
        public bool PdfExportDisabled { get; set; }
    }
}

namespace Dial.PlugInComponents.Model
{
    /// <summary>
    /// One row of the search table; NodeId names its luminaire in the catalogue file.
    /// </summary>
    public class Article
    {
        public int Id { get; set; }
        public int NodeId { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public List<string> Regions { get; set; } = new List<string>();
        public double Flux { get; set; }
        public double Power { get; set; }
        public string Group1 { get; set; }
        public string Group2 { get; set; }
        public string ProductType { get; set; }
        public string Application { get; set; }
        public string MountingType { get; set; }
        public string LightDistribution { get; set; }
        public string LightDistributionType { get; set; }
        public string LightColour { get; set; }
        public string Shape { get; set; }
        public string Ip { get; set; }
        public string Ik { get; set; }
        public string Label { get; set; }
        public string LampType { get; set; }
        public string Socket { get; set; }
        public string EmergencyLighting { get; set; }
        public string EmergencyPowerSupply { get; set; }
    }
}

namespace Dial.PlugInComponents.Translations
{
    public static class Translations
    {
        public const string UpdateAvailable = "Update available";
        public const string OneOrMoreUpdatesAvailable = "One or more catalogue updates are available. Update now?";
    }
}
