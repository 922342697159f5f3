/*
 * Mutable state for one connection slot, read and written by DbHelper. It holds the main
 * connection with its cached DataSet and adapters, the transaction state, the SQL and table name
 * for the next call, and the log connection and request identity copied into each log row.
 */
using System.Data;
using System.Data.SqlClient;



namespace App.Data
{
    public class DbSession
    {
        public ConnectionSlot SlotId;

        public SqlConnection Connection;
        public DataSet CachedData;
        public AdapterCache Adapters;

        /// <summary>
        /// DbHelper always changes these two together: none goes with null, and Sql or
        /// StoredProcedure goes with the open SqlTransaction.
        /// </summary>
        public TransactionMode Mode;
        public SqlTransaction Transaction;

        public int CommandTimeout;
        public int SqlId;
        public string Sql;
        public string TableName;
        public int Reserved;

        public int MinLogLevel;
        public SqlConnection LogConnection;
        public SqlCommand LogCommand;

        public string IpAddress;
        public string SessionId;
        public string UserId;
        public string BrowserId;
        public string FormCode;
        public string OrganizationSeqNo;
        public string UserSeqNo;

    }
}
