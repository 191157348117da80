using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dial.PlugIns.Models;

namespace Dial.PlugIns.Standard.Offline.Tests
{
    /// <summary>
    /// The sample databases that the build copies beside the program, and a configuration whose
    /// manufacturer name gives each test its own folders under the temp path.
    /// </summary>
    internal static class SampleDatabases
    {
        public static List<SearchTableLocationInformation> Find()
        {
            return new[] { "Indoor", "Outdoor" }.Select(x => new SearchTableLocationInformation
            {
                SearchTablePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases", x, "SearchTable.xml"),
                DatabaseInternalName = x,
                DatabaseLabel = x
            }).ToList();
        }

        public static LocalizedConfiguration CreateConfiguration()
        {
            return new LocalizedConfiguration { ManufacturerOpkName = "Tests" + Guid.NewGuid().ToString("N"), LanguageId = 1 };
        }
    }
}
