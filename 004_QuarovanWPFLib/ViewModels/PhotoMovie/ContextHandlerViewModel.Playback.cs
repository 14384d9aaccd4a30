using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Quarovan.WPFLib.Engine.PhotoMovie.File.Value;
using Quarovan.WPFLibCore;

namespace Quarovan.WPFLib.ViewModels.PhotoMovie
{
    public enum PlayStatus
    {
        STOP,
        PLAY_NOW,
        MAKE_VIDEO,
        Play = PLAY_NOW,
        Pause = STOP,
    }

    public enum StandByControlParam
    {
        SetUse8BitTexture,
    }

    // Playback and movie output: the members the application uses, as plain state. The engine
    // that plays and writes the movie is the next part of the framework.
    public partial class ContextHandlerViewModel
    {
        private PlayStatus _mystatus;
        private long _triggertime;
        private long _duration;

        public event EventHandler OnEndPreview;
        public event EventHandler OnEndOutput;

        public PlayStatus MyStatus
        {
            get { return _mystatus; }
            set { _mystatus = value; OnPropertyChanged("MyStatus"); }
        }

        public long TriggerTime
        {
            get { return _triggertime; }
            set { _triggertime = value; OnPropertyChanged("TriggerTime"); }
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
        public InteractionRequest<Confirmation> StandByRequest
        {
            get { return _standbyrequest; }
        }

        public void RaiseRequest(InteractionRequest<Confirmation> request, StandByControlParam param)
        {
            request.Raise(new Confirmation { Content = param }, result => { });
        }
    }
}
