// Model XML: <Type Name="..." [TargetViewModel="..."] attr="value" ...><ListName><Type .../>...</ListName>...</Type>;
// an element's type is a model class of that name (registered ModelNameSpace, then Model.PhotoMovie) or a plain BasicModelElement.
// Effect resource XML: <Root><Type Name="entry">model XML</Type>...</Root>; a scene resource is model XML with a ContextHandler root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Xml.XPath;
using Quarovan.WPFLib.Model.PhotoMovie;
using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLib.ViewModels.PhotoMovie;

namespace Quarovan.WPFLib.Common.PhotoMovie
{
    /// <summary>
    /// リソースの登録とモデル、ビューモデルの生成
    /// </summary>
    public static class ObjectCreator
    {
        /// <summary>
        /// Effect resource entries keyed by their Name attribute, each navigator positioned on its
        /// entry element. Registering the same name again replaces the earlier entry.
        /// </summary>
        private static readonly Dictionary<string, XPathNavigator> _resources = new Dictionary<string, XPathNavigator>();

        /// <summary>
        /// 登録アセンブリの埋め込みXAML(ResourceDictionary)をアプリケーションのリソースに加える
        /// </summary>
        public static void AddTemplateResource(string resourcename)
        {
            // A missing resource throws FileNotFoundException through OpenResource, and the cast
            // throws when the XAML root is not a ResourceDictionary.
            using (var stream = OpenResource(resourcename))
            {
                Application.Current.Resources.MergedDictionaries.Add((ResourceDictionary)XamlReader.Load(stream));
            }
        }

        /// <summary>
        /// 登録アセンブリの埋め込みエフェクトリソースXMLの項目を名前で登録する
        /// </summary>
        public static void AddResourceResource(string resourcename)
        {
            using (var stream = OpenResource(resourcename))
            {
                var nav = new XPathDocument(stream).CreateNavigator();
                // The first move goes from the document node to the root element, the second to
                // its first entry. A root with no child elements registers nothing.
                nav.MoveToChild(XPathNodeType.Element);
                if (!nav.MoveToChild(XPathNodeType.Element)) return;
                do
                {
                    // Clone freezes the stored position while nav moves on to the next sibling.
                    _resources[nav.GetAttribute("Name", string.Empty)] = nav.Clone();
                } while (nav.MoveToNext(XPathNodeType.Element));
            }
        }

        /// <summary>
        /// 登録アセンブリの埋め込みリソース（なければnull）
        /// </summary>
        public static Stream GetSystemResource(string resourcename)
        {
            return AssemblyHandler.GetSystemResource(resourcename);
        }

        /// <summary>
        /// Turns a missing resource into FileNotFoundException, so callers get an error instead of
        /// a null stream.
        /// </summary>
        internal static Stream OpenResource(string resourcename)
        {
            var stream = GetSystemResource(resourcename);
            if (stream == null) throw new FileNotFoundException("resource not found", resourcename);
            return stream;
        }

        /// <summary>
        /// エフェクトリソースの項目から新しいモデルを作る（なければnull）
        /// </summary>
        public static BasicModelElement GetResource(string name, ContextHandler handler)
        {
            XPathNavigator nav;
            // Each call builds a fresh model tree from the stored XML, so the returned model can
            // be changed without touching the registered entry.
            return _resources.TryGetValue(name, out nav) ? CreateModel(nav) : null;
        }

        public static BasicModelElement CreateModel(XPathNavigator nav)
        {
            var type = FindType(nav.LocalName, CreateType.Model, typeof(BasicModelElement), "Quarovan.WPFLib.Model.PhotoMovie.");
            var model = (BasicModelElement)Activator.CreateInstance(type ?? typeof(BasicModelElement));
            model.ElementName = nav.LocalName;
            var attr = nav.Clone();
            // Every XML attribute, Name included, is handed to the model as raw text.
            if (attr.MoveToFirstAttribute())
            {
                do
                {
                    model.SetAttributeString(attr.LocalName, attr.Value);
                } while (attr.MoveToNextAttribute());
            }
            var list = nav.Clone();
            // Each child element names a list attribute of the model, and its own child elements
            // are built recursively and appended in document order. For an empty list element,
            // GetListAttribute is still called, then continue jumps to the do-while condition and
            // moves on to the next list.
            if (list.MoveToChild(XPathNodeType.Element))
            {
                do
                {
                    var items = model.GetListAttribute(list.LocalName).List;
                    var item = list.Clone();
                    if (!item.MoveToChild(XPathNodeType.Element)) continue;
                    do
                    {
                        items.Add(CreateModel(item));
                    } while (item.MoveToNext(XPathNodeType.Element));
                } while (list.MoveToNext(XPathNodeType.Element));
            }
            return model;
        }

        /// <summary>
        /// 名前のビューモデル（登録ViewModelNameSpace、フレームワーク、PencilViewModelBaseの順）を作る
        /// </summary>
        public static PencilViewModelBase CreateViewModel(string name, ContextHandlerViewModel handler)
        {
            var type = FindType(name, CreateType.ViewModel, typeof(PencilViewModelBase), "Quarovan.WPFLib.ViewModels.PhotoMovie.", "Quarovan.WPFLib.ViewModels.");
            var vm = (PencilViewModelBase)Activator.CreateInstance(type ?? typeof(PencilViewModelBase));
            // Handler is assigned after construction, so a view-model constructor cannot use it.
            vm.Handler = handler;
            return vm;
        }

        /// <summary>
        /// Returns the type from AssemblyHandler if it finds one. Otherwise it returns the first
        /// namespace-plus-name type in basetype's own assembly that derives from basetype, or null.
        /// For example, name Fade with the model prefix tries
        /// Quarovan.WPFLib.Model.PhotoMovie.Fade.
        /// </summary>
        private static Type FindType(string name, CreateType kind, Type basetype, params string[] namespaces)
        {
            var type = AssemblyHandler.GetTypeAssembly(name, kind, basetype);
            foreach (var ns in namespaces)
            {
                // The check sits at the top of the loop so that the first hit stops the search
                // over further namespaces.
                if (type != null) break;
                type = basetype.Assembly.GetType(ns + name);
                if (type != null && !basetype.IsAssignableFrom(type)) type = null;
            }
            return type;
        }
    }
}
