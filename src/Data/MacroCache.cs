/*
 * Caches the CAD_M_SQL statement table in static fields and runs statements against one of several
 * database connections, each chosen either directly by a ConnectionSlot or by a SEQNo row whose DB
 * column names the slot. Initialize must run first, because it stores the connection infos and the
 * caller's log identity that later calls read. Most public calls resolve a DbSession through
 * ResolveSession or GetEntry into PrepareSession and then hand it to a DbHelper method.
 * PrepareSession allocates one session per slot on first use and opens it through OpenSession. For
 * a SEQNo it also writes that row's SQL, adding a lock hint when IsRowRock is set. LogEvent writes
 * to the database and falls back to ErrorLogger when that fails.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace App.Data
{
    public class MacroCache
    {
        ////////////////////////////////// DLL の初期設定処理 ////////////////

        private string ipAddress;
        /// <summary>
        /// Caller identity set by Initialize. OpenSession copies it onto each session, and the file
        /// fallback in LogEvent writes it too.
        /// </summary>
        private string sessionId;
        private string userId;
        private string browserId;
        private string formCode;
        /// <summary>
        /// Read from OrganizationSeqNoKey and UserSeqNoKey, then copied to each session as
        /// OrganizationSeqNo and UserSeqNo.
        /// </summary>
        protected string settingValueOne;
        protected string settingValueTwo;
        protected Hashtable connectionSettings;
        protected Hashtable settingsTable;
        /// <summary>
        /// Indexed by the numeric value of a ConnectionSlot. The same index is used into sessions.
        /// </summary>
        private ConnectionInfo[] connectionInfos;
        /// <summary>
        /// One session per connection slot, allocated on first use with the same length as
        /// connectionInfos.
        /// </summary>
        private DbSession[] sessions;

        /// <summary>
        /// Static, so the statement table and its cache are loaded once and shared by every
        /// instance and thread.
        /// </summary>
        private static DataTable macroTable = null;
        private static readonly object macroTableLock = new object();
        /// <summary>
        /// volatile, so a thread reading it outside the lock sees the Hashtable only after it has
        /// been fully filled.
        /// </summary>
        private static volatile Hashtable cachedTables = null;
        
        /// <summary>
        /// Must run before any other member, since PrepareSession sizes sessions from
        /// connectionInfos. The cast throws when the DBMacro_ConnectionInfos entry is not a
        /// ConnectionInfo[]. A missing organization or user key becomes an empty string through
        /// Convert.ToString.
        /// </summary>
        protected void Initialize( Hashtable mix_conditions, Hashtable mix_DLL_Properties, string ipAddress, string sessionId, string userId, string browserId, string formCode )
        {

            ////////////////////////////////// 引数を振り分け保存 ////////////////

            connectionSettings = mix_conditions;
            settingsTable = mix_DLL_Properties;

            ////////////////////////////////// ConnectionString を保持 ////////////////
            connectionInfos = (ConnectionInfo[])mix_conditions["DBMacro_ConnectionInfos"];

            ////////////////////////////////// ログのための情報を保持 ////////////////

            this.ipAddress = ipAddress;                                   // ログ情報
            this.sessionId = sessionId;                                   // ログ情報
            this.userId = userId;                                         // ログ情報
            this.browserId = browserId;                                   // ログ情報
            this.formCode = formCode;                                     // ログ情報

            settingValueOne = Convert.ToString( mix_DLL_Properties[ SessionKeys.OrganizationSeqNoKey ] );
            settingValueTwo = Convert.ToString( mix_DLL_Properties[ SessionKeys.UserSeqNoKey ] );

        }



        ////////////////////////////////// DBTray 内部で使用するメソッド ////////////////

        private DbSession ResolveSession( ConnectionSlot connectionSlot, int int_SEQNo, string sql, string tableName )
        {
            // For a SEQNo the statement and table name come from CAD_M_SQL, so the sql and
            // tableName arguments are ignored. For a direct slot they are written after GetEntry,
            // because PrepareSession blanks those fields on that path.
            if ( connectionSlot == ConnectionSlot.BySeqNo )
            {
                return ( this.GetEntryBySeqNo( int_SEQNo ) );
            }
            DbSession session = this.GetEntry( connectionSlot );
            session.SqlId = int_SEQNo;
            session.Sql = sql;
            session.TableName = tableName;
            return session;
        }
        
        /// <summary>
        /// Looks up the SEQNo row and returns the session of the database it names, with that row's
        /// SQL loaded.
        /// </summary>
        protected DbSession GetEntryBySeqNo( int int_SEQNo )
        {
            return ( this.PrepareSession( ConnectionSlot.BySeqNo, int_SEQNo ) );
        }

        
        /// <summary>
        /// Returns the slot's session with SqlId set to ProgramCodes.Unlimited and Sql and
        /// TableName blank.
        /// </summary>
        protected DbSession GetEntry( ConnectionSlot connectionSlot )
        {
            return ( this.PrepareSession( connectionSlot, ProgramCodes.Unlimited ) );
        }


        /// <summary>
        /// A single DbSession serves every SEQNo on the same database, so each call overwrites Sql,
        /// SqlId and TableName. The returned session must be used before the next call for that
        /// slot.
        /// </summary>
        private DbSession PrepareSession( ConnectionSlot connectionSlot, int int_SEQNo )
        {
            int int_DB = (int) connectionSlot;

            try
            {

                ////////////////////////////////// DbSession[] sessions の new(領域確保) ////////////////

                if ( this.sessions == null )
                {
                    // Entries start null. OpenSession passes the whole array to
                    // DbHelper.EnsureConnection together with the slot.
                    this.sessions = new DbSession[ this.connectionInfos.Length ];
                }

                ////////////////////////////////// DbSessionに設定を書き込む ////////////////

                if ( connectionSlot == ConnectionSlot.BySeqNo )
                {
                    DataTable dataTable = this.LoadMacroTable( );
                    // The filter is built from the integer, for example "SEQNo=42".
                    DataRow[] dataRows = dataTable.Select( "SEQNo=" + int_SEQNo );

                    // A missing or duplicated SEQNo row goes to the else branch and throws,
                    // reporting the SEQNo and the row count.
                    if ( dataRows.Length == LevelCodes.One )
                    {
                        // The DB column picks the connection slot, so it must be a valid index
                        // into connectionInfos, or the session lookups throw.
                        int_DB = int.Parse( dataRows [ 0 ] [ "DB" ].ToString( ) );

                        // The SQL fields are set only after OpenSession returns, because its
                        // start-up log call can resolve the same slot through GetEntry, which
                        // blanks SqlId, TableName and Sql.
                        this.OpenSession( int_DB );

                        this.sessions [ int_DB ].SqlId = int_SEQNo;
                        // The table name is derived from the SEQNo, so 42 gives DT_42.
                        this.sessions [ int_DB ].TableName = "DT_" + int_SEQNo;

                        string string_SQL = dataRows [ LevelCodes.Zero ] [ "SQL" ].ToString ( );

                        bool bool_IsRowRock = Convert.ToBoolean( dataRows [ LevelCodes.Zero ] [ "IsRowRock" ] );
                        // Inserts a table hint after the first table name that follows the first
                        // "from". Example: in "SELECT * FROM Orders WHERE Id=1", "from" is at 9
                        // and the next space at 13. The name starts at 14 and ends at the space at
                        // 20, giving "SELECT * FROM Orders with (XLOCK,ROWLOCK)  WHERE Id=1". The
                        // search runs on a lowercased copy of the same length, so its positions
                        // match the original text.
                        if ( bool_IsRowRock )
                        {
                            string string_SQL_Lower = string_SQL.ToLower( );

                            int int_Insert = string_SQL_Lower.IndexOf ( "from", IndexCodes.Index0 );
                            // When the statement has no "from", the first IndexOf returns -1 and
                            // this search starts at 0, so the hint lands after the first token
                            // instead. When no space follows the table name, the table name ends
                            // the text and the hint goes at the end.
                            int_Insert = string_SQL_Lower.IndexOf( " ", int_Insert );
                            do
                            {
                                // Skips the run of spaces between "from" and the table name,
                                // stopping at the first non-space or at the end of the text.
                                ++ int_Insert;
                            } while ( int_Insert < string_SQL_Lower.Length && string_SQL_Lower.Substring( int_Insert, 1 ) == " " );
                            int_Insert = string_SQL_Lower.IndexOf( " ", int_Insert );
                            if ( int_Insert == -1 )
                            {
                                int_Insert = string_SQL_Lower.Length;
                            }

                            string string_SQL_insert = string_SQL.Substring( IndexCodes.Index0, int_Insert );
                            string_SQL_insert += " with (XLOCK,ROWLOCK) ";
                            string_SQL_insert += string_SQL.Substring( int_Insert );
                            string_SQL = string_SQL_insert;
                        }

                        this.sessions [ int_DB ].Sql = string_SQL;
                    }
                    else
                    {
                        string string_Exception = "Error; GetDBMacro_State_Sub"
                                                + "; CAD_M_SQL に1件以外がみつかりました。"
                                                + "; SEQNo=" + int_SEQNo + "; 件数=" + dataRows.Length + "";
                        throw new Exception( string_Exception );
                    }

                }
                else
                {
                    int_DB = (int) connectionSlot;

                    this.OpenSession( int_DB );

                    // Blanks the SEQNo fields, so a session last used for a SEQNo does not carry
                    // that statement into a direct-slot call.
                    this.sessions[ int_DB ].SqlId = ProgramCodes.Unlimited;
                    this.sessions[ int_DB ].TableName = "";
                    this.sessions[ int_DB ].Sql = "";
                }


                return sessions[ int_DB ];

            }
            catch ( Exception Exception )
            {
                throw;
            }
        }


        /// <summary>
        /// Stamps the caller's identity on the session and logs its connection string only when
        /// DbHelper.EnsureConnection returns true. Otherwise the session is left as it is.
        /// </summary>
        private void OpenSession( int int_DB )
        {

            ////////////////////////////// this.sessions[] の初期化 ////////////////

            if ( DbHelper.EnsureConnection( (ConnectionSlot) int_DB, this.sessions, this.connectionInfos ) )
            {
                this.sessions[ int_DB ].IpAddress = this.ipAddress;
                this.sessions[ int_DB ].SessionId = this.sessionId;
                this.sessions[ int_DB ].UserId = this.userId;
                this.sessions[ int_DB ].BrowserId = this.browserId;
                this.sessions[ int_DB ].FormCode = this.formCode;

                this.sessions[ int_DB ].OrganizationSeqNo = this.settingValueOne;
                this.sessions[ int_DB ].UserSeqNo = this.settingValueTwo;


                this.LogEvent( (ConnectionSlot) int_DB, LogKind._102_Information1, LogCategory._2002_StartProcess, ( LogDetail.None ),
                              "DB=" + ((ConnectionSlot) int_DB) + ";ConnectionString=" + connectionInfos[ int_DB ].ConnectionString, null );
            }
        }

        
        /// <summary>
        /// Loads CAD_M_SQL into the static macroTable. Then, for every row marked IsCache, it fills
        /// cachedTables with that statement's result, keyed by SEQNo as an int.
        /// </summary>
        protected DataTable LoadMacroTable( )
        {
            // Double-checked load: the outer test skips the lock once the cache is complete, and the
            // inner test stops a second thread that waited on the lock from loading again.
            if ( cachedTables == null )
            {
                lock( macroTableLock )
                {
                    if ( macroTable == null )
                    {
                        string sySql = "SELECT SEQNo, SQL, DB, IsCache, IsRowRock FROM CAD_M_SQL WHERE DeleteFlg = 'False'";
                        // Read through the direct-slot path, which does not consult macroTable, so
                        // loading the table does not depend on itself.
                        macroTable = this.FetchTable( ConnectionSlot._001_System, sySql, "DT_CAD_M_SQL" );

                        // While the cache is filled, FetchTable(cacheSeqNo) calls back into
                        // LoadMacroTable on this thread. The lock is re-entered and macroTable is
                        // already set at that point, so the call returns at once and does not
                        // recurse.
                        Hashtable tables = new Hashtable();
                        foreach ( DataRow dataRow in macroTable.Select( "IsCache='True'" ) )
                        {
                            int cacheSeqNo = Convert.ToInt32( dataRow[ "SEQNo" ] );
                            this.LogEvent( ConnectionSlot._002_EAPDB_System, LogKind._102_Information1, LogCategory._2112_GetCacheSQL1, (LogDetail.None), cacheSeqNo.ToString(), null );
                            // A duplicated SEQNo already throws in PrepareSession before Add would
                            // reject the repeated key.
                            tables.Add( cacheSeqNo, this.FetchTable( cacheSeqNo ) );
                        }
                        // Other threads see the cache only once it is complete.
                        cachedTables = tables;
                    }
                }
            }
            return macroTable;
        }



        ////////////////////////////////// 外部I/F ////////////////


        ////////////////////////////////// BeginTransaction() ////////////////

        public void CloseConnection( ConnectionSlot connectionSlot )
        {
            // Resolving the slot's session also blanks its SEQNo fields before it goes to
            // DbHelper.DisableConstraints.
            DbHelper.DisableConstraints( this.GetEntry( connectionSlot ) );
        }

        public void BeginTransaction( ConnectionSlot connectionSlot )
        {
            // Uses read-committed isolation. BeginSnapshotTransaction uses snapshot isolation,
            // which SQL Server accepts only when snapshot isolation is allowed on the database.
            this.BeginTransactionCore( connectionSlot, IsolationLevel.ReadCommitted );
        }

        public void BeginSnapshotTransaction( ConnectionSlot connectionSlot )
        {
            this.BeginTransactionCore( connectionSlot, IsolationLevel.Snapshot );
        }

        private void BeginTransactionCore( ConnectionSlot connectionSlot, IsolationLevel IsolationLevel )
        {
            DbHelper.BeginTransaction( this.GetEntry( connectionSlot ), IsolationLevel );
        }


        ////////////////////////////////// CommitTransaction() ////////////////

        public void CommitTransaction( ConnectionSlot connectionSlot )
        {
            DbHelper.CommitTransaction( this.GetEntry( connectionSlot ) );
        }


        ////////////////////////////////// RollbackTransaction() ////////////////

        public void RollbackTransaction( ConnectionSlot connectionSlot )
        {
            DbHelper.RollbackTransaction( this.GetEntry( connectionSlot ) );
        }


        public DataTable GetCachedTable( int int_SEQNo )
        {
            // Gives null for a SEQNo that was not cached. A load under way on another thread is
            // waited for; if the macro table has never been loaded, cachedTables is still null and
            // this throws.
            lock( macroTableLock )
            {
                // The boxed int key matches the int keys added in LoadMacroTable. Hashtable
                // returns null for an absent key.
                return (DataTable) cachedTables[ int_SEQNo ];
            }
        }

        public void ExecuteNonQuery( int int_SEQNo )
        {
            // The output value filled in by Fetch is discarded. Only the overloads taking ref
            // int_ReturnValue give it back.
            int int_ReturnValue = DefaultValues.InitialAffect;
            this.Fetch( ConnectionSlot.BySeqNo, QueryKind.NonQuery, int_SEQNo, null, null, null, null, null, ref int_ReturnValue );
        }


        ////////////////////////////////// GetDataTable() ////////////////

        public DataTable FetchTable( int int_SEQNo )
        {
            int int_ReturnValue = DefaultValues.InitialAffect;
            // Goes through the SEQNo path, so its first use in a process triggers LoadMacroTable.
            return this.Fetch( ConnectionSlot.BySeqNo, QueryKind.Fill, int_SEQNo, null, null, null, null, null, ref int_ReturnValue );
        }

        public DataTable FetchTable( ConnectionSlot connectionSlot, string sql, string tableName )
        {
            int int_ReturnValue = DefaultValues.InitialAffect;
            // Direct-slot path: the given sql and tableName are written on the session, with SqlId
            // set to ProgramCodes.Unlimited.
            return this.Fetch( connectionSlot, QueryKind.Fill, ProgramCodes.Unlimited, sql, tableName, null, null, null, ref int_ReturnValue );
        }

        public DataTable FetchTable( int int_SEQNo, string[ ] string_Params )
        {
            int int_ReturnValue = DefaultValues.InitialAffect;
            return this.Fetch( ConnectionSlot.BySeqNo, QueryKind.Fill, int_SEQNo, null, null, string_Params, null, null, ref int_ReturnValue );
        }


        public void ExecuteWithOutput( int int_SEQNo, ref int int_ReturnValue )
        {
            this.Fetch( ConnectionSlot.BySeqNo, QueryKind.WithOutput, int_SEQNo, null, null, null, null, null, ref int_ReturnValue );
        }

        public void ExecuteWithOutput( int int_SEQNo, string[ ] string_Params, string[] string_ParamNames, SqlDbType[] SqlDbType, ref int int_ReturnValue )
        {
            this.Fetch( ConnectionSlot.BySeqNo, QueryKind.WithOutput, int_SEQNo, null, null, string_Params, string_ParamNames, SqlDbType, ref int_ReturnValue );
        }


        private DataTable Fetch( ConnectionSlot connectionSlot, QueryKind queryKind, int int_SEQNo, string string_SQL, string string_TableName, string[ ] string_Params, string[] string_ParamNames, SqlDbType[] SqlDbType, ref int int_ReturnValue )
        {
            // Shared path for every FetchTable, ExecuteNonQuery and ExecuteWithOutput overload:
            // resolve the session, then pass it to DbHelper.FillDataTable with the query kind.
            DbSession session = this.ResolveSession( connectionSlot, int_SEQNo, string_SQL, string_TableName );

            return DbHelper.FillDataTable( session, queryKind, string_Params, string_ParamNames, SqlDbType, ref int_ReturnValue );
        }


        public int CountRows( int int_SEQNo )
        {
            // Passes settingValueTwo, the value read from UserSeqNoKey in Initialize, to
            // DbHelper.UpdateDataTable.
            return DbHelper.UpdateDataTable( this.GetEntryBySeqNo( int_SEQNo ), this.settingValueTwo );
        }


        ////////////////////////////////// ExecSql() ////////////////

        public int ExecuteScalar( int int_SEQNo )
        {
            int int_ReturnValue = DefaultValues.InitialAffect;
            return this.Execute( ConnectionSlot.BySeqNo, ExecKind.Scalar, int_SEQNo, null, null, null, null, ref int_ReturnValue );
        }

        public int ExecuteScalar( ConnectionSlot connectionSlot, string sql )
        {
            int int_ReturnValue = DefaultValues.InitialAffect;
            return this.Execute( connectionSlot, ExecKind.Scalar, ProgramCodes.Unlimited, sql, null, null, null, ref int_ReturnValue );
        }

        public int ExecuteScalar( int int_SEQNo, string[ ] string_Params )
        {
            int int_ReturnValue = DefaultValues.InitialAffect;
            return this.Execute( ConnectionSlot.BySeqNo, ExecKind.Scalar, int_SEQNo, null, string_Params, null, null, ref int_ReturnValue );
        }


        public int ExecuteScalarWithOutput( int int_SEQNo, ref int int_ReturnValue )
        {
            return this.Execute( ConnectionSlot.BySeqNo, ExecKind.ScalarWithOutput, int_SEQNo, null, null, null, null, ref int_ReturnValue );
        }

        public int ExecuteScalarWithOutput( int int_SEQNo, string[ ] string_Params, string[] string_ParamNames, SqlDbType[] SqlDbType, ref int int_ReturnValue )
        {
            return this.Execute( ConnectionSlot.BySeqNo, ExecKind.ScalarWithOutput, int_SEQNo, null, string_Params, string_ParamNames, SqlDbType, ref int_ReturnValue );
        }


        private int Execute( ConnectionSlot connectionSlot, ExecKind execKind, int int_SEQNo, string string_SQL, string[ ] string_Params, string[] string_ParamNames, SqlDbType[] SqlDbType, ref int int_ReturnValue )
        {
            // Same pattern as Fetch, for the ExecuteScalar overloads. No table name is set on the
            // direct-slot path.
            DbSession session = this.ResolveSession( connectionSlot, int_SEQNo, string_SQL, null );

            return DbHelper.ExecuteNonQuery( session, execKind, string_Params, string_ParamNames, SqlDbType, ref int_ReturnValue );
        }


        ////////////////////////////////// GetDataSet() ////////////////

        public DataSet GetDataSet( ConnectionSlot connectionSlot )
        {

            ////////////////////////////////// トランザクション用のオブジェクトのDataSetを取得 ////////////////
            return this.GetEntry( connectionSlot ).CachedData;

        }


        /// <summary>
        /// These SEQNo-based helpers resolve the session for the SEQNo before handing it to
        /// DbHelper. That step reloads the statement's SQL and table name onto the shared session.
        /// </summary>
        public DataTable GetDataTable( int int_SEQNo )
        {
            return DbHelper.GetDataTable( this.GetEntryBySeqNo( int_SEQNo ) );
        }


        public void ClearEntry( int int_SEQNo )
        {
            DbHelper.ClearDataTable( this.GetEntryBySeqNo( int_SEQNo ) );
        }


        public DataRow GetDataRow( int int_SEQNo )
        {
            return DbHelper.AddNewRow( this.GetEntryBySeqNo( int_SEQNo ) );
        }


        public void UpdateRow( int int_SEQNo, int int_RowIndex )
        {
            DbHelper.DeleteRow( this.GetEntryBySeqNo( int_SEQNo ), int_SEQNo, int_RowIndex );
        }


        public DataRow FindRow( int int_SEQNo, int int_RowIndex )
        {
            return DbHelper.InsertNewRow( this.GetEntryBySeqNo( int_SEQNo ), int_RowIndex );
        }


        ////////////////////////////////// Insert_ErrorLog() ////////////////

        public void LogEvent( ConnectionSlot connectionSlot, LogKind logKind, LogCategory logCategory, LogDetail logDetail, string string_Information, Exception Exception )
        {

            ////////////////////////////////// エラーログをDB格納 ////////////////
            try
            {
                // GetEntry can open the slot through OpenSession, and OpenSession calls back into
                // LogEvent for its start-up entry.
                DbSession session = this.GetEntry( connectionSlot );
                DbHelper.WriteLog( session, logKind, logCategory, logDetail, string_Information, Exception );
            }

                ////////////////////////////////// '格納に失敗したらテキストファイルに出力 ////////////////
            catch ( Exception saveException )
            {
                // Writes two file entries: first the event with its own exception, then the
                // failure from the database write. Errors here are swallowed, so a logging failure
                // never reaches the caller.
                try
                {
                    ErrorLogger.WriteLog( logKind, logCategory, logDetail, this.ipAddress, this.sessionId, this.userId, this.browserId, this.formCode, this.settingValueOne, this.settingValueTwo, connectionSlot, string_Information, Exception );
                    ErrorLogger.WriteLog( logKind, logCategory, logDetail, this.ipAddress, this.sessionId, this.userId, this.browserId, this.formCode, this.settingValueOne, this.settingValueTwo, connectionSlot, string_Information, saveException );
                }
                catch ( Exception )
                {
                }
            }

        }


        ////////////////////////////////// ErrorLogConnectionString() ////////////////

        public void LogConnectionStrings( ConnectionSlot connectionSlot )
        {

            // Expects at least three connection infos; the SystemDb, UserDb and ApplicationDb slots
            // are read without a length check.
            this.LogEvent( connectionSlot, LogKind._102_Information1, LogCategory._2001_ConnectionString
                , LogDetail.None, "Connection String; EAPDB_System; " + connectionInfos[ (int) ConnectionSlot.SystemDb ].ConnectionString, null );
            this.LogEvent( connectionSlot, LogKind._102_Information1, LogCategory._2001_ConnectionString
                , LogDetail.None, "Connection String; EAPDB_User;   " + connectionInfos[ (int) ConnectionSlot.UserDb ].ConnectionString, null );
            this.LogEvent( connectionSlot, LogKind._102_Information1, LogCategory._2001_ConnectionString
                , LogDetail.None, "Connection String; EAPDB_Cadree; " + connectionInfos[ (int) ConnectionSlot.ApplicationDb ].ConnectionString, null );
        }
        

        protected string GetSystemConnectionString( )
        {
            // Hashtable returns null for a missing key, so ToString throws NullReferenceException
            // when the entry is absent.
            return this.connectionSettings[ "EAPDB_System_ConnectionString" ].ToString();
        }
        protected string GetMaskedConnectionString( )
        {
            return this.connectionSettings[ "EAPDB_System_ConnectionString_PasswordMask" ].ToString();
        }

    }


    ////////////////////////////////// DBTray_Sub で必要な構造体 ////////////////
    [Serializable]
    public class ConnectionInfo
    {
        /// <summary>
        /// Instances arrive as the ConnectionInfo[] passed to Initialize, indexed by ConnectionSlot
        /// value. OpenSession and LogConnectionStrings read their ConnectionString.
        /// </summary>
        public ConnectionInfo( )
        {
        }
        public int TimeoutSeconds;
        public int MaxPoolSize;
        public string ServerName;
        public string ConnectionString;
        public string PasswordMask;

    }
}
