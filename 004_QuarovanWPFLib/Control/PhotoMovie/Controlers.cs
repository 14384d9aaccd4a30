/*
 * Plays the handler's background audio through Core and holds engine settings.
 * AudioControler.Initialize clears earlier state and opens one Core audio context for each sound
 * that has a source. After that, TriggerSelf ties activity to the handler's MyStatus, while Feed
 * routes samples to an output callback for video export. Dispose unhooks the handler and releases
 * the contexts, then the player. EngineControler stores the high-quality flag for internal
 * readers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLibCore;

namespace Quarovan.WPFLib.Control.PhotoMovie
{
    /// <summary>
    /// ハンドラのBGM（AudioElements）をCoreの音声で鳴らす。再生中と出力中に有効
    /// </summary>
    public class AudioControler : IDisposable
    {
        private ContextHandlerViewModel _handler;
        private CAudioWrapper _player;
        private readonly List<CAudioContext> _contexts = new List<CAudioContext>();

        /// <summary>
        /// 開いた音声のCoreのコンテキスト
        /// </summary>
        internal IList<CAudioContext> Contexts
        {
            get { return _contexts; }
        }

        public void Initialize(ContextHandlerViewModel handler)
        {
            // Calling Dispose first makes Initialize repeatable: the old handler is unhooked and
            // old contexts are released before new ones are added.
            Dispose();
            _handler = handler;
            _player = new CAudioWrapper();
            // Each sound with a source is opened in Core from BeginPosition to EndPosition (the whole source
            // where the model has no EndPosition) with its fades.
            foreach (var audio in handler.AudioElements)
            {
                var source = (string)audio.GetPropValue("Source");
                if (string.IsNullOrEmpty(source)) continue;
                // A null EndPosition falls back to SourceDuration, so a 10 s source with no end
                // plays up to 100,000,000 ticks.
                var end = (long?)audio.GetPropValue("EndPosition") ?? (long)audio.GetPropValue("SourceDuration");
                _contexts.Add(_player.CreateContext(source, (long)audio.GetPropValue("BeginPosition"), end, Fade(audio, "FadeIn"), Fade(audio, "FadeOut")));
            }
        }

        /// <summary>
        /// フェードの時間（100ns単位）。フェードがないか、長さが割合のときは0
        /// </summary>
        private static long Fade(PencilViewModelBase audio, string name)
        {
            var fade = audio.GetViewModel(name) as AnimationViewModelBase;
            // A rate-based duration carries no tick value, so it is treated as no fade.
            return fade == null || fade.Duration.IsTimeRate ? 0 : fade.Duration.TimeValue;
        }

        /// <summary>
        /// これ以後、ハンドラの再生状態に自分で合わせる
        /// </summary>
        public void TriggerSelf()
        {
            // Removing the handler before adding it keeps repeated calls from subscribing twice.
            _handler.PropertyChanged -= Handler_PropertyChanged;
            _handler.PropertyChanged += Handler_PropertyChanged;
            // Syncs at once, since the handler may already be playing.
            SetActive(_handler.MyStatus != PlayStatus.STOP);
        }

        /// <summary>
        /// 音声のサンプルをoutputに渡す（動画出力）
        /// </summary>
        internal void Feed(CAudioContext.AnimateCallback output)
        {
            foreach (var context in _contexts)
            {
                context.AnimateCallBack = output;
            }
            // Contexts are activated whatever MyStatus is; after TriggerSelf, a later change to
            // STOP can still deactivate them.
            SetActive(true);
        }

        private void Handler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MyStatus") SetActive(_handler.MyStatus != PlayStatus.STOP);
        }

        private void SetActive(bool active)
        {
            foreach (var context in _contexts)
            {
                context.SetActive(active);
            }
        }

        public void Dispose()
        {
            if (_handler != null) _handler.PropertyChanged -= Handler_PropertyChanged;
            _handler = null;
            foreach (var context in _contexts)
            {
                context.Dispose();
            }
            _contexts.Clear();
            // The contexts are disposed above, before the player that created them.
            if (_player != null) _player.Dispose();
            _player = null;
        }
    }

    /// <summary>
    /// 描画エンジンの設定
    /// </summary>
    public static class EngineControler
    {
        /// <summary>
        /// 高品質出力（拡大縮小を高品質の補間で描く）
        /// </summary>
        public static void SetQualityMode(bool high)
        {
            HighQuality = high;
        }

        /// <summary>
        /// Within this class only SetQualityMode writes the value.
        /// </summary>
        internal static bool HighQuality { get; private set; }
    }
}
