/*
 * Edit dialog for one Table_class record. The caller sets _target_org and _parent_win before
 * showing it. On load a copy of the record is shown in the text boxes. OK writes that copy to the
 * database, inserting it when it has no id yet and updating it otherwise, then puts it into the
 * parent's class collection. Cancel leaves the original untouched. Window placement is restored
 * once the handle exists and saved on close through WindowSettings.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using OrnamentWord.db;
using OrnamentWord.tool;

namespace OrnamentWord
{
    /// <summary>
    /// diagClass.xaml の相互作用ロジック
    /// </summary>
    public partial class diagClass : Window
    {
        /// <summary>
        /// Working copy that receives the edits, so cancelling never alters _target_org or the
        /// parent's list.
        /// </summary>
        private Table_class     _target;
        public  Table_class     _target_org;
        public  MainWindow    _parent_win;

        public static readonly DependencyProperty WindowSettingsProperty =
            DependencyProperty.Register("WindowSettings", typeof(IWindowSettings), typeof(diagClass), new UIPropertyMetadata(null));
        
        public diagClass()
        {
            InitializeComponent();
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _target = _target_org.copy();
            
            textBox_name.Text = _target.name;
            textBox_note.Text = _target.note;
        }

        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            // Only the name is required; an empty note is stored as it is.
            if (textBox_name.Text.Equals(""))
            {
                MessageBox.Show("名称を入力してください。");
                return;
            }
            _target.name       = textBox_name.Text;
            
            _target.note = textBox_note.Text;
            
            // A negative id marks a record that is not yet in the database. insert returns the new
            // key, and the copy keeps it.
            if (_target._id < 0)
            {
                _target._id = handle.insert(_target._table_name, _target.make_insert_sql());
                _parent_win._classCollection.Add(_target);
            }
            else
            {
                handle.exec_sql(_target.make_update_sql());
                // The original object is removed and the edited copy appended, so the item moves
                // to the end of the parent's collection.
                _parent_win._classCollection.Remove(_target_org);
                _parent_win._classCollection.Add(_target);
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
                // Win32 requires length to equal the size of the structure before
                // SetWindowPlacement accepts it.
                placement.length = System.Runtime.InteropServices.Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                placement.flags = 0;
                // A saved minimized state is turned into normal, so the dialog never reopens
                // minimized.
                placement.showCmd = (placement.showCmd == SW.SHOWMINIMIZED ? SW.SHOWNORMAL : placement.showCmd);
                NativeMethods.SetWindowPlacement(hwnd, ref placement);
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Placement is saved only when no handler has cancelled the close.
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
