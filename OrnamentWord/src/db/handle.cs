/*
 * Static SQLite helpers for one database file whose path comes from constants._DB_file; each call
 * opens and disposes its own connection. create_new_db creates the folder and any table that
 * sqlite_master does not list, seeding each new table with its initial data. The loaders clear the
 * caller's collection and refill it with one row object per reader record, while each table class
 * supplies its own SQL text. Writes go through ExecuteNonQuery in a committed transaction, and
 * insert then returns the table's counter from sqlite_sequence.
 */
namespace OrnamentWord.db
{
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data.SQLite;
    using System.Windows;
    using System.IO;

    /// <summary>
    /// DB操作用のクラス
    /// </summary>
    public class handle
    {
        /// <summary>
        /// dbファイル <para></para>
        /// constants._DB_fileと共有</summary>
        public static string db_file { get { return constants._DB_file; } }

        /// <summary>
        /// SQL実行用メソッド
        /// </summary>
        /// <param name="sql">実行用sql</param>
        public static void exec_sql(string sql)
        {
            // Thin wrapper; each call is its own connection and transaction.
            ExecuteNonQuery(sql);
        }

        /// <summary>
        /// データ登録用メソッド
        /// </summary>
        /// <param name="table_name">テーブル名</param>
        /// <param name="sql">登録用sql</param>
        public static long insert(String table_name, String sql)
        {
            // The id is read on a separate connection after the insert commits; sqlite_sequence
            // holds the largest AUTOINCREMENT value used, e.g. a table whose counter was 7 gets
            // row 8 and returns 8.
            ExecuteNonQuery(sql);
            return get_sequence_for_Table(table_name);
        }

        /// <summary>
        /// SQLITEのsequenceテーブルから、引数のテーブルの最大シーケンスを取得する
        /// </summary>
        /// <param name="table_name">テーブル名</param>
        /// <returns></returns>
        public static long get_sequence_for_Table(String table_name)
        {

            String sql = "SELECT seq FROM sqlite_sequence " +
                            " WHERE name = @name; ";

            long id = -1;

            using (var con = new SQLiteConnection("Data Source=" + db_file))
            {
                con.Open();
                var command = con.CreateCommand();
                command.CommandText = sql;
                // The table name is bound as a parameter rather than concatenated into the query.
                command.Parameters.AddWithValue("@name", table_name);

                //実行処理
                using (var reader = command.ExecuteReader())
                {
                    reader.Read();
                    id = System.Convert.ToInt32(reader["seq"].ToString());
                }
            }
            return id;
        }

        /// <summary>
        /// テーブルとインデックスの存在を確認する
        /// </summary>
        /// <param name="table_name">テーブル名</param>
        /// <param name="type">種別</param>
        /// <returns>存在確認</returns>
        public static bool haveTable(String table_name, String type)
        {

            // sqlite_master has one row per schema object with its type and name; count(*) always
            // yields exactly one row, so the single Read below has data.
            String sql = "SELECT count(*) as cnt FROM sqlite_master " +
                         " WHERE type = @type" +
                            " AND name = @name; ";

            int cnt = 0;

            using (var con = new SQLiteConnection("Data Source=" + db_file))
            {
                con.Open();
                var command = con.CreateCommand();
                command.CommandText = sql;
                command.Parameters.AddWithValue("@type", type);
                command.Parameters.AddWithValue("@name", table_name);

                //テーブル存在チェック
                using (var reader = command.ExecuteReader())
                {
                    reader.Read();
                    cnt = System.Convert.ToInt16(reader["cnt"].ToString());
                }
            }

            // True when at least one object of that type and name exists.
            return (cnt > 0) ? true : false;
        }

        //データベースにSQLクエリを実行する。
        public static void ExecuteNonQuery(String sql)
        {
            // A new connection per call; if ExecuteNonQuery throws, Commit is skipped and
            // disposing the uncommitted transaction rolls it back.
            using (var con = new SQLiteConnection("Data Source=" + db_file))
            {
                con.Open();

                using (var tr = con.BeginTransaction())
                using (var command = con.CreateCommand())
                {
                    command.CommandText = sql;

                    //実行処理
                    command.ExecuteNonQuery();

                    tr.Commit();
                }
            }
        }

        //データベースの作成
        public static void create_new_db()
        {
            LoggerClass.NLogInfo("create_new_db enter ....");

            //作成保存場所確認
            if (!Directory.Exists(constants._DB_folder))
            {
                Directory.CreateDirectory(constants._DB_folder);
            }

            //データ保存テーブル確認
            //table_class
            DB_Table dbt = new Table_class();
            // Each table object carries its own name, schema type and create SQL; the tables are
            // checked in this fixed order: class, property, subject, preference.
            create_table_data(dbt);

            //table_property
            dbt = new Table_property();
            create_table_data(dbt);

            //table_subject
            dbt = new Table_subject();
            create_table_data(dbt);

            //table_Preference
            dbt = new Table_Preference();
            create_table_data(dbt);

        }

