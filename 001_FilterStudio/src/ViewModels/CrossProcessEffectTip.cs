/*
 * Tip view model for the cross process effect. Initialized fills a collection with 15 named
 * presets, and each preset holds separate red, green and blue tone arrays. The view binds
 * SelectedCrossProcessIndex and CrossProcessCollection. Setting the index alone changes nothing on
 * the effect; the preset is applied only when CrossProcessListChangedCommand runs. That command
 * writes the chosen arrays into the RedTone, GreenTone and BlueTone properties of the first entry
 * of Effects.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Input;
namespace FilterStudio.ViewModels
{
    public class CrossProcessEffectTip : EffectTipViewModel
    {
        /// <summary>
        /// Created on first read of CrossProcessListChangedCommand.
        /// </summary>
        private DelegateCommand _crossProcessListChangedCommand;


        /// <summary>
        /// -1 means nothing is selected, and CrossProcessListChanged does nothing while the index
        /// stays there.
        /// </summary>
        private int _selectedCrossProcessIndex = -1;
        /// <summary>
        /// Starts empty and is filled only by Initialized.
        /// </summary>
        private ObservableCollection<CrossProcessValue> _crossProcessCollection = new ObservableCollection<CrossProcessValue>();

        #region Constructors
        public CrossProcessEffectTip(MainViewModel handler, PluginViewModel plugin) : base(handler, plugin) { }
        #endregion

        /// <summary>
        /// Adds presets on every call, so a second call appends the same 15 entries again. Indices
        /// 0 to 14 refer to the first batch.
        /// </summary>
        public override void Initialized()
        {
            base.Initialized();

            // The three arrays in one preset need not be the same length. Here red has 10 values
            // and green and blue have 9 each. All values lie between 0 and 1.
            var redTone = new double[10] { 0, 0.0650, 0.19, 0.26, 0.5, 0.6850, 0.71, 0.8150, 0.930, 1.0000 };
            var greenTone = new double[9] { 0, 0.12, 0.2, 0.5, 0.7, 0.8, 0.81, 0.81, 0.8 };
            var blueTone = new double[9] { 0, 0.06, 0.125, 0.250, 0.506, 0.75, 0.88, 0.94, 1 };
            // The name is passed through as given; it is a label and is not looked up anywhere in
            // this code.
            CrossProcessCollection.Add(new CrossProcessValue("Standard", redTone, greenTone, blueTone));

            redTone = new double[9] { 0, 0, 0.245, 0.325, 0.44, 0.505, 0.555, 0.65, 0.750 };
            greenTone = new double[9] { 0, 0.25, 0.326, 0.46, 0.5, 0.624, 0.72, 0.87, 1 };
            // The variables are reassigned to new arrays rather than refilled, so each preset
            // keeps its own arrays.
            blueTone = new double[5] { 0, 0.245, 0.55, 0.76, 1 };
            CrossProcessCollection.Add(new CrossProcessValue("Light", redTone, greenTone, blueTone));

            redTone = new double[9] { 0, 0.125, 0.250, 0.375, 0.5, 0.560, 0.7, 0.875, 1 };
            greenTone = new double[9] { 0, 0.1220, 0.250, 0.38, 0.52, 0.625, 0.77, 0.99, 1 };
            blueTone = new double[9] { 0, 0.1, 0.125, 0.325, 0.525, 0.74, 0.88, 0.995, 1 };
            CrossProcessCollection.Add(new CrossProcessValue("Vivid", redTone, greenTone, blueTone));

            redTone = new double[9] { 0, 0.067, 0.133, 0.200, 0.383, 0.567, 0.75, 1, 1 };
            greenTone = new double[5] { 0, 0.25, 0.6, 0.8, 1 };
            // The shortest array in the set, with only two values.
            blueTone = new double[2] { 0.125, 0.875 };
            CrossProcessCollection.Add(new CrossProcessValue("Retro1", redTone, greenTone, blueTone));

            redTone = new double[9] { 0, 0.067, 0.133, 0.200, 0.3, 0.5, 0.625, 0.8, 1 };
            greenTone = new double[5] { 0, 0.2, 0.5, 0.8, 1 };
            blueTone = new double[2] { 0.2, 0.875 };
            CrossProcessCollection.Add(new CrossProcessValue("Retro2", redTone, greenTone, blueTone));


            redTone = new double[5] { 0, 0.2, 0.5, 0.8, 1 };
            greenTone = new double[5] { 0, 0.2, 0.5, 0.8, 1 };
            blueTone = new double[5] { 0, 0.4, 0.5, 0.6, 1 };
            CrossProcessCollection.Add(new CrossProcessValue("Retro3", redTone, greenTone, blueTone));

            redTone = new double[9] { 0, 0.0625, 0.1250, 0.25, 0.5, 0.75, 0.9, 1, 1 };
            greenTone = new double[9] { 0, 0.125, 0.25, 0.375, 0.6, 0.75, 0.85, 0.93, 1 };
            blueTone = new double[5] { 0.125, 0.29, 0.46, 0.625, 0.875 };
            CrossProcessCollection.Add(new CrossProcessValue("Retro4", redTone, greenTone, blueTone));


            redTone = new double[11] { 0, 0, 0.1000, 0.21, 0.35, 0.5, 0.65, 0.78, 0.91, 1, 1 };
            greenTone = new double[11] { 0, 0.105, 0.15, 0.27, 0.405, 0.55, 0.695, 0.805, 0.9, 0.955, 1 };
            blueTone = new double[11] { 0.08, 0.146, 0.212, 0.278, 0.344, 0.41, 0.476, 0.542, 0.608, 0.674, 0.74 };
            CrossProcessCollection.Add(new CrossProcessValue("Retro5", redTone, greenTone, blueTone));


            redTone = new double[9] { 0, 0.12, 0.250, 0.45, 0.687, 0.875, 0.9, 0.96, 1 };
            greenTone = new double[9] { 0, 0.146, 0.292, 0.438, 0.584, 0.63, 0.875, 0.95, 1 };
            blueTone = new double[9] { 0, 0.04, 0.125, 0.312, 0.5, 0.688, 0.875, 0.96, 1 };
            CrossProcessCollection.Add(new CrossProcessValue("Cross-R", redTone, greenTone, blueTone));

            redTone = new double[9] { 0, 0.04, 0.125, 0.312, 0.5, 0.688, 0.875, 0.96, 1 };
            greenTone = new double[9] { 0, 0.08, 0.18, 0.375, 0.6, 0.750, 0.875, 0.94, 1 };
            blueTone = new double[9] { 0, 0.04, 0.125, 0.312, 0.5, 0.688, 0.875, 0.96, 1 };
            CrossProcessCollection.Add(new CrossProcessValue("Cross-Y", redTone, greenTone, blueTone));

            redTone = new double[9] { 0, 0.2, 0.375, 0.520, 0.650, 0.75, 0.84, 0.93, 1 };
            greenTone = new double[9] { 0, 0.1, 0.25, 0.465, 0.675, 0.875, 0.93, 0.98, 1 };
            blueTone = new double[9] { 0, 0.06, 0.13, 0.250, 0.44, 0.66, 0.82, 0.92, 1 };
            CrossProcessCollection.Add(new CrossProcessValue("Cross-G", redTone, greenTone, blueTone));


            redTone = new double[9] { 0, 0.0625, 0.145, 0.250, 0.41, 0.590, 0.75, 0.875, 1 };
            greenTone = new double[9] { 0, 0.16, 0.31, 0.46, 0.6, 0.73, 0.85, 0.93, 1 };
            blueTone = new double[9] { 0, 0.16, 0.31, 0.46, 0.6, 0.73, 0.85, 0.93, 1 };
            CrossProcessCollection.Add(new CrossProcessValue("Cross-BG", redTone, greenTone, blueTone));


            redTone = new double[5] { 0, 0.525, 0.875, 0.98, 1 };
            greenTone = new double[5] { 0.25, 0.75, 0.95, 0.98, 1 };
            // Blue has 8 values here while red and green have 5.
            blueTone = new double[8] { 0, 0.25, 0.48, 0.62, 0.7, 0.725, 0.8, 0.81 };
            CrossProcessCollection.Add(new CrossProcessValue("Cross-GY", redTone, greenTone, blueTone));


            redTone = new double[9] { 0.125, 0.12, 0.26, 0.62, 0.82, 0.875, 0.9, 0.915, 1 };
            greenTone = new double[9] { 0, 0.01, 0.125, 0.25, 0.505, 0.750, 0.885, 0.99, 1 };
            blueTone = new double[9] { 0, 0, 0, 0.01, 0.245, 0.440, 0.515, 0.75, 1 };
            CrossProcessCollection.Add(new CrossProcessValue("HardRed", redTone, greenTone, blueTone));

            // The longest arrays: red and green have 21 values each, and blue has 11.
            redTone = new double[21] { 0.01, 0.05, 0.078, 0.12, 0.155, 0.205, 0.28, 0.34, 0.4, 0.49, 0.58, 0.7, 0.81, 0.920, 0.99, 0.995, 0.995, 0.995, 0.995, 0.995, 0.995 };
            greenTone = new double[21] { 0, 0, 0.08, 0.145, 0.2, 0.251, 0.33, 0.38, 0.445, 0.5, 0.55, 0.6, 0.645, 0.69, 0.725, 0.76, 0.8, 0.820, 0.852, 0.885, 0.902 };
            blueTone = new double[11] { 0.055, 0.145, 0.22, 0.305, 0.37, 0.45, 0.525, 0.625, 0.7, 0.775, 0.85 };
            CrossProcessCollection.Add(new CrossProcessValue("Wedding", redTone, greenTone, blueTone));
        }
        #region Commands
        /// <summary>
        /// Created once on first read and reused afterward. The view must run this command after
        /// changing the selection to apply the preset.
        /// </summary>
        public ICommand CrossProcessListChangedCommand
        {
            get
            {
                if (_crossProcessListChangedCommand == null)
                {
                    _crossProcessListChangedCommand = new DelegateCommand(CrossProcessListChanged);
                }
                return _crossProcessListChangedCommand;
            }
        }
        #region Commands Methods
        /// <summary>
        /// Looks up the preset at the current index and copies its three arrays into the effect,
        /// one property per channel. For example, index 3 sends the Retro1 arrays, whose blue tone
        /// has two values.
        /// </summary>
        public void CrossProcessListChanged()
        {
            // Skips the -1 "no selection" state. An index of 15 or more, with one batch of
            // presets, throws ArgumentOutOfRangeException from the collection indexer.
            if (SelectedCrossProcessIndex >= 0)
            {
                // The three properties are set one after another, so any listeners on the effect
                // see three separate changes.
                Effects[0].SetPropValue("RedTone", CrossProcessCollection[SelectedCrossProcessIndex].RedTone);
                Effects[0].SetPropValue("GreenTone", CrossProcessCollection[SelectedCrossProcessIndex].GreenTone);
                Effects[0].SetPropValue("BlueTone", CrossProcessCollection[SelectedCrossProcessIndex].BlueTone);
            }
        }
        #endregion
        #endregion

        #region Bing Items
        public int SelectedCrossProcessIndex
        {
            get { return _selectedCrossProcessIndex; }
            set
            {
                // A repeated value returns early, so no notification is raised.
                if (_selectedCrossProcessIndex == value) return;
                _selectedCrossProcessIndex = value;
                OnPropertyChanged("SelectedCrossProcessIndex");
            }
        }
        public ObservableCollection<CrossProcessValue> CrossProcessCollection
        {
            get { return _crossProcessCollection; }
            set
            {
                // Compares by reference. Assigning a new collection replaces the presets built in
                // Initialized, and existing indices then point into the new list.
                if (_crossProcessCollection == value) return;
                _crossProcessCollection = value;
                OnPropertyChanged("CrossProcessCollection");
            }
        }
        #endregion
    }
}
