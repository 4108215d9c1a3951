/*
 * Represents one row of t_subject, a named entry with a note that belongs to a class through
 * class_id, and builds the SQL to create, insert, update, delete and query it. Every constructor
 * calls initialize for the table metadata. The default and class constructors then reset the
 * fields to _id -1 and empty text, and the reader constructor fills them from a row. Static
 * helpers return queries for all subjects, for the subjects of one class, or for a text match.
 */
using OrnamentWord.crypt;
using OrnamentWord.db;
using System;
using System.Linq;
using System.Data.SQLite;
using NLog;

namespace OrnamentWord.db
{
    public class Table_subject : DB_Table
    {
        public long _id { get; set; }
        public long class_id { get; set; }
        public String name { get; set; }

        public String note { get; set; }

        public Table_subject()
        {
            initialize();
            initialize_value();
        }


        /// <summary>
        /// _id stays -1 here, and make_insert_sql leaves _id out so the database chooses it.
        /// </summary>
        public Table_subject(long cl)
        {
            initialize();
            initialize_value();
            class_id = cl;
        }

        public Table_subject(SQLiteDataReader reader)
        {
            initialize();
            _id = long.Parse(reader["_id"].ToString());
            class_id = long.Parse(reader["class_id"].ToString());
            name = reader["name"].ToString();
            note = reader["note"].ToString();
        }


        public override void exec_initial_data()
        {
        }



        void initialize_value()
        {
            _id = -1;
            class_id = -1;
            name = "";
            note = "";
        }



        public override void initialize()
        {
            _table_name = "t_subject";
            _table_create_sql = "create table " + _table_name + " (" + "_id" + " integer primary key autoincrement, " + "class_id" + " integer, "
                + "name" + " text, " + "note" + " text);";
            _table_type = "table";
        }

        static string escape_sql(string s)
        {
            return s == null ? s : s.Replace("'", "''");
        }

        public override String make_delete_sql()
        {
            string s = "delete from " + " " + _table_name + " where " + "_id" + " = '" + _id + "'" + ";";
            return s;
        }

        public override String make_insert_sql()
        {
            string sql = "insert into " + _table_name + " " + "( " + "class_id" + ", " + "name" + ", " + "note" + ") "
                 + "values(" + "'" + class_id + "'" + ", " + "'" + escape_sql(name) + "'" + ", " + "'" + escape_sql(note) + "'" + ")";


            return sql;

        }


        public override String make_update_sql()
        {
            // Every column is rewritten, so fields left at their defaults overwrite the stored
            // values. The where clause limits the change to the row with this _id.
            string sql = "update " + _table_name + " set " + "class_id" + " = '" + class_id + "'" + ",  "
     + "name" + " = '" + escape_sql(name) + "'" + ",  "
     + "note" + " = '" + escape_sql(note) + "'" + " "
     + " where " + "_id" + " = '" + _id + "'" + ";";
            return sql;
        }

        /// <summary>
        /// The id is quoted, but SQLite converts '3' to the integer 3 when comparing with the
        /// integer column, so it still matches class_id 3.
        /// </summary>
        public static string make_selectByclass_id_sql(long ID)
        {
            string s = "select * from  t_subject " + " where " + "class_id" + " = '" + ID + "'" + ";";

            return s;
        }


        public static string make_selectAll_sql()
        {
            string s = "select * from  t_subject" + ";";

            return s;
        }





        public Table_subject copy()
        {
            var c = new Table_subject() { _id = _id, class_id = class_id, name = name, note = note };
            return c;

        }


        /// <summary>
        /// A subject matches if the pattern appears in its name or its note, so "math" finds a note
        /// that says "applied math".
        /// </summary>
        public static string make_selectBypatern_sql(string pattern)
        {
            var string_sql = "select distinct" + " " + "* from " + " t_subject " + " where " +
                "name" + " like '%" + escape_sql(pattern) + "%' " + " or " + "note" + " like '%" + escape_sql(pattern) + "%'" + ";";
            return string_sql;

        }
    }
}