        private static void create_table_data(DB_Table dbt)
        {
            LoggerClass.NLogInfo("create_table enter .... table_name=" + dbt._table_name);
            // Only a missing table is created and seeded, so exec_initial_data runs once per table
            // for the life of the file; an existing table is left as is even if its create SQL has
            // changed.
            if (!haveTable(dbt._table_name, dbt._table_type))
            {
                handle.ExecuteNonQuery(dbt._table_create_sql);
                dbt.exec_initial_data();

                LoggerClass.NLogInfo("テーブル[" + dbt._table_name + "]を作成しました。");
            }
            else
            {
                LoggerClass.NLogInfo("テーブル[" + dbt._table_name + "]は既に存在します。");
            }
        }

        /// <summary>
        /// Tableデータの全件取得処理
        /// </summary>
        /// <param name="list">List型のデータリスト</param>
        public static void get_Table_class_List(ObservableCollection<Table_class> list)
        {

            String sql = Table_class.selectAll_sql;

            // Cleared before querying so the same bound instance is refilled; if the query throws,
            // the list stays empty.
            list.Clear();

            Table_class target;
            using (var con = new SQLiteConnection("Data Source=" + db_file))
            {
                con.Open();
                var command = con.CreateCommand();
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        target = new Table_class(reader);
                        list.Add(target);
                    }
                }
            }

        }

        /// <summary>
        /// 分類ごとのTableデータ取得処理
        /// </summary>
        /// <param name="class_id">分類ID</param>
        /// <param name="list">List型のデータリスト</param>
        public static void get_Table_subject_List(long class_id, ObservableCollection<Table_subject> list)
        {

            // The class id is built into the SQL by Table_subject; rows are added in the order the
            // query returns them.
            String sql = Table_subject.make_selectByclass_id_sql(class_id);

            list.Clear();

            Table_subject target;
            using (var con = new SQLiteConnection("Data Source=" + db_file))
            {
                con.Open();
                var command = con.CreateCommand();
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        target = new Table_subject(reader);
                        list.Add(target);
                    }
                }
            }

        }

        /// <summary>
        /// Tableデータの全件取得処理
        /// </summary>
        /// <param name="list">List型のデータリスト</param>
        public static void get_Table_subject_All_List(ObservableCollection<Table_subject> list)
        {

            // Same refill pattern as the per-class loader, with no filter.
            String sql = Table_subject.make_selectAll_sql();

            list.Clear();

            Table_subject target;
            using (var con = new SQLiteConnection("Data Source=" + db_file))
            {
                con.Open();
                var command = con.CreateCommand();
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        target = new Table_subject(reader);
                        list.Add(target);
                    }
                }
            }

        }

        /// <summary>
        /// 検索語によるTableデータ取得処理
        /// </summary>
        /// <param name="word">検索語</param>
        /// <param name="list">List型のデータリスト</param>
        public static void get_Table_subject_Search_List(String word, ObservableCollection<Table_subject> list)
        {

            // The search word is passed to Table_subject to build the query text.
            String sql = Table_subject.make_selectBypatern_sql(word);

            list.Clear();

            Table_subject target;
            using (var con = new SQLiteConnection("Data Source=" + db_file))
            {
                con.Open();
                var command = con.CreateCommand();
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        target = new Table_subject(reader);
                        list.Add(target);
                    }
                }
            }

        }

        /// <summary>
        /// 対象ごとのTableデータ取得処理
        /// </summary>
        /// <param name="subject_id">対象ID</param>
        /// <param name="list">List型のデータリスト</param>
        public static void get_Table_property_List(long subject_id, ObservableCollection<Table_property> list)
        {

            // Refills the property pane's collection with the rows of one subject.
            string sql = Table_property.make_selectBysubject_id_sql(subject_id);

            list.Clear();

            Table_property target;
            using (var con = new SQLiteConnection("Data Source=" + db_file))
            {
                con.Open();
                var command = con.CreateCommand();
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        target = new Table_property(reader);
                        list.Add(target);
                    }
                }
            }

        }

        /// <summary>
        /// Tableデータの全件取得処理
        /// </summary>
        /// <returns>名前をキーとした設定データ</returns>
        public static Dictionary<String, Table_Preference> get_Table_Preference_Dic()
        {

            String sql = Table_Preference.selectAll_sql;

            // Built new on each call rather than refilling a caller's collection.
            Dictionary<String, Table_Preference> returndic = new Dictionary<String, Table_Preference>();


            Table_Preference target;
            using (var con = new SQLiteConnection("Data Source=" + db_file))
            {
                con.Open();
                var command = con.CreateCommand();
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        target = new Table_Preference(reader);
                        // Dictionary.Add throws ArgumentException on a repeated key, so preference
                        // names must be unique in the table.
                        returndic.Add(target.name, target);
                    }
                }
            }

            return returndic;
        }
    }
}
