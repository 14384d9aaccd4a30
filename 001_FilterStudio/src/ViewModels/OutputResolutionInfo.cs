/*
 * Holds an output resolution together with a caption and a movie format for the output choices.
 * The resolution type and video format can only be set by the constructor, while typeCaption stays
 * writable.
 */
using Quarovan.WPFLibCore;

namespace FilterStudio.ViewModels
{
    public class OutputResolutionInfo
    {
        private OutputResolution _resolutionType;
        public OutputResolution resolutionType 
        {
            get { return _resolutionType; }
            private set { _resolutionType = value;}
        }
        private string _typeCaption;
        public string typeCaption 
        {
            get { return _typeCaption; }
            set { _typeCaption = value; }
        }
        private string _resolultionCaption;
        public string resolultionCaption
        {
            get { return _resolultionCaption; }
            private set { _resolultionCaption = value; }
        }
        private MovieFormat _movieFormat;
        /// <summary>
        /// Exposes the _movieFormat field under the name videoFormat, so bindings must use
        /// videoFormat.
        /// </summary>
        public MovieFormat videoFormat 
        {
            get { return _movieFormat; }
            private set { _movieFormat = value; }
        }

        public OutputResolutionInfo(OutputResolution resolution, string caption, MovieFormat format)
        {
            resolutionType = resolution;
            // typeCaption is the only property here with a public setter, so callers can change
            // the caption after construction.
            typeCaption = caption;
            videoFormat = format;
        }
    }
}
