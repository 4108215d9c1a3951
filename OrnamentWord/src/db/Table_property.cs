/*
 * Maps rows of t_property, each linked to a subject by subject_id, and builds the SQL to create,
 * insert, update, delete and search them. The value column is stored encrypted. Insert and update
 * put constants._crypt_suger in front of value, encrypt the result with constants._password
 * through crypt_tool, and write the Base64 output. The reader constructor decrypts the column and
 * strips that prefix again. Names stay plain text, so the pattern search can match them.
 */
using OrnamentWord.crypt;
using OrnamentWord.tool;
using System;
using System.Linq;
using System.Data.SQLite;
using NLog;

namespace OrnamentWord.db
{
    public class Table_property : DB_Table
    {
        public long _id { get; set; }
        public long subject_id { get; set; }
        public String name { get; set; }

        public String value { get; set; }

        public Table_property()
        {
            initialize();
            initialize_value();
        }


        /// <summary>
        /// Starts a new property for the given subject id, with _id still -1.
        /// </summary>
        public Table_property(long sd)
        {
            initialize();
            initialize_value();
            subject_id = sd;
        }

        public Table_property(SQLiteDataReader reader)
        {
            initialize();
            _id = long.Parse(reader["_id"].ToString());
            subject_id = long.Parse(reader["subject_id"].ToString());
            name = reader["name"].ToString();
            // Decryption must use the same constants._password as the insert and update builders.
            // The prefix is removed by its length, so stored prefix plus "red" yields "red".
            // Substring throws if the decrypted text is shorter than the prefix.
            string source = crypt_tool.DecryptString(reader["value"].ToString(), constants._password);
            value = source.Substring(constants._crypt_suger.Length);
        }


        public Table_property copy()
        {
            var c = new Table_property() { _id = _id, subject_id = subject_id, name = name, value = value };

            return c;
        }

        void initialize_value()
        {
            _id = -1;
            subject_id = -1;
            name = "";
            value = "";
        }
        public static string selectAll_sql = "select * from t_property;";

        public override void exec_initial_data()
        {


        }




        public override void initialize()
        {
            _table_name = "t_property";
            _table_create_sql = "create table " + _table_name + " (" + "_id" + " integer primary key autoincrement, " + "subject_id" + " integer, "
                + "name" + " text, " + "value" + " text);";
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
            // Base64 output uses only letters, digits, +, / and =, so it goes into the quoted
            // literal without escaping.
            var s = crypt_tool.EncryptString(constants._crypt_suger + value, constants._password);
            string sql = "insert into " + _table_name + " " + "( " + "subject_id" + ", " + "name" + ", " + "value" + ") "
                 + "values(" + "'" + subject_id + "'" + ", "
                 + "'" + escape_sql(name) + "'" + ", " + "'" + s + "'" + ")";

            return sql;

        }


        public override String make_update_sql()
        {
            var s = crypt_tool.EncryptString(constants._crypt_suger + value, constants._password);
            string sql = "update " + _table_name + " set " + "subject_id" + " = '" + subject_id + "'" + ",  "
                 + "name" + " = '" + escape_sql(name) + "'" + ",  "
     + "value" + " = '" + s + "'" + " " + " where " + "_id" + " = '" + _id + "'" + ";";

            return sql;
        }
        public static string make_selectBysubject_id_sql(long ID)
        {
            string s = "select * from  t_property " + " where " + "subject_id" + " = '" + ID + "'" + ";";

            return s;
        }


        public static string make_selectBypatern_sql(string pattern)
        {
            // Only quotes are escaped, so % or _ in the pattern still act as LIKE wildcards.
            // Searching "col" matches any name that contains col anywhere.
            var string_sql = "select distinct" + " " + "* from " + " t_property " + " where " + "name" + " like '%" + escape_sql(pattern) + "%'" + ";";
            return string_sql;

        }
    }
}
