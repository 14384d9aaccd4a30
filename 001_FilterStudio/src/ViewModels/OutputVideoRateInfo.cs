
/*
 * Holds one output video rate and its display caption. Both are set only by the constructor,
 * because their setters are private.
 */
namespace FilterStudio.ViewModels
{
    public class OutputVideoRateInfo : VMBase
    {
        private string _typeCaption;
        public string typeCaption 
        {
            get { return _typeCaption; }
            private set { _typeCaption = value; }
        }
        private OutputVideoRate _rateType;
        public OutputVideoRate rateType
        {
            get { return _rateType; }
            private set { _rateType = value; }
        }

        public OutputVideoRateInfo(OutputVideoRate type, string caption)
        {
            rateType = type;
            typeCaption = caption;
        }
    }
}
