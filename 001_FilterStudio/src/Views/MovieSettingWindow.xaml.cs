/*
 * Previews a movie inside a Telerik RadWindow dialog using a WPF MediaClock built from the view
 * model's Source. The user can play and pause with a toggle button, step one frame at a time, seek
 * with the timeline, and mark a clip range, then close the dialog with OK. All handlers share
 * PreviewMediaElement.Clock, which is created lazily only once and then reused, and
 * MediaButton.IsChecked, which mirrors whether playback is running. Most handlers pause and
 * uncheck before they seek. Timeline positions are held in 100 ns ticks and are converted to whole
 * milliseconds for seeks.
 */
namespace FilterStudio.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using FilterStudio.ViewModels;
    using Telerik.Windows.Controls;

    /// <summary>
    /// MovieSettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MovieSettingWindow : RadWindow, IDisposable
    {
        #region コンストラクタ、デストラクタ

        public MovieSettingWindow()
        {
            InitializeComponent();
        }

        ~MovieSettingWindow()
        {
            Dispose(false);
        }

        #region Disposeパターン

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize stops the finalizer from running again once Dispose(true) has been
            // called.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
            }
        }

        #endregion

        #endregion

        #region イベントハンドラ

        #region ウィンドウイベント

        #region MovieSetting_Loaded

        /// <summary>
        /// Runs when the window loads, so the clock normally exists before the user presses play.
        /// If the view model is not ready yet, nothing happens here and the clock is created on the
        /// first play instead.
        /// </summary>
        private void MovieSetting_Loaded(object sender, RoutedEventArgs e)
        {
            if (PreviewMediaElement.Clock == null)
            {
                if (CreateMediaElementClock())
                {
                    // Begin followed immediately by Pause leaves the clock created and paused at
                    // the start. The first check of MediaButton then takes the IsPaused branch and
                    // resumes playback rather than restarting it.
                    PreviewMediaElement.Clock.Controller.Begin();
                    PreviewMediaElement.Clock.Controller.Pause();
                }
            }
        }

        #endregion

        #endregion

        #region PreviewMediaElementイベント

        #region CreateMediaElementClock

        /// <summary>
        /// Creates the clock only once. Handlers are attached only to a newly created clock, so
        /// repeat calls never subscribe twice. Source must be an absolute path or URI, because new
        /// Uri throws for relative strings. Returns false and leaves Clock null when
        /// DataContext is not a MovieSettingViewModel or has no Source.
        /// </summary>
        private bool CreateMediaElementClock()
        {
            // Returns null when the DataContext is missing or has another type; the check below
            // treats that as a failure.
            MovieSettingViewModel sourceModel = DataContext as MovieSettingViewModel;

            // nullチェック
            if (sourceModel == null || string.IsNullOrEmpty(sourceModel.Source))
            {
                // 失敗
                return false;
            }

            // データから設定するUriを取得
            Uri localUri = new Uri(sourceModel.Source);
            // クロックをまだ作っていないかつ、URIがnullでない場合は新しく作る
            if (PreviewMediaElement.Clock == null && localUri != null)
            {
                // Once Clock is assigned, the MediaElement plays under this clock, and play, pause
                // and seek all go through Clock.Controller.
                PreviewMediaElement.Clock = new MediaTimeline(localUri).CreateClock();

                // 生成できたかどうかでreturnを分岐
                if (PreviewMediaElement.Clock != null)
                {
                    // メディアが終わったことを認識するイベント
                    PreviewMediaElement.Clock.Completed += Clock_Completed;

                    // 時間が更新されたことを認識するイベント
                    PreviewMediaElement.Clock.CurrentTimeInvalidated += Clock_TimeInvalidated;
                    // Success is reported only when this call created and wired the clock. If a
                    // clock already existed, the method falls through and returns false.
                    return true;
                }
            }

            // 失敗
            return false;
        }

        #endregion

        #region Clock_TimeInvalidated

        /// <summary>
        /// Pushes the clock time into the timeline in ticks. For example, 1.5 s is 1500 ms, and
        /// 1500 × 10000 gives 15,000,000. CurrentTime is nullable, so .Value throws
        /// InvalidOperationException whenever the clock reports no current time.
        /// </summary>
        private void Clock_TimeInvalidated(object sender, System.EventArgs e)
        {
            // 現在時刻のプロパティを更新
            //////////////////////////////////////////////////////
            // C#の型はDurationが規定しているTimeSpanなので合わせます
            // ms -> 100ns 単位に
            MovieTimelineControl.CurrentPosition = (long)(
                PreviewMediaElement.Clock.CurrentTime.Value.TotalMilliseconds * 10000);
        }

        #endregion

        #region Clock_Completed

        /// <summary>
        /// Clearing the check raises MediaButton_Unchecked, which pauses the clock, so the button
        /// shows stopped once the movie ends. The paused clock goes back to the start, so the next
        /// play resumes from there.
        /// </summary>
        private void Clock_Completed(object sender, System.EventArgs e)
        {
            // 再生中だったら（チェックが付いていたら）
            if(MediaButton.IsChecked == true)
            {
                // チェック有りだったら無しにする
                MediaButton.IsChecked = false;
                // The rewind happens only when the button was checked. If the movie completes
                // while the button is unchecked, the clock stays where it stopped.
                PreviewMediaElement.Clock.Controller.Seek(TimeSpan.Zero, TimeSeekOrigin.BeginTime);
            }
        }

        #endregion

        #endregion

        #region MediaButtonイベント

        #region MediaButton_Checked

        /// <summary>
        /// Handles three cases. With no clock, it creates one and begins playback. With a paused
        /// clock, it resumes from the current position. With a running clock, it calls Begin, which
        /// restarts from the beginning.
        /// </summary>
        private void MediaButton_Checked(object sender, RoutedEventArgs e)
        {
            // クロックが作られていないかどうか
            if (PreviewMediaElement.Clock == null)
            {
                // クロックが作られていないなら、作る
                // 作成できたかどうかを分岐
                if (CreateMediaElementClock())
                {
                    // 作った（出来た）
                    // メディアを再生
                    PreviewMediaElement.Clock.Controller.Begin();
                }
            }
            else
            {
                // 作られていたら、pauseか再生かを分岐
                if (PreviewMediaElement.Clock.IsPaused)
                {
                    // 再開
                    PreviewMediaElement.Clock.Controller.Resume();
                }
                else
                {
                    // 最初から再生
                    PreviewMediaElement.Clock.Controller.Begin();
                }
            }
        }

        #endregion

        #region MediaButton_Unchecked

        /// <summary>
        /// Unchecking only pauses and keeps the position, so a later check resumes from the same
        /// point.
        /// </summary>
        private void MediaButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // クロックがはじめにヌルではないか
            if (PreviewMediaElement.Clock != null)
            {
                PreviewMediaElement.Clock.Controller.Pause();
            }
        }

        #endregion

        #endregion

        #endregion

        #region MovieTimelineControl

        #region MovieTimelineControl_ThumbDragStart

        /// <summary>
        /// Pausing and unchecking at the start of a drag matters because
        /// MovieTimelineControl_ProgressChanged seeks only while the clock is paused. Clearing the
        /// check also raises MediaButton_Unchecked, which pauses again and has no further effect.
        /// </summary>
        private void MovieTimelineControl_ThumbDragStart(object sender, RoutedEventArgs e)
        {
            if(PreviewMediaElement.Clock != null)
            {
                // 停止
                PreviewMediaElement.Clock.Controller.Pause();
                // チェック解除
                MediaButton.IsChecked = false;
            }
        }

        #endregion

        #region MovieTimelineControl_ProgressChanged

        /// <summary>
        /// The sender must be a MediaElementProgressUserControl. Any other sender is ignored.
        /// </summary>
        private void MovieTimelineControl_ProgressChanged(object sender, RoutedEventArgs e)
        {
            // センダーを捕捉
            MediaElementProgressUserControl sourceControl = sender as MediaElementProgressUserControl;
            // ソースコントロールがnullでないか？
            // なおかつ、クロックがNullじゃないか？
            if (sourceControl != null && PreviewMediaElement.Clock != null)
            {
                // While the clock is running, progress changes cause no seek; a seek happens only
                // when playback is paused. The int cast truncates ticks to whole milliseconds, so
                // 15,004,999 ticks seeks to 1500 ms.
                if (PreviewMediaElement.Clock.IsPaused)
                {
                    //////////////////////////////////////////////////////
                    // C#の型はDurationが規定しているTimeSpanなので
                    // ms -> 100ns 単位に
                    TimeSpan setTimeSpan = new TimeSpan(0, 0, 0, 0,
                        (int)(sourceControl.CurrentPosition / 10000d));

                    // シーク
                    PreviewMediaElement.Clock.Controller.Seek(
                        setTimeSpan,
                        TimeSeekOrigin.BeginTime);
                }
            }
        }

        #endregion

        #endregion

        #region 1フレーム式

        #region PrevFrameButton_Click

        private void PrevFrameButton_Click(object sender, RoutedEventArgs e)
        {
            // Stepping requires both the clock and a view model, because the frame length is taken
            // from SourceFramerate.
            MovieSettingViewModel source = DataContext as MovieSettingViewModel;

            // PreviewMediaElement.Clockはnullじゃないか
            // source はnullじゃないか
            if (PreviewMediaElement.Clock != null && source != null)
            {
                // 両方がnullじゃない

                // 現在停止しているかもしれないので停止を宣言する
                PreviewMediaElement.Clock.Controller.Pause();
                // チェック解除
                MediaButton.IsChecked = false;

                // 1000 / fps = 1フレームの時間のms
                int fps1 = (int)(1000d / source.SourceFramerate);

                // The frame length above is 1000 / SourceFramerate truncated to whole
                // milliseconds, so 30 fps gives 33 ms and 29.97 fps also gives 33 ms.
                // CurrentTime.Value throws InvalidOperationException when the clock has no current
                // time. The exception is caught and logged, and the step is skipped.
                try //Seekのため
                {
                    // 現在時刻を取得する
                    TimeSpan timeSpan = PreviewMediaElement.Clock.CurrentTime.Value;

                    // Clamps to zero rather than seeking to a negative time. At 20 ms with a 33 ms
                    // frame, the clock seeks to 0. At 100 ms, it seeks to 67 ms.
                    if (timeSpan.TotalMilliseconds < fps1)
                    {
                        // 0未満になったら
                        PreviewMediaElement.Clock.Controller.Seek(new TimeSpan(0), TimeSeekOrigin.BeginTime);
                    }
                    else
                    {
                        // 現在時刻から 1フレームの時間を減算したものをを定義する
                        TimeSpan setTimeSpan = timeSpan.Subtract(new TimeSpan(0, 0, 0, 0, fps1));

                        // 一フレーム前にもっていく（更新）
                        PreviewMediaElement.Clock.Controller.Seek(setTimeSpan, TimeSeekOrigin.BeginTime);
                    }
                }
                catch (InvalidOperationException ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
                catch (OverflowException ex)
                {
                    // Failures are only written to the console; the clock stays paused where it
                    // was.
                    System.Console.WriteLine(ex.Message);
                }
            }
        }

        #endregion

        #region NextFrameButton_Click

        /// <summary>
        /// Uses the same pause, uncheck and truncated frame length as PrevFrameButton_Click, but
        /// adds one frame instead. At 30 fps, 1000 ms becomes 1033 ms.
        /// </summary>
        private void NextFrameButton_Click(object sender, RoutedEventArgs e)
        {
            MovieSettingViewModel source = DataContext as MovieSettingViewModel;

            // PreviewMediaElement.Clockはnullじゃないか
            // source はnullじゃないか
            if (PreviewMediaElement.Clock != null && source != null)
            {
                // 両方がnullじゃない
                PreviewMediaElement.Clock.Controller.Pause();
                // チェック解除
                MediaButton.IsChecked = false;

                // 1000 / fps = 1フレームの時間のms
                int fps1 = (int)(1000d / source.SourceFramerate);

                // The same exceptions as in the previous-frame step are caught here and logged to
                // the console.
                try
                {
                    // 現在時刻を取得する
                    TimeSpan timeSpan = PreviewMediaElement.Clock.CurrentTime.Value;
                    // 現在時刻から 1フレームの時間を加算したものをを定義する
                    TimeSpan setTimeSpan = timeSpan.Add(new TimeSpan(0, 0, 0, 0, fps1));

                    // 一フレーム後にもっていく（更新）
                    PreviewMediaElement.Clock.Controller.Seek(setTimeSpan, TimeSeekOrigin.BeginTime);
                }
                catch (InvalidOperationException ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
                catch (OverflowException ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }
        }

        #endregion

        #endregion

        #region クリッピング設定

        #region SetClipStartButton_Click

        /// <summary>
        /// Marks the current paused position as the clip start.
        /// </summary>
        private void SetClipStartButton_Click(object sender, RoutedEventArgs e)
        {
            if (PreviewMediaElement.Clock != null)
            {
                // 停止中にする
                PreviewMediaElement.Clock.Controller.Pause();
                // チェック解除
                MediaButton.IsChecked = false;

                // Ticks are 100 ns units, which is the same unit as the timeline's range
                // properties, so no conversion is needed.
                long fixedPosition = PreviewMediaElement.Clock.CurrentTime.Value.Ticks;

                // 終了位置より前なら
                if (fixedPosition < MovieTimelineControl.RangeEndPosition)
                {
                    // スライダーに反映
                    MovieTimelineControl.RangeBeginPosition = fixedPosition;
                }
            }
        }

        #endregion

        #region SetClipEndButton_Click

        /// <summary>
        /// Mirrors SetClipStartButton_Click. The end is accepted only if it lies strictly after the
        /// current start, so equal values are rejected.
        /// </summary>
        private void SetClipEndButton_Click(object sender, RoutedEventArgs e)
        {
            if (PreviewMediaElement.Clock != null)
            {
                // 停止中にする
                PreviewMediaElement.Clock.Controller.Pause();
                // チェック解除
                MediaButton.IsChecked = false;

                // The current time is read as ticks, which is the range unit, so it can be
                // compared and stored directly.
                long fixedPosition = PreviewMediaElement.Clock.CurrentTime.Value.Ticks;

                // 開始位置より後なら
                if (fixedPosition > MovieTimelineControl.RangeBeginPosition)
                {
                    // スライダーに反映
                    MovieTimelineControl.RangeEndPosition = fixedPosition;
                }
            }
        }

        #endregion

        #region ToClipStartButton_Click

        /// <summary>
        /// Seeks to the stored clip start, converting ticks to milliseconds with truncation. For
        /// example, 25,000,000 ticks becomes 2500 ms.
        /// </summary>
        private void ToClipStartButton_Click(object sender, RoutedEventArgs e)
        {
            if (PreviewMediaElement.Clock != null)
            {
                // 停止中にする
                PreviewMediaElement.Clock.Controller.Pause();
                // チェック解除
                MediaButton.IsChecked = false;

                // スタート地点に移動
                //////////////////////////////////////////////////////
                // C#の型はDurationが規定しているTimeSpanなので
                // ms -> 100ns 単位に
                TimeSpan setTimeSpan = new TimeSpan(0, 0, 0, 0,
                    (int)(MovieTimelineControl.RangeBeginPosition / 10000d));

                // シーク
                PreviewMediaElement.Clock.Controller.Seek(
                    setTimeSpan,
                    TimeSeekOrigin.BeginTime);
            }
        }

        #endregion

        #region ToClipEndButton_Click

        /// <summary>
        /// Seeks to the stored clip end, using the same tick-to-millisecond truncation as
        /// ToClipStartButton_Click.
        /// </summary>
        private void ToClipEndButton_Click(object sender, RoutedEventArgs e)
        {
            if (PreviewMediaElement.Clock != null)
            {
                // 停止中にする
                PreviewMediaElement.Clock.Controller.Pause();
                // チェック解除
                MediaButton.IsChecked = false;

                // フォーカス終了地点に移動
                //////////////////////////////////////////////////////
                // C#の型はDurationが規定しているTimeSpanなので
                // ms -> 100ns 単位に
                TimeSpan setTimeSpan = new TimeSpan(0, 0, 0, 0,
                    (int)(MovieTimelineControl.RangeEndPosition / 10000d));

                // シーク
                PreviewMediaElement.Clock.Controller.Seek(
                    setTimeSpan,
                    TimeSeekOrigin.BeginTime);
            }
        }

        #endregion

        #endregion

        #region CueingButton_Click

        /// <summary>
        /// Cues playback to the very beginning, regardless of the clip range.
        /// </summary>
        private void CueingButton_Click(object sender, RoutedEventArgs e)
        {
            // クロックがnullでないか
            if (PreviewMediaElement.Clock != null)
            {
                PreviewMediaElement.Clock.Controller.Pause();
                // チェック解除
                MediaButton.IsChecked = false;

                // シーク先を宣言
                TimeSpan setTimeSpan = new TimeSpan(0, 0, 0, 0, 0);
                // The seek is made while paused, so the next check of MediaButton resumes from
                // zero.
                PreviewMediaElement.Clock.Controller.Seek(setTimeSpan, TimeSeekOrigin.BeginTime);
            }
        }

        #endregion

        #region OKButton_Click

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true before Close lets the caller that opened the dialog see
            // that OK was chosen.
            this.DialogResult = true;
            this.Close();
        }

        #endregion

        #region IME不使用イベント

        #region Numeric_GotKeyboardFocus

        /// <summary>
        /// Turns the IME off whenever a numeric field gets focus, so typed keys go straight into
        /// the field instead of through IME composition.
        /// </summary>
        private void Numeric_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            //IMEをオフする
            InputMethod.Current.ImeState = InputMethodState.Off;
        }

        #endregion

        #endregion
    }
}
