/*
 * Holds a scene model as a tree of elements whose state is a list of named attributes. Each
 * attribute carries either one typed value, read and written as text through a converter or
 * ParameterText, or a list of child elements. Subclasses declare attributes in their constructors.
 * SetAttributeString fills attributes from XML text and creates a new attribute for any undeclared
 * name, and ToXml writes the same shape back. Clone rebuilds a tree by creating the same runtime
 * types and copying each attribute's state into them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Xml;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Common.PhotoMovie;

namespace Quarovan.WPFLib.Model.PhotoMovie
{
    /// <summary>
    /// モデルの属性（値、または子モデルのリスト）
    /// </summary>
    public class ModelAttribute : IAttribute
    {
        private object _value;

        /// <summary>
        /// Makes a value attribute. List stays null, and that null is how the rest of the code
        /// tells value attributes from list attributes.
        /// </summary>
        public ModelAttribute(string name, object converter, Type type, object defaultvalue)
        {
            Name = name;
            Converter = converter;
            Type = type;
            _value = defaultvalue;
        }

        /// <summary>
        /// Makes a list attribute. Type and Converter stay null, and the value field is never used.
        /// </summary>
        public ModelAttribute(string name)
        {
            Name = name;
            List = new List<BasicModelElement>();
        }

        public string Name { get; private set; }

        public Type Type { get; private set; }

        /// <summary>
        /// IValueConverter（Convert: 文字列→値、ConvertBack: 値→文字列）。nullなら型で変換する
        /// </summary>
        public object Converter { get; private set; }

        /// <summary>
        /// 子モデルのリスト（値の属性はnull）
        /// </summary>
        public IList<BasicModelElement> List { get; private set; }

        /// <summary>
        /// False until TargetObject or SetString assigns a value. Holding only the constructor's
        /// default leaves it false.
        /// </summary>
        public bool IsDefined { get; private set; }

        public object TargetObject
        {
            get { return _value; }
            set
            {
                _value = value;
                IsDefined = true;
            }
        }

        public string TargetString
        {
            // With no converter, ParameterText formats the value itself. Otherwise ConvertBack
            // asks the converter for a string.
            get { return Converter == null ? ParameterText.Format(_value) : (string)ConverterCall(_value, true); }
        }

        public void SetString(string value)
        {
            // Goes through TargetObject so that a parsed value also marks the attribute defined.
            // The converter's Convert receives Type as its target type.
            TargetObject = Converter == null ? ParameterText.Parse(Type, value) : ConverterCall(value, false);
        }

        internal void CopyFrom(ModelAttribute source)
        {
            // Arrays are cloned, shallowly as Array.Clone does, so a copied array attribute such
            // as a double[] can be edited without changing the source. Other reference values are
            // shared.
            var array = source._value as Array;
            _value = array != null ? array.Clone() : source._value;
            IsDefined = source.IsDefined;
        }

        // IValueConverter (PresentationFramework) is touched only here, so attributes without a converter work without WPF.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object ConverterCall(object value, bool back)
        {
            // Throws InvalidCastException when Converter holds something that is not an
            // IValueConverter.
            var converter = (IValueConverter)Converter;
            if (back) return converter.ConvertBack(value, typeof(string), null, CultureInfo.InvariantCulture);
            return converter.Convert(value, Type, null, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// 名前付きの属性を持つモデル要素の基底
    /// </summary>
    public class BasicModelElement : IBasicModelElement
    {
        /// <summary>
        /// 要素名の属性（XMLでは Name）
        /// </summary>
        public const string NameAttribute = "ObjectName";

        /// <summary>
        /// Kept in declaration order: ObjectName first, then each constructor's attributes from
        /// base to derived. ToXml writes them in this order.
        /// </summary>
        private readonly List<ModelAttribute> _attributes = new List<ModelAttribute>();
        private string _elementname;

        public BasicModelElement()
        {
            // Runs before any subclass constructor, so every element has a name attribute and Name
            // never finds it missing.
            CreateObjectAttribute(NameAttribute, null, typeof(string), null);
        }

        /// <summary>
        /// XMLの要素名（型名と違うのは汎用モデルの場合）
        /// </summary>
        public string ElementName
        {
            // Null unless set, in which case the runtime type name is used, e.g.
            // "SceneImageVariable".
            get { return _elementname ?? GetType().Name; }
            internal set { _elementname = value; }
        }

        /// <summary>
        /// XMLで指定されたビューモデル名
        /// </summary>
        protected internal string ViewModelOverride { get; set; }

        public virtual string TargetViewModel
        {
            get { return ViewModelOverride ?? "PencilViewModelBase"; }
        }

        public string Name
        {
            get { return (string)GetAttribute(NameAttribute).TargetObject; }
        }

        /// <summary>
        /// 値の属性（名前とリストを除く）
        /// </summary>
        public IEnumerable<IAttribute> Attributes
        {
            get { return _attributes.Where(a => a.List == null && a.Name != NameAttribute).Cast<IAttribute>(); }
        }

        internal IList<ModelAttribute> AllAttributes
        {
            get { return _attributes; }
        }

        public ModelAttribute GetAttribute(string name)
        {
            // Returns the first match by case-sensitive name, or null. A later attribute with a
            // duplicate name is never found here.
            return _attributes.Find(a => a.Name == name);
        }

        /// <summary>
        /// 型、コンバータ（IValueConverter）、既定値を持つ属性を作る
        /// </summary>
        protected IAttribute CreateObjectAttribute(string name, object converter, Type type, object defaultvalue)
        {
            var attr = new ModelAttribute(name, converter, type, defaultvalue);
            _attributes.Add(attr);
            return attr;
        }

        /// <summary>
        /// 子モデルのリスト属性（なければ作る）
        /// </summary>
        internal ModelAttribute GetListAttribute(string name)
        {
            // Unlike GetAttribute, this never returns null: a new list attribute is appended
            // empty. If the name already belongs to a value attribute, that attribute is returned
            // and its List is null.
            var attr = GetAttribute(name);
            if (attr == null)
            {
                attr = new ModelAttribute(name);
                _attributes.Add(attr);
            }
            return attr;
        }

        /// <summary>
        /// XMLの属性を設定する。宣言のない属性は値の書式から型を決めて作る
        /// </summary>
        internal void SetAttributeString(string name, string value)
        {
            // TargetViewModel is not stored as an attribute; it only overrides the view model
            // name.
            if (name == "TargetViewModel")
            {
                ViewModelOverride = value;
                return;
            }
            // XML "Name" maps to ObjectName, the reverse of what ToXml writes.
            var attr = GetAttribute(name == "Name" ? NameAttribute : name);
            if (attr != null)
            {
                attr.SetString(value);
                return;
            }
            // The new attribute's Type is the runtime type of whatever Infer returns, with no
            // converter, so later SetString calls parse as that type. Declared attributes skip
            // this step: Duration="0" on a Scene is parsed as a long.
            var typed = ParameterText.Infer(value);
            CreateObjectAttribute(name, null, typed.GetType(), null).TargetObject = typed;
        }

        public BasicModelElement Clone()
        {
            // Needs a public parameterless constructor. The new instance already holds the
            // attributes its constructor declares, with their defaults, and the loop below
            // overwrites them.
            var clone = (BasicModelElement)Activator.CreateInstance(GetType());
            clone._elementname = _elementname;
            clone.ViewModelOverride = ViewModelOverride;
            foreach (var attr in _attributes)
            {
                if (attr.List != null)
                {
                    // Child elements are cloned deeply, replacing whatever list the constructor
                    // created.
                    var list = clone.GetListAttribute(attr.Name).List;
                    list.Clear();
                    foreach (var item in attr.List) list.Add(item.Clone());
                }
                else
                {
                    // Attributes that came from XML rather than a constructor are recreated with
                    // the same converter and type before copying.
                    var target = clone.GetAttribute(attr.Name) ?? (ModelAttribute)clone.CreateObjectAttribute(attr.Name, attr.Converter, attr.Type, null);
                    target.CopyFrom(attr);
                }
            }
            return clone;
        }

        /// <summary>
        /// ObjectCreator.CreateModelで読み戻せるXMLを作る
        /// </summary>
        public XmlElement ToXml(XmlDocument xmldoc)
        {
            var elm = xmldoc.CreateElement(ElementName);
            // Written as "Name" so that SetAttributeString reads it back into ObjectName.
            if (Name != null) elm.SetAttribute("Name", Name);
            if (ViewModelOverride != null) elm.SetAttribute("TargetViewModel", ViewModelOverride);
            foreach (var attr in _attributes)
            {
                if (attr.List != null)
                {
                    // Each list becomes a child element named after the attribute, holding one
                    // element per item. It is written even when empty.
                    var list = xmldoc.CreateElement(attr.Name);
                    foreach (var item in attr.List) list.AppendChild(item.ToXml(xmldoc));
                    elm.AppendChild(list);
                }
                else if (attr.Name != NameAttribute && attr.TargetObject != null)
                {
                    // Written whenever the value is non-null, defaults included; IsDefined is not
                    // consulted.
                    elm.SetAttribute(attr.Name, attr.TargetString);
                }
            }
            return elm;
        }
    }
}
