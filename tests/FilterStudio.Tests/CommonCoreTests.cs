/*
 * Tests the common library against this test assembly and its embedded files: plugin discovery and
 * assembly loading run over the assembly itself, and the font tests read streams that Data takes
 * from its manifest resources.
 */
using System.IO;
using System.Reflection;
using System.Windows;
using Quarovan.WPFLib.Common;
using Xunit;

namespace FilterStudio.Tests
{
    /// <summary>
    /// GetPluginInterface is expected to find exactly one IBasicPlugin in this assembly, so another
    /// implementation here would break the first test, which also expects Asm to be set to this
    /// assembly.
    /// </summary>
    public class SamplePlugin : IBasicPlugin
    {
        public Assembly Asm { get; set; }
        public string Info { get { return "info"; } }
        public string Name { get { return "sample"; } }
        public object[] Params { get { return new object[0]; } }
    }

    public class CommonCoreTests
    {
        internal static Stream Data(string name)
        {
            // The name gets the prefix FilterStudio.Tests.Data., so "vert.ttf" is looked up as
            // FilterStudio.Tests.Data.vert.ttf; an unknown name gives a null stream.
            return typeof(CommonCoreTests).Assembly.GetManifestResourceStream("FilterStudio.Tests.Data." + name);
        }

        [Fact]
        public void PluginInterfacesAreCreatedWithTheirAssembly()
        {
            var asm = typeof(CommonCoreTests).Assembly;
            var plugin = Assert.Single(AssemblyHandler.GetPluginInterface(asm));
            Assert.IsType<SamplePlugin>(plugin);
            Assert.Same(asm, plugin.Asm);
        }

        [Fact]
        public void AssembliesAreLoadedFromTheGivenFolderOrTheCurrentOne()
        {
            var file = typeof(CommonCoreTests).Assembly.Location;
            var folder = Directory.GetCurrentDirectory();
            try
            {
                // The working directory is set to the assembly's folder so that the empty folder
                // argument resolves there; the finally block restores it even when an assertion
                // fails.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(file));
                Assert.Single(AssemblyHandler.GetAssembly(Path.GetDirectoryName(file), Path.GetFileName(file)));
                Assert.Single(AssemblyHandler.GetAssembly("", Path.GetFileName(file)));
            }
            finally
            {
                Directory.SetCurrentDirectory(folder);
            }
        }

        [Fact]
        public void FitSizeIsTheLargestWholeReductionThatStillCoversTheArea()
        {
            // Example: halving 1000x800 gives 500x400, which still covers 300x300, while a third
            // gives about 333x267, whose height falls short, so 2 is the largest divisor that
            // fits.
            Assert.Equal(new Size(500, 400), DesignLayout.CalcFitSize(new Size(1000, 800), new Size(300, 300)));
        }

        [Fact]
        public void VertTableReadsSingleAndExtensionSubstitutions()
        {
            // vert.ttf: lookups of type 1 (formats 1, 2) and type 7, two 'vert' features sharing lookups, a 'vrt2' left out
            using (var s = Data("vert.ttf"))
            {
                var map = FontFileInfo.Create(s, 0).GetVertLayoutTable();
                Assert.Equal(11, map.Count);
                Assert.Equal(21u, map[1]);
                Assert.Equal(40u, map[5]);
                Assert.Equal(38u, map[14]);
                Assert.False(map.ContainsKey(6));
            }
        }

        [Fact]
        public void NotAFontGivesNoInfo()
        {
            // Sixty-four zero bytes carry no font header, so Create is expected to return null
            // rather than throw.
            using (var s = new MemoryStream(new byte[64]))
            {
                Assert.Null(FontFileInfo.Create(s, 0));
            }
        }
    }
}
