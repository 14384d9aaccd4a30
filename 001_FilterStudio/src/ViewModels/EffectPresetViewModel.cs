using System;
using System.Xml.XPath;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLib.ViewModels;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.Threading;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// Properties are filled from XML attributes with the same names. Every property is a string,
    /// so any attribute value fits.
    /// </summary>
    public class PresetValue
    {
        public void Attach(IXPathNavigable elm)
        {
            // we can simply assume that the preset class contains the properties.
            EffectPresetViewModel.AttachAttribute(this, elm);
        }

        public string Effect { get; set; }

        // Note:
        //  We cannot use "TargetProperty" as the name of the property, because..
        //  Telerik's rich text editor  is using the name for binding, which will be
        //  eventually comfused with it.
        public string Target { get; set; }

        /// <summary>
        /// Value, Min and Max stay as the raw attribute text; nothing here parses them.
        /// </summary>
        public string Value { get; set; }
        public string Min { get; set; }
        public string Max { get; set; }
    }

    public class EffectPresetViewModel : VMBase, IDisposable
    {
        public EffectPresetViewModel()
        {
            Effects = new List<PresetEffect>();

            _handler = new ContextHandlerViewModel();
            // The preview comes from an embedded sample resource, drawn on a 160x120 canvas.
            _handler.AttachResource("FilterStudio.XAML.PresetSample.xml");
            _handler.CanvasWidth = 160;
            _handler.CanvasHeight = 120;

            // AutoReset means each Set releases a single waiter and then the handle closes again.
            PresetAddEvent = new EventWaitHandle(false, EventResetMode.AutoReset);

            // The sample resource must contain RenderScene with an ImageView. The casts are
            // unchecked, so without them construction throws.
            SceneViewModel scene = _handler.GetViewModel("RenderScene") as SceneViewModel;
            ImageViewModel imageView = scene.GetViewModel("ImageView") as ImageViewModel;
            // Any property change on the preview image signals PresetAddEvent.
            imageView.PropertyChanged += image_PropertyChanged;
        }

        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method
        // does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide destructors in types derived from this class.
        ~EffectPresetViewModel()
        {
            // Call Dispose with false.  Since we're in the
            // destructor call, the managed resources will be
            // disposed of anyway.
            Dispose(false);
        }

        public void Dispose()
        {
            // Dispose of all resources of this instance.
            Dispose(true);
            // This stops the finalizer from running Dispose(false) after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // If disposing is set to true, then the Dispose
                // method has been called directly or indirectly
                // by a user's code. Managed and unmanaged resources
                // can be disposed.

                if (_handler != null)
                {
                    _handler.Dispose();
                    // Clearing the field makes repeated Dispose calls do nothing. ContextHandler
                    // returns null afterwards.
                    _handler = null;
                }
                PresetAddEvent.Dispose();
            }
            // Release unmanaged resources. If disposing is false,
            // only the following code is executed.
        }

        void image_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This should be set after the original image has been replaced.
             PresetAddEvent.Set();
        }

        /// <summary>
        /// Attach an XML attribute in element <elm/> to the target object.
        /// As long as the object has a property with the property name specified by the attribute,
        /// it will be fetched as string literal and will be stored in the object.
        /// </summary>
        ///
        /// <remarks>
        /// Normal Exceptions will be thrown if the property is defined, but
        /// incompatible with the type specified by the attribute.
        /// If you need to do type conversion for complex types, such as combination of two primitives,
        /// do not use this method and rather go with individual reader implementation.
        /// </remarks>
        public static void AttachAttribute(object target, IXPathNavigable elm)
        {
            // Lookup uses the exact, case-sensitive attribute name against public properties.
            // Attributes with no matching property are skipped. SetValue always passes a string,
            // so a non-string or read-only property throws.
            XPathNavigator nav = elm.CreateNavigator();
            // An element without attributes leaves the target untouched.
            if (nav.MoveToFirstAttribute())
            {
                // We assume that the root tag is already retrieved.
                // Iterate all attributes.
                do
                {
                    // Hopefully we can set the property directly, if it is writable.
                    // If the property type is not a string, this could cause an exception.

                    PropertyInfo prop = target.GetType().GetProperty(nav.LocalName);
                    if (prop != null)
                    {
                        prop.SetValue(target, nav.Value, null);
                    }
                }
                while (nav.MoveToNextAttribute());
            }
        }

        // We want to reform preset effects
        private void ReformPreset(PresetEffect effect)
        {
            // Legacy blur presets become TriBlur: the target and every value's Effect are
            // rewritten. Only Factor and Scale get new names (Factor2, Scale2); other value
            // targets are kept.
            if (effect.Target == "Basic.BlurEffect")
            {
                // We have to do it by ourselves.
                effect.Target = "Basic.TriBlurEffect";
                foreach (PresetValue v in effect.Values)
                {
                    v.Effect = "TriBlurEffect";
                    if (v.Target == "Factor")
                    {
                        v.Target = "Factor2";
                    }
                    else if (v.Target == "Scale")
                    {
                        v.Target = "Scale2";    
                    }
                }
            }
        }

        /// <summary>
        /// A null element is ignored. Root attributes are applied first. Then each direct child
        /// element named Effect is read, rewritten by ReformPreset and appended in document order.
        /// Effects is never cleared, so attaching twice adds duplicates.
        /// </summary>
        public void Attach(IXPathNavigable elm)
        {
            if (elm == null)
                return;

            AttachAttribute(this, elm);

            XPathNavigator nav = elm.CreateNavigator();
            if (nav.MoveToFirstChild())
            {
                do
                {
                    if (nav.NodeType == XPathNodeType.Element)
                    {
                        if (nav.LocalName == "Effect")
                        {
                            PresetEffect e = new PresetEffect();
                            e.Attach(nav);

                            ReformPreset(e);
                            Effects.Add(e);
                        }
                    }
                } while (nav.MoveToNext());
            }
        }

        /// <summary>
        /// The effects are added to the preview image. The call quietly does nothing if the scene
        /// or image view is absent. It needs the handler, so it must run before Dispose.
        /// </summary>
        public void Attach(IList<PencilViewModelBase> effect)
        {
            IBasicViewModel scene = _handler.GetViewModel("RenderScene");
            if (scene == null)
                return;
            ImageViewModel imageView = scene.GetViewModel("ImageView") as ImageViewModel;
            if (imageView != null)
            {
                // Clearing raises PropertyChanged even when no effect could be created, so the preload never waits forever.
                imageView.Effects.Clear();
                foreach (PencilViewModelBase v in effect)
                    imageView.Effects.Add(v);
            }
        }

        private string _name;
        public string Name
        { 
            get { return _name;  }
            // Notification is raised on every set, even when the name is unchanged.
            set { _name = value; OnPropertyChanged("Name"); } 
        }
        /// <summary>
        /// New presets start out selected. Notification fires only on an actual change.
        /// </summary>
        private bool _isSelected = true;
        public bool IsSelected 
        { 
            get { return _isSelected; }
            set { if (_isSelected != value) { _isSelected = value; OnPropertyChanged("IsSelected"); } } 
        }
        private ContextHandlerViewModel _handler;

        public ContextHandlerViewModel ContextHandler
        {
            get { return _handler; }
            set { _handler = value; OnPropertyChanged("ContextHandler"); }
        }

        public List<PresetEffect> Effects { get; private set; }
        public event EventHandler RemoveItemEvent;
        private DelegateCommand _removeItemCommand;

        public EventWaitHandle PresetAddEvent { get; private set; }

        public ICommand RemoveItemCommand
        {
            get
            {
                // One command is created on first access and reused afterwards.
                if (_removeItemCommand == null)
                {
                    _removeItemCommand = new DelegateCommand(RemoveItem);
                }

                return _removeItemCommand;
            }
        }

        /// <summary>
        /// This only raises RemoveItemEvent; whoever owns the list does the removal.
        /// </summary>
        public void RemoveItem()
        {
            if (RemoveItemEvent != null)
                RemoveItemEvent(this, EventArgs.Empty);
        }
    }
}
