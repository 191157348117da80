// Stand-in for the maker's update detection library (Dial.Catalogues.UpdateDetection). An index is
// plain text here, one entry a line: database timestamps in the database index, product versions in
// the catalogue index.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Dial.Infrastructure.Logging;

namespace Dial.Catalogues.UpdateDetection
{
    public interface IDatabaseMetadataReader
    {
        long GetTimestamp();
    }

    public interface IUpdateDetector
    {
        event Action<bool?> IsUpdateAvailable;
        void CheckForDatabaseUpdate();
    }

    public class UriBasedUpdateDetector : IUpdateDetector
    {
        private readonly string _indexUri;
        private readonly string _catalogueIndexUri;
        private readonly IDatabaseMetadataReader _reader;
        private readonly string _productVersion;
        private readonly ILogger _logger;

        public event Action<bool?> IsUpdateAvailable;

        public UriBasedUpdateDetector(string indexUri, string catalogueIndexUri, IDatabaseMetadataReader reader, string productVersion, ILogger logger)
        {
            _indexUri = indexUri;
            _catalogueIndexUri = catalogueIndexUri;
            _reader = reader;
            _productVersion = productVersion;
            _logger = logger;
        }

        public void CheckForDatabaseUpdate()
        {
            bool? updateAvailable;
            try
            {
                using (var client = new WebClient())
                {
                    var newestTimestamp = ReadIndex(client, _indexUri).Max(x => long.Parse(x));
                    var newestVersion = ReadIndex(client, _catalogueIndexUri).Max(x => Version.Parse(x));
                    updateAvailable = newestTimestamp > _reader.GetTimestamp() || newestVersion > Version.Parse(_productVersion);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Can't check for updates at " + _indexUri);
                updateAvailable = null;
            }

            IsUpdateAvailable?.Invoke(updateAvailable);
        }

        private static IEnumerable<string> ReadIndex(WebClient client, string uri)
        {
            return client.DownloadString(uri).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    public class CompositeUpdateDetector : IUpdateDetector
    {
        private readonly List<IUpdateDetector> _detectors;

        public event Action<bool?> IsUpdateAvailable;

        public CompositeUpdateDetector(List<IUpdateDetector> detectors)
        {
            _detectors = detectors;
        }

        public void CheckForDatabaseUpdate()
        {
            var results = new List<bool?>();
            foreach (var detector in _detectors)
            {
                detector.IsUpdateAvailable += results.Add;
                detector.CheckForDatabaseUpdate();
                detector.IsUpdateAvailable -= results.Add;
            }

            IsUpdateAvailable?.Invoke(results.Contains(true) ? true : results.Contains(null) ? (bool?)null : false);
        }
    }
}
