/*
 * Holds movie export settings (file name, format, bitrate, video rate preset and output
 * resolution) as properties whose setters call OnPropertyChanged with the property's name. It also
 * supplies preset lists of video rates and resolutions for selection. ResetOutputResolutionName
 * rewrites the caption of the Source entry in the resolution list to include a given size.
 */
using System.Collections.Generic;
using System.Linq;

namespace FilterStudio.ViewModels
{
	public class MovieExportViewModel : VMBase
	{
		public long Bitrate
		{
			get { return _bitrate; }
			set { _bitrate = value; OnPropertyChanged("Bitrate"); }
		}
		/// <summary>
		/// Starts at 0 until a value is assigned.
		/// </summary>
		private long _bitrate;

		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; OnPropertyChanged("FileName"); }
		}
		private string _fileName = "FilterMovie";

		public Quarovan.WPFLibCore.MovieFormat Format
		{
			get { return _format; }
			set { _format = value; OnPropertyChanged("Format"); }
		}
		private Quarovan.WPFLibCore.MovieFormat _format = Quarovan.WPFLibCore.MovieFormat.WMV;

		/// <summary>
		/// ビデオビットレート
		/// </summary>
		public OutputVideoRate VideoRate
		{
			get { return _videorate; }
			set { _videorate = value; OnPropertyChanged("VideoRate"); }
		}
		/// <summary>
		/// The default MiddleCompress matches the middle entry of the video rate list.
		/// </summary>
		OutputVideoRate _videorate = OutputVideoRate.MiddleCompress;

		/// <summary>
		/// 出力画面解像度
		/// </summary>
		public OutputResolution Resolution
		{
			get { return _resolution; }
			set { _resolution = value; OnPropertyChanged("Resolution"); }
		}
		OutputResolution _resolution = OutputResolution.Source;

		/// <summary>
		/// ビデオビットレートリスト
		/// </summary>
		public List<OutputVideoRateInfo> OutputVideoRateInfoList
		{
			get { return _outputVideoRateInfoList; }
			set { _outputVideoRateInfoList = value; OnPropertyChanged("OutputVideoRateInfoList"); }
		}
		/// <summary>
		/// The entries run from low to high compression, each pairing a rate value with its
		/// resource caption.
		/// </summary>
		private List<OutputVideoRateInfo> _outputVideoRateInfoList = new List<OutputVideoRateInfo>()
		{
			new OutputVideoRateInfo(OutputVideoRate.LowCompress, Properties.Resources.VideoRateLowCompress),
			new OutputVideoRateInfo(OutputVideoRate.MiddleCompress, Properties.Resources.VideoRateMiddleCompress),
			new OutputVideoRateInfo(OutputVideoRate.HighCompress, Properties.Resources.VideoRateHighCompress),
		};

		/// <summary>
		/// Refresh Source Request from AutoResize Size
		/// </summary>
		/// <param name="AutoResolution">Source</param>
		public void ResetOutputResolutionName(System.Windows.Size AutoResolution)
		{
			// This walks the backing field, so it reaches whichever list was last assigned. It
			// edits captions in place and raises no change notification itself.
			foreach (OutputResolutionInfo info in this._outputResolutionInfoList)
			{
				// A zero or negative width or height leaves the previous caption unchanged. Only
				// entries typed Source are touched.
				if (info.resolutionType == OutputResolution.Source && AutoResolution.Width > 0 && AutoResolution.Height > 0)
				{
					// For a 1920×1080 size, the caption becomes the Source resource text followed
					// by " (1920×1080 )".
					info.typeCaption = Properties.Resources.Resolution_Source + " (" + AutoResolution.Width + "×" + AutoResolution.Height + " )";
				}
			}
		}

		/// <summary>
		/// 出力画面解像度リスト
		/// </summary>
		public List<OutputResolutionInfo> OutputResolutionInfoList
		{
			get { return _outputResolutionInfoList; }
			set { _outputResolutionInfoList = value; OnPropertyChanged("OutputResolutionInfoList"); }
		}
		/// <summary>
		/// All five entries carry MP4 as their format. Source comes first, which matches the
		/// default Resolution.
		/// </summary>
		private List<OutputResolutionInfo> _outputResolutionInfoList = new List<OutputResolutionInfo>()
		{
			new OutputResolutionInfo(OutputResolution.Source, Properties.Resources.Resolution_Source, Quarovan.WPFLibCore.MovieFormat.MP4),
			new OutputResolutionInfo(OutputResolution.QVGA, Properties.Resources.Resolution_QVGA, Quarovan.WPFLibCore.MovieFormat.MP4),
			new OutputResolutionInfo(OutputResolution.VGA, Properties.Resources.Resolution_VGA, Quarovan.WPFLibCore.MovieFormat.MP4),
			new OutputResolutionInfo(OutputResolution._720P, Properties.Resources.Resolution_720P, Quarovan.WPFLibCore.MovieFormat.MP4),
			new OutputResolutionInfo(OutputResolution._1080P, Properties.Resources.Resolution_1080P, Quarovan.WPFLibCore.MovieFormat.MP4),
		};
	}
}
