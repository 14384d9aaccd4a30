/*
 * Code-behind for the main window that connects window events to the MainViewModel found in
 * DataContext. On load it restores the window position, gives the view model the preview area and
 * resources, and then initializes it. On closing it lets the view model veto the close, then saves
 * the window position and the edit state. On close it disposes the preview area. Other handlers
 * turn off the IME in numeric fields, pass drops to the view model and start a process for a
 * clicked element's Tag string.
 */
using System;
using System.Windows;

using FilterStudio.ViewModels;
using FilterStudio.Properties;

namespace FilterStudio.Views {
	/// <summary>
	/// MainView.xaml の相互作用ロジック
	/// </summary>
	public partial class MainView : Window {
		//-------------------------------------------------------------------------
		/// <summary>
		/// MainViewクラス・コンストラクタ
		/// </summary>
		//-------------------------------------------------------------------------
		public MainView() {
			InitializeComponent();

			Loaded += OnMainViewLoaded;
			Closed += OnMainViewClosed;
		}

		//-------------------------------------------------------------------------
		/// <summary>
		///		MainView表示ハンドラ
		/// </summary>
		/// <param name="sender">イベント送信者</param>
		/// <param name="e">イベント引数</param>
		//-------------------------------------------------------------------------
		private void OnMainViewLoaded(object sender, RoutedEventArgs e) {
			WindowPositionHandler.Load(this);

			// Each handler that reads DataContext does nothing when it is not a MainViewModel.
			MainViewModel vm = DataContext as MainViewModel;
			if (vm != null) {
				// The preview area and resources are handed over before Initialize is called.
				vm.FileOutElement = PreviewGridUC.PreviewArea;
				vm.AttachResource(Properties.Resources.MainViewResource);
				vm.Initialize();
			}
		}
		/// <summary>
		/// MainView終了ハンドラ
		/// </summary>
		/// <param name="sender">イベント送信者</param>
		/// <param name="e">イベント引数</param>
		private void OnMainViewClosed(object sender, EventArgs e) {
			if (PreviewGridUC.PreviewArea != null) {
				try {
					// Any exception from Dispose is swallowed, so closing cannot fail here.
					PreviewGridUC.PreviewArea.Dispose();
				} catch {
				}
			}
		}

		//-------------------------------------------------------------------------
		/// <summary>
		///		MainViewクローズ遷移ハンドラ
		///		クローズ遷移開始時のハンドラ。
		/// </summary>
		/// <param name="sender">イベント送信者</param>
		/// <param name="e">イベント引数</param>
		//-------------------------------------------------------------------------
		private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			MainViewModel vm = DataContext as MainViewModel;
			if (vm != null) {
				// If ExportCancel returns false, the window stays open. The position is saved only
				// when the close goes ahead, but the edit state is written either way.
				if (!vm.ExportCancel())	e.Cancel = true;
				if (!e.Cancel)					WindowPositionHandler.Save(this);
				vm.WriteEditState();
			}
		}

		//-------------------------------------------------------------------------
		/// <summary>
		///		Numeric GotKeyboardFocus
		///		NumericUpDown のフォーカス取得ハンドラ。
		/// </summary>
		/// <param name="sender">イベント送信者</param>
		/// <param name="e">イベント引数</param>
		//-------------------------------------------------------------------------
		private void Numeric_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e) {
			// Turns the input method off each time a numeric field gains keyboard focus.
			System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.Off;
		}

		/// <summary>
		/// window_Drop
		/// MainView窓へのドロップ時のハンドラ
		/// </summary>
		/// <param name="sender">イベント送信者</param>
		/// <param name="e">イベント引数</param>
		private void window_Drop(object sender, System.Windows.DragEventArgs e) {
			MainViewModel vm = DataContext as MainViewModel;
			if (vm != null) {
				//	ドロップイベント処理VMへ渡す
				vm.DropArgs	=	e;
			}
		}

		/// <summary>
		/// 版の更新、お知らせ、広告（EditModeControl）のクリックで、そのTagのアドレスを開く。空なら何もしない
		/// </summary>
		private void OpenUrl_Click(object sender, RoutedEventArgs e) {
			// The Tag is read from the original source element, so the clicked inner element must
			// carry the string. A null or empty value does nothing.
			var url = ((DependencyObject)e.OriginalSource).GetValue(TagProperty) as string;
			if (!string.IsNullOrEmpty(url)) System.Diagnostics.Process.Start(url);
		}
	}
}
