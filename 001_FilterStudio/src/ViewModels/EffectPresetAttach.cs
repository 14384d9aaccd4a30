/*
 * Loads effect presets from XML into lists of EffectPresetViewModel, and writes a user list back
 * out in the same layout. The static AddPresets reads the root's ApplicationVersion attribute and
 * compares it with the running product version. If the file comes from a newer version, it shows a
 * dialog and stops. Otherwise it turns each Preset child of an EffectPresets root into a view
 * model. The default plugin reads an embedded resource and the user plugin reads a file under the
 * roaming application data folder. Each keeps its own static cache, built on first access to
 * Presets, and records the load result in its own static IsSuccess. PresetEffect reads PresetValue
 * children first and then applies Max and Min values to the matching entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quarovan.WPFLib.Common.PhotoMovie;
using FilterStudio.Properties;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Quarovan.WPFLib.Common;
using System.Reflection;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// プリセット用のプラグイン
    /// <remarks>すべてのプリセット用のプラグインインターフェイスはここから派生するものとする</remarks>
    /// </summary>
    public abstract class EffectPresetAttach : IBasicPlugin
    {
        /// <summary>
        /// Each derived class decides where its list comes from; both shown here share one static
        /// list across all instances.
        /// </summary>
        public abstract List<EffectPresetViewModel> Presets { get; }

        public EffectPresetAttach()
        { }
        
        public Assembly Asm { get; set; }

        /// <summary>
        /// プラグインの機能説明
        /// </summary>
        public virtual string Info
        {
            get {
                return "";
            }
        }

        /// <summary>
        /// プラグインの名前
        /// </summary>
        public virtual string Name
        {
            get {
                return "";
            }
        }

        public object[] Params
        {
            get { return null; }
        }

        /// <summary>
        /// ユーザーカスタムの規定ではなく当該バージョンで定められたプリセットを読み込むのを防止する
        /// </summary>
        /// <param name="ver">プリセットファイルのバージョン番号</param>
        /// <returns>エラーの場合false</returns>
        protected static bool VersionCheck(string ver)
        {
            // A missing version attribute is accepted, so files without one always load.
            if (string.IsNullOrEmpty(ver)) return true;

            var fileVer = ver;

            var fileArray = fileVer.Split('.');
            var asmVer = System.Windows.Forms.Application.ProductVersion;
            var asmArray = asmVer.Split('.');
            // Versions that do not have exactly four dot-separated parts are accepted without
            // comparison; a non-numeric major or minor part makes int.Parse throw.
            if (fileArray.Length != 4 || asmArray.Length != 4) return true;

            var vfileMajor = int.Parse(fileArray[0]);
            var vasmMajor = int.Parse(asmArray[0]);
            var vfileMinor = int.Parse(fileArray[1]);
            var vasmMinor = int.Parse(asmArray[1]);

            if (vfileMajor > vasmMajor) return false;

            if (vfileMajor == vasmMajor && vfileMinor > vasmMinor) return false;

            return true;
        }

        /// <summary>
        /// 小中プリセット情報からプリセットを読み込む
        /// </summary>
        public static bool AddPresets(IList<EffectPresetViewModel> list
            , Stream stream)
        {
            // A null stream adds nothing and still reports success.
            if (stream != null)
            {
                // Disposing the StreamReader also closes the passed stream, so callers must not
                // reuse it afterwards.
                using (StreamReader sr = new StreamReader(stream))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external DTDs or entities referenced by the file are not
                    // fetched during Load.
                    doc.XmlResolver = null;
                    doc.Load(sr);
                    XmlElement root = doc.DocumentElement;

                    XPathNavigator nav = root.CreateNavigator();
                    string fileVerStr = nav.GetAttribute("ApplicationVersion", string.Empty);
                    
                    // The version is read from the root whatever its name, so a rejected file
                    // shows a modal dialog and returns false before any preset is added.
                    if (!VersionCheck(fileVerStr))
                    {
                        var info = new InformationWindowViewModel();
                        info.Title = Resources.Alert_PresetLoad_OldAppVersion;
                        info.Information = Resources.title_CurrentVersion + System.Windows.Forms.Application.ProductVersion + "\n" + Resources.title_UserStyleVersion + fileVerStr;
                        IlleigalVersionWindow win = new IlleigalVersionWindow(null, info);
                        win.ShowDialog();
                        return false;
                    }

                    // Any other root name is ignored, and the method returns true with nothing
                    // added.
                    if (root.LocalName == "EffectPresets")
                    {
                        XPathNavigator xpe = root.CreateNavigator();
                        if (xpe.MoveToFirstChild())
                        {
                            do
                            {
                                // Only direct children named Preset are read; each one's navigator
                                // is handed to the view model to fill itself.
                                if (xpe.LocalName == "Preset")
                                {
                                    var newPreset = new EffectPresetViewModel();
                                    newPreset.Attach(xpe);
                                    list.Add(newPreset);
                                }
                            } while (xpe.MoveToNext());
                        }
                    }
                }
            }
            return true;
        }
    }

    public class DefaultEffectPresetAttach : EffectPresetAttach
    {
        /// <summary>
        /// Shared by every instance of this class; it is separate from the user class's cache.
        /// </summary>
        private static List<EffectPresetViewModel> _presets = null;

        static bool AddPresets()
        {
            // Presets only calls this while the cache is null, so this early false is not reached
            // from there.
            if (_presets != null) return false;

            // The list is created before loading, so a rejected or empty file still leaves a
            // non-null empty list and later calls do not retry.
            _presets = new List<EffectPresetViewModel>();

            Stream xmlStream = ObjectCreator.GetSystemResource("FilterStudio.XAML.EffectPreset.xml");
            return AddPresets(_presets, xmlStream); 
        }

        public override string Info
        {
            get
            {
                return "基本的なプリセットの設定用プラグイン";
            }
        }

        public override string Name
        {
            get
            {
                return "基本プリセット";
            }
        }

        /// <summary>
        /// Stays false until the first Presets access, then holds the result of that one load.
        /// </summary>
        public static bool IsSuccess { get; set; } = false;

        public override List<EffectPresetViewModel> Presets
        {
            get
            {
                if (_presets == null)
                {
                    IsSuccess = AddPresets();
                }
                return _presets;
            }
        }
    }

    public class UserCustomPresetAttach : EffectPresetAttach, IAutoRegistCanceled
    {
        #region element name
        static readonly string _versionattribute = "ApplicationVersion";
        static readonly string _roottag = "EffectPresets";
        static readonly string _listtag = "Preset";
        static readonly string _effecttag = "Effect";
        static readonly string _valuetag = "PresetValue";
        /// <summary>
        /// Relative folder combined with the roaming application data path for both reading and
        /// writing.
        /// </summary>
        static readonly string _myfolder = @"Quarovan\FilterStudio";
        static readonly string _myfile = "UserCustomPreset.xml";
        #endregion

        static List<EffectPresetViewModel> _presets = null;

        static bool AddPresets()
        {
            if (_presets != null) return false;

            _presets = new List<EffectPresetViewModel>();

            var appdata = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var xmlFilePath = Path.Combine(appdata, _myfolder, _myfile);
            FileStream userelements = null;
            try
            {
                // FileMode.Open throws when the file is absent. A missing file or folder is
                // treated as success with an empty list, and other I/O errors propagate.
                userelements = new FileStream(xmlFilePath, FileMode.Open);
                return AddPresets(_presets, userelements);
            }
            catch (FileNotFoundException)
            { }
            catch (DirectoryNotFoundException)
            { }
            finally
            {
                // The stream is already closed through the reader on the normal path; disposing a
                // FileStream again has no effect.
                if (userelements != null) userelements.Dispose();
            }
            return true;
        }

        
        public UserCustomPresetAttach()
        { }

        public static void Output(IList<EffectPresetViewModel> list)
        {
            var appdata = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var xmlFilePath = Path.Combine(appdata, _myfolder, _myfile);
            // The folder is created first so Save does not fail on a first run; CreateDirectory
            // does nothing if it already exists.
            Directory.CreateDirectory(Path.Combine(appdata, _myfolder));
            Output(xmlFilePath, list);
        }

        /// <summary>
        /// Writes the same element and attribute names that AddPresets and PresetEffect.Attach
        /// read. Stamping the current product version means a file written here always passes
        /// VersionCheck in this build.
        /// </summary>
        public static void Output(string filename, IList<EffectPresetViewModel> list)
        {
            XmlDocument doc = new XmlDocument();
            var decl = doc.CreateXmlDeclaration("1.0", null, null);
            decl.Encoding = "UTF-8";
            decl.Standalone = "yes";

            var root = doc.CreateElement(_roottag);
            var rootNav = root.CreateNavigator();
            rootNav.CreateAttribute(null, _versionattribute, null, System.Windows.Forms.Application.ProductVersion);
            
            // The declaration is appended before the root so it stays the first node of the
            // document.
            doc.AppendChild(decl);
            foreach (var preset in list)
            {
                var preElm = doc.CreateElement(_listtag);
                var preNav = preElm.CreateNavigator();
                preNav.CreateAttribute(null, "Name", null, preset.Name);

                foreach (var filter in preset.Effects)
                {
                    var filterElm = doc.CreateElement(_effecttag);
                    var fNav = filterElm.CreateNavigator();
                    fNav.CreateAttribute(null, "Target", null, filter.Target);

                    foreach (var val in filter.Values)
                    {
                        var valelm = doc.CreateElement(_valuetag);
                        var valNav = valelm.CreateNavigator();
                        valNav.CreateAttribute(null, "Effect", null, val.Effect);
                        valNav.CreateAttribute(null, "Target", null, val.Target);
                        valNav.CreateAttribute(null, "Value", null, val.Value);

                        filterElm.AppendChild(valelm);
                    }

                    preElm.AppendChild(filterElm);
                }

                root.AppendChild(preElm);
            }
            doc.AppendChild(root);
            // With whitespace not preserved, XmlDocument.Save writes the output indented.
            doc.PreserveWhitespace = false;
            doc.Save(filename);
        }

        /// <summary>
        /// Writes the cached user list to the default file under application data.
        /// </summary>
        public static void Output()
        {
            Output(_presets);
        }

        public override List<EffectPresetViewModel> Presets
        {
            get
            {
                if (_presets == null)
                {
                    // The first access loads the file and sets IsSuccess; later accesses return
                    // the same list object, so edits to it are what Output() saves.
                    IsSuccess = AddPresets();
                }
                return _presets;
            }
        }

        /// <summary>
        /// Gives static access to the same cache as Presets without needing a plugin instance.
        /// </summary>
        public static List<EffectPresetViewModel> SingletonPresets
        {
            get
            {
                if (_presets == null)
                {
                    IsSuccess = AddPresets();
                }
                return _presets;
            }
        }

        public static bool IsSuccess { get; set; } = false;

        public override string Info
        {
            get
            {
                return "ユーザカスタム設定用プラグイン";
            }
        }

        public override string Name
        {
            get
            {
                return "ユーザカスタムプリセット";
            }
        }
    }

    /// <summary>
    /// プリセットエフェクトの情報
    /// <remarks>このクラスにより、プリセットファイルが作成、読み込み可能となる。</remarks>
    /// </summary>
    public class PresetEffect
    {
        public string Target { get; set; }

        /// <summary>
        /// 設定すべきプリセット情報
        /// </summary>
        public List<PresetValue> Values { get; private set; }

        public string AttachedEffect { get; set; }

        public PresetEffect()
        {
            Values = new List<PresetValue>();
        }

        /// <summary>
        /// Two passes are needed because Max and Min look up entries already in Values. This lets a
        /// MaxPresetValue placed before its PresetValue in the file still find its match.
        /// </summary>
        public void Attach(IXPathNavigable elm)
        {
            EffectPresetViewModel.AttachAttribute(this, elm);
            var nav = elm.CreateNavigator();
            if (nav.MoveToFirstChild())
            {
                do
                {
                    if (nav.NodeType == XPathNodeType.Element)
                    {
                        if (nav.LocalName == "PresetValue")
                        {
                            var preset = new PresetValue();
                            preset.Attach(nav);
                            Values.Add(preset);
                        }
                    }
                } while (nav.MoveToNext());
            }

            nav = elm.CreateNavigator();
            if (nav.MoveToFirstChild())
            {
                do
                {
                    if (nav.NodeType == XPathNodeType.Element)
                    {
                        if (nav.LocalName == "MaxPresetValue")
                        {
                            var preset = new PresetValue();
                            preset.Attach(nav);
                            var n = SearchPreset(preset.Effect, preset.Target);
                            // A Max or Min with no PresetValue of the same Effect and Target is
                            // dropped.
                            if (n != null)
                            {
                                n.Max = preset.Value;
                            }
                        }
                        else if (nav.LocalName == "MinPresetValue")
                        {
                            var preset = new PresetValue();
                            preset.Attach(nav);
                            var n = SearchPreset(preset.Effect, preset.Target);
                            if (n != null)
                            {
                                n.Min = preset.Value;
                            }
                        }
                    }
                } while (nav.MoveToNext());
            }
        }

        /// <summary>
        /// Returns the first entry whose Target and Effect both match, so with duplicates only the
        /// earliest gets the Max or Min.
        /// </summary>
        private PresetValue SearchPreset(string effect, string target)
        {
            foreach (var pre in Values)
            {
                if (pre.Target == target && pre.Effect == effect) return pre;
            }
            return null;
        }
    }
}
