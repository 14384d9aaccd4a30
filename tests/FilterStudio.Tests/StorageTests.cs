/*
 * Builds effect tabs for every plugin in the application assembly, as the application does, and
 * checks their values, the built-in presets, an old user preset and the storage of a tab in a
 * project. The static constructor registers the application assembly and loads each entry of the
 * embedded EffectResource.xml into Entries, keyed by its Name. CreateTab looks up the plugin's
 * UseEffectName there, fills the tab with clones of that entry's effects and then calls
 * Initialized. Listed picks a plugin the way the application lists it, and SetValues writes string
 * values into one effect of a tab by its ObjectName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using FilterStudio.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.Model.PhotoMovie;
using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Xunit;

namespace FilterStudio.Tests
{
    // Under Mono, FilterStudio's reads of Application.ProductVersion fail (its ThemeInfo attribute is PresentationFramework's),
    // so UserCustomPresetAttach.Output, EffectPresetAttach.VersionCheck/AddPresets and SaveDataStorage.Export/Import(file)
    // don't run here, nor do SerializeSupport and the value converters. These tests run the steps of those paths that load:
    // the preset elements AddPresets reads, the tabs MainViewModel.CreateEffect builds, the tab part of a project.
    public class StorageTests
    {
        /// <summary>
        /// Filled once by the static constructor and only read afterwards; each test clones the
        /// models it uses, so tests do not share view models.
        /// </summary>
        private static readonly Dictionary<string, BasicModelElement> Entries;

        // as App.OnStartup registers the application
        internal static void RegisterApplication()
        {
            // Tells the assembly handler where the FilterStudio models and view models are, so
            // they can be created by name.
            AssemblyHandler.AppendAddOn(new AssemblyInfo { TargetAssembly = typeof(PluginViewModel).Assembly, ModelNameSpace = "FilterStudio.Models", ViewModelNameSpace = "FilterStudio.ViewModels" });
        }

        /// <summary>
        /// ToDictionary throws if two entries share a Name, which would make every test in the
        /// class fail to initialize.
        /// </summary>
        static StorageTests()
        {
            RegisterApplication();
            // EffectResource.xml entries, read as ObjectCreator.AddResourceResource does (kept out of its shared registry)
            var nav = new XPathDocument(Resource("EffectResource.xml")).CreateNavigator();
            // Steps from the document to its root element, whose child elements are the entries.
            nav.MoveToChild(XPathNodeType.Element);
            Entries = nav.SelectChildren(XPathNodeType.Element).Cast<XPathNavigator>().ToDictionary(e => e.GetAttribute("Name", ""), e => ObjectCreator.CreateModel(e));
        }

        /// <summary>
        /// Embedded resources are named after the FilterStudio.XAML namespace, so EffectPreset.xml
        /// becomes FilterStudio.XAML.EffectPreset.xml.
        /// </summary>
        private static Stream Resource(string name)
        {
            return ObjectCreator.GetSystemResource("FilterStudio.XAML." + name);
        }

        private static IEnumerable<PluginViewModel> Plugins()
        {
            Type[] types;
            // When some types fail to load, ReflectionTypeLoadException still gives the loaded
            // ones, with null for the rest.
            try { types = typeof(PluginViewModel).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; }
            // The null filter keeps the types that failed to load out. Each plugin is created
            // through its parameterless constructor, and because the sequence is lazy, every
            // enumeration creates new instances.
            return types.Where(t => t != null && t.IsSubclassOf(typeof(PluginViewModel))).Select(t => (PluginViewModel)Activator.CreateInstance(t));
        }

        // as App.PluginAdd lists them
        private static PluginViewModel Listed(string uniquename)
        {
            // Returns null when no plugin matches and throws when more than one registered plugin
            // has the same UniqueName.
            return Plugins().SingleOrDefault(p => p.UniqueName == uniquename && !(p is IAutoRegistCanceled) && p.IsRegistration);
        }

        // as MainViewModel.CreateEffect builds it
        private static EffectTipViewModel CreateTab(PluginViewModel plugin)
        {
            // new XxxTip(null, plugin) compiled: reflection's argument check would load MainViewModel, which needs WPF
            var type = string.IsNullOrEmpty(plugin.EffectTipClassName) ? typeof(EffectTipViewModel) : typeof(PluginViewModel).Assembly.GetType(plugin.EffectTipClassName);
            var arg = Expression.Parameter(typeof(PluginViewModel));
            // Takes the constructor whose last parameter is the plugin; its first parameter gets a
            // null typed as that parameter, in place of the main view model.
            var ctor = type.GetConstructors().Single(c => c.GetParameters().Last().ParameterType == typeof(PluginViewModel));
            var tip = Expression.Lambda<Func<PluginViewModel, EffectTipViewModel>>(Expression.New(ctor, Expression.Constant(null, ctor.GetParameters()[0].ParameterType), arg), arg).Compile()(plugin);
            // Throws KeyNotFoundException if the plugin's effect name has no entry in
            // EffectResource.xml.
            foreach (var item in Entries[plugin.UseEffectName].GetAttribute("Effects").List)
            {
                var vm = ObjectCreator.CreateViewModel(item.TargetViewModel, null);
                vm.Attach(item.Clone());
                tip.Effects.Add(vm);
            }
            // Called only after every effect has been added, so the tab sets itself up with its
            // full effect list.
            tip.Initialized();
            return tip;
        }

        // as EffectPresetAttach.AddPresets reads a file that passed its version check
        private static List<EffectPresetViewModel> ReadPresets(Stream stream)
        {
            var doc = new XmlDocument();
            doc.Load(stream);
            // Fails the test at once when the root element is not EffectPresets.
            Assert.Equal("EffectPresets", doc.DocumentElement.LocalName);
            var list = new List<EffectPresetViewModel>();
            // Only the root's direct Preset children become presets.
            foreach (XmlElement elm in doc.DocumentElement.SelectNodes("Preset"))
            {
                var preset = new EffectPresetViewModel();
                preset.Attach(elm);
                list.Add(preset);
            }
            return list;
        }

        private static void SetValues(EffectTipViewModel tip, string effect, IEnumerable<KeyValuePair<string, string>> values)
        {
            // Single throws if no effect or more than one effect of the tab has this ObjectName.
            var vm = tip.Effects.Single(e => (string)e.GetPropValue("ObjectName") == effect);
            // The values are strings and are converted to each property's type by
            // SetPropValueConvert.
            foreach (var value in values) vm.SetPropValueConvert(value.Key, value.Value);
        }

        private class Storage : SaveDataStorage
        {
            /// <summary>
            /// Exports the tab under a new EffectTips element and imports it back from that same
            /// element, so a tab goes through the project XML without a file.
            /// </summary>
            public IList<EffectTipStorage> WriteAndRead(EffectTipViewModel tip)
            {
                var doc = new XmlDocument();
                var tips = doc.AppendChild(doc.CreateElement("EffectTips"));
                Export(tip, tips, doc);
                return Import(tips);
            }
        }

        [Fact]
        public void EveryPluginTabIsBuiltFromItsEffectEntryAndReachesItsValues()
        {
            foreach (var plugin in Plugins())
            {
                var tip = CreateTab(plugin);
                Assert.Equal(plugin.UniqueName, tip.TargetEffect);
                Assert.NotEmpty(tip.Effects);
                // Every effect must be an effect view model so that its values can be set.
                Assert.All(tip.Effects, e => Assert.IsAssignableFrom<EffectViewModelBase>(e));
                int changes = 0;
                foreach (var effect in tip.Effects) effect.PropertyChanged += (s, e) => changes++;
                var crossprocess = tip as CrossProcessEffectTip;
                // Selecting the first entry gives the cross-process tab something for its commands
                // to act on.
                if (crossprocess != null) crossprocess.SelectedCrossProcessIndex = 0;
                // the tab's own values read the effects' attributes with their types; each reset writes one
                foreach (var prop in tip.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => p.DeclaringType != typeof(EffectTipViewModel)))
                {
                    var command = prop.GetValue(tip, null) as DelegateCommand;
                    if (command == null) continue;
                    int before = changes;
                    command.Execute(null);
                    // Each command must raise at least one property change on the tab's effects;
                    // the message names the plugin and the command.
                    Assert.True(changes > before, plugin.UniqueName + "." + prop.Name);
                }
            }
        }

        [Fact]
        public void BuiltInPresetsSetValuesOfListedEffectsAndFillTheirThumbnail()
        {
            var presets = ReadPresets(Resource("EffectPreset.xml"));
            Assert.NotEmpty(presets);
            foreach (var preset in presets)
            {
                var effects = new List<PencilViewModelBase>();
                foreach (var effect in preset.Effects)
                {
                    // Every effect a preset names must belong to a plugin that the application
                    // lists.
                    var plugin = Listed(effect.Target);
                    Assert.True(plugin != null, effect.Target);
                    var tip = CreateTab(plugin);
                    foreach (var value in effect.Values)
                    {
                        SetValues(tip, value.Effect, new Dictionary<string, string> { { value.Target, value.Value } });
                        var type = tip.Effects.First(e => (string)e.GetPropValue("ObjectName") == value.Effect).GetPropType(value.Target);
                        // The value's target must be a property of that effect.
                        Assert.True(type != null, value.Effect + "." + value.Target);
                        // the style strength slider (MainViewModel.SetPresetLevel)
                        // (colours interpolate through ColorParameterConverter, a WPF IValueConverter)
                        if (value.Min != null && type == typeof(double)) Assert.IsType(type, InterpolationHandler.GetInterpolation(type).GetValueString(0.25, value.Min, value.Max, value.Value));
                    }
                    effects.AddRange(tip.Effects);
                }
                // the preset preload waits for the thumbnail's image to change
                preset.Attach(effects);
                // Attaching the combined effects sets PresetAddEvent at once, so WaitOne(0)
                // returns true without blocking.
                Assert.True(preset.PresetAddEvent.WaitOne(0), preset.Name);
            }
        }

        [Fact]
        public void UserStyleOfTheOldBlurIsReadIntoTheTriBlurTab()
        {
            var xml = "<?xml version='1.0' encoding='UTF-8' standalone='yes'?><EffectPresets ApplicationVersion='1.0.0.0'><Preset Name='ぼかし'>"
                + "<Effect Target='Basic.BlurEffect'><PresetValue Effect='BlurEffect' Target='Factor' Value='2' /><PresetValue Effect='BlurEffect' Target='Scale' Value='0.25' /></Effect>"
                + "</Preset></EffectPresets>";
            // The one preset names Basic.BlurEffect with two values for BlurEffect.
            var effect = ReadPresets(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml))).Single().Effects.Single();
            // The tab listed for Basic.BlurEffect must be a TriBlurEffectTip, or the cast throws.
            var tip = (TriBlurEffectTip)CreateTab(Listed(effect.Target));
            SetValues(tip, effect.Values[0].Effect, effect.Values.Select(v => new KeyValuePair<string, string>(v.Target, v.Value)));
            Assert.Equal(0.25, tip.BlurScale);
            // The old Factor of 2 is stored as Factor2, and Scale 0.25 becomes the tab's
            // BlurScale.
            Assert.Equal(2.0, tip.Effects[0].GetPropValue("Factor2"));
        }

        [Fact]
        public void ProjectTabIsWrittenAndReadIntoANewTab()
        {
            var tip = (MonoOverlayEffectTip)CreateTab(Listed("Basic.MonoOverlayEffect"));
            // Sets the tab's grey level to 0.25, which the copy must read back as its Blue value.
            tip.GrayLevel = 0.25;
            var stored = Assert.Single(new Storage().WriteAndRead(tip));
            Assert.Equal("Basic.MonoOverlayEffect", stored.Name);
            // as MainViewModel.AddEffect(EffectTipStorage) sets them
            var copy = (MonoOverlayEffectTip)CreateTab(Listed(stored.Name));
            var saved = Assert.Single(stored.Effects);
            // Every saved attribute except Name is applied to the new tab's effect as a string.
            SetValues(copy, saved.Name, saved.Attributes.Cast<DictionaryEntry>().Where(a => (string)a.Key != "Name").Select(a => new KeyValuePair<string, string>((string)a.Key, (string)a.Value)));
            // The comparison is made to 2 decimal places, since the value comes back through its
            // string form.
            Assert.Equal(0.25, copy.Blue, 2);
        }

        [Fact]
        public void KeyframesSaveJustTheValuesTheyChange()
        {
            var tip = CreateTab(Listed("Basic.TriBlurEffect"));
            // Two keyframes that differ only in BlendLevel1, at 0.2 and then at 0.8.
            foreach (var blend in new[] { 0.2, 0.8 })
            {
                tip.Effects[0].SetPropValue("BlendLevel1", blend);
                var state = new EffectStateViewModel();
                state.Targets.Add(tip.Effects[0].Clone());
                tip.EffectStateCollection.Add(state);
            }
            // EditHash keeps a single entry whose only key is BlendLevel1, the one value the
            // keyframes change.
            Assert.Equal(new[] { "BlendLevel1" }, tip.EditHash.Single().Keys.Cast<string>());
        }
    }
}
