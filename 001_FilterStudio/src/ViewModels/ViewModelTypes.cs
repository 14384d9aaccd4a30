/*
 * Small shared types: a marker interface, enums for output aspect ratio, image format, resolution
 * and video rate, and plain holders for aspect-ratio details, a notice, one saved keyframe value
 * and two dialogs' data.
 */
using System.Windows.Media.Imaging;
using Quarovan.WPFLib.Common;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// App.PluginAddで自動登録しないプラグインの印
    /// </summary>
    public interface IAutoRegistCanceled
    {
    }

    public enum ASRATIO
    {
        ASRATIO_SOURCE,
        ASRATIO_16_9,
        ASRATIO_4_3,
        ASRATIO_1_1,
        ASRATIO_3_1,
        ASRATIO_4_1,
    }

    public enum ImageFormat
    {
        /// <summary>
        /// ImageJPEG is the zero value, and CaptureWindow treats every format other than PNG as
        /// JPEG.
        /// </summary>
        ImageJPEG,
        ImagePNG,
    }

    public enum OutputResolution
    {
        /// <summary>
        /// None is the zero value and so the value of an unset field.
        /// </summary>
        None,
        Source,
        QVGA,
        VGA,
        /// <summary>
        /// The leading underscore is needed because a C# identifier cannot begin with a digit.
        /// </summary>
        _720P,
        _1080P,
        カスタム,
    }

    public enum OutputVideoRate
    {
        None,
        LowCompress,
        MiddleCompress,
        HighCompress,
        カスタム,
    }

    /// <summary>
    /// 出力の縦横比（W_Ratio 0 は素材と同じ）
    /// </summary>
    public class AsRatioInfo
    {
        /// <summary>
        /// All four values are fixed here; the setters are private.
        /// </summary>
        public AsRatioInfo(ASRATIO ratio, string caption, uint w, uint h)
        {
            asRatio = ratio;
            typeCaption = caption;
            W_Ratio = w;
            H_Ratio = h;
        }

        public ASRATIO asRatio { get; private set; }
        public string typeCaption { get; private set; }
        public uint W_Ratio { get; private set; }
        public uint H_Ratio { get; private set; }
    }

    /// <summary>
    /// お知らせ１件
    /// </summary>
    public class WebInfo
    {
        public string MessageText { get; set; }
        public string UrlText { get; set; }
    }

    /// <summary>
    /// プロジェクトファイルのキーフレームの値１つ
    /// </summary>
    public class ProjectStateSet
    {
        /// <summary>
        /// Effect, target and value are all strings, so the value is kept as text.
        /// </summary>
        public string Effect { get; set; }
        public string Target { get; set; }
        public string Value { get; set; }
    }

    public class InformationWindowViewModel
    {
        public string Title { get; set; }
        public string Information { get; set; }
    }

    public class ColorPickerWindowViewModel : VMBase
    {
        /// <summary>
        /// PickColor notifies bindings on every set. PreviewBitmap does not, so a binding only sees
        /// a value set before it reads.
        /// </summary>
        private DesignColor _pickcolor;
        public DesignColor PickColor
        {
            get { return _pickcolor; }
            set { _pickcolor = value; OnPropertyChanged("PickColor"); }
        }

        public BitmapSource PreviewBitmap { get; set; }
    }
}
