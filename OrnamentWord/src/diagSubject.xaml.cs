/*
 * Edit dialog for one Table_subject record, which belongs to a class through class_id. On load it
 * copies the record and fills a fresh class collection for the combo box through
 * handle.get_Table_class_List. It then preselects the class whose id matches the subject's
 * class_id. OK requires a name and a selected class, then inserts or updates the copy and keeps
 * the parent's subject collection in step. The caller sets _target_org and _parent_win before
 * showing it. Window placement is restored and saved through WindowSettings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Windows;
using System.Windows.Controls;

using OrnamentWord.db;
using OrnamentWord.tool;

namespace OrnamentWord
{
    /// <summary>
    /// diagSubject.xaml の相互作用ロジック
    /// </summary>
    public partial class diagSubject : Window
    {
        private Table_subject   _target;
        public  Table_subject   _target_org;
        public  MainWindow    _parent_win;
        
        /// <summary>
        /// The class currently chosen in the combo box. It stays null until the preselect loop
        /// finds a match or the user picks one.
        /// </summary>
        private Table_class     _target_class;
        public ObservableCollection<Table_class> _classCollection { get; set; }
        
        public static readonly DependencyProperty WindowSettingsProperty =
            DependencyProperty.Register("WindowSettings", typeof(IWindowSettings), typeof(diagSubject), new UIPropertyMetadata(null));
        
        public diagSubject()
        {
            InitializeComponent();
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _target = _target_org.copy();
            
            textBox_name.Text = _target.name;
            textBox_note.Text = _target.note;
            
            // A new collection is built on each load, so the list reflects the database at the
            // moment the dialog opens.
            _classCollection    = new ObservableCollection<Table_class>();
            handle.get_Table_class_List(_classCollection);
            comboBox_class.ItemsSource = _classCollection;
            // i tracks the position in Items because SelectedIndex takes an index. The loop stops
            // at the first class whose _id equals class_id. If none matches, for example for a new
            // subject, nothing is selected and OK asks for a class.
            int i = 0;
            foreach (var item in comboBox_class.Items)
            {
                Table_class cla = (Table_class)item;
                if (cla._id == _target.class_id)
                {
                    _target_class         = cla;
                    comboBox_class.SelectedIndex = i;
                    break;
                }
                i++;
            }
        }

        private void comboBox_class_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when nothing is selected, which clears _target_class and makes
            // OK ask for a class again.
            _target_class = (Table_class)comboBox_class.SelectedItem;
        }
        
        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            if (textBox_name.Text.Equals(""))
            {
                MessageBox.Show("対象を入力してください。");
                return;
            }
            _target.name       = textBox_name.Text;
            
            _target.note       = textBox_note.Text;
            
            // The class comes from the current combo selection; one must be selected.
            if (_target_class == null)
            {
                MessageBox.Show("分類を選択してください。");
                return;
            }
            _target.class_id     = _target_class._id;
            
            if (_target._id < 0)
            {
                _target._id = handle.insert(_target._table_name, _target.make_insert_sql());
                _parent_win._subjectCollection.Add(_target);
            }
            else
            {
                handle.exec_sql(_target.make_update_sql());
                _parent_win._subjectCollection.Remove(_target_org);
                // After an update the edited subject is re-added only when its class is unchanged,
                // so a subject moved to another class drops out of the parent's list. A newly
                // inserted subject is always added, whatever its class.
                if (_target_org.class_id == _target.class_id)
                {
                    _parent_win._subjectCollection.Add(_target);
                }
            }
            
            this.Close();
        }
        
        private void button_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        public IWindowSettings WindowSettings
        {
            get { return (IWindowSettings)GetValue(WindowSettingsProperty); }
            set { SetValue(WindowSettingsProperty, value); }
        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (this.WindowSettings == null)
                this.WindowSettings = new WindowSettings(this);

            this.WindowSettings.Reload();

            if (this.WindowSettings.Placement.HasValue)
            {
                IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                WINDOWPLACEMENT placement = this.WindowSettings.Placement.Value;
                placement.length = System.Runtime.InteropServices.Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                placement.flags = 0;
                // A saved minimized state becomes normal so the dialog opens visible.
                placement.showCmd = (placement.showCmd == SW.SHOWMINIMIZED ? SW.SHOWNORMAL : placement.showCmd);
                NativeMethods.SetWindowPlacement(hwnd, ref placement);
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            if (!e.Cancel)
            {
                WINDOWPLACEMENT placement;
                IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                NativeMethods.GetWindowPlacement(hwnd, out placement);
                this.WindowSettings.Placement = placement;
                this.WindowSettings.Save();
            }
        }
    }
}
