namespace FilterStudio.ViewModels
{
    /// <summary>
    /// Name of the effect and data for Curve path
    /// </summary>
    public class CrossProcessValue : VMBase
    {
        /// <summary>
        /// Each channel starts with its own two-value array {0, 1}. No array is shared between
        /// channels.
        /// </summary>
        private double[] _redTone = new double[] { 0d, 1d };
        private double[] _greenTone = new double[] { 0d, 1d };
        private double[] _blueTone = new double[] { 0d, 1d };
        /// <summary>
        /// Both constructors overwrite this value, so the name is always the SetName that was
        /// passed in, null included.
        /// </summary>
        private string _name = "default";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="SetName">Tone Setting Name</param>
        public CrossProcessValue(string SetName)
        {
            // Only the name is set here. All three tones keep their {0, 1} defaults.
            this._name = SetName;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="SetName">Tone Setting Name</param>
        /// <param name="redValues">Tone value corresponding to Red</param>
        /// <param name="greenValues">Tone value corresponding to Green</param>
        /// <param name="blueValues">Tone value corresponding to Blue</param>
        public CrossProcessValue(string SetName, double[] redValues, double[] greenValues, double[] blueValues)
        {
            this._name = SetName;
            // The arrays are stored by reference, not copied. Later edits to the caller's arrays
            // show up here without any PropertyChanged being raised.
            this._redTone = redValues;
            this._greenTone = greenValues;
            this._blueTone = blueValues;
        }

        /// <summary>
        /// Tone value corresponding to Red
        /// </summary>
        public double[] RedTone
        {
            get { return _redTone; }
            set 
            {
                // Change notification fires only when the whole array is replaced. Editing its
                // elements in place raises nothing.
                this._redTone = value;
                this.OnPropertyChanged("RedTone");
            }
        }

        /// <summary>
        /// Tone value corresponding to Green
        /// </summary>
        public double[] GreenTone
        {
            get { return _greenTone; }
            set 
            {
                this._greenTone = value;
                this.OnPropertyChanged("GreenTone");
            }
        }

        /// <summary>
        /// Tone value corresponding to Blue
        /// </summary>
        public double[] BlueTone
        {
            get { return _blueTone; }
            set 
            {
                this._blueTone = value;
                this.OnPropertyChanged("BlueTone");
            }
        }

        /// <summary>
        /// Effect Name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set 
            {
                this._name = value;
                this.OnPropertyChanged("Name");
            }
        }
    }
}
