/*
 * Wraps one model element for WPF binding. As a DynamicObject it exposes each attribute as a
 * member of the same name, and each list attribute as an ObservableCollection of child view
 * models. Children are created by their model's TargetViewModel name through ObjectCreator and
 * given the same Handler, so Handler must be set before Attach. Edits write straight into the
 * model and collection changes rebuild the model's lists, so the model tree stays the state that
 * Clone and Output work from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Windows.Data;
using System.Xml;
using System.Xml.XPath;
using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.Converters;
using Quarovan.WPFLib.Model.PhotoMovie;
using Quarovan.WPFLib.ViewModels.PhotoMovie;

namespace Quarovan.WPFLib.ViewModels
{
    public interface IBasicViewModel
    {
        IBasicViewModel GetViewModel(string name);
    }

    /// <summary>
    /// モデル１つを包むビューモデル。属性を名前で読み書きし、子モデルのリストは子ビューモデルのリストになる
    /// </summary>
    public class PencilViewModelBase : DynamicObject, INotifyPropertyChanged, IBasicViewModel
    {
        private BasicModelElement _model = new BasicModelElement();
        private readonly Dictionary<string, ObservableCollection<PencilViewModelBase>> _lists = new Dictionary<string, ObservableCollection<PencilViewModelBase>>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public ContextHandlerViewModel Handler { get; set; }

        public object AttachedModel
        {
            get { return _model; }
        }

        public virtual void Attach(object model)
        {
            _model = (BasicModelElement)model;
            // Collections are rebuilt for the new model. Every list is built now rather than on
            // first read, so ChildLists, GetViewModel and CollectViewModels see the whole subtree.
            _lists.Clear();
            foreach (var attr in _model.AllAttributes.Where(a => a.List != null).ToList())
            {
                CreateList(attr);
            }
        }

        /// <summary>
        /// 子モデルのリスト属性のビューモデル（なければ作る）。変更はモデルのリストに反映し、PropertyChanged(リスト名)を起こす
        /// </summary>
        protected ObservableCollection<PencilViewModelBase> GetList(string name)
        {
            ObservableCollection<PencilViewModelBase> list;
            // On a miss, GetListAttribute adds an empty list attribute to the model if the name is
            // unknown, so ToXml will also write the new list.
            return _lists.TryGetValue(name, out list) ? list : CreateList(_model.GetListAttribute(name));
        }

        /// <summary>
        /// 子ビューモデルのリスト（名前とリスト、モデルの順）
        /// </summary>
        internal IEnumerable<KeyValuePair<string, ObservableCollection<PencilViewModelBase>>> ChildLists
        {
            get { return _lists; }
        }

        private ObservableCollection<PencilViewModelBase> CreateList(ModelAttribute attr)
        {
            var list = new ObservableCollection<PencilViewModelBase>();
            foreach (var item in attr.List)
            {
                var vm = ObjectCreator.CreateViewModel(item.TargetViewModel, Handler);
                vm.Attach(item);
                list.Add(vm);
            }
            list.CollectionChanged += (sender, e) =>
            {
                // Any change (add, remove, move or replace) rebuilds the model list from the
                // collection, so the model keeps the collection's order.
                attr.List.Clear();
                foreach (var vm in list) attr.List.Add(vm._model);
                OnPropertyChanged(attr.Name);
            };
            _lists[attr.Name] = list;
            return list;
        }

        public object GetPropValue(string name)
        {
            var attr = _model.GetAttribute(name);
            if (attr == null) return null;
            // Unknown names give null. A list attribute gives its collection rather than the
            // model's list.
            return attr.List != null ? GetList(name) : attr.TargetObject;
        }

        public void SetPropValue(string name, object value)
        {
            var attr = _model.GetAttribute(name);
            // Unknown names and list attributes are ignored, with no notification.
            if (attr == null || attr.List != null) return;
            // Stored as is, with no type check or conversion, and marked defined. PropertyChanged
            // is raised even when the value is unchanged.
            attr.TargetObject = value;
            OnPropertyChanged(name);
        }

        public void SetPropValueConvert(string name, string value)
        {
            var attr = _model.GetAttribute(name);
            if (attr == null || attr.List != null) return;
            attr.SetString(value);
            OnPropertyChanged(name);
        }

        /// <summary>
        /// 属性を名前のプロパティとしてバインディングに見せる
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = GetPropValue(binder.Name);
            // Returns false for unknown names, so the binder treats the member as missing.
            return _model.GetAttribute(binder.Name) != null;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            SetPropValue(binder.Name, value);
            // A list name returns true even though SetPropValue ignored the value.
            return _model.GetAttribute(binder.Name) != null;
        }

        public Type GetPropType(string name)
        {
            var attr = _model.GetAttribute(name);
            return attr == null ? null : attr.Type;
        }

        public IValueConverter GetPropConverter(string name)
        {
            var attr = _model.GetAttribute(name);
            if (attr == null) return null;
            // Without a converter, a ParameterConverter for the attribute's type is returned, so
            // every known name yields a converter.
            return attr.Converter as IValueConverter ?? new ParameterConverter(attr.Type);
        }

        public virtual PencilViewModelBase Clone()
        {
            // Child view models are not copied: Attach rebuilds them from the cloned model, so
            // event subscriptions on the original do not carry over.
            var vm = (PencilViewModelBase)Activator.CreateInstance(GetType());
            vm.Handler = Handler;
            vm.Attach(_model.Clone());
            return vm;
        }

        /// <summary>
        /// モデルをXML要素としてnavの子に書き出す
        /// </summary>
        public void Output(XPathNavigator nav, XmlDocument xmldoc)
        {
            // The model is serialized into xmldoc and appended as the last child of nav's node.
            nav.AppendChild(_model.ToXml(xmldoc).CreateNavigator());
        }

        /// <summary>
        /// 子孫から名前でビューモデルを探す
        /// </summary>
        public IBasicViewModel GetViewModel(string name)
        {
            // Searches depth-first: a child is checked, then its descendants, before the next
            // sibling. The first match wins, and this view model itself is not checked.
            foreach (var list in _lists.Values)
            {
                foreach (var vm in list)
                {
                    if (vm._model.Name == name) return vm;
                    var found = vm.GetViewModel(name);
                    if (found != null) return found;
                }
            }
            return null;
        }

        /// <summary>
        /// 子孫のビューモデルを名前のパス（"Canvas.Image01"）で集める
        /// </summary>
        protected void CollectViewModels(string path, IDictionary hash)
        {
            foreach (var vm in _lists.Values.SelectMany(list => list))
            {
                // Top-level children use their name alone, e.g. "Canvas", and their children get
                // "Canvas.Image01". Equal keys overwrite, so the last one collected stays.
                var key = path == null ? vm._model.Name : path + "." + vm._model.Name;
                hash[key] = vm;
                vm.CollectViewModels(key, hash);
            }
        }
    }
}
