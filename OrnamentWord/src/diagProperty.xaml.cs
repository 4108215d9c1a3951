/*
 * Edit dialog for one Table_property record made of a name and a value. The caller sets
 * _target_org and _parent_win before showing it. Window_Loaded copies the record into the text
 * boxes. OK requires both fields, then inserts a new record or updates an existing one, and
 * replaces the original in the parent's property collection with the edited copy. Window placement
 * is restored on source initialization and saved on any close that is not cancelled.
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
    /// diagProperty.xaml の相互作用ロジック
    /// </summary>
    public partial class diagProperty : Window
    {
        /// <summary>
        /// Copy that receives the edits; _target_org stays as loaded until OK replaces it in the
        /// parent's list.
        /// </summary>
        private Table_property  _target;
        public  Table_property  _target_org;
        public  MainWindow    _parent_win;
        
        public static readonly DependencyProperty WindowSettingsProperty =
            DependencyProperty.Register("WindowSettings", typeof(IWindowSettings), typeof(diagProperty), new UIPropertyMetadata(null));
        
        public diagProperty()
        {
            InitializeComponent();
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _target = _target_org.copy();
            
            textBox_name.Text  = _target.name;
            textBox_value.Text = _target.value;
        }

        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            if (textBox_name.Text.Equals(""))
            {
                MessageBox.Show("名称を入力してください。");
                return;
            }
            // The name is written to the copy before the value is checked. An empty value
            // therefore returns with the copy half-updated, but the original and the database
            // unchanged.
            _target.name = textBox_name.Text;
            
            if (textBox_value.Text.Equals(""))
            {
                MessageBox.Show("値を入力してください。");
                return;
            }
            _target.value = textBox_value.Text;

            // A negative id means the record is unsaved, so insert's returned key is stored on the
            // copy before it joins the collection. Otherwise the update SQL built by the copy is
            // executed.
            if (_target._id < 0)
            {
                _target._id = handle.insert(_target._table_name, _target.make_insert_sql());
                _parent_win._propertyCollection.Add(_target);
            }
            else
            {
                handle.exec_sql(_target.make_update_sql());
                // Remove depends on the original reference still being in the collection; the copy
                // is then appended at the end.
                _parent_win._propertyCollection.Remove(_target_org);
                _parent_win._propertyCollection.Add(_target);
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
                // Flags are cleared and a minimized state is mapped to normal before the saved
                // placement is applied.
                placement.flags = 0;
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
