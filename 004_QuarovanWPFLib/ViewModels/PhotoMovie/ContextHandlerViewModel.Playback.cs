/*
 * Drives preview playback and movie output for the scene. MyStatus selects the mode: entering
 * MAKE_VIDEO opens the sink writer and audio feed, leaving it closes them, and each change
 * restarts the clock. Preview moves TriggerTime by measured time or by fixed frames. Output steps
 * TriggerTime frame by frame and asks the view's RenderFrame callback to draw each frame into the
 * writer. The Output* properties and ExtendValue are read only when output opens, so they must be
 * set before MyStatus becomes MAKE_VIDEO.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Control.PhotoMovie;
using Quarovan.WPFLib.Engine.PhotoMovie.File.Value;
using Quarovan.WPFLibCore;

namespace Quarovan.WPFLib.ViewModels.PhotoMovie
{
    public enum PlayStatus
    {
        STOP,
        PLAY_NOW,
        MAKE_VIDEO,
        /// <summary>
        /// Aliases share values: Play equals PLAY_NOW and Pause equals STOP, so setting Pause while
        /// stopped changes nothing.
        /// </summary>
        Play = PLAY_NOW,
        Pause = STOP,
    }

    public enum StandByControlParam
    {
        SetUse8BitTexture,
    }

    // Playback and movie output. A clock (DispatcherTimer) ticks while the status is not STOP: in PLAY_NOW
    // it advances TriggerTime (Advance), in MAKE_VIDEO it writes one frame per tick (OutputFrame).
    public partial class ContextHandlerViewModel
    {
        /// <summary>
        /// プレビューの１フレーム（30fps、100ns単位）
        /// </summary>
        private const long PreviewFrameTicks = 10000000L / 30;

        private PlayStatus _mystatus;
        private long _triggertime;
        private long _duration;
        private DispatcherTimer _clock;
        private readonly Stopwatch _watch = new Stopwatch();
        private long _lasttick;
        private AudioControler _outputaudio;
        /// <summary>
        /// Index of the next frame to write, counted from 0 each time output opens.
        /// </summary>
        private long _outputframe;

        public event EventHandler OnEndPreview;
        public event EventHandler OnEndOutput;

        /// <summary>
        /// 再生状態。PLAY_NOWで再生、MAKE_VIDEOでOutput*の設定による動画出力を始め、他の状態にすると出力を中止する
        /// </summary>
        public PlayStatus MyStatus
        {
            get { return _mystatus; }
            set
            {
                // Setting the current status again does nothing, so the clock is not restarted.
                if (_mystatus == value) return;
                // The old output is aborted before the new status is stored. When OutputFrame ends
                // an output it has already closed it, so this call returns at once and the
                // finished file is kept.
                if (_mystatus == PlayStatus.MAKE_VIDEO) CloseOutput(false);
                _mystatus = value;
                if (value == PlayStatus.MAKE_VIDEO) OpenOutput();
                RunClock();
                OnPropertyChanged("MyStatus");
            }
        }

        /// <summary>
        /// シーンの時間（100ns単位）。変更でPropertyChanged("TriggerTime")と("TriggerTimeChanged")が起きる
        /// </summary>
        public long TriggerTime
        {
            get { return _triggertime; }
            set
            {
                _triggertime = value;
                OnPropertyChanged("TriggerTime");
                OnPropertyChanged("TriggerTimeChanged");
            }
        }

        public long Duration
        {
            get { return _duration; }
            set { _duration = value; OnPropertyChanged("Duration"); }
        }

        public void DoPlay()
        {
            MyStatus = PlayStatus.PLAY_NOW;
        }

        public void DoStop()
        {
            MyStatus = PlayStatus.STOP;
        }

        public string OutputFileName { get; set; }
        public MovieFormat OutputMovieFormat { get; set; }
        /// <summary>
        /// フレームレート×100（3000 = 30fps）
        /// </summary>
        public long OutputFramerate { get; set; }
        public long OutputBitrate { get; set; }
        public int OutputAudioSamples { get; set; }
        public int OutputAudioBitrate { get; set; }
        public double OutputQualityRate { get; set; }

        private readonly Dictionary<string, EncodeExtendParamValue> _extendvalue = new Dictionary<string, EncodeExtendParamValue>();
        public Dictionary<string, EncodeExtendParamValue> ExtendValue
        {
            get { return _extendvalue; }
        }

        private readonly InteractionRequest<Confirmation> _standbyrequest = new InteractionRequest<Confirmation>();
        /// <summary>
        /// 描画エンジンの設定変更を表示側（WPFCanvasView）に知らせる
        /// </summary>
        public InteractionRequest<Confirmation> StandByRequest
        {
            get { return _standbyrequest; }
        }

        /// <summary>
        /// 再生を止めて、paramを内容とする要求を出す
        /// </summary>
        public void RaiseRequest(InteractionRequest<Confirmation> request, StandByControlParam param)
        {
            DoStop();
            // The reply callback is empty; nothing waits for the view's answer.
            request.Raise(new Confirmation { Content = param }, result => { });
        }

        /// <summary>
        /// 出力の１フレームを描く（幅、高さ、32bitピクセルとストライドを受け取る書き込み）。表示側が設定する
        /// </summary>
        internal Action<int, int, Action<IntPtr, int>> RenderFrame { get; set; }

        /// <summary>
        /// 最後の出力に使った（使っている）シンクライタ
        /// </summary>
        internal CSinkWriterWrapper Writer { get; private set; }

        /// <summary>
        /// 出力中の音声
        /// </summary>
        internal AudioControler OutputAudio
        {
            get { return _outputaudio; }
        }

        /// <summary>
        /// 再生中、時間をelapsedだけ進める。Durationに達したらそこで止めてOnEndPreviewを起こす
        /// </summary>
        internal void Advance(long elapsed)
        {
            if (MyStatus != PlayStatus.PLAY_NOW) return;
            // Time advances only while it stays strictly below Duration; reaching or passing it
            // clamps to Duration. MyStatus is left as it is, so until a handler stops playback
            // each later tick lands here and raises OnEndPreview again.
            if (TriggerTime + elapsed < Duration)
            {
                TriggerTime += elapsed;
                return;
            }
            TriggerTime = Duration;
            var handler = OnEndPreview;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// 出力中、次のフレームの時間にしてフレームを書く。Durationに達したら出力を終えてSTOPにし、OnEndOutputを起こす
        /// </summary>
        internal bool OutputFrame()
        {
            if (_outputaudio == null) return false;
            // OutputFramerate is frames per second ×100, so 10^9 / OutputFramerate is one frame in
            // 100 ns ticks. At 3000, frame 1 starts at 333333 and frame 2 at 666666.
            // OutputFramerate must be above zero.
            long time = _outputframe * 1000000000L / OutputFramerate;
            if (time >= Duration)
            {
                // Output is closed before the status change, so the setter finds nothing left to
                // abort.
                CloseOutput(true);
                MyStatus = PlayStatus.STOP;
                var handler = OnEndOutput;
                if (handler != null) handler(this, EventArgs.Empty);
                return false;
            }
            // Each frame's length is next - time, so rounding never leaves gaps. At 3000, frames
            // run 0–333333, 333333–666666 and 666666–1000000, and the last is 333334 long.
            long next = ++_outputframe * 1000000000L / OutputFramerate;
            TriggerTime = time;
            if (RenderFrame != null)
            {
                // The canvas size is truncated to int. The callback hands back pixels and stride,
                // and the frame is written with its time and length.
                RenderFrame((int)CanvasWidth, (int)CanvasHeight, (pixels, stride) => Writer.WriteVideoFrame(pixels, stride, time, next - time));
            }
            return true;
        }

        private void OpenOutput()
        {
            Writer = new CSinkWriterWrapper();
            Writer.Init(OutputFileName, OutputMovieFormat, (int)CanvasWidth, (int)CanvasHeight);
            Writer.SetMovieInputRate((uint)OutputFramerate, 100);
            Writer.SetMovieOutputRate((uint)OutputBitrate, OutputQualityRate, (uint)OutputFramerate, 100);
            Writer.SetAudioOutputRate((uint)OutputAudioSamples, (uint)OutputAudioBitrate);
            foreach (var pair in ExtendValue)
            {
                Writer.SetExtendParam(pair.Key, pair.Value.Value);
            }
            // The Core audio context of each sound with a source hands its samples to the writer.
            _outputaudio = new AudioControler();
            _outputaudio.Initialize(this);
            _outputaudio.Feed(Writer.WriteAudioSample);
            // Frame numbering restarts, so each output begins at time 0.
            _outputframe = 0;
        }

        /// <summary>
        /// 出力を閉じる。finishedでなければ（中止）ファイルを仕上げない
        /// </summary>
        private void CloseOutput(bool finished)
        {
            // Returns when no output is open, so repeated or late calls do nothing. Writer stays
            // set after disposal.
            if (_outputaudio == null) return;
            _outputaudio.Dispose();
            _outputaudio = null;
            if (finished) Writer.Finish();
            Writer.Dispose();
        }

        private void RunClock()
        {
            if (MyStatus == PlayStatus.STOP)
            {
                if (_clock != null) _clock.Stop();
                return;
            }
            if (_clock == null)
            {
                _clock = new DispatcherTimer(DispatcherPriority.Background);
                _clock.Tick += ClockTick;
            }
            // Output renders frame after frame; preview ticks at its frame rate.
            _clock.Interval = MyStatus == PlayStatus.MAKE_VIDEO ? TimeSpan.Zero : TimeSpan.FromTicks(PreviewFrameTicks);
            // Elapsed time restarts from zero at every status change, so the first preview tick
            // measures only the time since that change.
            _watch.Restart();
            _lasttick = 0;
            _clock.Start();
        }

        private void ClockTick(object sender, EventArgs e)
        {
            try
            {
                if (MyStatus == PlayStatus.MAKE_VIDEO)
                {
                    OutputFrame();
                    return;
                }
                long now = _watch.Elapsed.Ticks;
                // FramePriority shows every frame; otherwise the time follows the clock.
                Advance(FramePriority ? PreviewFrameTicks : now - _lasttick);
                _lasttick = now;
            }
            catch (CommonException ex)
            {
                DoStop();
                ex.Report();
            }
        }
    }
}
