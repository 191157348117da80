// Stand-in for the maker's catalogue updater program: reads the update description given as
// -xml "<file>" and prints what it would update.
using System;
using System.Xml.Linq;

namespace CatalogueUpdater
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var index = Array.IndexOf(args, "-xml");
            if (index < 0 || index + 1 >= args.Length)
            {
                Console.Error.WriteLine("usage: CatalogueUpdater -xml \"<file>\"");
                return 1;
            }

            var information = XElement.Load(args[index + 1]);
            foreach (var database in information.Elements("DatabaseUpdateInformation"))
            {
                Console.WriteLine("Would update {0}: {1} from {2} into {3}", (string)database.Element("UpdateLabel"),
                    (string)database.Element("DatabasePath"), (string)database.Element("CatalogueDatabaseUpdateIndexUrl"),
                    (string)database.Element("UpdateFolderPath"));
            }

            Console.WriteLine("Would restart {0} {1}", (string)information.Element("CatalogueExecutablePath"),
                (string)information.Element("CatalogueStartupArguments"));
            return 0;
        }
    }
}
