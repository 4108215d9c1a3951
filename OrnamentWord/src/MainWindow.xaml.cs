/*
 * Shows three linked lists: classes, the subjects of the current class, and the properties of the
 * current subject. Each list is held in an ObservableCollection that the list views reach through
 * DataContext. The constructor reads registry values, builds the database path, makes sure the
 * tables exist and loads the preferences. Window_Loaded then fills the class list and cascades
 * down through set_listview_data and set_listview_data_property. Add and edit buttons open modal
 * dialogs that get a row object and this window as parent, while delete buttons remove rows from
 * both the database and the bound collections, working from class to subject to property. The
 * window placement is restored once the native handle exists and is saved on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Interop;

using OrnamentWord.db;
using OrnamentWord.tool;
using System.Collections.ObjectModel;

using NLog;

namespace OrnamentWord
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Backing store for WindowSettings with a null default; OnSourceInitialized creates a
        /// WindowSettings for this window when nothing has been assigned.
        /// </summary>
        public static readonly DependencyProperty WindowSettingsProperty =
          DependencyProperty.Register(
          "WindowSettings",
          typeof(IWindowSettings),
          typeof(MainWindow),
          new UIPropertyMetadata(null));

        /// <summary>
        /// The handle loaders clear and refill these collections in place, so the instances handed
        /// to DataContext stay the same across reloads.
        /// </summary>
        public ObservableCollection<Table_class> _classCollection { get; set; }                                  //classデータ格納リスト
        public ObservableCollection<Table_subject> _subjectCollection { get; set; }                              //subjectデータ格納リスト
        public ObservableCollection<Table_property> _propertyCollection { get; set; }                            //propertyデータ格納リスト
        /// <summary>
        /// Preference rows keyed by name, read once in the constructor; the password key must be
        /// present or the indexer below throws KeyNotFoundException.
        /// </summary>
        Dictionary<String, Table_Preference> _preferenceDic;

        /// <summary>
        /// Current rows; when a list comes back empty, a blank instance becomes current so the
        /// header text and the id used for the next query still have an object to read.
        /// </summary>
        Table_class _target_class;               //選択class
        Table_subject _target_subject;           //選択subject
        Table_property _target_property;         //選択property
        /// <summary>
        /// Public so it can be set from outside this class; button_subject_search_Click reads it
        /// only after the search dialog closes with a true result.
        /// </summary>
        public String _search_keyword;           //～search

        public MainWindow()
        {
            InitializeComponent();
            // Called before the constants' folder and file name are combined on the next line.
            constants.readRegistry();

            // Joins folder and file name with a backslash, e.g. folder "D" and file "w.db" give
            // "D\w.db"; handle.db_file returns this value for every connection it opens.
            constants._DB_file = constants._DB_folder + "\\" + constants._DB_filename;

            //データテーブル初期化し、preferenceテーブルの情報を取得する。
            db.handle.create_new_db();
            // create_new_db must run first so that the preference table exists, and has its
            // initial rows if it was just created, before it is read here.
            _preferenceDic = db.handle.get_Table_Preference_Dic();
            constants._password = _preferenceDic[constants._preference_password_key].value;

            // The collections exist before Window_Loaded, which is the first code to fill them.
            _classCollection = new ObservableCollection<Table_class>();
            _subjectCollection = new ObservableCollection<Table_subject>();
            _propertyCollection = new ObservableCollection<Table_property>();
        }

        #region イベント処理
        /// <summary>
        /// Makes the first class current, or a blank Table_class if there are none, then refreshes
        /// the subject and property panes for it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            //分類(左ペイン)の読み込み
            handle.get_Table_class_List(_classCollection);
            if (_classCollection.Count > 0)
            {
                _target_class = _classCollection[0];
            }
            else
            {
                _target_class = new Table_class();
            }

            //一覧表示
            set_listview_data();

        }

        //listView_class(マウスダブルクリック)
        private void listView_class_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With no selection the user is prompted and the current class stays unchanged.
            if (this.listView_class.SelectedItems.Count < 1)
            {
                System.Windows.MessageBox.Show("一覧から分類を選択してください。");
                return;
            }

            // Reloading subjects also resets the current subject to the first one and reloads its
            // properties.
            _target_class = (Table_class)this.listView_class.SelectedItem;
            set_listview_data();

        }

        //classの＋ボタン
        private void button_class_add_Click(object sender, RoutedEventArgs e)
        {
            // A blank Table_class is handed over as the row for a new entry; this handler does not
            // reload any list after ShowDialog returns.
            var dlg = new diagClass();
            dlg._target_org = new Table_class();
            dlg._parent_win = this;
            dlg.ShowDialog();

        }

        //classの編集ボタン
        private void button_class_edit_Click(object sender, RoutedEventArgs e)
        {
            if (this.listView_class.SelectedItems.Count < 1)
            {
                System.Windows.MessageBox.Show("一覧から分類を選択してください。");
                return;
            }
            //編集対象の選択
            _target_class = (Table_class)this.listView_class.SelectedItem;

            var dlg = new diagClass();
            // The selected object itself is passed, so the dialog gets the same instance the list
            // shows.
            dlg._target_org = _target_class;
            dlg._parent_win = this;
            dlg.ShowDialog();

        }

        //classの削除ボタン
        private void button_class_delete_Click(object sender, RoutedEventArgs e)
        {
            // Deletion order is properties, then subjects, then the class row, so that no subject
            // or property of this class is left behind.
            if (this.listView_class.SelectedItems.Count < 1)
            {
                System.Windows.MessageBox.Show("一覧から分類を選択してください。");
                return;
            }

            //削除対象の選択
            _target_class = (Table_class)this.listView_class.SelectedItem;

            //配下のsubjectを削除する。
            foreach (Table_subject subject in _subjectCollection.ToList())
            {
                // Subjects shown in the middle pane that belong to this class are deleted first;
                // the ToList snapshot lets deleteSubject remove items from _subjectCollection
                // during the loop.
                if (subject.class_id == _target_class._id)
                {
                    deleteSubject(subject);
                }
            }
            //一覧に表示されていないsubjectも削除する。
            var subjects = new ObservableCollection<Table_subject>();
            // Loads this class's remaining subjects straight from the database, which covers
            // subjects not on screen (for example while the all or search view is shown); rows
            // deleted by the loop above are no longer returned.
            handle.get_Table_subject_List(_target_class._id, subjects);
            foreach (Table_subject subject in subjects)
            {
                deleteSubject(subject);
            }


            //削除処理
            handle.exec_sql(_target_class.make_delete_sql());

            //一覧のクリア
            _classCollection.Remove(_target_class);

        }

        //subject削除共通メソッド
        private void deleteSubject(Table_subject target)
        {
            // Shown properties of the subject are matched by subject_id, deleted and removed from
            // the pane; iterating a ToList snapshot allows Remove inside the loop.
            foreach (Table_property property in _propertyCollection.ToList())
            {
                if (property.subject_id == target._id)
                {
                    handle.exec_sql(property.make_delete_sql());
                    _propertyCollection.Remove(property);
                }
            }
            //一覧に表示されていないpropertyも削除する。
            var properties = new ObservableCollection<Table_property>();
            // A fresh query finds the subject's properties that are not in the pane; those deleted
            // just above are already gone from the table.
            handle.get_Table_property_List(target._id, properties);
            foreach (Table_property property in properties)
            {
                handle.exec_sql(property.make_delete_sql());
            }
            //削除処理
            handle.exec_sql(target.make_delete_sql());
            //一覧クリア
            _subjectCollection.Remove(target);


        }

        //listView_subject(マウスダブルクリック)
        private void listView_subject_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.listView_subject.SelectedItems.Count < 1)
            {
                System.Windows.MessageBox.Show("一覧から対象を選択してください。");
                return;
            }

            // Only the property pane is reloaded; the class header and subject list stay as they
            // are.
            _target_subject = (Table_subject)this.listView_subject.SelectedItem;
            set_listview_data_property();

        }

        //subjectの＋ボタン
        private void button_subject_add_Click(object sender, RoutedEventArgs e)
        {
            // classの選択状況を確認する。
            if (this.listView_class.SelectedItems.Count < 1)
            {
                System.Windows.MessageBox.Show("一覧から分類を選択してください。");
                return;
            }
            // The new subject is tied to the class selected in the left list, which also becomes
            // the current class.
            _target_class = (Table_class)this.listView_class.SelectedItem;

            // Table_subject is built with the class id up front so the dialog's new row already
            // belongs to that class.
            var dlg = new diagSubject();
            //class_idを先渡しする
            dlg._target_org = new Table_subject(_target_class._id);
            dlg._parent_win = this;
            dlg.ShowDialog();

        }

        //subjectの編集ボタン
        private void button_subject_edit_Click(object sender, RoutedEventArgs e)
        {
            if (this.listView_subject.SelectedItems.Count < 1)
            {
                System.Windows.MessageBox.Show("一覧から対象を選択してください。");
                return;
            }
            //編集対象の選択
            _target_subject = (Table_subject)this.listView_subject.SelectedItem;

            var dlg = new diagSubject();
            dlg._target_org = _target_subject;
            dlg._parent_win = this;
            dlg.ShowDialog();

        }

        //subjectの削除ボタン
        private void button_subject_delete_Click(object sender, RoutedEventArgs e)
        {
            // Deleting a subject also deletes all of its properties through deleteSubject.
            if (this.listView_subject.SelectedItems.Count < 1)
            {
                System.Windows.MessageBox.Show("一覧から対象を選択してください。");
                return;
            }

            //削除対象の選択
            _target_subject = (Table_subject)this.listView_subject.SelectedItem;

            //削除処理
            deleteSubject(_target_subject);

        }

        //全分野ボタン
        private void button_subject_all_Click(object sender, RoutedEventArgs e)
        {
            // Lists subjects from every class under a fixed header instead of a single class's
            // subjects.
            set_listview_data_all();
        }

        //～search画面の表示
        private void button_subject_search_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new diagSearch();
            dlg._parent_win = this;
            dlg.ShowDialog();
            // The search runs only if the dialog result is true; the keyword comes from
            // _search_keyword, not from the dialog object.
            if (dlg.DialogResult == true)
            {
                //検索メソッドの呼び出し
                set_listview_data_search(this._search_keyword);
            }

        }

        //propertyの＋ボタン
        private void button_property_add_Click(object sender, RoutedEventArgs e)
        {
            // subjectの選択状況を確認する。
            if (this.listView_subject.SelectedItems.Count < 1)
            {
                System.Windows.MessageBox.Show("一覧から対象を選択してください。");
                return;
            }
            _target_subject = (Table_subject)this.listView_subject.SelectedItem;


            var dlg = new diagProperty();
            //target_subject_idを先渡しする
            dlg._target_org = new Table_property(_target_subject._id);
            dlg._parent_win = this;
            dlg.ShowDialog();

        }

        //propertyの編集ボタン
        private void button_property_edit_Click(object sender, RoutedEventArgs e)
        {
            if (this.listView_property.SelectedItems.Count < 1)
            {
                System.Windows.MessageBox.Show("一覧からプロパティを選択してください。");
                return;
            }
            //編集対象の選択
            _target_property = (Table_property)this.listView_property.SelectedItem;

            var dlg = new diagProperty();
            dlg._target_org = _target_property;
            dlg._parent_win = this;
            dlg.ShowDialog();

        }

        //propertyの削除ボタン
        private void button_property_delete_Click(object sender, RoutedEventArgs e)
        {
            // A property has nothing beneath it, so only its own row and list entry are removed.
            if (this.listView_property.SelectedItems.Count < 1)
            {
                System.Windows.MessageBox.Show("一覧からプロパティを選択してください。");
                return;
            }

            //削除対象の選択
            _target_property = (Table_property)this.listView_property.SelectedItem;

            //削除処理
            handle.exec_sql(_target_property.make_delete_sql());

            //一覧のクリア
            _propertyCollection.Remove(_target_property);

        }

        //メンテナンス
        private void button_mente_Click(object sender, RoutedEventArgs e)
        {
            // Opened modally with no parent set and no list reload afterwards.
            var dlg = new diagMente();
            dlg.ShowDialog();
        }
        #endregion


        #region メソッド
        /// <summary>
        /// データの再表示
        /// </summary>
        void set_listview_data()
        {
            //分類(左ペイン)の表示
            class_name.Text = _target_class.name;

            //選択分類のsubjectの読み込み
            handle.get_Table_subject_List(_target_class._id, _subjectCollection);
            // If the class has no subjects, a blank Table_subject becomes current so
            // set_listview_data_property still has a name for the header and an id to query with.
            if (_subjectCollection.Count > 0)
            {
                _target_subject = _subjectCollection[0];
            }
            else
            {
                _target_subject = new Table_subject();
            }

            set_listview_data_property();
        }
        #region set_listview_data_all_search
        /// <summary>
        /// データの再表示
        /// </summary>
        void set_listview_data_all()
        {
            //分類(左ペイン)の表示
            class_name.Text = "全分野";

            //全subjectの読み込み
            handle.get_Table_subject_All_List(_subjectCollection);
            // Same cascade as set_listview_data, except the subjects come from every class and the
            // header shows a fixed label.
            if (_subjectCollection.Count > 0)
            {
                _target_subject = _subjectCollection[0];
            }
            else
            {
                _target_subject = new Table_subject();
            }
            set_listview_data_property();
        }

        /// <summary>
        /// データの再表示
        /// </summary>
        void set_listview_data_search(String word)
        {
            //分類(左ペイン)の表示
            class_name.Text = "検索結果";

            //検索語に一致するsubjectの読み込み
            handle.get_Table_subject_Search_List(word, _subjectCollection);
            // The search word goes to the query builder unchanged; the first match becomes
            // current, or a blank subject if nothing matched.
            if (_subjectCollection.Count > 0)
            {
                _target_subject = _subjectCollection[0];
            }
            else
            {
                _target_subject = new Table_subject();
            }
            set_listview_data_property();
        }
        #endregion
        /// <summary>
        /// データの再表示
        /// </summary>
        void set_listview_data_property()
        {
            //対象の表示
            subject_name.Text = _target_subject.name;

            //選択subjectのproperty読み込み
            handle.get_Table_property_List(_target_subject._id, _propertyCollection);

            // A new anonymous object is assigned each time, but it wraps the same three
            // collections; its property names are the collection names, so any binding path must
            // use those names.
            this.DataContext = new
            {
                _classCollection,
                _subjectCollection,
                _propertyCollection
            };
        }
        #endregion

        #region ウインドウ設定ファイルの呼び出し
        /// <summary>
        /// CLR wrapper over WindowSettingsProperty.
        /// </summary>
        public IWindowSettings WindowSettings
        {
            get
            {
                return (IWindowSettings)GetValue(WindowSettingsProperty);
            }
            set
            {
                SetValue(WindowSettingsProperty, value);
            }
        }

        /// <summary>
        /// The native window handle exists by this point, which SetWindowPlacement needs, and the
        /// window has not been shown yet.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (WindowSettings == null)
            {
                WindowSettings = new WindowSettings(this);
            }
            // Reload rereads the stored values so Placement reflects what was last saved.
            WindowSettings.Reload();
            if (WindowSettings.Placement.HasValue)
            {
                IntPtr hwnd = new WindowInteropHelper(this).Handle;
                WINDOWPLACEMENT wp = WindowSettings.Placement.Value;
                // The Win32 call requires length to hold the structure's size; flags are cleared
                // so no stored flag values are passed on.
                wp.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                wp.flags = 0;
                // A window saved while minimized would reopen minimized, so that one state becomes
                // a normal show; all other states are kept.
                wp.showCmd = (wp.showCmd == SW.SHOWMINIMIZED ? SW.SHOWNORMAL : wp.showCmd);
                NativeMethods.SetWindowPlacement(hwnd, ref wp);
            }
        }

        /// <summary>
        /// The placement is saved only when closing was not cancelled, either by this window or by
        /// a handler earlier in the chain.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                WINDOWPLACEMENT wp;
                // GetWindowPlacement reports the restored bounds together with the show state, so
                // a maximized window keeps its normal size for the next start.
                NativeMethods.GetWindowPlacement(new WindowInteropHelper(this).Handle, out wp);
                WindowSettings.Placement = wp;
                WindowSettings.Save();
            }
        }


        #endregion
    }
}
