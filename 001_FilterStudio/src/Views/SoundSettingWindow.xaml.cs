/*
 * Previews and replaces the sound held by the SoundSettingViewModel found in DataContext. On load,
 * that view model is added to the audio elements of a ContextHandlerViewModel, which is handed to
 * an AudioControler, and playback starts paused. The play toggle, the end-of-preview event and a
 * property-change handler keep the view model's IsPlaying in step with the handler's MyStatus. The
 * source button checks a chosen file on a clone before copying its values in, and the clear button
 * zeroes them. Disposing releases the AudioControler.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using FilterStudio.ViewModels;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLib.Control.PhotoMovie;
using Quarovan.WPFLib.Common;

namespace FilterStudio.Views
{
    /// <summary>
    /// SoundSettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SoundSettingWindow : RadWindow, IDisposable  
   {
        /// <summary>
        /// Created with the window and passed to AudioControler.Initialize again each time the
        /// sound source changes or is cleared.
        /// </summary>
        private ContextHandlerViewModel _playHandlerViewModel = new ContextHandlerViewModel();
        /// <summary>
        /// Owned by this window: Dispose(true) releases it and sets it to null, after which the
        /// AudioControler property returns null.
        /// </summary>
        private AudioControler _audiocontroler = new AudioControler();
        public SoundSettingWindow()
        {
            InitializeComponent();
            // The view model is read from DataContext only when Loaded fires, so it can be
            // assigned after the constructor has run.
            this.Loaded += new RoutedEventHandler(SoundSettingWindow_Loaded);
         }
        /// <summary>
        /// Passing false keeps the finalizer away from the controler, a managed object, so
        /// Dispose(bool) does nothing on this path.
        /// </summary>
        ~SoundSettingWindow()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        public void Dispose()
        {
            // Dispose of the managed and unmanaged resources
            Dispose(true);
            // Tell the garbage collector that the object doesn't require any
            // cleanup when collected since Dispose was called explicitly.
           GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Setting the field to null after disposing makes a second Dispose call a no-op.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
           if (disposing) 
           {
              // Dispose managed resources
              if (_audiocontroler != null)
              {
                 _audiocontroler.Dispose();
                 _audiocontroler = null;
              }
           }
        }

        public ContextHandlerViewModel PlayHandlerViewModel
        {
            get { return _playHandlerViewModel; }
            private set { _playHandlerViewModel = value; }
        }
        public AudioControler AudioControler
        {
            get { return _audiocontroler; }
            private set { _audiocontroler = value; }
        }
        /// <summary>
        /// The element and duration go onto the handler before Initialize, because the controler is
        /// given that handler. PropertyChanged is subscribed last, so the Pause set here does not
        /// reach ChangedMyPropertyHandler. If DataContext is not a SoundSettingViewModel, nothing
        /// is wired up.
        /// </summary>
        private void SoundSettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            SoundSettingViewModel ism = DataContext as SoundSettingViewModel;
            if (ism != null)
            {
                PlayHandlerViewModel.AudioElements.Add(ism);
                PlayHandlerViewModel.OnEndPreview += PlayEndPreview;
                PlayHandlerViewModel.Duration = ism.SourceDuration;

                AudioControler.Initialize(PlayHandlerViewModel);
                AudioControler.TriggerSelf();
                PlayHandlerViewModel.TriggerTime = 0;
                PlayHandlerViewModel.MyStatus = PlayStatus.Pause;
                ism.IsPlaying = false;
                PlayHandlerViewModel.PropertyChanged += ChangedMyPropertyHandler;
            }           
        }
        /// <summary>
        /// Acts only on a move from Pause to Play, so a Checked event while already playing changes
        /// nothing.
        /// </summary>
        private void MediaButton_Checked(object sender, RoutedEventArgs e)
        {
            if (PlayHandlerViewModel.MyStatus == PlayStatus.Pause)
            {
                PlayHandlerViewModel.MyStatus = PlayStatus.Play;
                SoundSettingViewModel ism = DataContext as SoundSettingViewModel;
                if (ism != null) ism.IsPlaying = true;
            }
        }
        /// <summary>
        /// Any status other than Pause counts as playing here, whereas ChangedMyPropertyHandler
        /// treats only Play as playing.
        /// </summary>
        private void MediaButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (PlayHandlerViewModel.MyStatus != PlayStatus.Pause)
            {
                PlayHandlerViewModel.MyStatus = PlayStatus.Pause;
                SoundSettingViewModel ism = DataContext as SoundSettingViewModel;
                if (ism != null) ism.IsPlaying = false;
            }
        }
        /// <summary>
        /// Runs when the handler reports that the preview has ended; it returns to Pause and clears
        /// IsPlaying.
        /// </summary>
        private void PlayEndPreview(object sender, EventArgs args)
        {
            if (PlayHandlerViewModel != null)
            {
                PlayHandlerViewModel.MyStatus = PlayStatus.Pause;
                SoundSettingViewModel ism = DataContext as SoundSettingViewModel;
                if (ism != null) ism.IsPlaying = false;
            }
        }
        /// <summary>
        /// Playback is paused before the file dialog opens. The picked file is tried on a clone, so
        /// an invalid file leaves ism unchanged and shows an alert with its path. When the file is
        /// valid, the edit range is reset to the whole source: a SourceDuration of 90 gives
        /// EditBeginPosition 0, EditEndPosition 90 and Duration 90. A CommonException shows the
        /// exception text instead.
        /// </summary>
        private void SourceButton_Click(object sender, RoutedEventArgs e)
        {
            if (PlayHandlerViewModel != null)
            {
                PlayHandlerViewModel.MyStatus = PlayStatus.Pause;
                SoundSettingViewModel ism = DataContext as SoundSettingViewModel;
                if (ism != null) ism.IsPlaying = false;
            }
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = "*.wma;*.mp3;*.wmv;*.mp4|*.wma;*.mp3;*.wmv;*.mp4";
            bool? res = ofd.ShowDialog();
            if (res == true)
            {
                SoundSettingViewModel ism = DataContext as SoundSettingViewModel;
                if (ism == null) return;
                // If the clone is not an AudioExtViewModel, the method returns without any
                // message.
                AudioExtViewModel ix = ism.Clone() as AudioExtViewModel;
                if (ix == null) return;
                AudioValidator mv = new AudioValidator();
                ix.Source = ofd.FileName;
                mv.Initialize(ix);
                try
                {
                    if (mv.IsValid() == true)
                    {
                        ism.Source = ix.Source;
                        ism.EditBeginPosition = 0;
                        ism.SourceDuration = ix.SourceDuration;
                        ism.Duration = ix.SourceDuration;
                        ism.EditEndPosition = ix.SourceDuration;
                        if (PlayHandlerViewModel != null)
                        {
                            PlayHandlerViewModel.Duration = ix.SourceDuration;
                        }
                        // Core opens the new sound in place of the old one.
                        AudioControler.Initialize(PlayHandlerViewModel);
                        AudioControler.TriggerSelf();
                }
                else
                {
                    AlertWindow alert = new AlertWindow(
                        Application.Current.MainWindow, Properties.Resources.Alert_IlligalSoundFile, Properties.Resources.Header_Error + ix.Source);
                    alert.Show();
                }
            }
            catch (CommonException ex)
            {
                AlertWindow alert = new AlertWindow(
                    Application.Current.MainWindow, Properties.Resources.Alert_IlligalSoundFile, ex.ToString());
                alert.Show();
            }
           }
        }
        /// <summary>
        /// Closes the window with a positive DialogResult; the edits were already written to the
        /// view model.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// Copies status changes made elsewhere, such as by DoStop, onto IsPlaying, and writes only
        /// when the two values differ.
        /// </summary>
        private void ChangedMyPropertyHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MyStatus")
            {
                SoundSettingViewModel ism = DataContext as SoundSettingViewModel;
                if (ism == null) return;
                if (PlayHandlerViewModel.MyStatus == PlayStatus.Play && ism.IsPlaying == false)
                {
                    ism.IsPlaying = true;
                }
                else if (PlayHandlerViewModel.MyStatus != PlayStatus.Play && ism.IsPlaying == true)
                {   
                    ism.IsPlaying = false;
                }
            }
        }

        /// <summary>
        /// Sets the trigger time back to 0 before DoStop.
        /// </summary>
        private void CueingButton_Click(object sender, RoutedEventArgs e)
        {
            PlayHandlerViewModel.TriggerTime = 0;
            PlayHandlerViewModel.DoStop();
        }

        /// <summary>
        /// Clears the sound: Source becomes empty and every position and duration becomes 0,
        /// including the handler's. The controler is initialized again, but unlike
        /// SourceButton_Click, TriggerSelf is not called.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SoundSettingViewModel ism = DataContext as SoundSettingViewModel;
            if (ism == null) return;
            ism.Source = "";
            ism.EditBeginPosition = 0;
            ism.SourceDuration = 0;
            ism.Duration = 0;
            ism.EditEndPosition = 0;
            if (PlayHandlerViewModel != null)
            {
                PlayHandlerViewModel.Duration = 0;
            }
            AudioControler.Initialize(PlayHandlerViewModel);
        }

        /// <summary>
        /// Turns the IME off when a numeric field gets focus, so typed digits go in directly
        /// without composition.
        /// </summary>
        private void Numeric_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            System.Windows.Input.InputMethod.Current.ImeState = InputMethodState.Off;
        }
    }
}
