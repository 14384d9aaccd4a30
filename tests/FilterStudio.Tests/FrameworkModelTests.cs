/*
 * Exercises the model and view-model framework through XML: the static constructor registers this
 * assembly as an add-on for both namespaces and adds an embedded effect resource, so names such as
 * TestImageExt resolve to the test types below. Load turns an XML string into a model, and
 * ViewModel builds the view model that the model's TargetViewModel names and attaches the model to
 * it; most tests go through this pair. The tests check how attribute text is typed and written
 * back, which attributes count as defined, that clones share no values, that Output round-trips,
 * the order view models are looked up in, and how scene and effect resources build and copy trees.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.XPath;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.Model.PhotoMovie;
using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Xunit;

namespace FilterStudio.Tests
{
    // An application's model and view model, found by name through the registered namespaces.
    public class TestImageExt : SceneImageVariable
    {
        /// <summary>
        /// The value lives in an attribute rather than a field, so it is typed, saved as text and
        /// copied by Clone along with the other attributes.
        /// </summary>
        private IAttribute _endposition;

        public TestImageExt()
        {
            // Declared as long with default 0L, so EndPosition='5' in XML becomes 5L; the getter's
            // cast to long depends on this declared type.
            _endposition = CreateObjectAttribute("EndPosition", null, typeof(long), 0L);
        }

        public long EndPosition
        {
            get { return (long)_endposition.TargetObject; }
            set { _endposition.TargetObject = value; }
        }

        /// <summary>
        /// ObjectCreator resolves this name in the registered view-model namespace, which is how
        /// Clone and the scene resource end up with TestImageExtViewModel.
        /// </summary>
        public override string TargetViewModel
        {
            get { return "TestImageExtViewModel"; }
        }
    }

    // Not public: test discovery would read the members PresentationFramework types.
    internal class TestImageExtViewModel : ImageViewModel
    {
    }

    // Same name as a framework view model but no PencilViewModelBase, like FilterStudio's plugin classes.
    public class VignetteEffectViewModel
    {
    }

    public class FrameworkModelTests
    {
        static FrameworkModelTests()
        {
            // A static constructor runs before the first instance is made, so every Load and
            // CreateViewModel below can already find the test types in FilterStudio.Tests.
            AssemblyHandler.AppendAddOn(new AssemblyInfo
            {
                TargetAssembly = typeof(FrameworkModelTests).Assembly,
                ModelNameSpace = "FilterStudio.Tests",
                ViewModelNameSpace = "FilterStudio.Tests"
            });
            ObjectCreator.AddResourceResource("FilterStudio.Tests.Data.FrameworkEffects.xml");
        }

        private static BasicModelElement Load(string xml)
        {
            var nav = new XPathDocument(new StringReader(xml)).CreateNavigator();
            // The navigator starts on the root node; moving to its first element hands CreateModel
            // the element itself, whose name picks the model type.
            nav.MoveToChild(XPathNodeType.Element);
            return ObjectCreator.CreateModel(nav);
        }

        private static PencilViewModelBase ViewModel(BasicModelElement model)
        {
            // No handler is passed here, so Handler stays unset; the scene tests get their view
            // models through ContextHandlerViewModel instead.
            var vm = ObjectCreator.CreateViewModel(model.TargetViewModel, null);
            vm.Attach(model);
            return vm;
        }

        [Fact]
        public void AttributesTakeTheDeclaredTypeOrTheTypeTheirTextShows()
        {
            // Each value's type is expected to follow from its text: 'False' a bool, '2' a double,
            // '0.25,0.75' a Point, '#80FF0000' a DesignColor, '0;0.5;1' a double array, while
            // 'abc' stays a string.
            var model = Load("<Effect Name='E' Active='False' Aspect='2' Center='0.25,0.75' Color='#80FF0000' Tone='0;0.5;1' Label='abc'/>");
            var vm = ViewModel(model);

            Assert.Equal(false, vm.GetPropValue("Active"));
            Assert.Equal(2.0, vm.GetPropValue("Aspect"));
            Assert.Equal(new Point(0.25, 0.75), vm.GetPropValue("Center"));
            Assert.Equal(new[] { 0, 0.5, 1 }, (double[])vm.GetPropValue("Tone"));
            Assert.Equal("abc", vm.GetPropValue("Label"));
            var color = (DesignColor)vm.GetPropValue("Color");
            // #80FF0000 is read as ARGB: alpha 0x80 is 128 and red 0xFF is 255.
            Assert.Equal(128, color.GetAByteAlign());
            Assert.Equal(255, color.GetRByteAlign());
            Assert.Equal(typeof(DesignColor), vm.GetPropType("Color"));

            // Preset values go through the attribute's own type; unknown names are ignored.
            vm.SetPropValueConvert("Aspect", "0.5");
            // "0.5" becomes the double 0.5 and the colour text a DesignColor; the call for a name
            // with no attribute must neither throw nor add one.
            vm.SetPropValueConvert("Color", "#FF00FF00");
            vm.SetPropValueConvert("Missing", "1");
            Assert.Equal(0.5, vm.GetPropValue("Aspect"));
            Assert.Null(vm.GetPropType("Missing"));

            // User styles save the attributes with their text; the name is saved apart.
            var saved = model.Attributes.ToDictionary(a => a.Name, a => a.TargetString);
            Assert.Equal("E", model.Name);
            Assert.False(saved.ContainsKey(BasicModelElement.NameAttribute));
            Assert.Equal("#FF00FF00", saved["Color"]);
            Assert.Equal("0;0.5;1", saved["Tone"]);
            Assert.Equal("0.25,0.75", saved["Center"]);
        }

        [Fact]
        public void OnlyValuesSetByXmlOrCodeAreDefined()
        {
            var model = (TestImageExt)Load("<TestImageExt Name='I' Pitch='2'/>");
            // Only 'Pitch', given in the XML, counts as defined; attributes still holding their
            // defaults, such as EndPosition, do not.
            var defined = model.Attributes.Where(a => a.IsDefined).Select(a => a.Name).ToList();
            Assert.Equal(new[] { "Pitch" }, defined);

            // A value set through the view model or through the model's property marks the
            // attribute defined, and EndPosition 7 is kept as the text "7".
            ViewModel(model).SetPropValue("BaseImageScale", 3.0);
            model.EndPosition = 7;
            Assert.True(model.GetAttribute("BaseImageScale").IsDefined);
            Assert.Equal("7", model.GetAttribute("EndPosition").TargetString);
        }

        [Fact]
        public void CloneCopiesValuesAndChildrenIntoTheClonesOwnAttributes()
        {
            var vm = ViewModel(Load("<TestImageExt Name='I' EndPosition='5' Tone='1;2'><Effects><Effect Name='A' Aspect='1'/></Effects></TestImageExt>"));
            var clone = vm.Clone();
            var model = (TestImageExt)clone.AttachedModel;

            Assert.IsType<TestImageExtViewModel>(clone);
            Assert.Equal(5L, model.EndPosition);
            // The change shows in the clone's view model but leaves the original at 5, so the two
            // models hold separate attributes.
            model.EndPosition = 9;
            Assert.Equal(9L, clone.GetPropValue("EndPosition"));
            Assert.Equal(5L, vm.GetPropValue("EndPosition"));

            ((double[])clone.GetPropValue("Tone"))[0] = 8;
            // Writing 8 into the clone's Tone array leaves the original's first element at 1.0, so
            // the array is copied, not shared.
            Assert.Equal(1.0, ((double[])vm.GetPropValue("Tone"))[0]);

            // Child effects are cloned too: setting Aspect to 3 on the clone's only effect leaves
            // the original's at 1.
            var effect = ((ImageViewModel)clone).Effects.Single();
            effect.SetPropValue("Aspect", 3.0);
            Assert.Equal(1.0, ((ImageViewModel)vm).Effects.Single().GetPropValue("Aspect"));
        }

        [Fact]
        public void OutputWritesXmlThatReloadsToTheSameModel()
        {
            // TargetViewModel picks the view model; this assembly's VignetteEffectViewModel is no
            // PencilViewModelBase, so the framework type of that name is expected after reloading.
            var vm = ViewModel(Load("<Effect Name='V' TargetViewModel='VignetteEffectViewModel' CenterPosition='0.5,0.25' ShadowColor='#FF102030'>"
                + "<Animations><Animation Name='A1' Duration='10%'/><Animation Name='A2'/></Animations></Effect>"));
            // Projects clear the animations of a clone before writing it.
            ((IList)vm.GetPropValue("Animations")).RemoveAt(1);

            var xmldoc = new XmlDocument();
            var root = xmldoc.CreateElement("Effects");
            xmldoc.AppendChild(root);
            // Output appends the element under root, and root.InnerXml then holds just that
            // element for Load to parse again.
            vm.Output(root.CreateNavigator(), xmldoc);

            var element = (XmlElement)root.FirstChild;
            Assert.Equal("V", element.GetAttribute("Name"));
            var reloaded = ViewModel(Load(root.InnerXml));
            var vignette = Assert.IsType<Quarovan.WPFLib.ViewModels.PhotoMovie.VignetteEffectViewModel>(reloaded);
            Assert.Equal(new Point(0.5, 0.25), vignette.CenterPosition);
            Assert.Equal(0x10, vignette.ShadowColor.GetRByteAlign());
            // Active is absent from the written XML, yet reloads as true.
            Assert.True(vignette.Active);
            var animation = (AnimationViewModelBase)Assert.Single((IList)reloaded.GetPropValue("Animations"));
            // '10%' is kept as a rate, not a time: 10 percent gives TimeRate 0.1, compared to 10
            // decimal places.
            Assert.True(animation.Duration.IsTimeRate);
            Assert.Equal(0.1, animation.Duration.TimeRate, 10);
        }

        [Fact]
        public void ViewModelsAreFoundByNameInTheApplicationThenTheFramework()
        {
            Assert.IsType<TestImageExtViewModel>(ObjectCreator.CreateViewModel("TestImageExtViewModel", null));
            Assert.IsType<Quarovan.WPFLib.ViewModels.PhotoMovie.VignetteEffectViewModel>(ObjectCreator.CreateViewModel("VignetteEffectViewModel", null));
            // A name found nowhere still gives a view model, of the base type, rather than null or
            // an exception.
            Assert.IsType<PencilViewModelBase>(ObjectCreator.CreateViewModel("NoSuchViewModel", null));
        }

        [Fact]
        public void SceneResourceBuildsTheModelAndViewModelTrees()
        {
            var handler = new ContextHandlerViewModel();
            // Builds the ContextHandler model and its view-model tree from the embedded scene
            // file; GetViewModel then finds view models by their Name.
            handler.AttachResource("FilterStudio.Tests.Data.FrameworkScene.xml");

            Assert.IsType<ContextHandler>(handler.AttachedModel);
            var scene = Assert.IsType<SceneViewModel>(handler.GetViewModel("RenderScene"));
            Assert.Equal(50000000L, scene.Duration);
            // VariableHash keys join names with dots, and each view model in the tree is expected
            // to get the handler that built it.
            var image = Assert.IsType<TestImageExtViewModel>(scene.VariableHash["Canvas.Image01"]);
            Assert.Same(handler, image.Handler);
            Assert.Equal(20000000L, ((TestImageExt)image.AttachedModel).EndPosition);
            Assert.Equal(new Point(10, 20), image.GetPropValue("BaseImageTranslate"));
            Assert.Equal(false, ((PencilViewModelBase)scene.GetViewModel("Logo")).GetPropValue("Active"));

            // The audio element is both listed in AudioElements and found by name, as the same
            // object.
            var bgm = (PencilViewModelBase)Assert.Single(handler.AudioElements);
            Assert.Same(bgm, handler.GetViewModel("BGM"));
            var fadein = Assert.IsType<AnimationViewModelBase>(bgm.GetViewModel("FadeIn"));
            Assert.Equal(10000000L, fadein.Duration.TimeValue);
        }

        [Fact]
        public void ImageEffectsChangesRaisePropertyChangedAndReachTheModel()
        {
            var handler = new ContextHandlerViewModel();
            handler.AttachResource("FilterStudio.Tests.Data.FrameworkScene.xml");
            var image = Assert.IsType<ImageViewModel>(handler.GetViewModel("ImageView"));
            var raised = new List<string>();
            image.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // The effect view model is attached to a clone of the resource entry's first effect,
            // so adding and clearing below leave the resource itself untouched.
            var entry = ObjectCreator.GetResource("VignetteEffect", (ContextHandler)handler.AttachedModel);
            var effect = ObjectCreator.CreateViewModel(entry.GetAttribute("Effects").List[0].TargetViewModel, handler);
            effect.Attach(entry.GetAttribute("Effects").List[0].Clone());
            image.Effects.Add(effect);
            image.Effects.Clear();

            // Add and Clear each raise one change named Effects, and Clear also empties the
            // model's Effects list.
            Assert.Equal(new[] { "Effects", "Effects" }, raised);
            Assert.Empty(((BasicModelElement)image.AttachedModel).GetAttribute("Effects").List);
            image.Effects.Add(effect);
            // After adding again, the model list holds the very model the effect view model is
            // attached to, not a copy.
            Assert.Same(effect.AttachedModel, ((BasicModelElement)image.AttachedModel).GetAttribute("Effects").List.Single());
        }

        [Fact]
        public void EffectResourceEntriesGiveFreshModels()
        {
            var first = ObjectCreator.GetResource("CrossProcessEffect", null);
            var second = ObjectCreator.GetResource("CrossProcessEffect", null);
            // Each lookup builds a new model tree: setting RedTone[1] to 5 on the first leaves the
            // second at 0 and 1; an unknown name gives null.
            Assert.NotSame(first, second);
            var effect = first.GetAttribute("Effects").List.Single();
            Assert.Equal("EffectViewModelBase", effect.TargetViewModel);
            ((double[])effect.GetAttribute("RedTone").TargetObject)[1] = 5;
            Assert.Equal(new[] { 0.0, 1.0 }, (double[])second.GetAttribute("Effects").List.Single().GetAttribute("RedTone").TargetObject);
            Assert.Null(ObjectCreator.GetResource("NoSuchEffect", null));
        }

        [Fact]
        public void StateAttributesAreSetByPropertyType()
        {
            var state = new EffectStateViewModel();
            // Each text is converted to the type of the property of that name: "0.25" to the
            // double 0.25 and "なし" to the enum member of that name, while a key with no property
            // is skipped.
            ViewModelHelper.SetPropHashs(state, new Hashtable { { "StateTimeRatio", "0.25" }, { "EasingParam", "なし" }, { "Unknown", "x" } });
            Assert.Equal(0.25, state.StateTimeRatio);
            Assert.Equal(EasingParamater.なし, state.EasingParam);
        }
    }
}
