namespace OrnamentWord.db
{
    using System;
    using System.Data.SQLite;
    using System.Windows;

    using OrnamentWord.Properties;

    /// <summary>
    /// DB操作用の抽象原クラス
    /// </summary>
    public abstract class DB_Table
    {
        /// <summary>
        /// テーブル名
        /// </summary>
        public String _table_name;
        /// <summary>
        /// Nothing here assigns these fields; they stay null until a subclass sets them.
        /// </summary>
        public String _table_create_sql;
        public String _table_type;

        /// <summary>
        /// No default exists; each concrete table must supply its own setup.
        /// </summary>
        public abstract void initialize();
        /// <summary>
        /// データ登録用SQLの作成
        /// </summary>
        /// <returns>登録SQL</returns>
        public abstract String make_insert_sql();

        /// <summary>
        /// データ更新用SQLの作成
        /// </summary>
        /// <returns>更新SQL</returns>
        public abstract String make_update_sql();

        /// <summary>
        /// データ削除用SQLの作成
        /// </summary>
        /// <returns>削除SQL</returns>
        public abstract String make_delete_sql();

        /// <summary>
        /// 初期データの登録
        /// </summary>
        public abstract void exec_initial_data();

    }
}
