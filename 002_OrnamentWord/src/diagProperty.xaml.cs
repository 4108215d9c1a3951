/*
 * Edits one property record, a name and value pair, in a dialog. The caller supplies the record
 * and the main window, and the form works on a copy made at load. OK requires both a name and a
 * value, writes the copy to the database and replaces the entry in the main window's property
 * collection. Cancel closes without changes. The window position is restored and saved in the same
 * way as in the other dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using System.Data.SQLite;

using OrnamentWord.tool;

namespace OrnamentWord {
	/// <summary>
	/// diagProperty.xaml の相互作用ロジック
	/// </summary>
	public partial class diagProperty:Window {
		public static readonly DependencyProperty WindowSettingsProperty = DependencyProperty.Register("WindowSettings", typeof( IWindowSettings ), typeof( diagProperty ), new UIPropertyMetadata( null ) );

		/// <summary>
		/// Working copy edited by the form; the original in _target_org is left unchanged.
		/// </summary>
		private db.Table_property _target;
		/// <summary>
		/// Must be set by the caller before the window loads, because Window_Loaded copies it.
		/// </summary>
		public db.Table_property _target_org;
		public MainWindow _parent_win;


		public diagProperty() {
			InitializeComponent();
		}

		//
		// ウインドウを開く前の初期化
		//
		private void Window_Loaded( object sender, RoutedEventArgs e ) {
			_target = _target_org.copy();

			this.textBox_name.Text = _target.name;
			this.textBox_value.Text = _target.value;
		}

		//
		// 決定ボタン押下
		//
		private void button_ok_Click( object sender, RoutedEventArgs e ) {
			if ( textBox_name.Text.Equals( "" ) ) {
				MessageBox.Show( "名称を入力してください。" );
				return;
			}
			// The name is written to the copy before the value is checked. If the value is empty
			// the dialog stays open, and the next OK writes both fields again.
			_target.name = textBox_name.Text;

			if ( textBox_value.Text.Equals( "" ) ) {
				MessageBox.Show( "値を入力してください。" );
				return;
			}
			_target.value = textBox_value.Text;

			// A negative _id means a new record, so insert returns its id. Otherwise the record is
			// updated, the original is removed from the parent collection and the edited copy is
			// added.
			if (_target._id < 0) {
				_target._id = db.handle.insert(_target._table_name, _target.make_insert_sql());
				_parent_win._propertyCollection.Add(_target);
			} else {
				db.handle.exec_sql(_target.make_update_sql());
				_parent_win._propertyCollection.Remove(_target_org);
				_parent_win._propertyCollection.Add(_target);
			}

			Close();
		}


		//
		// キャンセルボタン押下
		//
		private void button_cancel_Click( object sender, RoutedEventArgs e ) {
			Close();
		}


		#region ウインドウの設定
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
				// A minimized placement is restored as normal so the dialog does not open
				// minimized.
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
