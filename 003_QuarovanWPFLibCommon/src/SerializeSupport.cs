/*
 * Writes an object's attribute-marked public properties into an XML tree and reads them back by
 * reflection. DumpProperty walks the properties carrying a SavedAttributeBase: scalars become
 * element text, lists become item children, and nested objects are written recursively, with a
 * TargetClass attribute naming the runtime type wherever the reader will create an instance. The
 * ReadProperty variants walk child elements and match each to a property by name. They then set
 * its value, refill its existing list, or create or reuse a nested object and recurse.
 * Per-property and per-item failures go into the caller's error list as exception text instead of
 * stopping the read.
 */
using System; 
using System.Collections.Generic; 
using System.Text;
using System.Xml;
using System.IO; 
using System.Xml.XPath;
using System.Reflection;
using System.Windows.Data;
using System.Globalization;

// XamlReader/XamlWriterじゃマップに対応できないので
// Reflection使って自分実装 

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// The writer and the readers share one layout: one element per stored property, named after
    /// the property, with "item" children for list entries.
    /// </summary>
    public static class SerializeSupport
    {
        /// <summary>
        /// クラスのデフォルトプロパティをファイルにダンプする
        /// </summary>
        /// <param name="fileName">Dumpするファイル名</param>
        /// <param name="rootname">Xmlドキュメントのルート要素名</param>
        /// <param name="myobject">ダンプしたいオブジェクト</param>
        public static void DumpProperty(string fileName, string rootname, object myobject )
        {
            // The three public overloads build the same document and differ only in where the
            // result goes. Each has an XML declaration with UTF-8 encoding and standalone=yes,
            // plus a root element named by rootname.
            var xmldoc = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmldoc.CreateXmlDeclaration("1.0", null, null);
            xmldecl.Encoding = "UTF-8";
            xmldecl.Standalone = "yes";

            var xpath = xmldoc.CreateElement(rootname);

            xmldoc.AppendChild(xmldecl);
            xmldoc.AppendChild(xpath);

            // Fills the root with one child per stored property, and throws ArgumentNullException
            // if myobject is null.
            DumpProperty(myobject, xpath, xmldoc);

            // With PreserveWhitespace false, XmlDocument.Save writes indented output.
            xmldoc.PreserveWhitespace = false;
            xmldoc.Save(fileName);
        }

        /// <summary>
        /// クラスのデフォルトプロパティをファイルにダンプする
        /// </summary>
        /// <param name="dumpStream">Dumpするストリーム</param>
        /// <param name="rootname">Xmlドキュメントのルート要素名</param>
        /// <param name="myobject">ダンプしたいオブジェクト</param>
        public static void DumpProperty(Stream dumpStream, string rootname, object myobject)
        {
            var xmldoc = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmldoc.CreateXmlDeclaration("1.0", null, null);
            xmldecl.Encoding = "UTF-8";
            xmldecl.Standalone = "yes";

            var xpath = xmldoc.CreateElement(rootname);

            xmldoc.AppendChild(xmldecl);
            xmldoc.AppendChild(xpath);

            DumpProperty(myobject, xpath, xmldoc);

            xmldoc.PreserveWhitespace = false;
            xmldoc.Save(dumpStream);
        }

        /// <summary>
        /// クラスのデフォルトプロパティをXMLにダンプする
        /// </summary>
        /// <param name="rootname">Xmlドキュメントのルート要素名</param>
        /// <param name="myobject">ダンプしたいオブジェクト</param>
        /// <returns>プロパティを格納したXml文字列</returns>
        public static string DumpProperty(string rootname, object myobject)
        {
            var xmldoc = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmldoc.CreateXmlDeclaration("1.0", null, null);
            xmldecl.Encoding = "UTF-8";
            xmldecl.Standalone = "yes";

            var xpath = xmldoc.CreateElement(rootname);

            xmldoc.AppendChild(xmldecl);
            xmldoc.AppendChild(xpath);

            DumpProperty(myobject, xpath, xmldoc);

            xmldoc.PreserveWhitespace = false;
            // OuterXml returns the whole document as one unindented string, declaration included.
            return xmldoc.OuterXml;
        }
        
        /// <param name="element">ダンプ要素を格納するエレメント</param>
        /// <param name="xmldoc">ダンプするドキュメント</param>
        public static void DumpProperty(object myobject, IXPathNavigable element, XmlDocument xmldoc)
        {
            // All three arguments are required. element is the node the property elements are
            // appended under, and xmldoc creates them.
            if (myobject == null)
            {
                throw new ArgumentNullException("myobject");
            }
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (xmldoc == null)
            {
                throw new ArgumentNullException("xmldoc");
            }

            var navigator = element.CreateNavigator();

            var targettype = myobject.GetType();
            // 対象クラスのプロパティ情報リストを取得
            var props = targettype.GetProperties();
            // GetProperties returns public properties only, so non-public ones are never stored
            // even when they carry the attribute.
            foreach (var p in props)
            {
                // SavedAttributeBaseで指定された属性を持つプロパティのみが格納対象
                var attrs = p.GetCustomAttributes(typeof(SavedAttributeBase), false);
                // Each matching attribute produces its own element, so a property carrying both
                // SavedAttribute and SavedElementAttribute is written twice, while the readers act
                // on the first attribute only.
                foreach (SavedAttributeBase at in attrs)
                {
                    // プロパティから値を参照
                    var proplocal = targettype.InvokeMember(p.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, myobject, null, System.Globalization.CultureInfo.InvariantCulture);
                    // A null property writes no element at all, so on read that property keeps
                    // whatever value the target object already has.
                    if (proplocal == null)
                    {
                        continue;
                    }

                    // Xml要素を作る
                    var newelm = xmldoc.CreateElement(p.Name);
                    // Content is built on the detached newelm first. The navigator append at the
                    // end copies it into the tree, so every change must be made before that call.
                    var elmnav = newelm.CreateNavigator();

                    // Any IList, arrays included, is written as a sequence of item children. The
                    // list check comes first, so for a list property Handling is applied per item
                    // rather than to the property element.
                    var ilist = proplocal as System.Collections.IList;
                    if (ilist != null)
                    {
                        // Example: a [Saved] List<string> property named Tags holding "a" and "b"
                        // becomes <Tags><item>a</item><item>b</item></Tags>.
                        foreach (var item in ilist)
                        {
                            // A null item is skipped, as a null property is.
                            if (item == null) continue;
                            var elm = xmldoc.CreateElement("item");
                            var nav = elm.CreateNavigator();

                            // A handled item always records its runtime type's full name as
                            // TargetClass, whatever the InstanceHandling, because the readers
                            // create every handled list item anew.
                            if (at.Handling != InstanceHandling.None)
                            {
                                nav.CreateAttribute(
                                    "",
                                    "TargetClass",
                                    "",
                                    item.GetType().FullName);
                                // Recurses with the item element as parent, so the item's own
                                // stored properties become its children.
                                DumpProperty(item, nav, xmldoc);
                            } else {
                                // リストに追加されているオブジェクトが変換コンバータを持っているか
                                string str;
                                if (at.Converter != null)
                                {
                                    // A fresh converter is created for every value. Its type needs
                                    // a public parameterless constructor for
                                    // Activator.CreateInstance and must implement IValueConverter,
                                    // or the cast throws.
                                    var c = (IValueConverter)Activator.CreateInstance(at.Converter);
                                    // ConvertBack produces the stored text and the readers call
                                    // Convert to restore it. A non-string result makes the string
                                    // cast throw.
                                    str = (string)c.ConvertBack(item, typeof(string), null, CultureInfo.InvariantCulture);
                                } else {
                                    // Without a converter the text is ToString, which the readers
                                    // hand back as a plain string.
                                    str = item.ToString();
                                }

                                // inner XMLとして変換内容を登録
                                elm.InnerText = str;
                            }
                            // Appended only after its text or nested dump is complete, since the
                            // append copies the item element.
                            elmnav.AppendChild(nav);
                        }
                    } 
                    else if (at.Handling != InstanceHandling.None) 
                    {
                        // Only StoredCreateObject records the runtime type. StoredExistObject
                        // reads into the instance the property already holds, so it needs no type
                        // name.
                        if (at.Handling == InstanceHandling.StoredCreateObject) {
                            elmnav.CreateAttribute(
                                "",
                                "TargetClass",
                                "",
                                proplocal.GetType().FullName);
                        }
                        
                        // Nested stored properties become children of this property element.
                        DumpProperty(proplocal, elmnav, xmldoc);
                    } else {
                        // プロパティが変換コンバータを持っているか
                        string str;
                        if (at.Converter != null)
                        {
                            var c = (IValueConverter)Activator.CreateInstance(at.Converter);
                            str = (string)c.ConvertBack(proplocal, typeof(string), null, CultureInfo.InvariantCulture);
                        } else {
                            str = proplocal.ToString();
                        }

                        // inner XMLとして変換内容を登録
                        newelm.InnerText = str;
                    }

                    // Appended once per attribute, after its content is complete.
                    navigator.AppendChild(elmnav);
                }
            }
        }

        /// <summary>
        /// タグからインスタンスを生成する
        /// </summary>
        /// <param name="navigator">生成するオブジェクトの要素</param>
        /// <param name="notarget">タグにクラス名がない場合に生成するクラス</param>
        private static object CreateInstance( XPathNavigator navigator, Type notarget )
        {
            // タグからインスタンス生成
            string objname;
            // The type name comes from the element's TargetClass attribute. If that is missing or
            // empty, DefaultCreate is used, and with neither the call throws. Example: <Child
            // TargetClass="App.Bar"> creates App.Bar even when the property is declared as a base
            // type.
            objname = navigator.GetAttribute("TargetClass", "");
            if (string.IsNullOrEmpty(objname))
            {
                if (notarget == null) {
                    throw new InvalidOperationException("生成するオブジェクト名の取得に失敗");
                } else {
                    objname = notarget.FullName;
                }
            }

            object obj = null;
            // Turning the name into an instance is left to AssemblyHandler, and only a null result
            // is checked here.
            obj = AssemblyHandler.CreateInstance(objname);

            if (obj == null)
            {
                throw new InvalidOperationException("オブジェクトの生成に失敗 :" + objname );
            }
            
            return obj;
        }

        /// <summary>
        /// ファイルからプロパティを読み取る
        /// </summary>
        /// <param name="myobject">値を設定するオブジェクト</param>
        /// <param name="element">プロパティを格納しているエレメント</param>
        /// <param name="errors">読み込みに失敗したプロパティの情報を格納するリスト</param>
        /// <remarks>
        /// XMLから値を取得しPropertyに設定する
        /// 
        /// ・オブジェクトが変換出来ないものだったら文句垂れますのでログチェックすること
        /// ・ターゲットが持ってないプロパティは黙殺しますのでログチェックしてください
        /// </remarks>
        public static void ReadProperty(object myobject, IXPathNavigable element, List<string> errors )
        {
            // Only myobject and element are required. errors may be null, in which case failures
            // are dropped without a trace.
            if (myobject == null)
            {
                throw new ArgumentNullException("myobject");
            }
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // element is treated as the parent whose child elements are the stored properties, so
            // an element without children leaves the target untouched.
            var navigator = element.CreateNavigator();

            var targettype = myobject.GetType();
            if( !navigator.HasChildren)
            {
                return;
            }

            // CreateNavigator gave a separate navigator, so moving it leaves the caller's position
            // unchanged.
            navigator.MoveToFirstChild();
            do
            {
                // 対象データのプロパティ名の取得
                var prop = targettype.GetProperty(navigator.LocalName);
                // Element names with no matching public property are skipped without an error
                // entry, and so are properties without a SavedAttributeBase.
                if (prop != null)
                {
                    // 格納対象属性の捜査
                    var attrs = prop.GetCustomAttributes(typeof(SavedAttributeBase), false);
                    // Only the first attribute is acted on: the break after the try ends the loop
                    // whether or not the read succeeded.
                    foreach (SavedAttributeBase at in attrs)
                    {
                        // Any failure for this property, whether from reflection, conversion or
                        // creation, is caught below so the remaining elements are still read.
                        try
                        {
                            // プロパティからインスタンスを参照
                            var instance = targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, myobject, null, System.Globalization.CultureInfo.InvariantCulture);
                            // A list property is filled in place through its getter and never
                            // replaced, so the target must already hold a list instance. If the
                            // getter returns null, this branch is skipped and the element falls
                            // through to the later branches.
                            if (instance != null && typeof(System.Collections.IList).IsAssignableFrom(instance.GetType()))
                            {
                                var ilist = (System.Collections.IList)instance;
                                // Clearing first makes the stored items replace, not extend, the
                                // current contents, so an element with no item children leaves the
                                // list empty.
                                ilist.Clear();

                                if (navigator.HasChildren)
                                {
                                    // A separate navigator walks the items so the outer one stays
                                    // on the property element for its own MoveToNext.
                                    var innernavi = navigator.CreateNavigator();
                                    innernavi.MoveToFirstChild();
                                    do
                                    {
                                        try
                                        {
                                            object append;
                                            // Handled items are always created anew from
                                            // TargetClass or DefaultCreate, then filled
                                            // recursively before being added.
                                            if (at.Handling != InstanceHandling.None)
                                            {
                                                // オブジェクト生成
                                                append = CreateInstance(innernavi, at.DefaultCreate);

                                                // プロパティ読み込み
                                                ReadProperty(append, innernavi, errors);
                                            }
                                            else if (at.Converter != null)
                                            {
                                                var converter = (IValueConverter)Activator.CreateInstance(at.Converter);
                                                // Value is the element's text content, here the text
                                                // written by ConvertBack during the dump. targetType
                                                // is passed as object, so the converter alone
                                                // decides the result type.
                                                append = converter.Convert(innernavi.Value, typeof(object), null, CultureInfo.InvariantCulture);
                                            } else {
                                                // Without handling or a converter, the item is added
                                                // as its raw string, so lists of other element types
                                                // need a converter.
                                                append = innernavi.Value;
                                            }

                                            ilist.Add(append);
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failing item is logged and skipped, and later
                                            // items are still read.
                                            if (errors != null)
                                            {
                                                errors.Add(ex.ToString());
                                            }
                                        }
                                    }while (innernavi.MoveToNext());
                                }
                            }
                            else if (at.Handling != InstanceHandling.None)
                            {
                                object holder;
                                // StoredCreateObject assigns a new instance to the property before
                                // filling it. StoredExistObject only calls the getter and fills
                                // that instance.
                                if (at.Handling == InstanceHandling.StoredCreateObject)
                                {
                                    // オブジェクト生成
                                    holder = CreateInstance(navigator, at.DefaultCreate);

                                    // 生成したオブジェクトを設定
                                    targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { holder }, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    // If the getter returns null, the recursive call throws
                                    // ArgumentNullException, which the catch below records in
                                    // errors.
                                    holder = targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, myobject, null, System.Globalization.CultureInfo.InvariantCulture);
                                }

                                // プロパティ読み込み
                                ReadProperty(holder, navigator, errors);
                            } else  if( at.Converter != null )
                            {
                                // The converted value goes to the setter exactly as Convert
                                // returns it.
                                var converter = (IValueConverter)Activator.CreateInstance(at.Converter);
                                var outobject = converter.Convert(navigator.Value, typeof(object), null, CultureInfo.InvariantCulture);

                                targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { outobject }, System.Globalization.CultureInfo.InvariantCulture);
                            } else {
                                // The raw string is passed to the setter, so a property of another
                                // type needs a Converter to receive a matching value.
                                targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { navigator.Value }, System.Globalization.CultureInfo.InvariantCulture);
                                
                            }
                        }
                        catch( Exception ex )
                        {
                            if (errors != null)
                            {
                                errors.Add(ex.ToString());
                            }
                        }
                        break;
                    }
                }
            }while( navigator.MoveToNext() );
        }

        /// <summary>
        /// ファイルからプロパティを読み取る
        /// </summary>
        /// <param name="myobject">値を設定するオブジェクト</param>
        /// <param name="element">プロパティを格納しているエレメント</param>
        /// <param name="errors">読み込みに失敗したプロパティの情報を格納するリスト</param>
        /// <param name="dispatcher">オブジェクトへのアクセスを行うディスパッチャ</param>
        /// <remarks>
        /// XMLから値を取得しPropertyに設定する
        /// 
        /// ・オブジェクトが変換出来ないものだったら文句垂れますのでログチェックすること
        /// ・ターゲットが持ってないプロパティは黙殺しますのでログチェックしてください
        /// 
        /// ReadPropertyは非同期では使えないので、ディスパッチャ経由でアクセスするメソッドを作った
        /// </remarks>
        public static void ReadPropertyAsync(object myobject, IXPathNavigable element, List<string> errors, System.Windows.Threading.Dispatcher dispatcher)
        {
            // Keeps the traversal and branch order of ReadProperty. Every access to the target
            // objects runs through dispatcher.Invoke at Background priority: property gets and
            // sets, list Clear and Add, Convert and instance creation. XML navigation and
            // recursion stay on the calling thread, and dispatcher must be non-null.
            if (myobject == null)
            {
                throw new ArgumentNullException("myobject");
            }
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var navigator = element.CreateNavigator();

            var targettype = myobject.GetType();
            if (!navigator.HasChildren)
            {
                return;
            }

            navigator.MoveToFirstChild();
            do
            {
                // 対象データのプロパティ名の取得
                var prop = targettype.GetProperty(navigator.LocalName);
                if (prop != null)
                {
                    // 格納対象属性の捜査
                    var attrs = prop.GetCustomAttributes(typeof(SavedAttributeBase), false);
                    foreach (SavedAttributeBase at in attrs)
                    {
                        try
                        {
                            // プロパティからインスタンスを参照
                            object instance = null;
                            // Invoke is synchronous, so the local assigned inside the delegate is
                            // set when the next line reads it. An exception thrown inside is
                            // rethrown here and caught below.
                            dispatcher.Invoke(new Action(() => {
                                instance = targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, myobject, null, System.Globalization.CultureInfo.InvariantCulture);
                            }), System.Windows.Threading.DispatcherPriority.Background, null);

                            if (instance != null && typeof(System.Collections.IList).IsAssignableFrom(instance.GetType()))
                            {
                                var ilist = (System.Collections.IList)instance;

                                // Clear runs on the dispatcher thread, like every other mutation
                                // of the list.
                                dispatcher.Invoke(new Action(() => {
                                    ilist.Clear();
                                }), System.Windows.Threading.DispatcherPriority.Background, null);
                                
                                if (navigator.HasChildren)
                                {
                                    var innernavi = navigator.CreateNavigator();
                                    innernavi.MoveToFirstChild();
                                    do
                                    {
                                        try
                                        {
                                            object append = null;
                                            if (at.Handling != InstanceHandling.None)
                                            {
                                                // オブジェクト生成
                                                dispatcher.Invoke(
                                                    new Action(() =>
                                                    {
                                                        // Only the creation is marshalled. The recursive
                                                        // call below runs on this thread and marshals its
                                                        // own accesses.
                                                        append = CreateInstance(innernavi, at.DefaultCreate);
                                                    }), System.Windows.Threading.DispatcherPriority.Background, null);

                                                // プロパティ読み込み
                                                ReadPropertyAsync(append, innernavi, errors, dispatcher);
                                            }
                                            else if (at.Converter != null)
                                            {
                                                // The converter is constructed on the calling
                                                // thread, but its Convert runs on the dispatcher
                                                // thread.
                                                var converter = (IValueConverter)Activator.CreateInstance(at.Converter);
                                                dispatcher.Invoke(
                                                    new Action(() =>
                                                    {
                                                        append = converter.Convert(innernavi.Value, typeof(object), null, CultureInfo.InvariantCulture);
                                                    }), System.Windows.Threading.DispatcherPriority.Background, null);

                                            }
                                            else
                                            {
                                                // The raw string touches no target object, so it is
                                                // taken without the dispatcher.
                                                append = innernavi.Value;
                                            }

                                            dispatcher.Invoke(
                                                 new Action(() =>
                                                 {
                                                     ilist.Add(append);
                                                 }), System.Windows.Threading.DispatcherPriority.Background, null);
                                        }
                                        catch (Exception ex)
                                        {
                                            if (errors != null)
                                            {
                                                errors.Add(ex.ToString());
                                            }
                                        }
                                    } while (innernavi.MoveToNext());
                                }
                            }
                            else if (at.Handling != InstanceHandling.None)
                            {
                                object target = null;
                                // Creation and the setter call, or the getter for
                                // StoredExistObject, run in one Invoke, so the instance is in
                                // place before the recursion reads into it.
                                dispatcher.Invoke(new Action(() => {
                                    if (at.Handling == InstanceHandling.StoredCreateObject)
                                    {
                                        // オブジェクト生成
                                        target = CreateInstance(navigator, at.DefaultCreate);

                                        // 生成したオブジェクトを設定
                                        targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { target }, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        target = targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, myobject, null, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                }), System.Windows.Threading.DispatcherPriority.Background, null);

                                // プロパティ読み込み
                                ReadPropertyAsync(target, navigator, errors, dispatcher);
                            }
                            else if(at.Converter != null )
                            {
                                // Here the converter is both constructed and used on the
                                // dispatcher thread, unlike in the list-item case.
                                dispatcher.Invoke( new Action(
                                    () =>
                                    {
                                        var converter = (IValueConverter)Activator.CreateInstance(at.Converter);
                                        var outobject = converter.Convert(navigator.Value, typeof(object), null, CultureInfo.InvariantCulture);

                                       targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { outobject }, System.Globalization.CultureInfo.InvariantCulture);
                                    }), System.Windows.Threading.DispatcherPriority.Background, null);
                            }
                            else
                            {
                                // The delegate reads navigator.Value when it runs. Because Invoke
                                // waits for it, the navigator has not yet moved on.
                                dispatcher.Invoke(
                                    new Action(() =>
                                    {
                                        targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { navigator.Value }, System.Globalization.CultureInfo.InvariantCulture);
                                    }), System.Windows.Threading.DispatcherPriority.Background, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (errors != null)
                            {
                                errors.Add(ex.ToString());
                            }
                        }
                        break;
                    }
                }
            } while (navigator.MoveToNext());
        }

        /// <summary>
        /// ファイルからプロパティを読み取る(拡張機能付き)
        /// </summary>
        /// <param name="myobject">値を設定するオブジェクト</param>
        /// <param name="element">プロパティを格納しているエレメント</param>
        /// <param name="errors">読み込みに失敗したプロパティの情報を格納するリスト</param>
        /// <remarks>
        /// XMLから値を取得しPropertyに設定する
        /// 
        /// ・オブジェクトが変換出来ないものだったら文句垂れますのでログチェックすること
        /// ・ターゲットが持ってないプロパティは黙殺しますのでログチェックしてください
        /// 
        /// ・アトリビュートで出力されてるものも、同じように出力するように実装
        /// </remarks>
        public static void ReadPropertyExt(object myobject, IXPathNavigable element, List<string> errors)
        {
            // Extends ReadProperty by first mapping the element's XML attributes to properties,
            // then reading child elements as ReadProperty does. Recursion goes through
            // ReadPropertyExt, so nested objects get their attributes read too.
            if (myobject == null)
            {
                throw new ArgumentNullException("myobject");
            }
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var navigator = element.CreateNavigator();
            var targettype = myobject.GetType();

            // もしアトリビュートを持っているなら、アトリビュートを展開する
            if (navigator.HasAttributes)
            {
                // A separate navigator walks the attributes, leaving the main one on the element
                // for the child pass.
                var attrnavi = navigator.CreateNavigator();
                attrnavi.MoveToFirstAttribute();

                do
                {
                    // 対象データのプロパティ名の取得
                    var prop = targettype.GetProperty(attrnavi.LocalName);
                    // Attribute names are matched to public properties like element names,
                    // TargetClass included, and unmatched attributes are ignored.
                    if (prop != null)
                    {
                        // 格納対象属性の捜査
                        var attrs = prop.GetCustomAttributes(typeof(SavedAttributeBase), false);
                        foreach (SavedAttributeBase at in attrs)
                        {
                            try
                            {
                                // Attributes hold only text, so Handling is not consulted. The
                                // value goes through the Converter when one is set, else to the
                                // setter as a string; for example, <Node Name="x"> sets a [Saved]
                                // string property Name to "x".
                                if (at.Converter != null)
                                {
                                    var converter = (IValueConverter)Activator.CreateInstance(at.Converter);
                                    var outobject = converter.Convert(attrnavi.Value, typeof(object), null, CultureInfo.InvariantCulture);

                                    targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { outobject }, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { attrnavi.Value }, System.Globalization.CultureInfo.InvariantCulture);

                                }
                            }
                            catch (Exception ex)
                            {
                                if (errors != null)
                                {
                                    errors.Add(ex.ToString());
                                }
                            }
                            // As with elements, only the first attribute of the property is
                            // applied.
                            break;
                        }
                    }
                }while (attrnavi.MoveToNextAttribute());
            }

            // これより下はアトリビュートと要素、両方を持っていた場合
            // 要素をより優先するようになる
            if (!navigator.HasChildren)
            {
                // Child elements are read after the attributes, so when a property appears as
                // both, the element's value is the one that remains.
                return;
            }

            navigator.MoveToFirstChild();
            do
            {
                // 対象データのプロパティ名の取得
                var prop = targettype.GetProperty(navigator.LocalName);
                if (prop != null)
                {
                    // 格納対象属性の捜査
                    var attrs = prop.GetCustomAttributes(typeof(SavedAttributeBase), false);
                    foreach (SavedAttributeBase at in attrs)
                    {
                        try
                        {
                            // プロパティからインスタンスを参照
                            var instance = targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, myobject, null, System.Globalization.CultureInfo.InvariantCulture);
                            // Each branch from here mirrors ReadProperty, except that nested
                            // objects and handled list items recurse into ReadPropertyExt.
                            if (instance != null && typeof(System.Collections.IList).IsAssignableFrom(instance.GetType()))
                            {
                                var ilist = (System.Collections.IList)instance;
                                ilist.Clear();

                                if (navigator.HasChildren)
                                {
                                    var innernavi = navigator.CreateNavigator();
                                    innernavi.MoveToFirstChild();
                                    do
                                    {
                                        try
                                        {
                                            object append;
                                            // The recursive call also applies the item element's
                                            // own attributes, TargetClass among them, to the new
                                            // item's properties.
                                            if (at.Handling != InstanceHandling.None)
                                            {
                                                // オブジェクト生成
                                                append = CreateInstance(innernavi, at.DefaultCreate);

                                                // プロパティ読み込み
                                                ReadPropertyExt(append, innernavi, errors);
                                            }
                                            else if (at.Converter != null)
                                            {
                                                var converter = (IValueConverter)Activator.CreateInstance(at.Converter);
                                                append = converter.Convert(innernavi.Value, typeof(object), null, CultureInfo.InvariantCulture);
                                            }
                                            else
                                            {
                                                append = innernavi.Value;
                                            }

                                            ilist.Add(append);
                                        }
                                        catch (Exception ex)
                                        {
                                            if (errors != null)
                                            {
                                                errors.Add(ex.ToString());
                                            }
                                        }
                                    } while (innernavi.MoveToNext());
                                }
                            }
                            else if (at.Handling != InstanceHandling.None)
                            {
                                object holder;
                                // The recursive call then applies this property element's
                                // attributes, including TargetClass, to the holder's properties.
                                if (at.Handling == InstanceHandling.StoredCreateObject)
                                {
                                    // オブジェクト生成
                                    holder = CreateInstance(navigator, at.DefaultCreate);

                                    // 生成したオブジェクトを設定
                                    targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { holder }, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    holder = targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, myobject, null, System.Globalization.CultureInfo.InvariantCulture);
                                }

                                // プロパティ読み込み
                                ReadPropertyExt(holder, navigator, errors);
                            }
                            else if (at.Converter != null)
                            {
                                var converter = (IValueConverter)Activator.CreateInstance(at.Converter);
                                var outobject = converter.Convert(navigator.Value, typeof(object), null, CultureInfo.InvariantCulture);

                                targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { outobject }, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                targettype.InvokeMember(prop.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, null, myobject, new[] { navigator.Value }, System.Globalization.CultureInfo.InvariantCulture);

                            }
                        }
                        catch (Exception ex)
                        {
                            if (errors != null)
                            {
                                errors.Add(ex.ToString());
                            }
                        }
                        break;
                    }
                }
            } while (navigator.MoveToNext());
        }

        /// <summary>
        /// 要素からアトリビュートを取得する
        /// </summary>
        /// <param name="elm"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static string GetAttribute(IXPathNavigable elm, string tag)
        {
            // Looks the attribute up in no namespace; XPathNavigator.GetAttribute returns an empty
            // string when it is absent.
            var nav = elm.CreateNavigator();
            return nav.GetAttribute(tag, "");
        }
    }
}
