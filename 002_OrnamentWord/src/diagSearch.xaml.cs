/*
 * Asks for a search keyword. On OK a non-empty entry is stored in the main window's
 * _search_keyword, and the dialog ends with DialogResult true. Cancel ends with false and leaves
 * the keyword as it was. The window position is restored and saved in the same way as in the other
 * dialogs.
 */
using System;
using System.ComponentModel;
using System.Windows;

using OrnamentWord.tool;

namespace OrnamentWord {
	/// <summary>
	/// diagSearch.xaml の相互作用ロジック
	/// </summary>
	public partial class diagSearch:Window {
		public static readonly DependencyProperty WindowSettingsProperty = DependencyProperty.Register("WindowSettings", typeof( IWindowSettings ), typeof( diagSearch ), new UIPropertyMetadata( null ) );

		/// <summary>
		/// Main window that receives the keyword; it must be set before OK is pressed.
		/// </summary>
		public MainWindow _parent_win;


		public diagSearch() {
			InitializeComponent();
		}


		//
		// ウインドウを開く前の初期化
		//
		private void Window_Loaded( object sender, RoutedEventArgs e ) {
			// The field is cleared on every load, so it never starts with an earlier keyword.
			textBox_name.Text = "";
		}

        #region ボタン押下
        //
        // 決定ボタン押下
        //
        private void button_ok_Click( object sender, RoutedEventArgs e ) {
			if ( textBox_name.Text.Equals( "" ) ) {
				MessageBox.Show( "キーワードを入力してください。" );
				return;
			}

			_parent_win._search_keyword = textBox_name.Text;

			// DialogResult can be set only on a window opened with ShowDialog, whose return value
			// tells the caller whether _search_keyword was updated.
			DialogResult = true;
			Close();
		}


		//
		// キャンセルボタン押下
		//
		private void button_cancel_Click( object sender, RoutedEventArgs e ) {
			DialogResult = false;
			Close();
		}
		#endregion


		#region ウインドウの設定
        //
        // ウインドウの表示位置設定に必要
        //
        public IWindowSettings WindowSettings
        {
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
				// A minimized placement is turned into a normal one so the dialog opens visible.
				wp.showCmd = ( wp.showCmd == SW.SHOWMINIMIZED ? SW.SHOWNORMAL : wp.showCmd );
				IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper( this ).Handle;
				NativeMethods.SetWindowPlacement( hwnd, ref wp );
			}
		}

		protected override void OnClosing( CancelEventArgs e ) {
			base.OnClosing( e );
			if ( !e.Cancel ) {
				WINDOWPLACEMENT wp;
				IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper( this ).Handle;
				NativeMethods.GetWindowPlacement( hwnd, out wp );
				WindowSettings.Placement = wp;
				WindowSettings.Save();
			}
		}
        #endregion
    
    }
}
