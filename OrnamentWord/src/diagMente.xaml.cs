/*
 * Maintenance dialog that moves the SQLite database to a new location. It shows the current folder
 * and file name from constants and lets the user pick a folder with the Windows Forms folder
 * browser. On OK it copies the current database file to the new path. The constants are updated
 * and written to the registry only after that copy succeeds, so a failed copy leaves every setting
 * as it was. The private copy method turns each File.Copy failure into an error box and a false
 * result. Window placement is restored and saved through WindowSettings, as in the other dialogs.
 */
using System;
using System.Linq;
using System.IO;

using System.Windows;
using System.Windows.Controls;

using OrnamentWord.db;
using OrnamentWord.tool;

using System.Windows.Forms;

namespace OrnamentWord
{
    /// <summary>
    /// diagMente.xaml の相互作用ロジック
    /// </summary>
    public partial class diagMente : Window
    {
        public static readonly DependencyProperty WindowSettingsProperty =
            DependencyProperty.Register("WindowSettings", typeof(IWindowSettings), typeof(diagMente), new UIPropertyMetadata(null));
        
        public diagMente()
        {
            InitializeComponent();
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            textBox_folder.Text   = constants._DB_folder;
            textBox_dbname.Text = constants._DB_filename;
        }
        
        private void button_folder_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = "フォルダを指定してください。";

            //Desktopフォルダを基点とする
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;

            //デフォルトのフォルダを指定する
            folderBrowserDialog.SelectedPath = constants._DB_folder;
            //新しいフォルダを作成するボタンを表示する
            folderBrowserDialog.ShowNewFolderButton = true;

            // The text box changes only when the browser returns OK; cancelling keeps whatever was
            // typed before.
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBox_folder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            if (textBox_folder.Text.Equals(""))
            {
                // Both WPF and Windows Forms are imported, so MessageBox has to be qualified here.
                System.Windows.MessageBox.Show("フォルダを入力してください。");
                return;
            }
            if (textBox_dbname.Text.Equals(""))
            {
                System.Windows.MessageBox.Show("ファイル名を入力してください。");
                return;
            }

            // Paths are joined with a single backslash: folder C:\Data and name words.db give
            // C:\Data\words.db.
            string _src  = constants._DB_folder + @"\" + constants._DB_filename;
            string _dest = textBox_folder.Text + @"\" + textBox_dbname.Text;
            // If the folder and name are left unchanged, source and destination are the same path.
            // File.Copy then fails in the IOException branch, and the dialog stays open.
            if (copy(_src, _dest) == false)
            {
                return;
            }

            constants._DB_folder     = textBox_folder.Text;
            constants._DB_filename = textBox_dbname.Text;
            // _DB_file is set only here; the registry keeps the folder and the name, not the
            // combined path.
            constants._DB_file       = _dest;
            constants.writeRegistry();
            
            this.Close();
        }
        
        /// <summary>
        /// Copies without overwriting, so a destination file that already exists fails. Returns
        /// true on success, or false after showing an error box that names both paths.
        /// </summary>
        private bool copy(string src, string dst)
        {
            string msg = "copy from [" + src + "] to [" + dst + "] \n";

            try
            {
                File.Copy(src, dst);
            }
            catch (UnauthorizedAccessException)
            {
                System.Windows.Forms.MessageBox.Show(msg + "呼び出し元に、必要なアクセス許可がありません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (ArgumentException)
            {
                System.Windows.Forms.MessageBox.Show(msg + "sourceFileName または destFileName が、長さが 0 の文字列であるか、空白だけか、または無効な文字が 1 つ以上含まれています。 ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                System.Windows.Forms.MessageBox.Show(msg + "sourceFileName または destFileName に指定されたパスが無効です 。 ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (PathTooLongException)
            {
                System.Windows.Forms.MessageBox.Show(msg + "指定したパス、ファイル名、またはその両方がシステム定義の最大長を超えています。 ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (FileNotFoundException)
            {
                System.Windows.Forms.MessageBox.Show(msg + "sourceFileName は見つかりませんでした。 ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (IOException)
            {
                // DirectoryNotFoundException, PathTooLongException and FileNotFoundException
                // derive from IOException, so they have to be caught before this branch. This
                // branch takes the remaining I/O errors, including an existing destination.
                System.Windows.Forms.MessageBox.Show(msg + "destFileName は存在します。または、I / O エラーが発生しました。 ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (NotSupportedException)
            {
                System.Windows.Forms.MessageBox.Show(msg + "sourceFileName または destFileName の形式が無効です。 ", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            
            return true;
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
        /// <summary>
        /// Runs once the window handle exists, which SetWindowPlacement needs. A saved minimized
        /// state is changed to normal so the dialog opens visible.
        /// </summary>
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

            // The placement is stored only for a close that no handler cancelled.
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
