/*
 * Roots the view model tree. It sets itself as Handler, loads a scene from an embedded resource
 * into models and view models, and keeps the canvas size and playback options that the playback
 * part reads. After loading, it walks every descendant once, collecting audio view models and
 * watching image variables so their source details are filled in whenever Source changes.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.XPath;
using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.Control.PhotoMovie;
using Quarovan.WPFLib.Model.PhotoMovie;

namespace Quarovan.WPFLib.ViewModels.PhotoMovie
{
    /// <summary>
    /// シーンリソース（ルートがContextHandlerのモデルXML）を読み、ビューモデルの木を持つ
    /// </summary>
    public partial class ContextHandlerViewModel : PencilViewModelBase, IDisposable
    {
        private double _canvaswidth;
        private double _canvasheight;
        private bool _framepriority;

        public ContextHandlerViewModel()
        {
            // Set before any Attach so that every child view model created from here receives this
            // root as its Handler.
            Handler = this;
            AudioElements = new ObservableCollection<PencilViewModelBase>();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Stops the clock and aborts any running output without finishing its file. The
            // disposing flag is not consulted.
            if (_clock != null) _clock.Stop();
            CloseOutput(false);
        }

        /// <summary>
        /// 埋め込みリソースのシーンを読み込み、ビューモデルの木を作り直す
        /// </summary>
        public void AttachResource(string resourcename)
        {
            using (var stream = ObjectCreator.OpenResource(resourcename))
            {
                var nav = new XPathDocument(stream).CreateNavigator();
                // Moves to the document's first element, the ContextHandler root, before building
                // models.
                nav.MoveToChild(XPathNodeType.Element);
                Attach(ObjectCreator.CreateModel(nav));
            }
            var hash = new Hashtable();
            // Keys are dotted name paths, so view models sharing a path keep only the last one
            // collected. The Hashtable's order also leaves AudioElements in no set order.
            CollectViewModels(null, hash);
            AudioElements.Clear();
            // Duration is reset to 0 rather than taken from the scene.
            Duration = 0;
            TriggerTime = 0;
            foreach (var vm in hash.Values.Cast<PencilViewModelBase>().Where(v => v.AttachedModel is Audio))
            {
                AudioElements.Add(vm);
            }
            foreach (var vm in hash.Values.Cast<PencilViewModelBase>().Where(v => v.AttachedModel is SceneImageVariable))
            {
                vm.PropertyChanged += SourceChanged;
            }
        }

        /// <summary>
        /// 素材が変わったら、Coreで開いてサイズ、長さ、フレームレートを入れる（開けなければ0）
        /// </summary>
        private void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Source") return;
            var vm = (PencilViewModelBase)sender;
            var source = (string)vm.GetPropValue("Source");
            // An empty source skips opening. A using block accepts a null handle, and each value
            // below then falls back to 0.
            using (var handle = string.IsNullOrEmpty(source) ? null : MediaSource.Open(source, true))
            {
                var size = handle == null ? new Size() : (Size)handle.GetSize();
                // These sets raise PropertyChanged again, which re-enters this handler and returns
                // at the name check.
                vm.SetPropValue("SourceFramerate", handle == null ? 0.0 : handle.GetFramerate());
                vm.SetPropValue("SourceDuration", handle == null ? 0L : handle.GetDuration());
                vm.SetPropValue("SourceWidth", size.Width);
                vm.SetPropValue("SourceHeight", size.Height);
            }
        }

        public object CreateViewModelObject(string name)
        {
            return ObjectCreator.CreateViewModel(name, this);
        }

        public ObservableCollection<PencilViewModelBase> AudioElements { get; private set; }

        public double CanvasWidth
        {
            get { return _canvaswidth; }
            set { _canvaswidth = value; OnPropertyChanged("CanvasWidth"); }
        }

        public double CanvasHeight
        {
            get { return _canvasheight; }
            set { _canvasheight = value; OnPropertyChanged("CanvasHeight"); }
        }

        /// <summary>
        /// 再生時にフレームの表示を優先する
        /// </summary>
        public bool FramePriority
        {
            get { return _framepriority; }
            set { _framepriority = value; OnPropertyChanged("FramePriority"); }
        }
    }
}
