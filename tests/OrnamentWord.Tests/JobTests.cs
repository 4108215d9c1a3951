/*
 * Runs the program's database jobs against a fresh temporary database for each test. Each test
 * seeds rows through TempDb's Add helpers, makes the same handle calls a window handler would, and
 * checks what comes back. The Classes, Subjects and Properties helpers re-read from the database
 * into new collections, so their assertions see stored state. Assertions on TempDb's own
 * collections see what the window would show. Several tests check that property values are stored
 * encrypted yet read back as plain text, and that single quotes survive every kind of SQL
 * statement.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using OrnamentWord.crypt;
using OrnamentWord.db;
using Xunit;

namespace OrnamentWord.Tests
{
    /// <summary>
    /// Each test drives one job of ../shared/JOBS.md in the calls and order of its handler.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own database file and
        /// registry setting through this field.
        /// </summary>
        readonly TempDb db = new TempDb();

        public void Dispose()
        {
            db.Dispose();
        }

        /// <summary>
        /// Reads every category into a new collection, so the result reflects the stored rows and
        /// not TempDb's shown list.
        /// </summary>
        static string[] Classes()
        {
            var list = new ObservableCollection<Table_class>();
            handle.get_Table_class_List(list);
            return list.Select(c => c.name).ToArray();
        }

        static string[] Subjects(long class_id)
        {
            var list = new ObservableCollection<Table_subject>();
            handle.get_Table_subject_List(class_id, list);
            return list.Select(s => s.name).ToArray();
        }

        /// <summary>
        /// Joins name and value with "=" so each property compares as one string; for example, a
        /// property x with value 1 becomes "x=1". Values come back decrypted, which the encryption
        /// tests rely on.
        /// </summary>
        static string[] Properties(long subject_id)
        {
            var list = new ObservableCollection<Table_property>();
            handle.get_Table_property_List(subject_id, list);
            return list.Select(p => p.name + "=" + p.value).ToArray();
        }

        [Fact]
        public void Start_makes_the_tables_and_one_password_row_and_shows_the_first_category()
        {
            // TempDb's constructor has already run create_new_db, so all four tables must exist
            // before any row is added.
            foreach (DB_Table t in new DB_Table[] { new Table_class(), new Table_subject(), new Table_property(), new Table_Preference() })
            {
                Assert.True(handle.haveTable(t._table_name, t._table_type));
            }
            // TempDb.Start copied the stored password preference into constants._password, so this
            // equality shows that the first start wrote the default password value.
            Assert.Equal(constants._preference_password_value, constants._password);
            var c = db.AddClass("本");
            db.AddProperty(db.AddSubject(c, "小説"), "著者", "漱石");

            // Running the start sequence a second time on the same file must not add another
            // preference row, which the Single check below proves.
            db.Start();
            Assert.Single(handle.get_Table_Preference_Dic());
            // Window_Loaded
            handle.get_Table_class_List(db._classCollection);
            // Opening the first category fills the subject list and then the first subject's
            // properties, as the window does when it loads.
            db.OpenClass(db._classCollection[0]);
            Assert.Equal("小説", db._subjectCollection.Single().name);
            // The value reads back as plain text even though it is stored encrypted.
            Assert.Equal("漱石", db._propertyCollection.Single().value);
        }

        [Fact]
        public void Add_category_stores_each_entry_under_the_id_insert_returns()
        {
            var a = db.AddClass("本", "紙");
            var b = db.AddClass("音楽", "盤");

            var list = new ObservableCollection<Table_class>();
            handle.get_Table_class_List(list);
            // The ids that AddClass took from insert must match the ones read back, which shows
            // that insert returns the new row's id.
            Assert.Equal(new[] { a._id, b._id }, list.Select(c => c._id));
            Assert.Equal(new[] { "本/紙", "音楽/盤" }, list.Select(c => c.name + "/" + c.note));
            Assert.NotEqual(a._id, b._id);
        }

        [Fact]
        public void Edit_category_updates_that_entry_only()
        {
            var a = db.AddClass("本");
            db.AddClass("音楽");

            // Editing a copy leaves the original object unchanged. The update SQL carries the
            // copy's id, so only that row changes.
            var edited = a.copy();
            edited.name = "書籍";
            handle.exec_sql(edited.make_update_sql());

            Assert.Equal(new[] { "書籍", "音楽" }, Classes());
        }

        [Fact]
        public void Delete_category_deletes_its_subjects_and_properties_then_itself_shown_or_not()
        {
            var a = db.AddClass("本");
            var b = db.AddClass("音楽");
            var c = db.AddClass("絵");
            db.AddProperty(db.AddSubject(a, "小説"), "著者", "漱石");
            db.AddSubject(a, "詩");
            db.AddProperty(db.AddSubject(b, "盤"), "曲", "1");
            db.AddProperty(db.AddSubject(c, "油彩"), "画家", "清輝");
            // Category a is open, so its subjects and its first subject's properties are in the
            // shown lists. Category c is not shown, so its rows can only be found by the database
            // queries inside DeleteClass.
            db.OpenClass(a);

            db.DeleteClass(a);
            db.DeleteClass(c);

            Assert.Equal(new[] { "音楽" }, Classes());
            Assert.Empty(Subjects(a._id));
            Assert.Empty(Subjects(c._id));
            Assert.Equal(new[] { "盤" }, Subjects(b._id));
            // Counting directly in t_property checks that only b's property remains and that no
            // rows survive from the subjects of a or c.
            Assert.Equal(1L, db.Scalar("select count(*) from t_property"));
        }

        [Fact]
        public void Open_category_shows_its_subjects_only_and_the_first_subjects_properties()
        {
            var a = db.AddClass("本");
            var b = db.AddClass("音楽");
            db.AddProperty(db.AddSubject(a, "小説"), "著者", "漱石");
            var s = db.AddSubject(b, "盤");
            db.AddSubject(b, "譜");
            db.AddProperty(s, "曲", "1");
            db.AddProperty(s, "歌", "2");

            // The assertions expect b's two subjects in the order they were added, with the first
            // one, s, supplying the properties. Category a's subject must not appear.
            db.OpenClass(b);

            Assert.Equal(new[] { "盤", "譜" }, db._subjectCollection.Select(x => x.name));
            Assert.Equal(new[] { "曲=1", "歌=2" }, db._propertyCollection.Select(p => p.name + "=" + p.value));
        }

        [Fact]
        public void Add_subject_stores_it_under_the_chosen_category()
        {
            var a = db.AddClass("本");
            db.AddSubject(a, "小説", "文庫");
            db.AddSubject(a, "詩");

            var list = new ObservableCollection<Table_subject>();
            handle.get_Table_subject_List(a._id, list);
            // A subject added without a note keeps the default empty note, so it prints with
            // nothing after the slash.
            Assert.Equal(new[] { "小説/文庫", "詩/" }, list.Select(s => s.name + "/" + s.note));
            Assert.All(list, s => Assert.Equal(a._id, s.class_id));
        }

        [Fact]
        public void Edit_subject_moved_to_another_category_leaves_the_list()
        {
            var a = db.AddClass("本");
            var b = db.AddClass("音楽");
            db.AddSubject(a, "小説");
            db.AddSubject(a, "詩");
            db.OpenClass(a);
            // The handler edits the subject selected from the shown list, not the object that
            // AddSubject returned.
            var org = db._subjectCollection[0];

            // diagSubject OK
            var edited = org.copy();
            edited.name = "歌詞";
            edited.class_id = b._id;
            handle.exec_sql(edited.make_update_sql());
            // The old entry is always removed. The edited copy is added back only when its
            // category is unchanged, so a subject moved to b drops out of a's list.
            db._subjectCollection.Remove(org);
            if (org.class_id == edited.class_id)
            {
                db._subjectCollection.Add(edited);
            }

            Assert.Equal(new[] { "詩" }, db._subjectCollection.Select(s => s.name));
            Assert.Equal(new[] { "詩" }, Subjects(a._id));
            Assert.Equal(new[] { "歌詞" }, Subjects(b._id));
        }

        [Fact]
        public void Delete_subject_deletes_its_shown_properties_then_itself()
        {
            var a = db.AddClass("本");
            var s = db.AddSubject(a, "小説");
            var t = db.AddSubject(a, "詩");
            db.AddProperty(s, "著者", "漱石");
            db.AddProperty(s, "年", "1905");
            db.AddProperty(t, "著者", "白秋");
            db.OpenClass(a);

            // After OpenClass the first shown subject is s, and its properties are in the shown
            // list. The property of t must survive the deletion.
            db.DeleteSubject(db._subjectCollection[0]);

            Assert.Equal(new[] { "詩" }, Subjects(a._id));
            Assert.Empty(Properties(s._id));
            Assert.Equal(new[] { "著者=白秋" }, Properties(t._id));
        }

        [Fact]
        public void All_subjects_lists_every_category()
        {
            db.AddSubject(db.AddClass("本"), "小説");
            var b = db.AddClass("音楽");
            db.AddSubject(b, "盤");
            db.AddSubject(b, "譜");

            // The assertion expects exactly three names, although AddSubject already put three
            // into this collection. The call must therefore replace the contents rather than
            // append to them.
            handle.get_Table_subject_All_List(db._subjectCollection);

            Assert.Equal(new[] { "小説", "盤", "譜" }, db._subjectCollection.Select(s => s.name));
        }

        [Fact]
        public void Search_finds_subjects_by_name_or_note_and_nothing_else()
        {
            var a = db.AddClass("apple");
            db.AddSubject(a, "apple pie");
            db.AddSubject(a, "tart", "green apple");
            // The banana subject contains the keyword only in its property, and the category name
            // contains it too. Neither may make a subject match.
            db.AddProperty(db.AddSubject(a, "banana", "yellow"), "apple", "apple");
            db.AddSubject(a, "cherry");

            handle.get_Table_subject_Search_List("apple", db._subjectCollection);

            // Matches come from a name ("apple pie") or a note ("green apple"); cherry matches
            // nothing.
            Assert.Equal(new[] { "apple pie", "tart" }, db._subjectCollection.Select(s => s.name));
        }

        [Fact]
        public void Open_subject_shows_its_properties_decrypted()
        {
            var a = db.AddClass("本");
            var s = db.AddSubject(a, "小説");
            var t = db.AddSubject(a, "詩");
            db.AddProperty(s, "著者", "漱石");
            db.AddProperty(s, "年", "1905");
            db.AddProperty(t, "著者", "白秋");

            db.OpenSubject(s);

            Assert.Equal(new[] { "著者=漱石", "年=1905" }, db._propertyCollection.Select(p => p.name + "=" + p.value));
        }

        [Fact]
        public void Add_property_stores_the_value_encrypted_with_the_preference_password()
        {
            var s = db.AddSubject(db.AddClass("口座"), "銀行");
            var p = db.AddProperty(s, "暗証", "1234");
            db.AddProperty(s, "番号", "5678");

            // Reads the raw column, bypassing the list call that decrypts.
            var stored = (string)db.Scalar("select value from t_property where _id = " + p._id);
            Assert.NotEqual("1234", stored);
            // The decrypted text carries constants._crypt_suger in front of the value. The list
            // read below returns the value without that prefix.
            Assert.Equal(constants._crypt_suger + "1234", crypt_tool.DecryptString(stored, constants._password));
            Assert.Equal(new[] { "暗証=1234", "番号=5678" }, Properties(s._id));
        }

        [Fact]
        public void Edit_property_stores_the_new_value_encrypted_again()
        {
            var s = db.AddSubject(db.AddClass("口座"), "銀行");
            var p = db.AddProperty(s, "暗証", "1234");
            db.AddProperty(s, "番号", "5678");

            var edited = p.copy();
            edited.value = "9999";
            handle.exec_sql(edited.make_update_sql());

            var stored = (string)db.Scalar("select value from t_property where _id = " + p._id);
            // The raw column decrypts to the new value, which shows that the updated value was
            // encrypted again with the same password.
            Assert.Equal(constants._crypt_suger + "9999", crypt_tool.DecryptString(stored, constants._password));
            Assert.Equal(new[] { "暗証=9999", "番号=5678" }, Properties(s._id));
        }

        [Fact]
        public void Delete_property_deletes_that_property_only()
        {
            var s = db.AddSubject(db.AddClass("口座"), "銀行");
            var p = db.AddProperty(s, "暗証", "1234");
            db.AddProperty(s, "番号", "5678");

            // The delete goes by the row's id, so the other property of the same subject stays.
            handle.exec_sql(p.make_delete_sql());

            Assert.Equal(new[] { "番号=5678" }, Properties(s._id));
        }

        [Fact]
        public void Move_database_makes_the_copy_current_and_saves_its_place()
        {
            db.AddClass("本");
            // Kept so the test can point back at the first file and show that the copy is separate
            // from it.
            var old_file = constants._DB_file;
            var folder = Path.Combine(db.root, "moved");
            Directory.CreateDirectory(folder);

            // diagMente button_ok_Click
            string _src = constants._DB_folder + @"\" + constants._DB_filename;
            string _dest = folder + @"\" + "new.db";
            // The file is copied before constants switch, so the copy starts with the one category
            // already added.
            File.Copy(_src, _dest);
            constants._DB_folder = folder;
            constants._DB_filename = "new.db";
            constants._DB_file = _dest;
            // Stores the new folder and file name so that readRegistry at the end returns them.
            // TempDb.Dispose restores the earlier values.
            constants.writeRegistry();

            // Rows added after the switch land only in the copy: the copy lists both categories,
            // while the old file, once selected again, still lists one.
            db.AddClass("音楽");
            Assert.Equal(new[] { "本", "音楽" }, Classes());
            constants._DB_file = old_file;
            Assert.Equal(new[] { "本" }, Classes());

            constants.readRegistry();
            Assert.Equal(folder, constants._DB_folder);
            Assert.Equal("new.db", constants._DB_filename);
        }

        [Fact]
        public void A_quote_in_a_name_note_value_or_keyword_is_kept()
        {
            // Every text holds a single quote, the character that delimits SQL string literals.
            // Insert, update, search and list must all keep it intact.
            var a = db.AddClass("O'Reilly", "it's");
            var s = db.AddSubject(a, "Rock 'n' Roll", "l'été");
            db.AddProperty(s, "user's", "pa'ss");
            var edited = s.copy();
            edited.note = "d'été";
            handle.exec_sql(edited.make_update_sql());

            var classes = new ObservableCollection<Table_class>();
            handle.get_Table_class_List(classes);
            Assert.Equal("O'Reilly/it's", classes.Single().name + "/" + classes.Single().note);
            // The search keyword itself contains quotes.
            handle.get_Table_subject_Search_List("'n'", db._subjectCollection);
            Assert.Equal("Rock 'n' Roll/d'été", db._subjectCollection.Single().name + "/" + db._subjectCollection.Single().note);
            Assert.Equal(new[] { "user's=pa'ss" }, Properties(s._id));
        }
    }
}
