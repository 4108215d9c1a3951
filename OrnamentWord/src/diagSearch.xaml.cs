/*
 * Small dialog that asks for a search keyword. On OK a non-empty keyword is written to the parent
 * window's _search_keyword field and DialogResult is set to true; Cancel sets it to false. The
 * caller has to set _parent_win first, open the dialog with ShowDialog, and read the keyword after
 * a true result. Window placement is restored and saved through WindowSettings, like the other
 * dialogs.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using OrnamentWord.db;
using OrnamentWord.tool;

namespace OrnamentWord
{
    /// <summary>
    /// diagSearch.xaml の相互作用ロジック
    /// </summary>
    public partial class diagSearch : Window
    {
        public  MainWindow      _parent_win;
        public static readonly DependencyProperty WindowSettingsProperty =
            DependencyProperty.Register("WindowSettings", typeof(IWindowSettings), typeof(diagSearch), new UIPropertyMetadata(null));
        
        public diagSearch()
        {
            InitializeComponent();
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The box starts empty on every load instead of showing the previous keyword.
            textBox_name.Text = "";
        }

        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            if (textBox_name.Text.Equals(""))
            {
                MessageBox.Show("キーワードを入力してください。");
                return;
            }
            // Empty input is rejected above, so the parent never receives an empty keyword from
            // this dialog.
            _parent_win._search_keyword = textBox_name.Text;

            // For a window opened with ShowDialog, setting DialogResult already closes it. Setting
            // it throws InvalidOperationException if the window was opened with Show.
            DialogResult = true;
            this.Close();
        }
        
        private void button_cancel_Click(object sender, RoutedEventArgs e)
        {
            // False lets the caller tell a cancel from a search. Closing from the title bar also
            // makes ShowDialog return false.
            DialogResult = false;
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
