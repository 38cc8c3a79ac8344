/*
 * Keeps a per-user SQLite log of calls and transfers, and answers today's call counts and the
 * most-used transfer destinations from it. The constructor opens the database, creates the table
 * and unique index if they are missing, and purges old rows. If any of those steps fails, the
 * connection stays null and the write methods log and return. The query helpers catch and log any
 * exception and return zero or an empty result. Writes use INSERT OR REPLACE with parameters and
 * store times with the "u" format, and reads compare dates after converting them to local time.
 * All SQL text takes its table, column and alias names from DbNames, and the readers use the same
 * names to pull columns.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

using Contracts;
using Contracts.CallHistory.Data;
using Contracts.CallHistory.Interface;
using Contracts.Preference;

using SQLLite.CallHistory.Data;

namespace SQLLite.CallHistory
{
    public class CallHistoryProvider : ICallHistoryStore, ICallHistoryQuery
    {
        /// <summary>
        /// Database failures inside StartSqLiteDatabase's try block are logged and leave a null
        /// connection instead of failing construction.
        /// </summary>
        public CallHistoryProvider(
            IRunTimeAccessor runTimeAccessor,
            IApplicationPreferences applicationPreferences,
            ILogger logger
        )
        {
            m_runTimeAccessor = runTimeAccessor;
            m_applicationPreferences = applicationPreferences;
            m_logger = logger;

            m_dbConnection = null;
            StartSqLiteDatabase();
        }

        private void StartSqLiteDatabase()
        {
            // The database lives in a CallHistory subfolder of the per-user folder, with paths
            // joined by backslashes.
            var callHistoryDir = string.Format("{0}\\CallHistory", m_runTimeAccessor.PerUserFolder);

            var dbPath = string.Format("{0}\\TouchPointAttendantV1.0.sqlite", callHistoryDir);

            m_logger.Trace("StartSqLiteDatabase - {0}", dbPath);

            try
            {
                // CreateDirectory also creates any missing parent folders; SQLite creates the
                // database file itself when the connection is opened.
                if( !Directory.Exists( callHistoryDir ) )
                {
                    Directory.CreateDirectory( callHistoryDir );
                }

                m_dbConnection = new SQLiteConnection(string.Format("Data Source={0}", dbPath));
                m_dbConnection.Open();
                // id is SQLite's rowid alias and is assigned on insert; the VARCHAR sizes only
                // give the columns text affinity and do not cap their length.
                var command = new SQLiteCommand(string.Format(
                    "CREATE TABLE IF NOT EXISTS {0} (id INTEGER PRIMARY KEY, {1} VARCHAR(64), {2} datetime, {3} VARCHAR(64), {4} VARCHAR(128), {5} VARCHAR(128), {6} VARCHAR(128), {7} VARCHAR(64))",
                    DbNames.TblName,
                    DbNames.ClnConvId,
                    DbNames.ClnDateTime,
                    DbNames.ClnDirection,
                    DbNames.ClnWhoCalling,
                    DbNames.ClnQueueCalled,
                    DbNames.ClnTransferDestination,
                    DbNames.ClnResolution
                ), m_dbConnection);
                command.ExecuteNonQuery();

                // INSERT OR REPLACE in the write methods conflicts on this index over
                // conversation, caller, transfer destination and resolution, so changing its
                // columns changes which writes replace existing rows.
                command = new SQLiteCommand(string.Format(
                    "CREATE UNIQUE INDEX IF NOT EXISTS sacIndex ON {0}({1}, {2}, {3}, {4})",
                    DbNames.TblName,
                    DbNames.ClnConvId,
                    DbNames.ClnWhoCalling,
                    DbNames.ClnTransferDestination,
                    DbNames.ClnResolution
                    ), m_dbConnection);
                command.ExecuteNonQuery();

                m_logger.Trace("StartSqLiteDatabase - started successfully => {0}", dbPath); 

                // Old rows are purged only here, so an instance that runs for a long time keeps
                // rows past the retention period until a new provider is constructed.
                PurgeCallHistoryTable();
            }
            catch (Exception ex)
            {
                // A failure after opening, such as table creation failing, also drops the
                // connection reference, so every write method refuses to run.
                m_logger.Error("CallHistoryProvider - creating database got exception saying: {0}", ex);
                m_dbConnection = null;
            }
        }

        private void PurgeCallHistoryTable()
        {
            if (m_dbConnection == null)
            {
                return;
            }

            // With 30 days, the cutoff is today's local date minus 30: a row from 31 local days
            // ago is deleted, and one from exactly 30 days ago is kept.
            var purgeDays = m_applicationPreferences.HistoricalDataRetentionDays;
            m_logger.Trace("PurgeCallHistoryTable - {0} days", purgeDays);
            try
            {
                var selection = string.Format(
                    "FROM {0} WHERE date({1}, 'localtime') < date('now', 'localtime', '-{2} days')", 
                    DbNames.TblName, DbNames.ClnDateTime, purgeDays);

                // The count only decides whether to delete and what to log; ExecuteCountQuery
                // returns 0 on error, so a failed count skips the delete.
                var sqlQuery = string.Format("SELECT COUNT(*) AS {0} {1}", DbNames.CountContactId, selection);

                var count = ExecuteCountQuery(sqlQuery);
                if (count > 0)
                {
                    // DELETE reuses the same FROM and WHERE text, so it removes exactly the rows
                    // that were just counted.
                    var command = new SQLiteCommand(string.Format("DELETE {0}", selection), m_dbConnection);
                    command.ExecuteNonQuery();
                    m_logger.Trace("PurgeCallHistoryTable - {0} record(s) have been purged!", count);
                }
                else
                {
                    m_logger.Trace("PurgeCallHistoryTable - no records need to be purged!");
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("PurgeCallHistoryTable - Exception saying {0}", ex);
            }
        }

        /// <summary>
        /// callRef is used only for logging. The row's Resolution is always Transferred and
        /// Direction is left unset, so the direction-filtered counts never include transfer rows.
        /// </summary>
        public void WriteTransferContact(CallRef callRef, ITransferContact transferContact)
        {
            if (m_dbConnection == null)
            {
                m_logger.Error("WriteTransferContact - the database has not been created. TransferContact=>{0}",
                    transferContact);
                return;
            }

            m_logger.Trace("[{0}] WriteTransferContact - {1}", callRef, transferContact);
            try
            {
                // If a row already has the same conversation, caller, destination and resolution,
                // SQLite deletes it and inserts this one, so the timestamp and queue come from the
                // latest write and the row gets a new id.
                var insertCommand = string.Format(
                        "INSERT OR REPLACE INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) ",
                        DbNames.TblName,
                        DbNames.ClnConvId,
                        DbNames.ClnDateTime,
                        DbNames.ClnWhoCalling,
                        DbNames.ClnTransferDestination,
                        DbNames.ClnQueueCalled,
                        DbNames.ClnResolution) +
                    "values (@convId, @dateTime, @whoCalling, @transferDestination, @queue, @resolution)";

                var command = new SQLiteCommand(insertCommand, m_dbConnection);
                // Nulls become empty strings, so the indexed columns hold values and a repeated
                // transfer can match the unique index.
                command.Parameters.AddWithValue("@convId", transferContact.ConversationId ?? string.Empty);
                // The "u" format writes the value as it is, with a trailing Z; TransferContact
                // stamps UTC time, which the localtime conversion in the queries relies on.
                command.Parameters.AddWithValue("@dateTime", transferContact.DateTime.ToString("u"));
                command.Parameters.AddWithValue("@whoCalling", transferContact.WhoCalling ?? string.Empty);
                command.Parameters.AddWithValue("@transferDestination", transferContact.TransferDestination ?? string.Empty);
                command.Parameters.AddWithValue("@queue", transferContact.Queue ?? string.Empty);
                command.Parameters.AddWithValue("@resolution", CallResolution.Transferred);
                command.ExecuteNonQuery();

                m_logger.Trace("WriteTransferContact - Done!");
            }
            catch (Exception ex)
            {
                m_logger.Error("WriteTransferContact - Exception saying {0}", ex);
            }
        }

        /// <summary>
        /// Handled rows are the ones that the inbound, outbound and per-queue counts read.
        /// </summary>
        public void WriteHandledCall(ICallHistory callHistory)
        {
            WriteCallHistory(callHistory, CallResolution.Handled);
        }

        /// <summary>
        /// Offering rows are stored, but none of the count queries here select them.
        /// </summary>
        public void WriteOfferingCall(ICallHistory callHistory)
        {
            WriteCallHistory(callHistory, CallResolution.Offering);
        }

        /// <summary>
        /// TransferDestination is not set here, and SQLite treats NULLs in a unique index as
        /// distinct, so these rows never conflict on the index and each call adds a new row.
        /// </summary>
        private void WriteCallHistory(ICallHistory callHistory, string resolution)
        {
            if (m_dbConnection == null)
            {
                m_logger.Error("WriteCallHistory - the database has not been created. Call:<{0}> Resolution:<{1}>",
                    callHistory, resolution);
                return;
            }

            m_logger.Trace("WriteCallHistory - Call:<{0}> Resolution:<{1}>", callHistory, resolution);
            try
            {
                var insertCommand = string.Format(
                           "INSERT OR REPLACE INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) ",
                           DbNames.TblName,
                           DbNames.ClnConvId,
                           DbNames.ClnDateTime,
                           DbNames.ClnWhoCalling,
                           DbNames.ClnDirection,
                           DbNames.ClnQueueCalled,
                           DbNames.ClnResolution) +
                       "values (@convId, @dateTime, @whoCalling, @direction, @queue, @resolution)";

                var command = new SQLiteCommand(insertCommand, m_dbConnection);
                command.Parameters.AddWithValue("@convId", callHistory.ConversationId ?? string.Empty);
                command.Parameters.AddWithValue("@dateTime", callHistory.DateTime.ToString( "u" ));
                command.Parameters.AddWithValue("@whoCalling", callHistory.WhoCalling ?? string.Empty);
                // The enum name stored here is what the direction filters compare against, because
                // string.Format renders CallDirection the same way.
                command.Parameters.AddWithValue("@direction", callHistory.Direction.ToString());
                command.Parameters.AddWithValue("@queue", callHistory.Queue ?? string.Empty);
                command.Parameters.AddWithValue("@resolution", resolution ?? string.Empty);
                command.ExecuteNonQuery();

                m_logger.Trace("WriteCallHistory - Done!");
            }
            catch (Exception ex)
            {
                m_logger.Error("WriteCallHistory - Exception saying {0}", ex);
            }
        }

        /// <summary>
        /// Counts today's rows by local date that are Handled with Incoming direction. The
        /// 'Handled' literal must match CallResolution.Handled, and the long count is narrowed to
        /// int, giving 0 on error.
        /// </summary>
        public int CalculateInboundCallCount()
        {
            var sqlQuery = string.Format("SELECT COUNT({0}) AS {1} FROM {2} WHERE {3} = 'Handled' AND {4} = '{5}' AND date({6}, 'localtime')=date('now', 'localtime')",
                DbNames.ClnResolution,
                DbNames.CountContactId,
                DbNames.TblName,
                DbNames.ClnResolution,
                DbNames.ClnDirection,
                CallDirection.Incoming,
                DbNames.ClnDateTime);

            return (int)ExecuteCountQuery(sqlQuery);
        }

        /// <summary>
        /// Same as the inbound count, but for the Outgoing direction.
        /// </summary>
        public int CalculateOutboundCallCount()
        {
            var sqlQuery = string.Format("SELECT COUNT({0}) AS {1} FROM {2} WHERE {3} = 'Handled' AND {4} = '{5}' AND date({6}, 'localtime')=date('now', 'localtime')",
                DbNames.ClnResolution,
                DbNames.CountContactId,
                DbNames.TblName,
                DbNames.ClnResolution,
                DbNames.ClnDirection,
                CallDirection.Outgoing,
                DbNames.ClnDateTime);

            return (int)ExecuteCountQuery(sqlQuery);
        }

        /// <summary>
        /// Counts today's Transferred rows with no direction filter, since transfer rows leave
        /// direction unset anyway.
        /// </summary>
        public int CalculateTransferredCallCount()
        {
            var sqlQuery = string.Format("SELECT COUNT({0}) AS {1} FROM {2} WHERE {3} = 'Transferred' AND date({4}, 'localtime')=date('now', 'localtime')",
                DbNames.ClnResolution,
                DbNames.CountContactId,
                DbNames.TblName,
                DbNames.ClnResolution,
                DbNames.ClnDateTime);

            return (int)ExecuteCountQuery(sqlQuery);
        }

        /// <summary>
        /// Groups today's handled incoming calls by queue; calls written with a null queue were
        /// stored as an empty string and form their own "" entry.
        /// </summary>
        public IDictionary<string, int> CalculateQueueCallCounts()
        {
            var sqlQuery = string.Format("SELECT {0}, COUNT({1}) AS {2} FROM {3} WHERE {4} = '{5}' AND {6} = 'Handled' AND date({7}, 'localtime')=date('now', 'localtime') GROUP BY {8} ORDER BY {9}",
                DbNames.ClnQueueCalled,
                DbNames.ClnQueueCalled,
                DbNames.CountContactId,
                DbNames.TblName,
                DbNames.ClnDirection, CallDirection.Incoming,
                DbNames.ClnResolution,
                DbNames.ClnDateTime,
                DbNames.ClnQueueCalled,
                DbNames.CountContactId);

            return ExecuteQueueCountQuery(sqlQuery);
        }

        public int CalculateOfferingCallCount(string whoCalling)
        {
            return 0;
        }

        public int CalculateConnectedCallCount(string whoCalling)
        {
            return 0;
        }

        /// <summary>
        /// Rewrites the queue on every row of the conversation, whatever its resolution.
        /// QueueCalled is not in the unique index, so the update cannot collide with it, and
        /// callReference appears only in logs.
        /// </summary>
        public void UpdateQueue(CallRef callReference, ICallHistory callHistory)
        {
            if(m_dbConnection == null)
            {
                m_logger.Error("[{0}]UpdateQueue - the database has not been created. Call:<{1}>",
                    callReference, callHistory);
                return;
            }

            m_logger.Trace("[{0}]UpdateQueue - Call:<{1}>", callReference, callHistory);
            try
            {
                var updateCommand = string.Format(
                            "UPDATE {0} SET {1}=@queue WHERE {2}=@convId",
                            DbNames.TblName, DbNames.ClnQueueCalled,
                            DbNames.ClnConvId);

                var command = new SQLiteCommand(updateCommand, m_dbConnection);
                command.Parameters.AddWithValue("@queue", callHistory.Queue ?? string.Empty);
                command.Parameters.AddWithValue("@convId", callHistory.ConversationId ?? string.Empty);
                command.ExecuteNonQuery();
                m_logger.Trace("[{0}]UpdateQueue - done!", callReference);
            }
            catch (Exception ex)
            {
                m_logger.Error("[{0}]UpdateQueue got exception => {1}", callReference, ex);
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when either argument is blank. The subquery finds every
        /// conversation this caller had on this queue, under any resolution, and the outer query
        /// ranks the destinations of Transferred rows in those conversations by count, highest
        /// first.
        /// </summary>
        public IEnumerable<IRecentTransfer> QueryRecentTransferByCaller(string whoCalling, string queueCalled, uint maxCount = 20)
        {
            m_logger.Trace("QueryRecentTransferByCaller - WhoCalling:<{0}> Queue:<{1}>", whoCalling, queueCalled);
            if (string.IsNullOrWhiteSpace(whoCalling) || string.IsNullOrWhiteSpace(queueCalled))
            {
                return null;
            }

            var queryConvIds = string.Format( "SELECT DISTINCT {0} FROM {1} WHERE {2}=@whoCalling AND {3}=@queueCalled",
                DbNames.ClnConvId,
                DbNames.TblName,
                DbNames.ClnWhoCalling,
                DbNames.ClnQueueCalled);

            // maxCount is formatted straight into LIMIT; as a uint it is always digits, so the
            // default 20 keeps at most 20 destinations and 0 returns none.
            var sqlQuery = string.Format(
                "SELECT {0}, COUNT({1}) AS {2} FROM {3} WHERE {4} IN ({5}) AND {6} = 'Transferred' GROUP BY {7} ORDER BY {8} DESC LIMIT {9}",
                DbNames.ClnTransferDestination, 
                DbNames.ClnTransferDestination, DbNames.CountContactId,
                DbNames.TblName,
                DbNames.ClnConvId, queryConvIds,
                DbNames.ClnResolution,
                DbNames.ClnTransferDestination,
                DbNames.CountContactId,
                maxCount);

            return ExecuteQueryTransfer(sqlQuery,
                new SQLiteParameter("@whoCalling", whoCalling),
                new SQLiteParameter("@queueCalled", queueCalled));
        }

        /// <summary>
        /// Also returns null for a blank queue. It ranks the destinations of Transferred rows whose
        /// stored queue matches, with no date limit.
        /// </summary>
        public IEnumerable<IRecentTransfer> QueryRecentTransferByQueue(string queue, uint maxCount)
        {
            m_logger.Trace("QueryRecentTransferByQueue - Queue=<{0}>", queue);
            if ( string.IsNullOrWhiteSpace( queue ))
            {
                return null;
            }

            var sqlQuery = string.Format(
                "SELECT {0}, COUNT({1}) AS {2} FROM {3} WHERE {4}=@queue AND {5} = 'Transferred' GROUP BY {6} ORDER BY {7} DESC LIMIT {8}",
                DbNames.ClnTransferDestination, 
                DbNames.ClnTransferDestination, DbNames.CountContactId,
                DbNames.TblName,
                DbNames.ClnQueueCalled,
                DbNames.ClnResolution,
                DbNames.ClnTransferDestination,
                DbNames.CountContactId,
                maxCount);

            return ExecuteQueryTransfer(sqlQuery, new SQLiteParameter("@queue", queue));
        }

        /// <summary>
        /// Reads each row's destination and count into a list. An error partway through returns the
        /// rows read so far, and an error before reading returns an empty list.
        /// </summary>
        private IEnumerable<IRecentTransfer> ExecuteQueryTransfer(string sqlQuery, params SQLiteParameter[] parameters)
        {
            IList<IRecentTransfer> recentTransfers = new List<IRecentTransfer>();

            try
            {
                m_logger.Trace("ExecuteQueryTransfer -{0}", sqlQuery);
                SQLiteCommand command = new SQLiteCommand(sqlQuery, m_dbConnection);
                command.Parameters.AddRange(parameters);
                var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    var recentTransfer = new RecentTransfer();
                    // as string yields null when the stored destination is NULL.
                    recentTransfer.ContactId = reader[DbNames.ClnTransferDestination] as string;
                    // SQLite returns COUNT values as 64-bit integers, hence the long cast; the
                    // alias looked up here must match the AS name in the query.
                    recentTransfer.Count = (long)reader[DbNames.CountContactId];
                    recentTransfers.Add(recentTransfer);
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("ExecuteQueryTransfer - got exception saying: {0}", ex);
            }

            return recentTransfers;
        }

        /// <summary>
        /// Maps each queue name to its count, narrowed to int. GROUP BY keeps the keys unique, and
        /// a failure partway through leaves the entries read so far.
        /// </summary>
        private IDictionary<string, int> ExecuteQueueCountQuery(string sqlQuery)
        {
            IDictionary<string, int> queueCallCounts = new Dictionary<string, int>();

            try
            {
                m_logger.Trace("ExecuteQueueCountQuery -{0}", sqlQuery);
                SQLiteCommand command = new SQLiteCommand(sqlQuery, m_dbConnection);
                var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    var queue = reader[DbNames.ClnQueueCalled] as string;
                    var count = (long)reader[DbNames.CountContactId];
                    queueCallCounts[queue] = (int)count;
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("ExecuteQueueCountQuery - got exception saying: {0}", ex);
            }

            return queueCallCounts;
        }

        /// <summary>
        /// Returns the count from the first row, the only row a COUNT query yields, or 0 when there
        /// is no row or any exception occurs.
        /// </summary>
        private long ExecuteCountQuery(string sqlQuery)
        {
            try
            {
                m_logger.Trace("ExecuteCountQuery -{0}", sqlQuery);
                SQLiteCommand command = new SQLiteCommand(sqlQuery, m_dbConnection);
                var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    return (long)reader[DbNames.CountContactId];
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("ExecuteCountQuery - got exception saying: {0}", ex);
            }

            return 0;
        }

        readonly IRunTimeAccessor m_runTimeAccessor;
        readonly IApplicationPreferences m_applicationPreferences;
        readonly ILogger m_logger;
        /// <summary>
        /// Null means the database is unavailable. It is set only during startup, and the purge and
        /// write methods check it before use.
        /// </summary>
        SQLiteConnection m_dbConnection;

        /// <summary>
        /// These are the only source of the table, column and alias names used in the schema, the
        /// SQL text and the reader lookups. Renaming a column here leaves an existing database
        /// file's table without it, and renaming the table makes startup create a new empty one.
        /// </summary>
        static class DbNames
        {
            public static string TblName { get; } = "CallHistory";

            public static string ClnConvId { get; } = "ConversationId";
            public static string ClnDateTime { get; } = "DateTime";
            public static string ClnWhoCalling { get; } = "WhoCalling";
            public static string ClnDirection { get; } = "Direction";
            public static string ClnQueueCalled { get; } = "QueueCalled";
            public static string ClnTransferDestination { get; } = "TransferDestination";
            public static string ClnResolution { get; } = "Resolution";

            /// <summary>
            /// Alias given to every COUNT column so that the readers can fetch it by name.
            /// </summary>
            public static string CountContactId { get; } = "CountContactId";
        }
    }
}
