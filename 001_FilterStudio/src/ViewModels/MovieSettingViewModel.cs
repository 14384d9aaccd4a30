/*
 * Copies the source movie's settings out of MainViewModel.ImageVariable into plain properties that
 * the dialog and the project file edit, and writes the editable ones back. Unlike the sound
 * dialog, no model clone is involved; values are copied one by one.
 */
using System;
using Quarovan.WPFLib.Common;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// 素材動画の設定ダイアログとプロジェクトファイルの素材。MainViewModelの素材の値を写し、書き戻す
    /// </summary>
    public class MovieSettingViewModel : VMBase, IDisposable
    {
        public void SetTargetValue(MainViewModel vm)
        {
            // SourceFramerate and SourceDuration are taken from the image only here. Their setters
            // are private and WriteBack does not touch them.
            var image = vm.ImageVariable;
            SourceFile = image.Source;
            SourceFramerate = image.SourceFramerate;
            SourceDuration = image.SourceDuration;
            BeginPosition = image.BeginPosition;
            EndPosition = image.EndPosition;
            Pitch = image.Pitch;
        }

        /// <summary>
        /// 素材が変わると範囲は素材全体になるので、範囲は素材の後に戻す
        /// </summary>
        public void WriteBack(MainViewModel vm)
        {
            var image = vm.ImageVariable;
            if (image.Source != SourceFile) image.Source = SourceFile;
            image.BeginPosition = BeginPosition;
            image.EndPosition = EndPosition;
            image.Pitch = Pitch;
        }

        /// <summary>
        /// Nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        [Saved]
        public string SourceFile { get; set; }

        /// <summary>
        /// Read-only alias of SourceFile, under the name the image view model uses.
        /// </summary>
        public string Source
        {
            get { return SourceFile; }
        }

        public double SourceFramerate { get; private set; }

        public long SourceDuration { get; private set; }

        [Saved(typeof(LongConverter))]
        public long BeginPosition { get; set; }

        [Saved(typeof(LongConverter))]
        public long EndPosition { get; set; }

        [Saved(typeof(DoubleConverter))]
        public double Pitch { get; set; }
    }
}
