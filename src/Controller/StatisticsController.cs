/*
 * Records plug-in actions on articles through a PlugInStatisticsClient that is given
 * Statistics.csv under a temp folder named by ManufacturerOpkName. Each entry carries the action,
 * the article number and the current UTC time.
 */
using System;
using System.IO;
using Dial.Css.Api.Client.PlugIns;
using Dial.Css.Api.Client.PlugIns.Enums;
using Dial.PlugIns.Models;
using Dial.PlugInComponents.Model;

namespace Dial.PlugIns.Standard.Offline.Controller
{
    public class StatisticsController
    {
        private readonly PlugInStatisticsClient _client;

        public StatisticsController(LocalizedConfiguration config)
        {
            _client = new PlugInStatisticsClient(Path.Combine(Path.GetTempPath(), config.ManufacturerOpkName, "Statistics.csv"));
        }

        public void SendStatisticEntry(PlugInAction action, Article article)
        {
            // The article must not be null; only its Number is passed on.
            _client.SendStatisticEntry(action, article.Number, DateTime.UtcNow);
        }
    }
}
