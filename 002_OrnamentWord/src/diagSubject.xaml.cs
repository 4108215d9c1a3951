/*
 * Edits one subject record, which has a name, a note and the class it belongs to. On load the form
 * copies the record, fills a combo box with all classes read from the database and preselects the
 * subject's current class. The selection is then tracked in _target_class. OK checks the name and
 * the class, writes the copy to the database and updates the main window's subject collection. The
 * window position is restored and saved in the same way as in the other dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using System.Data.SQLite;

using OrnamentWord.tool;

namespace OrnamentWord {
	/// <summary>
	/// diagSubject.xaml の相互作用ロジック
	/// </summary>
	public partial class diagSubject:Window {
		public static readonly DependencyProperty WindowSettingsProperty = DependencyProperty.Register("WindowSettings", typeof( IWindowSettings ), typeof( diagSubject ), new UIPropertyMetadata( null ) );

		private db.Table_subject _target;
		public db.Table_subject _target_org;
		public MainWindow _parent_win;

		/// <summary>
		/// Class chosen in the combo box. It stays null when the subject's class_id matches no
		/// loaded class, and OK then refuses to save until one is picked.
		/// </summary>
		private db.Table_class _target_class;

		public ObservableCollection<db.Table_class> _classCollection { get; set; }


		public diagSubject() {
			InitializeComponent();
		}


		//
		// ウインドウを開く前の初期化
		//
		private void Window_Loaded( object sender, RoutedEventArgs e ) {
			_target = _target_org.copy();
			textBox_name.Text = _target.name;
			textBox_note.Text = _target.note;

			_classCollection = new ObservableCollection<db.Table_class>();
			db.handle.get_Table_class_List( _classCollection );
			comboBox_class.ItemsSource = _classCollection;
			int i = 0;
			// Linear search by _id. The counter i follows the order of Items, which is the order
			// of _classCollection, so a match at the third class sets SelectedIndex to 2. Setting
			// SelectedIndex also raises SelectionChanged, which assigns _target_class again.
			foreach ( db.Table_class item in comboBox_class.Items ) {
				if ( item._id == _target.class_id ) {
					_target_class = item;
					comboBox_class.SelectedIndex = i;
					break;
				}
				i++;
			}
		}


		//
		// コンボボックスの選択状態に変更があった
		//
		private void comboBox_class_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
			// SelectedItem is null when nothing is selected, which leaves _target_class null.
			_target_class = (db.Table_class)comboBox_class.SelectedItem;
		}


		//
		// 決定ボタン押下
		//
		private void button_ok_Click( object sender, RoutedEventArgs e ) {
			if ( textBox_name.Text.Equals( "" ) ) {
				MessageBox.Show( "対象を入力してください。" );
				return;
			}
			_target.name = textBox_name.Text;
			_target.note = textBox_note.Text;
			// A class must be selected in the combo box.
			if ( _target_class == null ) {
				MessageBox.Show( "分類を選択してください。" );
				return;
			}
			_target.class_id = _target_class._id;

			// A new record (negative _id) is always added to the parent's list. For an update the
			// original is removed, and the edited copy is added back only if its class did not
			// change, so a subject moved to another class drops out of the main window's list.
			if ( _target._id < 0 ) {
				_target._id = db.handle.insert( _target._table_name, _target.make_insert_sql() );
				_parent_win._subjectCollection.Add( _target );
			} else {
				db.handle.exec_sql( _target.make_update_sql() );
				_parent_win._subjectCollection.Remove( _target_org );
                if ( _target_org.class_id == _target.class_id ) {
					_parent_win._subjectCollection.Add( _target );
				}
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
