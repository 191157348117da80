/*
 * Gives the plug-in one LoggerFactory, which writes to Error.log in a Log folder under a temp
 * folder named by ManufacturerOpkName.
 */
using System.IO;
using Dial.Infrastructure.Logging;

namespace Dial.PlugIns.Standard.Offline.Controller
{
    public class LoggingController
    {
        public LoggerFactory Factory { get; }

        public LoggingController(string manufacturerOpkName)
        {
            Factory = new LoggerFactory(Path.Combine(Path.GetTempPath(), manufacturerOpkName, "Log", "Error.log"));
        }
    }
}
