/*
 * Runs SQL Server work for a DbSession. EnsureConnection opens a slot's main and log connections.
 * FillDataTable loads a table, or only its shape, into the session's DataSet; UpdateDataTable
 * writes the table's pending row changes back; ExecuteNonQuery runs one statement or procedure.
 * These last three each open an internal transaction through StepTransaction and commit or roll it
 * back, unless the caller already started one with BeginTransaction, which they then leave alone.
 * Callers set session.Sql, SqlId and TableName before each call, and WriteLog records every step
 * through the separate log connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;


namespace App.Data
{
    class DbHelper
    {

        // コネクション接続
        public static void Reserved1()
        {
        }

        // コネクション切断
        public static void Reserved2()
        {
        }

        // オフライン処理基本処理
        public static void DisableConstraints( DbSession session )
        {
            // データセットの制約条件無視
            session.CachedData.EnforceConstraints = false;

            // スキーマ情報の出力設定（オフライン処理の場合はつける。つけないと型情報がおちる）
            session.CachedData.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;

        }

        /// <summary>
        /// Starts a caller-owned transaction in Sql mode. Calling it again while Sql mode is active
        /// returns silently. Internal steps then join this transaction instead of opening their
        /// own.
        /// </summary>
        public static void BeginTransaction( DbSession session, IsolationLevel isolationLevel )
        {
            BeginTransactionCore( session, TransactionMode.Sql, isolationLevel );
        }


        private static void BeginInternalTransaction( DbSession session )
        {
            BeginTransactionCore( session, TransactionMode.StoredProcedure, IsolationLevel.ReadCommitted );
        }


        /// <summary>
        /// Same as the internal begin but at Snapshot isolation, which SQL Server accepts only when
        /// snapshot isolation is enabled for the database.
        /// </summary>
        private static void BeginSnapshotTransaction( DbSession session )
        {
            BeginTransactionCore( session, TransactionMode.StoredProcedure, IsolationLevel.Snapshot );
        }

        private static void BeginTransactionCore( DbSession session, TransactionMode mode, IsolationLevel isolationLevel )
        {
            try
            {
                // A caller-started Sql transaction is already open, so an internal begin does
                // nothing and the commands reuse session.Transaction.
                if ( session.Mode == TransactionMode.Sql )
                {
                    return;
                }

                // まだトランザクションされていない場合
                if ( session.Mode == TransactionMode.none )
                {
                    // The log row is written before BeginTransaction, on the log connection, so
                    // the attempt is recorded even if opening the transaction fails.
                    WriteLog( session, LogKind.Info48_DB_TransactionBegin, LogCategory.Info9_DBMACRO_BeginTran_Sub, LogDetail.None, mode.ToString(), null );

                    session.Transaction = session.Connection.BeginTransaction( isolationLevel );
                    session.Mode = mode;
                    return;
                }
                else
                {
                    // Reaching this line means a non-Sql transaction is already open. The error is
                    // logged here and again by the catch below, then rethrown.
                    string tx = "Error; BeginTran_Sub; 既にトランザクションが開始されています; TransactionMode=" + mode.ToString();
                    WriteLog( session, LogKind.Error40_DB_SQLFailure, LogCategory.Info9_DBMACRO_BeginTran_Sub, LogDetail.None, tx, null );
                    throw new Exception( tx );
                }
            }
            catch ( Exception exc )
            {
                WriteLog( session, LogKind.Error40_DB_SQLFailure, LogCategory.Info9_DBMACRO_BeginTran_Sub, LogDetail.None, mode.ToString(), exc );
                throw;
            }
        }

        /// <summary>
        /// Commits only a Sql-mode transaction; with no transaction open the call does nothing.
        /// </summary>
        public static void CommitTransaction( DbSession session )
        {
            EndTransactionCore( TransactionEnd.Commit, session, TransactionMode.Sql );
        }


        private static void CommitStoredTransaction( DbSession session )
        {
            EndTransactionCore( TransactionEnd.Commit, session, TransactionMode.StoredProcedure );
        }


        private static void CommitInternalTransaction( DbSession session )
        {
            EndTransactionCore( TransactionEnd.Commit, session, TransactionMode.StoredProcedure );
        }

        /// <summary>
        /// Rolls back only a Sql-mode transaction; with no transaction open it does nothing.
        /// </summary>
        public static void RollbackTransaction( DbSession session )
        {
            EndTransactionCore( TransactionEnd.Rollback, session, TransactionMode.Sql );
        }


        private static void RollbackInternalTransaction( DbSession session )
        {
            EndTransactionCore( TransactionEnd.Rollback, session, TransactionMode.StoredProcedure );
        }

        public enum TransactionEnd
        {
            Commit = 0,
            Rollback = 1
        }

        /// <summary>
        /// Acts only when the session's mode equals mode. Example: inside a caller's Sql
        /// transaction, FillDataTable's Close step passes StoredProcedure, which does not match, so
        /// nothing is committed yet and the caller's later CommitTransaction commits all of the
        /// work. The throw below is reached only when mode itself is none.
        /// </summary>
        public static void EndTransactionCore( TransactionEnd end, DbSession session, TransactionMode mode )
        {
            try
            {
                if ( session.Mode == mode )
                {
                    if ( end == TransactionEnd.Commit )
                    {
                        WriteLog( session, LogKind.Info48_DB_TransactionBegin, LogCategory.Info10_DBMACRO_CommitRollBack_Sub, LogDetail.None, mode.ToString(), null );
                        session.Transaction.Commit();
                    }
                    else
                    {
                        WriteLog( session, LogKind.Info48_DB_TransactionBegin, LogCategory.Info11_DBMACRO_CommitRollBack_Sub, LogDetail.None, mode.ToString(), null );
                        session.Transaction.Rollback();
                    }
                    // Mode and Transaction are reset together, so the next BeginTransactionCore
                    // sees none and can open a fresh transaction.
                    session.Mode = TransactionMode.none;
                    session.Transaction = null;
                }
                else
                {
                    if ( mode == TransactionMode.none)
                    {
                        string tx = "";
                        if ( end == TransactionEnd.Commit)
                        {
                            tx = "Error; Commit_RollBack_Sub; Type=Commit; トランザクションが開始されていません。TransactionMode" + mode.ToString();
                            WriteLog( session, LogKind.Error40_DB_SQLFailure, LogCategory.Info10_DBMACRO_CommitRollBack_Sub, LogDetail.None, tx, null );
                        }
                        else
                        {
                            tx = "Error; Commit_RollBack_Sub; Type=RollBack;トランザクションが開始されていません。TransactionMode" + mode.ToString();
                            WriteLog( session, LogKind.Error40_DB_SQLFailure, LogCategory.Info11_DBMACRO_CommitRollBack_Sub, LogDetail.None, tx, null );
                        }
                        throw new Exception( tx );
                    }
                }

            }
            catch ( Exception exc )
            {
                if ( end == TransactionEnd.Commit)
                {
                    WriteLog( session, LogKind.Error40_DB_SQLFailure, LogCategory.Info10_DBMACRO_CommitRollBack_Sub, LogDetail.None, mode.ToString(), exc );
                }
                else
                {
                    WriteLog( session, LogKind.Error40_DB_SQLFailure, LogCategory.Info11_DBMACRO_CommitRollBack_Sub, LogDetail.None, mode.ToString(), exc );
                }

                throw;
            }
        }

        private enum TransactionStep
        {
            Open = 10000,
            Close = 20000,
            Fail = 30000
        }

        /// <summary>
        /// Open, Close and Fail map to begin, commit and rollback of the internal transaction. A
        /// value outside these three does nothing.
        /// </summary>
        private static void StepTransaction( DbSession session, TransactionStep step )
        {
            switch ( step )
            {
                case TransactionStep.Open:
                    BeginInternalTransaction( session );
                    break;

                case TransactionStep.Close:
                    CommitInternalTransaction( session );
                    break;

                case TransactionStep.Fail:
                    RollbackInternalTransaction( session );
                    break;
            }
        }


        /// <summary>
        /// Loads session.Sql into the DataSet table named session.TableName and returns that table.
        /// Stored procedures return null and report through returnValue. QueryKind.Sql reads only
        /// the schema, and after the first call for a table name it is served from the cache. Other
        /// kinds fetch rows on every call.
        /// </summary>
        public static DataTable FillDataTable(
            DbSession session,
            QueryKind kind, string[] conditions, string[] parameterNames, SqlDbType[] parameterTypes, ref int returnValue )
        {
            SqlDataAdapter da;
            string tx;
            int ac = LevelCodes.NotSet;
            CommandType cmdType;
            DataTable dt;
            SqlParameter prm;

            // SQLプロシージャかSQLステートメントか
            if ( kind == QueryKind.StoredProcedure )
            {
                cmdType = CommandType.StoredProcedure;
            }
            else
            {
                cmdType = CommandType.Text;
            }

            try
            {
                // テーブル名を指定するように
                if ( session.TableName == "" )
                {
                    tx = "Data TableNameに名前を指定してください";
                    WriteLog( session, LogKind.Error40_DB_SQLFailure, LogCategory.Info4_DBMACRO_OffLine_Data, LogDetail.None, tx, null );
                    throw new Exception( tx );
                }


                // ２つ以上同時にトランザクションをかけないようにする
                //   ※オフラインのはデータベースを更新してはいけない為
                //     別の処理でトランザクションをかけない為。
                StepTransaction( session, TransactionStep.Open );

                // テーブル名によるインデックスを取得。
                ac = session.Adapters.GetIndex( session.TableName );

                // 既に取得済みであれば、保持しているテーブルを返す
                if ( kind == QueryKind.Sql && session.Adapters.IsFilled( ac ) == true )
                {
                    // The internal transaction is committed before the cached table is returned,
                    // so a repeated schema read runs no SQL.
                    StepTransaction( session, TransactionStep.Close );
                    dt = session.CachedData.Tables[session.TableName];
                    return dt;
                }

                // アダプタ作成
                da = session.Adapters[ac];


                // A fresh SelectCommand replaces whatever the cached adapter held, so parameters
                // from an earlier call are not carried over.
                da.SelectCommand = new SqlCommand();
                da.SelectCommand.CommandType = cmdType;

                da.SelectCommand.CommandTimeout = session.CommandTimeout;

                // 疑問符の置き換え
                if ( session.SqlId != ProgramCodes.Unlimited )
                {
                    // Reached only when SqlId differs from ProgramCodes.Unlimited; with Unlimited
                    // the text runs as written and no ? is replaced.
                    if ( kind == QueryKind.Sql )
                    {
                        // FillSchema needs only the shape of the result, so every ? becomes 0 and
                        // session.Sql keeps the change. Example: 'WHERE ID = ?' becomes 'WHERE ID
                        // = 0'.
                        session.Sql = session.Sql.Replace( "?", "0" );
                    }
                    // SQLプロシージャの値はパラメータにだけ渡す
                    else if ( kind != QueryKind.StoredProcedure )
                    {
                        // Conditions are bound as @Condition0, @Condition1 and so on. session.Sql
                        // is rewritten by reference, so it must be reset before the next call with
                        // new conditions.
                        ReplaceQuestionMarks( da.SelectCommand, ref session.Sql, conditions );
                    }
                }


                // SQLプロシージャの場合
                prm = null;
                if ( kind == QueryKind.StoredProcedure )
                {
                    // Adds the return-value parameter first and then one typed input per name; prm
                    // keeps the return-value parameter so it can be read after Fill.
                    AddParameters( da.SelectCommand, ref prm, parameterNames, parameterTypes, conditions );
                }

                da.SelectCommand.Connection = session.Connection;
                da.SelectCommand.CommandText = session.Sql;

                // The command must carry the open transaction, because SqlClient rejects a command
                // on a connection with a pending local transaction unless its Transaction is set.
                da.SelectCommand.Transaction = session.Transaction;

                // スキーマテーブルからプライマリキー情報を取得し、キー情報をデータテーブルにセット
                da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

                // Old rows are cleared so the new result replaces the cached table instead of
                // being merged into it.
                if ( session.CachedData.Tables[session.TableName] != null )
                {
                    session.CachedData.Tables[session.TableName].Clear();
                }

                // スキーマのみ取得する場合はFillSchema
                if ( kind == QueryKind.Sql )
                {
                    // FillSchema adds the columns and primary key without rows. With the rows just
                    // cleared, a Sql-kind call yields an empty keyed table ready for AddNewRow or
                    // InsertNewRow.
                    da.FillSchema( session.CachedData, SchemaType.Mapped, session.TableName );
                }
                else
                {
                    da.Fill( session.CachedData, session.TableName );

                    // プロシージャの場合の戻り値を
                    if ( kind == QueryKind.StoredProcedure )
                    {
                        // The return value can be read only after Fill has finished reading the
                        // results.
                        returnValue = (int) prm.Value;
                    }
                }

                // SQLプロシージャの場合はDataTableは返さない
                dt = null;
                if ( kind != QueryKind.StoredProcedure )
                {
                    // Marking the adapter filled is what lets later Sql-kind calls use the cache.
                    // Stored procedure results are neither marked nor returned.
                    session.Adapters.MarkFilled( ac );
                    dt = session.CachedData.Tables[session.TableName];
                }


                WriteLog( session, LogKind.Info44_DB_SQLSuccess, LogCategory.Info4_DBMACRO_OffLine_Data, LogDetail.None, DescribeSql( session ), null );
                StepTransaction( session, TransactionStep.Close );
                return dt;
            }
            catch ( Exception exc )
            {
                // Rolls back the internal transaction, or leaves a caller's Sql transaction
                // untouched, then logs the SQL text and rethrows.
                StepTransaction( session, TransactionStep.Fail );
                WriteLog( session, LogKind.Error40_DB_SQLFailure, LogCategory.Info4_DBMACRO_OffLine_Data, LogDetail.None, DescribeSql( session ), exc );
                throw;
            }
        }


        /// <summary>
        /// On first use, creates the session for slot and returns true. If a session already exists
        /// it is left untouched and false is returned. The integer value of slot indexes both
        /// arrays, so sessions and infos must be at least that long.
        /// </summary>
        public static bool EnsureConnection( ConnectionSlot slot,
                                DbSession[] sessions, ConnectionInfo[] infos )
        {
            bool rv = false;
            int idx = (int)slot;

            // 未オープンの場合
            if ( sessions[idx] == null )
            {
                rv = true;

                // オンラインの場合
                try
                {
                    // データベースに接続する
                    sessions[idx] = new DbSession();
                    sessions[idx].SlotId = slot;

                    // DB接続情報セット
                    sessions[idx].Connection = new SqlConnection();
                    // ServerName's value is used as the complete connection string.
                    sessions[idx].Connection.ConnectionString = infos[idx].ServerName;
                    sessions[idx].Connection.Open();

                    sessions[idx].CachedData = new DataSet();

                    // オフライン用データアダプタ作成
                    sessions[idx].Adapters = new AdapterCache();

                    sessions[idx].Transaction = null;
                    sessions[idx].Mode = TransactionMode.none;

                    // 設定読み込み
                    sessions[idx].CommandTimeout = infos[idx].MaxPoolSize;

                    // MinLogLevel is the threshold WriteLog compares each LogKind value against.
                    sessions[idx].MinLogLevel = infos[idx].TimeoutSeconds;

                    // ログDB接続
                    sessions[idx].LogConnection = new SqlConnection();
                    // This second connection is used only by WriteLog. Its inserts run outside
                    // session.Transaction, so log rows survive a rollback of the main work.
                    sessions[idx].LogConnection.ConnectionString = infos[idx].PasswordMask;
                    sessions[idx].LogConnection.Open();

                    sessions[idx].LogCommand = sessions[idx].LogConnection.CreateCommand();
                    sessions[idx].LogCommand.CommandType = System.Data.CommandType.Text;
                    sessions[idx].LogCommand.CommandTimeout = infos[idx].MaxPoolSize;
                }
                catch
                {
                    // 開いた接続を閉じ、次の呼び出しで接続し直せるようにスロットを空ける
                    if ( sessions[idx].Connection != null )
                    {
                        sessions[idx].Connection.Close();
                    }
                    sessions[idx] = null;
                    throw;
                }


            }

            return rv;
        }

        /// <summary>
        /// Joins the parts in a fixed order. Example: server srv, database db and timeout 30 give
        /// data source=srv;initial catalog=db;user=...;password=...;Connect Timeout=30;.
        /// </summary>
        public static string BuildConnectionString( string server, string database, string user, string password, int timeout )
        {
            string tx = "data source=" + server + ";" +
                   "initial catalog=" + database + ";" +
                   "user=" + user + ";" +
                   "password=" + password + ";" +
                   "Connect Timeout=" + timeout + ";";
            return tx;
        }


        // ?を順にパラメータ名に置き換え、値はパラメータで渡す
        private static void ReplaceQuestionMarks( SqlCommand cmd, ref string sql, string[] values )
        {
            if ( values != null )
            {
                // spt marks where the next search starts. Example: 'A=? AND B=?' with values x and
                // y becomes 'A=@Condition0 AND B=@Condition1', with @Condition0='x' and
                // @Condition1='y'. A null values array leaves the SQL unchanged.
                int spt = 0;

                for ( int i = 0; i < values.Length; i++ )
                {
                    spt = sql.IndexOf( "?", spt );
                    // Running out of ? marks before the values are used up throws. The message
                    // carries the value count and the partly rewritten SQL.
                    if ( spt == -1 )
                    {
                        Exception exc = new Exception( "Error; DBMacro; ReplaceQuestion; ?の数と条件の数が一致していません。; 条件数=" + values.Length + "; SQL=「" + sql + "」" );
                        throw exc;
                    }

                    string name = "@Condition" + i;
                    sql = sql.Substring( 0, spt ) + name + sql.Substring( spt + 1 );
                    // Null values are sent as empty strings, because a null passed to AddWithValue
                    // would leave the parameter without a value.
                    cmd.Parameters.AddWithValue( name, values[i] ?? "" );
                    // 次の?は置き換えたパラメータ名の後ろから探す
                    spt += name.Length;
                }
            }

            return;
        }

        private static void AddParameters( SqlCommand cmd, ref SqlParameter prm, string[] names, SqlDbType[] types, string[] values )
        {
            // The return-value parameter is always added, even when names is null, so callers can
            // read prm after execution.
            prm = cmd.Parameters.Add( "nReturn", System.Data.SqlDbType.Int );
            prm.Direction = System.Data.ParameterDirection.ReturnValue;

            // パラメータ名がnullならパラメータなし
            SqlParameter pr = null;
            // names drives the loop, so types and values must have at least as many entries.
            for ( int i = 0; names != null && i < names.Length; i++ )
            {
                pr = cmd.Parameters.Add( names[i], types[i] );
                pr.Direction = System.Data.ParameterDirection.Input;

                if ( types[i] == System.Data.SqlDbType.Int )
                {
                    // Int values are parsed from text, and a non-numeric string throws
                    // FormatException. Types other than Int and VarChar get no value assigned.
                    pr.Value = int.Parse( values[i] );
                }
                else if ( types[i] == System.Data.SqlDbType.VarChar  )
                {
                    pr.Value = values[i];
                }
            }
        }


        public static void ClearDataTable( DbSession session )
        {
            if ( session.CachedData.Tables[session.TableName] != null )
            {
                session.CachedData.Tables[session.TableName].Clear();
            }
        }

        /// <summary>
        /// Returns null when the DataSet has no table named TableName.
        /// </summary>
        public static DataTable GetDataTable( DbSession session )
        {
            return session.CachedData.Tables[session.TableName];
        }


        /// <summary>
        /// Stamps audit columns on changed rows, then lets a SqlCommandBuilder write all pending
        /// inserts, updates and deletes through the cached adapter for TableName. Returns the
        /// adapter's update count. Rows the server rejects do not stop the batch: the accepted rows
        /// are committed, and then the first row error is thrown from the finally block.
        /// </summary>
        public static int UpdateDataTable( DbSession session, string userName )
        {
            int rb;
            string[][] er = null;

            int errCnt = 0;
            int errDspCnt = 0;
            string msg = null;

            rb = DefaultValues.Failure;

            try
            {
                // 2つ以上トランザクションをかけないようにする。
                // ※オフラインのはデータベースを更新してはいけないため
                //   別処理でトランザクションを掛けない為
                StepTransaction( session, TransactionStep.Open );

                //データベース更新
                DataTable dt = GetDataTable( session );
                if ( dt.Rows.Count > 0 )
                {
                    // Ends any pending edit on the first row only, so its proposed values become
                    // current before the rows are examined.
                    dt.Rows[0].EndEdit();
                }


                // データアダプタ、コマンドビルダは公用しているので新たに作成
                SqlDataAdapter da = session.Adapters[session.TableName];


                foreach ( DataRow dr in dt.Rows )
                {
                    WriteLog( session, LogKind.Info44_DB_SQLSuccess, LogCategory.Info12_DBMACRO_Commit_Data, LogDetail.None, "RowState=" + dr.RowState.ToString() + dr.ToString(), null );

                    // Added rows get AddNew stamps, and Modified rows get Delete or Update stamps
                    // depending on DeleteFlg. Unchanged and Deleted rows are left as they are.
                    // Setting these columns does not change a row's state.
                    switch ( dr.RowState.ToString() )
                    {
                        case "Unchanged":
                            continue;

                        case "Deleted":
                            continue;

                        case "Added":
                            // Dates are stored as DateTime.Now text in the current culture's
                            // format.
                            dr["AddNewDate"] = System.DateTime.Now.ToString();
                            dr["AddNewUser"] = userName;
                            continue;

                        case "Modified":
                            // 削除フラ扱いで更新した場合
                            if ( (bool) dr["DeleteFlg"] )
                            {
                                // The cast needs a non-null DeleteFlg; a DBNull value throws
                                // InvalidCastException, and the whole update is rolled back.
                                dr["DeleteDate"] = System.DateTime.Now.ToString();
                                dr["DeleteUser"] = userName;
                                continue;
                            }

                            dr["UpdateDate"] = System.DateTime.Now.ToString();
                            dr["UpdateUser"] = userName;
                            continue;

                        default:
                            continue;
                    }

                }




                // Every command the adapter runs must carry session.Transaction, and the builder
                // also reads the schema through this select command.
                da.SelectCommand.Transaction = session.Transaction;


                //SQLコマンドビルダーを使ってDelete、Insert、Updateコマンドを作成
                SqlCommandBuilder cb = new SqlCommandBuilder( da );
                da.UpdateCommand = cb.GetUpdateCommand();
                da.UpdateCommand.Transaction = session.Transaction;
                da.InsertCommand = cb.GetInsertCommand();
                da.InsertCommand.Transaction = session.Transaction;
                da.DeleteCommand = cb.GetDeleteCommand();
                da.DeleteCommand.Transaction = session.Transaction;

                // データ更新時のエラー処理を追加
                da.RowUpdated += new SqlRowUpdatedEventHandler( OnRowUpdated );

                // DataTableを引数にとるUpdateメソッドでデータベース側を更新する(戻り値は更新件数)
                rb = da.Update( session.CachedData, session.TableName );


                // Collects each row that still has an error into er. Element 0 holds the RowError
                // text and the row's values follow as strings. Example: one failed row with 3
                // columns gives er = { { error, v0, v1, v2 } }.
                DataSet ds = session.CachedData;
                foreach ( DataRow dr in ds.Tables[session.TableName].Rows )
                {
                    if ( dr.HasErrors )
                    {
                        // ２次配列を１つ拡張する
                        Array.Resize( ref er, errCnt + 1 );

                        // １次配列領域で拡張
                        Array.Resize( ref er[errCnt], dr.ItemArray.Length + 1 );

                        // エラー数を変更
                        er[errCnt][0] = dr.RowError;

                        // すべてのエラー箇所のデータを配置
                        for ( int i = 0; i <= dr.ItemArray.Length - 1; i++ )
                        {
                            er[errCnt][i + 1] = dr.ItemArray[i].ToString();
                        }
                        errCnt++;
                    }
                }

                WriteLog( session, LogKind.Info44_DB_SQLSuccess, LogCategory.Info12_DBMACRO_Commit_Data, LogDetail.None, DescribeSql( session ), null );
                // The commit runs even when some rows failed, so the accepted rows are written
                // before the finally block reports the failure.
                StepTransaction( session, TransactionStep.Close );

            }
            catch ( Exception exc )
            {
                StepTransaction( session, TransactionStep.Fail );
                WriteLog( session, LogKind.Error40_DB_SQLFailure, LogCategory.Info12_DBMACRO_Commit_Data, LogDetail.None, DescribeSql( session ), exc );
                throw;
            }
            finally
            {

                // コミット->ErrorCntが発生している場合、エラー情報を返す
                if ( er != null )
                {

                    // errDspCnt stays 0, so only the first failed row's error is shown. A message
                    // containing the concurrency-violation text, or both the constraint and
                    // violation words, is replaced by a prompt saying another user changed the
                    // data and asking the user to search again. Other messages are thrown as they
                    // are.
                    if ( er[errDspCnt][0].ToString().Contains( "同時実行違反" ) || ( er[errDspCnt][0].ToString().Contains( "制約" ) && er[errDspCnt][0].ToString().Contains( "違反" ) ) )
                    {
                        msg = "他のユーザが変更しているデータがあります。再検索してください。";
                    }
                    else
                    {
                        msg = er[errDspCnt][0].ToString();
                    }

                    throw new Exception( msg );
                }
            }


            return rb;
        }

        /// <summary>
        /// Runs after each row is sent. A server error is stored on the row as RowError and the
        /// status is switched to SkipCurrentRow, so Update carries on with the remaining rows
        /// instead of throwing. UpdateDataTable then finds these rows through HasErrors.
        /// </summary>
        private static void OnRowUpdated( Object sender, SqlRowUpdatedEventArgs e )
        {
            string cmd;
            int i;


            // サーバ側の処理でエラーが発生した場合、エラー行にレコードにエラー情報を格納かつステータスコードの成形
            if ( e.Status == UpdateStatus.ErrorsOccurred )
            {
                e.Row.RowError = e.Errors.Message;
                e.Status = UpdateStatus.SkipCurrentRow;
                return;
            }


            // サーバ側の処理でエラーが発生しない場合、実行コマンドをテキストに格納
            cmd = e.Command.CommandText + " ** ";

            if ( e.StatementType == StatementType.Delete )
            {
                return;
            }
            for ( i = 0; i <= e.Row.ItemArray.Length - 1; i++ )
            {
                cmd = cmd + e.Row.ItemArray[i] + ",";
            }
        }

        /// <summary>
        /// Runs session.Sql once and returns the affected-row count. The argument order is values,
        /// names, types, unlike FillDataTable's conditions, names, types; values feeds both ?
        /// substitution and procedure inputs.
        /// </summary>
        public static int ExecuteNonQuery( DbSession session, ExecKind kind, string[] values, string[] names, SqlDbType[] parameterTypes, ref int returnValue )
        {
            int ac = LevelCodes.NotSet;
            CommandType cmdType;

            // SQLプロシージャかSQLステートメントか
            if ( kind == ExecKind.StoredProcedure )
            {
                cmdType = System.Data.CommandType.StoredProcedure;
            }
            else
            {
                cmdType = System.Data.CommandType.Text;
            }

            try
            {

                // ２つ以上トランザクションをかけないようにする。
                // メニュー参照とデータ更新処理を一連で行いたい場合があるため
                StepTransaction( session, TransactionStep.Open );

                SqlCommand cmd = session.Connection.CreateCommand();
                cmd.CommandType = cmdType;
                cmd.CommandTimeout = session.CommandTimeout;

                SqlParameter prm = null;
                // SQLプロシージャの値はパラメータにだけ渡す
                if ( session.SqlId != ProgramCodes.Unlimited && kind != ExecKind.StoredProcedure )
                {
                    // Every text kind is parameterized here, with no schema-only 0 substitution.
                    // session.Sql is rewritten in place, so a second call must restore the
                    // original text with its ? marks.
                    ReplaceQuestionMarks( cmd, ref session.Sql, values );
                }

                if ( kind == ExecKind.StoredProcedure )
                {
                    prm = null;
                    AddParameters( cmd, ref prm, names, parameterTypes, values );
                }

                cmd.Transaction = session.Transaction;
                cmd.CommandText = session.Sql;
                // For statements other than INSERT, UPDATE and DELETE, SqlCommand.ExecuteNonQuery
                // returns -1.
                ac = cmd.ExecuteNonQuery();




                // SQLプロシージャの場合
                if ( kind == ExecKind.StoredProcedure )
                {
                    returnValue = (int)prm.Value;
                }

                WriteLog( session, LogKind.Info44_DB_SQLSuccess, LogCategory.Info5_DBMACRO_Execute_Data, LogDetail.None, DescribeSql( session ), null );
                StepTransaction( session, TransactionStep.Close );

            }
            catch ( Exception exc )
            {
                StepTransaction( session, TransactionStep.Fail );
                WriteLog( session, LogKind.Error40_DB_SQLFailure, LogCategory.Info5_DBMACRO_Execute_Data, LogDetail.None, DescribeSql( session ), exc );
                throw;
            }

            return ac;
        }


        /// <summary>
        /// Adds a blank row in Added state, so UpdateDataTable stamps AddNewDate and AddNewUser on
        /// it and inserts it. The catch only rethrows.
        /// </summary>
        public static DataRow AddNewRow( DbSession session )
        {
            try
            {
                DataTable dt = GetDataTable( session );
                DataRow dr = dt.NewRow();
                dt.Rows.Add( dr );
                return dr;
            }
            catch ( Exception exc )
            {
                throw;
            }
        }


        /// <summary>
        /// Marks the row at rowIndex in the TableName table as Deleted, or removes it outright if
        /// it was still in Added state.
        /// </summary>
        public static void DeleteRow( DbSession session, int tableIndex, int rowIndex )
        {
            GetDataTable( session ).Rows[rowIndex].Delete();
        }

        /// <summary>
        /// Works like AddNewRow but places the row at index. An index past the end of the
        /// collection appends the row.
        /// </summary>
        public static DataRow InsertNewRow( DbSession session, int index )
        {
            try
            {
                DataTable dt = GetDataTable( session );
                DataRow dr = dt.NewRow();
                dt.Rows.InsertAt( dr, index );
                return dr;
            }
            catch ( Exception exc )
            {
                throw;
            }

        }


        /// <summary>
        /// Stores an event as one row in [000_T_Log] through the session's log command, but only
        /// when the kind's integer value is at least MinLogLevel. The command object is shared, so
        /// its parameters are cleared and added again on every call. If the insert fails, both the
        /// original event and the logging exception go to ErrorLogger, and nothing is thrown to the
        /// caller.
        /// </summary>
        public static void WriteLog( DbSession session, LogKind kind, LogCategory category, LogDetail detail, string description, Exception exception )
        {
            try
            {
                if ( (int)kind >= session.MinLogLevel )
                {

                    // 改行はSQLプロシージャに送りづらいので置き換えておく
                    string cmt = "";
                    if ( description != null )
                    {
                        cmt = TextHelper.EscapeSql( description );
                    }

                    string sr = "";
                    string sm = "";
                    string st = "";
                    if ( exception != null )
                    {
                        sr = TextHelper.EscapeSql( exception.Source );
                        sm = TextHelper.EscapeSql( exception.Message );
                        st = TextHelper.EscapeSql( exception.StackTrace );
                    }


                    // Every value is passed as a parameter; only the timestamp comes from the
                    // server's getdate().
                    string sqlLogStr = "INSERT INTO [000_T_Log] (TimeStamp, KindID, KindName, CategoryID, CategoryName, DetailID, DetailName, IPAddress, SessionID, UserID, BrowserID, FormCode, OrganizationSEQNo, UserSEQNo, DBID, DBName, Description, ErrorSource, ErrorMessage, ExceptionStacktrace)" +
                                              "VALUES(getdate(), @KindID, @KindName, @CategoryID, @CategoryName, @DetailID, @DetailName, @IPAddress, @SessionID, @UserID, @BrowserID, @FormCode, @OrganizationSEQNo, @UserSEQNo, @DBID, @DBName, @Description, @ErrorSource, @ErrorMessage, @ExceptionStacktrace)";

                    session.LogCommand.CommandText = sqlLogStr;
                    session.LogCommand.Parameters.Clear();
                    AddLogParameter( session.LogCommand, "@KindID", (int)kind );
                    AddLogParameter( session.LogCommand, "@KindName", kind.ToString() );
                    AddLogParameter( session.LogCommand, "@CategoryID", (int)category );
                    AddLogParameter( session.LogCommand, "@CategoryName", category.ToString() );
                    AddLogParameter( session.LogCommand, "@DetailID", (int)detail );
                    AddLogParameter( session.LogCommand, "@DetailName", detail.ToString() );
                    AddLogParameter( session.LogCommand, "@IPAddress", session.IpAddress );
                    AddLogParameter( session.LogCommand, "@SessionID", session.SessionId );
                    AddLogParameter( session.LogCommand, "@UserID", session.UserId );
                    AddLogParameter( session.LogCommand, "@BrowserID", session.BrowserId );
                    AddLogParameter( session.LogCommand, "@FormCode", session.FormCode );
                    AddLogParameter( session.LogCommand, "@OrganizationSEQNo", session.OrganizationSeqNo );
                    AddLogParameter( session.LogCommand, "@UserSEQNo", session.UserSeqNo );
                    AddLogParameter( session.LogCommand, "@DBID", (int)session.SlotId );
                    // DBID and DBName are the integer value and the name of the session's
                    // ConnectionSlot.
                    AddLogParameter( session.LogCommand, "@DBName", session.SlotId.ToString() );
                    AddLogParameter( session.LogCommand, "@Description", cmt );
                    AddLogParameter( session.LogCommand, "@ErrorSource", sr );
                    AddLogParameter( session.LogCommand, "@ErrorMessage", sm );
                    AddLogParameter( session.LogCommand, "@ExceptionStacktrace", st );
                    session.LogCommand.ExecuteNonQuery();
                }
            }
            catch ( Exception alogExc )
            {
                // ログ記録に失敗したので、ローカルファイルに記録
                // ※試験環境で強制的にログ失敗させて、情報セットが問題なのかも合わせて記録する
                ErrorLogger.WriteLog( kind, category, detail, session.IpAddress, session.SessionId, session.UserId, session.BrowserId, session.FormCode, session.OrganizationSeqNo, session.UserSeqNo, session.SlotId, description, exception );
                ErrorLogger.WriteLog( kind, category, detail, session.IpAddress, session.SessionId, session.UserId, session.BrowserId, session.FormCode, session.OrganizationSeqNo, session.UserSeqNo, session.SlotId, description, alogExc );
            }
        }

        private static void AddLogParameter( SqlCommand cmd, string name, object value )
        {
            // Null values become empty strings, so a session field that was never set is stored as
            // an empty string.
            cmd.Parameters.AddWithValue( name, value ?? "" );
        }


        private static string DescribeSql( DbSession session )
        {
            // Example: SqlId 12 with Sql 'SELECT 1' gives 'SQLID=12; SQL=SELECT 1'.
            return "SQLID=" + session.SqlId + "; SQL=" + session.Sql;
        }


    }
}
