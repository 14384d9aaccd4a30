using System.Collections.Generic;
using FilterStudio.ViewModels;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.ViewModels;
using Xunit;

namespace FilterStudio.Tests
{
    // Mended slips whose code loads under Mono; the others (MainViewModel, App) are WPF.
    public class SlipTests
    {
        [Fact]
        public void PresetWhoseEffectsCannotBeCreatedStillEndsThePreloadWait()
        {
            StorageTests.RegisterApplication();
            var preset = new EffectPresetViewModel();
            preset.PresetAddEvent.Reset();
            // MainViewModel.CreateEffectViewModels hands over an empty list when no plug-in of the preset gives a tab
            preset.Attach(new List<PencilViewModelBase>());
            Assert.True(preset.PresetAddEvent.WaitOne(0));
        }

        [Fact]
        public void PluginAssemblyTypesAreFoundOnlyOnceRegistered()
        {
            // App.OnStartup registers each *.pin so that its tip classes can be created by name
            var name = typeof(Confirmation).FullName;
            Assert.Null(AssemblyHandler.CreateInstance(name));
            AssemblyHandler.AppendAddOn(typeof(Confirmation).Assembly);
            Assert.IsType<Confirmation>(AssemblyHandler.CreateInstance(name));
        }
    }
}
