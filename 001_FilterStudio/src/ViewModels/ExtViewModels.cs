/*
 * Typed view models over model attributes: each property reads or writes a named attribute through
 * GetPropValue and SetPropValue. SoundSettingViewModel edits a clone of the main BGM model, so
 * changes stay in the dialog until WriteBack copies the source, range and fade lengths into
 * MainViewModel. Fade lengths are read from and written to child animation view models named
 * FadeIn and FadeOut.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Engine.PhotoMovie.File.Value;
using Quarovan.WPFLib.Model.PhotoMovie;
using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLib.ViewModels.PhotoMovie;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// 素材画像（Canvas.Image01）。プロパティはモデルの属性
    /// </summary>
    public class SceneImageVariableExtViewModel : ImageViewModel
    {
        /// <summary>
        /// EffectTipViewModel.StateMarking looks up a property named Animations on keyframe clones
        /// and empties it when it is a list.
        /// </summary>
        public ObservableCollection<PencilViewModelBase> Animations
        {
            get { return GetList("Animations"); }
        }

        public string Source
        {
            get { return (string)GetPropValue("Source"); }
            set { SetPropValue("Source", value); }
        }

        public double SourceWidth
        {
            // These getters unbox, so the attribute must hold exactly the stated type; a boxed int
            // under SourceWidth would throw InvalidCastException.
            get { return (double)GetPropValue("SourceWidth"); }
        }

        public double SourceHeight
        {
            get { return (double)GetPropValue("SourceHeight"); }
        }

        public long SourceDuration
        {
            // Read-only here; the source values come from the model.
            get { return (long)GetPropValue("SourceDuration"); }
        }

        public double SourceFramerate
        {
            get { return (double)GetPropValue("SourceFramerate"); }
        }

        public long BeginPosition
        {
            get { return (long)GetPropValue("BeginPosition"); }
            set { SetPropValue("BeginPosition", value); }
        }

        public long EndPosition
        {
            get { return (long)GetPropValue("EndPosition"); }
            set { SetPropValue("EndPosition", value); }
        }

        public double Pitch
        {
            get { return (double)GetPropValue("Pitch"); }
            set { SetPropValue("Pitch", value); }
        }

        /// <summary>
        /// When the attached model is a SceneImageVariable, EffectTipViewModel.EditHash keeps only
        /// attribute names starting with BaseImage. These three are therefore what keyframes can
        /// vary.
        /// </summary>
        public Point BaseImageTranslate
        {
            get { return (Point)GetPropValue("BaseImageTranslate"); }
            set { SetPropValue("BaseImageTranslate", value); }
        }

        public double BaseImageScale
        {
            get { return (double)GetPropValue("BaseImageScale"); }
            set { SetPropValue("BaseImageScale", value); }
        }

        public double BaseImageRotate
        {
            get { return (double)GetPropValue("BaseImageRotate"); }
            set { SetPropValue("BaseImageRotate", value); }
        }
    }

    public class ImageVariableExtViewModel : ImageViewModel
    {
    }

    public class ToneCurveEffectExtViewModel : EffectViewModelBase
    {
    }

    /// <summary>
    /// BGM
    /// </summary>
    public class AudioExtViewModel : PencilViewModelBase
    {
        public string Source
        {
            get { return (string)GetPropValue("Source"); }
            set { SetPropValue("Source", value); }
        }

        /// <summary>
        /// Unlike Duration, SourceDuration is marked as saved, with LongConverter.
        /// </summary>
        [Saved(typeof(LongConverter))]
        public long SourceDuration
        {
            get { return (long)GetPropValue("SourceDuration"); }
            set { SetPropValue("SourceDuration", value); }
        }

        public long Duration
        {
            get { return (long)GetPropValue("Duration"); }
            set { SetPropValue("Duration", value); }
        }
    }

    /// <summary>
    /// BGM設定ダイアログとプロジェクトファイルのBGM。MainViewModelのBGMの複製を編集し、書き戻す
    /// </summary>
    public class SoundSettingViewModel : AudioExtViewModel
    {
        public void SetTargetValue(MainViewModel vm)
        {
            // Attaching a clone keeps dialog edits off the main BGM model until WriteBack. The
            // model must be a BasicModelElement, or the cast throws.
            Attach(((BasicModelElement)vm.Audio.AttachedModel).Clone());
            // Duration starts as the whole source length.
            Duration = SourceDuration;
        }

        public void WriteBack(MainViewModel vm)
        {
            // Source and SourceDuration are written before the range. The range goes through the
            // attribute names BeginPosition and EndPosition. The fade lengths go to
            // MainViewModel's own fade properties rather than to the model.
            vm.Audio.Source = Source;
            vm.Audio.SourceDuration = SourceDuration;
            vm.Audio.SetPropValue("BeginPosition", EditBeginPosition);
            vm.Audio.SetPropValue("EndPosition", EditEndPosition);
            vm.AudioFadeInDuration = FadeInDuration;
            vm.AudioFadeOutDuration = FadeOutDuration;
        }

        [Saved]
        public string SourceFile
        {
            // SourceFile is the saved name for Source.
            get { return Source; }
            set { Source = value; }
        }

        [Saved(typeof(LongConverter))]
        public long EditBeginPosition
        {
            get { return (long)GetPropValue("BeginPosition"); }
            // The change is also raised under this property's own name, since the underlying
            // attribute is named BeginPosition.
            set { SetPropValue("BeginPosition", value); OnPropertyChanged("EditBeginPosition"); }
        }

        [Saved(typeof(LongConverter))]
        public long EditEndPosition
        {
            get { return (long)GetPropValue("EndPosition"); }
            set { SetPropValue("EndPosition", value); OnPropertyChanged("EditEndPosition"); }
        }

        [Saved(typeof(LongConverter))]
        public long FadeInDuration
        {
            get { return GetFade("FadeIn"); }
            set { SetFade("FadeIn", value); }
        }

        [Saved(typeof(LongConverter))]
        public long FadeOutDuration
        {
            get { return GetFade("FadeOut"); }
            set { SetFade("FadeOut", value); }
        }

        private long GetFade(string name)
        {
            var fade = GetViewModel(name) as AnimationViewModelBase;
            // Returns 0 when no animation view model of that name exists, or when its duration is
            // a time rate rather than an absolute time.
            return fade == null || fade.Duration.IsTimeRate ? 0 : fade.Duration.TimeValue;
        }

        private void SetFade(string name, long value)
        {
            var fade = GetViewModel(name) as AnimationViewModelBase;
            // Ignored when the fade is absent; otherwise the duration becomes an absolute time,
            // replacing any rate.
            if (fade != null) fade.Duration = new AnimationTimeParameter(value);
        }

        private bool _isplaying;
        public bool IsPlaying
        {
            get { return _isplaying; }
            set { _isplaying = value; OnPropertyChanged("IsPlaying"); }
        }
    }
}
