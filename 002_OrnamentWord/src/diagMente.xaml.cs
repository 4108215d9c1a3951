/*
 * Moves the application's database location. The form starts with the current folder and file name
 * from constants and lets the user pick a new folder. On OK it copies the current database file to
 * the new path. The constants are updated and written to the registry only after the copy
 * succeeds, so a failed copy leaves the old location in force. Cancel closes with no change. The
 * window position is restored and saved in the same way as in the other dialogs.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using OrnamentWord.tool;

namespace OrnamentWord {
	/// <summary>
	/// diagMente.xaml の相互作用ロジック
	/// </summary>
	public partial class diagMente : Window {
		public static readonly DependencyProperty WindowSettingsProperty = DependencyProperty.Register("WindowSettings", typeof( IWindowSettings ), typeof( diagMente ), new UIPropertyMetadata( null ) );

		public diagMente() {
			InitializeComponent();
		}

		//
		// ウインドウを開く前の初期化
		//
		private void Window_Loaded( object sender, RoutedEventArgs e ) {
			textBox_folder.Text = constants._DB_folder;
			textBox_dbname.Text = constants._DB_filename;
		}

		//
		// フォルダ選択ボタン押下
		//
		private void button_folder_Click( object sender, RoutedEventArgs e ) {
			// Folder picker from Windows Forms, rooted at the desktop and opened on the current
			// database folder; the text box changes only when the user confirms with OK.
			System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

			folderBrowserDialog.Description = "フォルダを指定してください。";
			folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
			folderBrowserDialog.SelectedPath = constants._DB_folder;
			folderBrowserDialog.ShowNewFolderButton = true;

			if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				textBox_folder.Text = folderBrowserDialog.SelectedPath;
			}
		}


		//
		// 移行ボタン押下
		//
		private void button_ok_Click( object sender, RoutedEventArgs e ) {
			// Both fields must be non-empty before any file operation is tried.
			if (textBox_folder.Text.Equals("")) {
				MessageBox.Show( "フォルダを入力してください。" );
				return;
			}

			if (textBox_dbname.Text.Equals("")) {
				MessageBox.Show("ファイル名を入力してください。");
				return;
			}

			// The path is the folder, a backslash and the file name: folder D:\words with name
			// sqlite.db gives D:\words\sqlite.db. The source path is built the same way from the
			// current constants.
			String _file = textBox_folder.Text + "\\" + textBox_dbname.Text;
			// The current database is copied, not moved. File.Copy without overwrite throws if the
			// target already exists; the error is shown and the settings below are left unchanged.
			try {
				File.Copy( constants._DB_folder + "\\" + constants._DB_filename, _file );
			} catch ( Exception ex ) when ( ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException ) {
				MessageBox.Show( "copy to [" + _file + "] \n" + ex.Message, "エラー" );
				return;
			}

			// _DB_file takes the same path that was copied to, while writeRegistry stores only the
			// folder and the file name.
			constants._DB_folder = textBox_folder.Text;
			constants._DB_filename = textBox_dbname.Text;
			constants._DB_file = _file;
			constants.writeRegistry();

			Close();
		}


		//
		// キャンセルボタン押下
		//
		private void button_cancel_Click( object sender, RoutedEventArgs e ) {
			Close();
		}


		//
		// ウインドウの表示位置設定に必要
		//
		public IWindowSettings WindowSettings {
			get => (IWindowSettings)GetValue( WindowSettingsProperty );
			set => SetValue( WindowSettingsProperty, value );
		}

		protected override void OnSourceInitialized( EventArgs e ) {
			base.OnSourceInitialized( e );
			if ( WindowSettings == null ) {
				WindowSettings = new WindowSettings( this );
			}

			WindowSettings.Reload();

			if ( WindowSettings.Placement.HasValue ) {
				WINDOWPLACEMENT wp = WindowSettings.Placement.Value;
				wp.length = System.Runtime.InteropServices.Marshal.SizeOf( typeof( WINDOWPLACEMENT ) );
				wp.flags = 0;
				wp.showCmd = ( wp.showCmd == SW.SHOWMINIMIZED ? SW.SHOWNORMAL : wp.showCmd );
				IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper( this ).Handle;
				NativeMethods.SetWindowPlacement( hwnd, ref wp );
			}
		}

		protected override void OnClosing( CancelEventArgs e ) {
			base.OnClosing( e );
			// The current placement is written back only when the close was not cancelled.
			if ( !e.Cancel ) {
				WINDOWPLACEMENT wp;
				IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper( this ).Handle;
				NativeMethods.GetWindowPlacement( hwnd, out wp );
				WindowSettings.Placement = wp;
				WindowSettings.Save();
			}
		}
	}
}
