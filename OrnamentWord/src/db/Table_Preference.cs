/*
 * Maps one row of the preference table, a name/value pair, to an object and builds the SQL text
 * that creates, inserts, updates and deletes that row. initialize sets the table name, creation
 * statement and type that the other members read, so every constructor calls it first. Rows come
 * back through the reader constructor, and exec_initial_data writes the starting password entry
 * through handle.
 */
using OrnamentWord.crypt;
using System;
using System.Linq;
using System.Data.SQLite;

namespace OrnamentWord.db
{
    public class Table_Preference : DB_Table
    {
        public static string selectAll_sql = "select * from " + "preference" + ";";

        public long _id;
        public String name;
        public String value;



        public Table_Preference()
        {
            initialize();
        }
        public override void initialize()
        {
            _table_name = "preference";
            _table_create_sql = "create table preference (_id integer primary key autoincrement, name text, value text);";
            _table_type = "table";
        }


        public Table_Preference(SQLiteDataReader reader)
        {
            initialize();
            // Columns are read by name, and long.Parse throws if _id is not numeric text.
            _id = long.Parse(reader["_id"].ToString());
            name = reader["name"].ToString();
            value = reader["value"].ToString();
        }

        /// <summary>
        /// Doubles each single quote so the text stays inside its literal, so O'Neil becomes
        /// O''Neil. Null passes through and concatenates as empty text.
        /// </summary>
        static string escape_sql(string s)
        {
            return s == null ? s : s.Replace("'", "''");
        }

        public override String make_insert_sql()
        {
            String s = "insert into " + _table_name + " " + "( " + "name" + ", " + "value" + ") "
                + "values(" + "'" + escape_sql(name) + "'" + ", " + "'" + escape_sql(value) + "'" + ")";
            return s;
        }

        public override String make_update_sql()
        {
            // The default constructor leaves _id at 0, which no autoincrement row has, so update
            // and delete on such an object change nothing.
            String s = "update " + _table_name + " set " + "name" + " = '" + escape_sql(name) + "'" + ",  "
    + "value" + " = '" + escape_sql(value) + "'" + " " + " where " + "_id" + " = '" + _id + "'" + ";";
            return s;
        }

        public override String make_delete_sql()
        {
            String s = "delete from " + " " + _table_name + " where " + "_id" + " = '" + _id + "'" + ";";
            return s;
        }

        public override void exec_initial_data()
        {
            string n = constants._preference_password_key;
            string v = constants._preference_password_value;

            string sql = "insert into " + "preference " + " " + "( " + "name" + ", " + "value" + ") "
                 + "values(" + "'" + n + "'" + ", " + "'" + v + "'" + ")" + ";";

            handle.exec_sql(sql);
        }
    }
}
