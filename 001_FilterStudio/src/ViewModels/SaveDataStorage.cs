/*
 * Saves a main view model's sound and movie settings and its effect tips to an XML file, and loads
 * them back. Export writes a root element carrying the application version, a BasicData section
 * that SerializeSupport fills from this object's two settings properties, and an EffectTips
 * section in which each tip holds its effects, or an image transform when it has no target effect,
 * plus its states with one value per edited parameter. Import loads and checks the file and reads
 * it back into fresh settings objects and EffectTipStorage items. It changes the view model only
 * after every check has passed. Both public methods replace SoundSetting and MovieSetting, so the
 * instance keeps the settings from its last call until it is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.XPath;
using Telerik.Windows.Controls;

using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Control.PhotoMovie;
using Quarovan.WPFLib.ViewModels;
using FilterStudio.Properties;

namespace FilterStudio.ViewModels
{
    /// <summary>
    /// Carries the settings view models between a MainViewModel and the file; it is disposable
    /// because MovieSetting is.
    /// </summary>
    public class SaveDataStorage : IDisposable
    {
        ~SaveDataStorage()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(false);
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the disposing path does work. MovieSetting is disposed and then nulled, so a second
        /// call skips it; SoundSetting is not disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Add Dispose process.
            if (disposing)
            {
                if (MovieSetting != null)
                {
                    this.MovieSetting.Dispose();
                    this.MovieSetting = null;
                }
            }
        }

        /// <summary>
        /// Both public methods set these two properties from the view model before SerializeSupport
        /// dumps or reads this object.
        /// </summary>
        [SavedElement]
        public SoundSettingViewModel SoundSetting { get; private set; }
        [SavedElement]
        public MovieSettingViewModel MovieSetting { get; private set; }

        /// <summary>
        /// These names make up the file format, and Import matches elements by them. Renaming one
        /// stops files written under the old name from loading.
        /// </summary>
        private string XmlRootTag { get { return "FilterFineDay"; } }
        private string SerializeTag { get { return "BasicData"; } }
        private string EffectTipsTag { get { return "EffectTips"; } }
        private string EffectTipTag { get { return "EffectTip"; } }
        private string EffectsTag { get { return "Effects"; } }
        private string EffectTag { get { return "Effect"; } }
        private string StatesTag { get { return "States"; } }
        private string StateTag { get { return "State"; } }
        private string ValueTag { get { return "Value"; } }
        private string ImageTag { get { return "Image"; } }
        private string VersionAttributeTag { get { return "ApplicationVersion"; } }

        /// <summary>
        /// Writes one State element with its timing attributes and a Value child for each non-null
        /// parameter entry of each named target. param is indexed by target position, so param[i]
        /// belongs to vm.Targets[i].
        /// </summary>
        protected void Export(EffectStateViewModel vm, Hashtable[] param, IXPathNavigable elm, XmlDocument xmldoc)
        {
            var ex = elm.CreateNavigator();
            var elmst = xmldoc.CreateElement(StateTag);
            var exst = elmst.CreateNavigator();

            // The invariant culture keeps the ratio's decimal separator the same in every locale;
            // EasingParam uses its default ToString.
            exst.CreateAttribute(null, "StateTimeRatio", null, vm.StateTimeRatio.ToString(CultureInfo.InvariantCulture));
            exst.CreateAttribute(null, "EasingParam", null, vm.EasingParam.ToString());

            int idx = 0;
            foreach (var effect in vm.Targets)
            {
                var key = effect.GetPropValue("ObjectName") as string;
                if (!string.IsNullOrEmpty(key))
                {
                    var peffect = param[idx];

                    foreach (var pitem in peffect)
                    {
                        var p = (DictionaryEntry)pitem;
                        var paramname = p.Key as string;
                        // Entries whose key is not a string, or whose value is null, produce no
                        // Value element.
                        if (paramname == null || p.Value == null)
                            continue;

                        var conv = effect.GetPropConverter(paramname);
                        var value = effect.GetPropValue(paramname);
                        var elmv = xmldoc.CreateElement(ValueTag);
                        var exv = elmv.CreateNavigator();
                        exv.CreateAttribute(null, "Effect", null, key);
                        exv.CreateAttribute(null, "Target", null, paramname);
                        // The property's own converter turns the current value into text, so the
                        // file holds the same form the converter reads back.
                        exv.CreateAttribute(null, "Value", null, (string)conv.ConvertBack(value, typeof(string), null, CultureInfo.InvariantCulture));
                        exst.AppendChild(exv);
                    }
                }
                // The index advances even for targets without an ObjectName. For Targets [unnamed,
                // B], B is still paired with param[1].
                ++idx;
            }
            ex.AppendChild(exst);
        }
        /// <summary>
        /// These base image transform properties become attributes of the Image element written for
        /// tips with no target effect.
        /// </summary>
        private static string[] _imageoutputprops = { "BaseImageScale", "BaseImageTranslate", "BaseImageRotate" };
        protected void ExportImage(PencilViewModelBase vm, IXPathNavigable elm, XmlDocument xmldoc)
        {
            var elmst = xmldoc.CreateElement(ImageTag);
            var exst = elmst.CreateNavigator();

            foreach (var propname in _imageoutputprops)
            {
                var conv = vm.GetPropConverter(propname);
                var value = (string)conv.ConvertBack(vm.GetPropValue(propname), typeof(string), null, CultureInfo.InvariantCulture);
                exst.CreateAttribute(null, propname, null, value);
            }
            var ex = elm.CreateNavigator();
           ex.AppendChild(exst);
        }
        /// <summary>
        /// Builds one EffectTip element whose Name attribute is the target effect, with an Effects
        /// child followed by a States child.
        /// </summary>
        protected void Export(EffectTipViewModel vm, IXPathNavigable elm, XmlDocument xmldoc)
        {
            var ex = elm.CreateNavigator();
            var elmtip = xmldoc.CreateElement(EffectTipTag);
            var extip = elmtip.CreateNavigator();

            var elm2 = xmldoc.CreateElement(EffectsTag);
            var effects = elm2.CreateNavigator();
            extip.CreateAttribute(null, "Name", null, vm.TargetEffect);
            // A tip with an empty target effect writes only the image transform of Effects[0], so
            // such a tip needs at least one effect.
            if (string.IsNullOrEmpty(vm.TargetEffect))
            {
                ExportImage(vm.Effects[0], effects, xmldoc);
            }
            else
            {
                foreach (var v in vm.Effects)
                {
                    // The Animations list is cleared on the clone rather than on v, so animations
                    // are left out of the file.
                    var v2 = v.Clone();
                    var anime = v2.GetPropValue("Animations") as IList;
                    if (anime != null)
                    {
                        anime.Clear();
                    }
                    v2.Output(effects, xmldoc);
                }
            }
            extip.AppendChild(effects);

            var elmst = xmldoc.CreateElement(StatesTag);
            var exst = elmst.CreateNavigator();

            foreach (var state in vm.EffectStateCollection)
            {
                // Every state receives the tip's EditHash, which Export(state) reads by target
                // position.
                Export(state, vm.EditHash, exst, xmldoc);
            }
            extip.AppendChild(exst);

            ex.AppendChild(extip);
        }

        /// <summary>
        /// Walks the direct children of the EffectTips element and parses each EffectTip into an
        /// EffectTipStorage. Other nodes are skipped, and an element with no children gives an
        /// empty list.
        /// </summary>
        protected IList<EffectTipStorage> Import(IXPathNavigable elm)
        {
            var result = new List<EffectTipStorage>();
            var ex = elm.CreateNavigator();
            if (!ex.MoveToFirstChild())
                return result;

            do
            {
                if (ex.LocalName == EffectTipTag)
                {
                    var ets = new EffectTipStorage();
                    ets.Import(ex);
                    result.Add(ets);
                }
            } while (ex.MoveToNext());
            return result;
        }

        /// <summary>
        /// Clears any source file that fails validation. A bad movie source is cleared quietly,
        /// with any CommonException message sent to the console. A bad sound source is cleared
        /// after a non-modal alert.
        /// </summary>
        private void CheckSources(MainViewModel vm)
        {
            bool good;
            if (!string.IsNullOrEmpty(MovieSetting.SourceFile))
            {
                try
                {
                    good = ImageValidator.IsValid(MovieSetting.SourceFile);
                    if (!good)
                    {
                        MovieSetting.SourceFile = "";
                    }
                }
                catch(CommonException ex)
                {
                    MovieSetting.SourceFile = "";
                    Console.WriteLine("CheckSources exception:" + ex.Message);
                }
            }
            if (!string.IsNullOrEmpty(SoundSetting.SourceFile))
            {
                try
                {
                    good = AudioValidator.IsValid(SoundSetting.SourceFile);
                    if (!good)
                    {
                        // Show does not block, so the import goes on with the sound source
                        // cleared.
                        var wnd = new AlertWindow(Application.Current.MainWindow, Resources.Alert_IlligalSoundFile, Resources.Header_Error + SoundSetting.SourceFile);
                        wnd.Show();
                        SoundSetting.SourceFile = "";
                    }
                }
                catch(CommonException ex)
                {
                    var wnd = new AlertWindow(Application.Current.MainWindow, Resources.Alert_IlligalSoundFile, ex.ToString());
                    wnd.Show();
                    SoundSetting.SourceFile = "";
                }
            }
        }
        
        /// <summary>
        /// The settings are taken from vm before DumpProperty runs, so BasicData holds the current
        /// values.
        /// </summary>
        public void Export(string filename, MainViewModel vm)
        {
            this.SoundSetting = vm.CreateViewModelObject(typeof(SoundSettingViewModel).Name) as SoundSettingViewModel;
            this.MovieSetting = new MovieSettingViewModel();
            this.SoundSetting.SetTargetValue(vm);
            this.MovieSetting.SetTargetValue(vm);
            
            var xmldoc = new XmlDocument();
            var decl = xmldoc.CreateXmlDeclaration("1.0", null, null);
            decl.Encoding = "UTF-8";
            decl.Standalone = "yes";
            var elm1 = xmldoc.CreateElement(XmlRootTag);
            var ex = elm1.CreateNavigator();
            // Import reads this attribute to refuse files written by a newer version.
            ex.CreateAttribute(null, VersionAttributeTag, null, System.Windows.Forms.Application.ProductVersion);

            xmldoc.AppendChild(decl);
            xmldoc.AppendChild(elm1);

            var elm2 = xmldoc.CreateElement(SerializeTag);
            elm1.AppendChild(elm2);

            SerializeSupport.DumpProperty(this, elm2, xmldoc);

            var elmtips = xmldoc.CreateElement(EffectTipsTag);

            foreach (var effect in vm.EffectTips)
            {
                this.Export(effect, elmtips, xmldoc);
            }
            elm1.AppendChild(elmtips);

            // Whitespace is not preserved, so the saved file is not laid out from whitespace
            // nodes.
            xmldoc.PreserveWhitespace = false;
            xmldoc.Save(filename);
        }
        /// <summary>
        /// False when the file was refused after its alert, and vm is left as it was
        /// </summary>
        public bool Import(string filename, MainViewModel vm)
        {
            // Settings objects are created and bound to vm here, but vm itself is not changed
            // until every check has passed.
            this.SoundSetting = vm.CreateViewModelObject(typeof(SoundSettingViewModel).Name) as SoundSettingViewModel;
            this.MovieSetting = new MovieSettingViewModel();
            var prop = new List<string>();
            IList<EffectTipStorage> effects = null;

            SoundSetting.SetTargetValue(vm);
            MovieSetting.SetTargetValue(vm);
            
            XmlDocument xmldoc = null;
            XmlElement elm1;
            try
            {
                xmldoc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the file are not fetched
                // while loading.
                xmldoc.XmlResolver = null;
                xmldoc.Load(filename);
                elm1 = xmldoc.DocumentElement;
                // Throwing inside the try sends a wrong root element to the same alert as a parse
                // failure.
                if (elm1 != null && elm1.LocalName != XmlRootTag)
                {
                    throw new ArgumentException("XML Document Root isn't <" + XmlRootTag + ">");
                }
            }
            catch (Exception e)
            {
                var wnd = new AlertWindow(Application.Current.MainWindow, Resources.Alert_IlligalTssFile, e.ToString());
                wnd.ShowDialog();
                return false;
            }

            elm1 = xmldoc.DocumentElement;
            var ex = elm1.CreateNavigator();
            // A file without a version attribute skips the version check.
            var ver = ex.GetAttribute(VersionAttributeTag, string.Empty);
            if (!string.IsNullOrEmpty(ver))
            {
                var t = System.Windows.Forms.Application.ProductVersion;
                var srcver = ver.Split('.');
                var curver = t.Split('.');
                if (srcver.Length == 4 && curver.Length == 4)
                {
                    bool good = true;

                    int src0, src1;
                    if (!int.TryParse(srcver[0], out src0) || !int.TryParse(srcver[1], out src1))
                    {
                        var wnd = new AlertWindow(Application.Current.MainWindow, Resources.Alert_IlligalTssFile, ver);
                        wnd.ShowDialog();
                        return false;
                    }
                    // Only the file's parts use TryParse; an unparsable file version is reported
                    // with an alert.
                    int cur0 = int.Parse(curver[0]);
                    int cur1 = int.Parse(curver[1]);
                    if (src0 > cur0) good = false;
                    else if (src0 == cur0 && src1 > cur1) good = false;

                    if (!good)
                    {
                        var ivvm = new InformationWindowViewModel();
                        ivvm.Title = Resources.Alert_CreateNewVersion;
                        ivvm.Information = Resources.title_CurrentVersion + System.Windows.Forms.Application.ProductVersion + "\n" + Resources.title_ImportDataVersion + ver;
                        var wnd = new IlleigalVersionWindow(Application.Current.MainWindow, ivvm);
                        wnd.ShowDialog();
                        return false;
                    }
                }
            }

            try
            {
                // GetElementsByTagName searches all descendants, so exactly one BasicData element
                // may appear anywhere under the root.
                var elns = xmldoc.DocumentElement.GetElementsByTagName(SerializeTag);
                if (elns.Count != 1) throw new ArgumentException("<" + SerializeTag + "> is illegal count");
                SerializeSupport.ReadProperty(this, elns[0], prop);
                // ReadProperty adds to prop the names it could not read, and only the first name
                // is shown.
                if (prop.Count != 0)
                {
                    var wnd = new AlertWindow(Application.Current.MainWindow, Resources.Alert_ReadPropertyError, prop[0]);
                    wnd.ShowDialog();
                    return false;
                }
                elns = xmldoc.DocumentElement.GetElementsByTagName(EffectTipsTag);
                if (elns.Count != 1) throw new ArgumentException("<" + EffectTipsTag + "> is illegal count");
                effects = this.Import(elns[0]);
            }
            catch (Exception e)
            {
                var wnd = new AlertWindow(Application.Current.MainWindow, Resources.Alert_IlligalTssFile, e.ToString());
                wnd.ShowDialog();
                return false;
            }

            // Sources are checked only after the whole file has parsed, so a refused file never
            // triggers the sound alert.
            CheckSources(vm);

            // InitializeEffect runs before the settings are written back to vm and before the
            // imported tips are added in file order.
            vm.InitializeEffect();
            SoundSetting.WriteBack(vm);
            MovieSetting.WriteBack(vm);

            if (effects != null)
            {
                foreach (var effect in effects)
                {
                    vm.AddEffect(effect);
                }
            }
            return true;
        }
    }
}
