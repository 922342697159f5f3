/*
 * Stores three parallel lists, one slot per table name: the name, its SqlDataAdapter and a filled
 * flag. The index returned by GetIndex is the key for IsFilled, MarkFilled and the int indexer.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace App.Data
{
    /// <summary>
    /// セッションのデータアダプタをテーブル名ごとに保持する
    /// </summary>
    public class AdapterCache
    {
        private List<string> tableNames = new List<string>();
        private List<SqlDataAdapter> adapters = new List<SqlDataAdapter>();
        private List<bool> filled = new List<bool>();

        // テーブル名のインデックス（初めてのテーブル名にはアダプタを作成）
        public int GetIndex( string tableName )
        {
            // Uses a linear, case-sensitive search, so "Orders" and "orders" get separate
            // adapters.
            int idx = tableNames.IndexOf( tableName );
            if ( idx == -1 )
            {
                tableNames.Add( tableName );
                adapters.Add( new SqlDataAdapter() );
                filled.Add( false );
                // Every add appends one item to each of the three lists, so a new name's index is
                // the last one and all lists stay the same length.
                idx = tableNames.Count - 1;
            }
            return idx;
        }

        // 取得済みかどうか
        public bool IsFilled( int index )
        {
            // The index must come from GetIndex, otherwise List throws
            // ArgumentOutOfRangeException.
            return filled[index];
        }

        // 取得済みにする
        public void MarkFilled( int index )
        {
            filled[index] = true;
        }

        public SqlDataAdapter this[int index]
        {
            get { return adapters[index]; }
        }

        public SqlDataAdapter this[string tableName]
        {
            // An unknown name is registered here, so reading by name never fails. It creates an
            // empty, unfilled adapter.
            get { return adapters[GetIndex( tableName )]; }
        }
    }
}
