// Stand-in for the maker's statistics service client (Dial.Css.Api.Client.PlugIns): each entry is
// appended to a local file instead of being sent to the maker's server.
using System;
using System.Globalization;
using System.IO;
using Dial.Css.Api.Client.PlugIns.Enums;

namespace Dial.Css.Api.Client.PlugIns.Enums
{
    public enum PlugInAction
    {
        SearchAndLoadInProject,
        SearchAndExportPhotometry,
        SearchAndExportIES,
        SearchAndGeneratePDF
    }
}

namespace Dial.Css.Api.Client.PlugIns
{
    public class PlugInStatisticsClient
    {
        private readonly string _filePath;

        public PlugInStatisticsClient(string filePath)
        {
            _filePath = filePath;
        }

        public void SendStatisticEntry(PlugInAction action, string articleNumber, DateTime time)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            File.AppendAllText(_filePath, string.Join(";", time.ToString("o", CultureInfo.InvariantCulture), action, articleNumber) + Environment.NewLine);
        }
    }
}
