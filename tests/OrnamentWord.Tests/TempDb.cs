/*
 * Sets up an isolated database for one test. The constructor saves the current registry folder and
 * file name, points them at a fresh temporary folder, and runs Start to create the database and
 * load the password. The Add, Open and Delete methods follow the window's handlers, keeping the
 * three shown collections in step with the tables. Scalar reads raw values straight from the file.
 * Dispose puts the saved registry values back and removes the temporary folder.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using OrnamentWord.db;

namespace OrnamentWord.Tests
{
    /// <summary>
    /// A temporary database, opened by the start sequence of MainWindow, with the three lists the
    /// main window shows; the registry's old values are put back on Dispose.
    /// </summary>
    public class TempDb : IDisposable
    {
        /// <summary>
        /// A new Guid for every instance keeps separate runs from sharing a folder.
        /// </summary>
        public readonly string root = Path.Combine(Path.GetTempPath(), "ow_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// These are null when the value did not exist beforehand; Dispose then deletes the value
        /// instead of restoring it.
        /// </summary>
        readonly object oldFolder, oldFilename;

        public ObservableCollection<Table_class> _classCollection = new ObservableCollection<Table_class>();
        public ObservableCollection<Table_subject> _subjectCollection = new ObservableCollection<Table_subject>();
        public ObservableCollection<Table_property> _propertyCollection = new ObservableCollection<Table_property>();

        public TempDb()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(constants._RegistryKey))
            {
                oldFolder = key.GetValue("_DB_folder");
                oldFilename = key.GetValue("_DB_filename");
            }
            constants._DB_folder = Path.Combine(root, "db");
            constants._DB_filename = "sqlite.db";
            // Start reads the registry back, so the test paths must be written first.
            constants.writeRegistry();
            Start();
        }

        /// <summary>MainWindow() のDB初期化</summary>
        public void Start()
        {
            constants.readRegistry();
            // The file path is rebuilt from the registry values just read.
            constants._DB_file = constants._DB_folder + "\\" + constants._DB_filename;
            handle.create_new_db();
            // This depends on create_new_db having stored the password preference before the
            // lookup.
            constants._password = handle.get_Table_Preference_Dic()[constants._preference_password_key].value;
        }

        // diagClass, diagSubject, diagProperty の OK (新規)
        public Table_class AddClass(string name, string note = "")
        {
            var t = new Table_class() { name = name, note = note };
            // insert returns the new row's id, which later update and delete SQL and any child
            // rows depend on.
            t._id = handle.insert(t._table_name, t.make_insert_sql());
            _classCollection.Add(t);
            return t;
        }

        public Table_subject AddSubject(Table_class c, string name, string note = "")
        {
            var t = new Table_subject(c._id) { name = name, note = note };
            t._id = handle.insert(t._table_name, t.make_insert_sql());
            _subjectCollection.Add(t);
            return t;
        }

        public Table_property AddProperty(Table_subject s, string name, string value)
        {
            var t = new Table_property(s._id) { name = name, value = value };
            t._id = handle.insert(t._table_name, t.make_insert_sql());
            _propertyCollection.Add(t);
            return t;
        }

        // MainWindow.set_listview_data / set_listview_data_property
        public void OpenClass(Table_class c)
        {
            handle.get_Table_subject_List(c._id, _subjectCollection);
            // With no subjects, a new empty Table_subject is passed instead of indexing an empty
            // list. The property list is still refreshed, using that empty subject's id.
            OpenSubject(_subjectCollection.Count > 0 ? _subjectCollection[0] : new Table_subject());
        }

        public void OpenSubject(Table_subject s)
        {
            handle.get_Table_property_List(s._id, _propertyCollection);
        }

        // MainWindow.button_class_delete_Click
        public void DeleteClass(Table_class target)
        {
            // ToList iterates over a snapshot because DeleteSubject removes items from
            // _subjectCollection during the loop. Shown subjects go first so that they also leave
            // the shown list.
            foreach (Table_subject subject in _subjectCollection.ToList())
            {
                if (subject.class_id == target._id)
                {
                    DeleteSubject(subject);
                }
            }
            // The database is then queried for the category's subjects, which catches those not in
            // the shown list. Subjects already deleted are no longer returned.
            var subjects = new ObservableCollection<Table_subject>();
            handle.get_Table_subject_List(target._id, subjects);
            foreach (Table_subject subject in subjects)
            {
                DeleteSubject(subject);
            }
            // The category row goes last, after all its subjects and properties.
            handle.exec_sql(target.make_delete_sql());
            _classCollection.Remove(target);
        }

        // MainWindow.deleteSubject
        public void DeleteSubject(Table_subject target)
        {
            // Shown properties are deleted from both the table and the shown list. Iterating over
            // a snapshot allows removal inside the loop.
            foreach (Table_property property in _propertyCollection.ToList())
            {
                if (property.subject_id == target._id)
                {
                    handle.exec_sql(property.make_delete_sql());
                    _propertyCollection.Remove(property);
                }
            }
            var properties = new ObservableCollection<Table_property>();
            // This query catches properties of the subject that were not shown.
            handle.get_Table_property_List(target._id, properties);
            foreach (Table_property property in properties)
            {
                handle.exec_sql(property.make_delete_sql());
            }
            handle.exec_sql(target.make_delete_sql());
            _subjectCollection.Remove(target);
        }

        public object Scalar(string sql)
        {
            // Each call opens its own connection to handle.db_file, which is closed when the using
            // block ends. ExecuteScalar returns the first column of the first row.
            using (var con = new SQLiteConnection("Data Source=" + handle.db_file))
            {
                con.Open();
                var command = con.CreateCommand();
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(constants._RegistryKey))
            {
                // Passing false to DeleteValue means no exception is thrown when the value is
                // already absent.
                if (oldFolder == null) key.DeleteValue("_DB_folder", false); else key.SetValue("_DB_folder", oldFolder);
                if (oldFilename == null) key.DeleteValue("_DB_filename", false); else key.SetValue("_DB_filename", oldFilename);
            }
            // Mono keeps a backslash as part of the file name, so the file may sit beside the folder.
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }
    }
}
