/*
 * Supplies the catalogue database timestamp to update detection. The connection is opened if
 * needed, read and then closed.
 */
using System;
using Dial.Catalogues.UpdateDetection;
using Structure;
namespace Dial.PlugIns.Standard.Offline.Updater
{
    public class DbaMetadataReader : IDatabaseMetadataReader
    {
        private readonly DBA _dba;


        public DbaMetadataReader(DBA dba)
        {
            _dba = dba;
        }


        public long GetTimestamp()
        {
            if (_dba.State == DBA.DatabaseState.Closed)
            {
                _dba.OpenDBConnection();
            }

            // The connection is closed after each read even if it was already open, so it is
            // reopened on every later call.
            long timestamp = Convert.ToInt64(_dba.GetDatabaseStatus("DBTimestamp"));

            _dba.CloseDBConnection();

            return timestamp;
        }
    }
}
