/*
 * Represents one row of t_class, with an id, name and note, and produces the SQL strings to
 * create, insert, update and delete it. The default constructor sets the table metadata and then
 * resets the values, while the reader constructor fills them from a query row. Insert leaves _id
 * out, so the database assigns it.
 */
using OrnamentWord.crypt;
using OrnamentWord.db;
using System;
using System.Linq;
using System.Data.SQLite;
using NLog;

namespace OrnamentWord.db
{
    public class Table_class : DB_Table
    {
        public long _id { get; set; }

        public String name { get; set; }

        public String note { get; set; }

        public static String selectAll_sql = "select * from t_class;";

        public Table_class()
        {
            initialize();
            // initialize sets the table metadata and initialize_value sets the row fields. An _id
            // of -1 matches no autoincrement row, so update or delete on a fresh object changes
            // nothing.
            initialize_value();
        }

        void initialize_value()
        {
            _id = -1;
            name = "";
            note = "";
        }

        public override void initialize()
        {
            _table_name = "t_class";
            _table_create_sql = "create table " + _table_name + " (" + "_id" + " integer primary key autoincrement, " + "name" + " text, " + "note" + " text);";
            _table_type = "table";
        }
        

        public Table_class(SQLiteDataReader reader)
        {
            initialize();
            _id = long.Parse(reader["_id"].ToString());
            name = reader["name"].ToString();
            note = reader["note"].ToString();
        }

        /// <summary>
        /// Doubles single quotes, so it's becomes it''s and the name and note stay within their
        /// quoted literals.
        /// </summary>
        static string escape_sql(string s)
        {
            return s == null ? s : s.Replace("'", "''");
        }

        public override string make_insert_sql()
        {
            string s = "insert into " + _table_name + " " + "( " + "name" + ", " + "note" + ") "
                 + "values(" + "'" + escape_sql(name) + "'" + ", " + "'" + escape_sql(note) + "'" + ")";
            return s;
        }

        public override string make_update_sql()
        {
            string s = "update " + _table_name + " set " + "name" + " = '" + escape_sql(name) + "'" + ",  "
                + "note" + " = '" + escape_sql(note) + "'" + " " + " where " + "_id" + " = '" + _id + "'" + ";";
            return s;
        }

        public override string make_delete_sql()
        {
            string s = "delete from " + " " + _table_name + " where " + "_id" + " = '" + _id + "'" + ";";
            return s;
        }

        public Table_class copy()
        {
            // Strings are immutable, so copying the references is enough to keep the two objects
            // independent when either is edited later.
            var c = new Table_class() { _id = _id, name = name, note = note };
            return c;
        }

        public override void exec_initial_data()
        {


        }

    }
}
