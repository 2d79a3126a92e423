/*
 * Checks the behaviour of PluginExtension that involves the host: the About dialog contents, the
 * command context kept per drawing, enabling of ribbon buttons, the enterprise endpoint and online
 * status, and the release of an enterprise request after the drawing is saved. Each test builds a
 * Plugin, which wires the extension and opens a.dwg in a new temporary Tools folder. Work posted
 * to the main context runs only when a test calls Main.RunPosted, so tests can check state before
 * and after such callbacks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.Windows;
using EntServiceAppLib;
using Xunit;

namespace BraveLix.Tests
{
    public class ExtensionTests
    {
        /// <summary>
        /// Reads the About dialog while it is open: the Idle handler finds it once its message loop
        /// runs, copies the caption followed by each control's text, and closes it so that
        /// SelvatroAbout can return. The texts == null check keeps later Idle events from reading
        /// twice, and the handler is removed afterwards; the result is null if no AboutDialog was
        /// open.
        /// </summary>
        private static string[] AboutBoxTexts(Plugin plugin)
        {
            string[] texts = null;
            EventHandler readAndClose = (sender, e) =>
            {
                AboutDialog dialog = System.Windows.Forms.Application.OpenForms.OfType<AboutDialog>().FirstOrDefault();
                if (dialog != null && texts == null)
                {
                    texts = new[] { dialog.Text }.Concat(dialog.Controls.Cast<Control>().Select(control => control.Text)).ToArray();
                    dialog.Close();
                }
            };
            System.Windows.Forms.Application.Idle += readAndClose;
            plugin.Extension.SelvatroAbout();
            System.Windows.Forms.Application.Idle -= readAndClose;
            return texts;
        }

        [Fact]
        public void AboutBoxShowsTheAssemblyAttributesAndStandaloneTitles()
        {
            Assembly plugInAssembly = typeof(PluginExtension).Assembly;
            using (Plugin plugin = new Plugin())
            {
                string[] texts = AboutBoxTexts(plugin);
                // texts[0] is the caption; the other entries are control texts in no set order,
                // hence Contains.
                Assert.Equal("About " + plugInAssembly.GetCustomAttribute<AssemblyTitleAttribute>().Title, texts[0]);
                Assert.Contains(plugInAssembly.GetCustomAttribute<AssemblyProductAttribute>().Product, texts);
                // The version is shown with three parts, major, minor and build.
                Assert.Contains("Version " + plugInAssembly.GetName().Version.ToString(3), texts);
                // The build-date resource is a format string, filled here with the two fixed
                // values the plugin is expected to show.
                Assert.Contains(string.Format(plugin.Strings("AssemblyBuildDate"), "2016-07-22", "243261"), texts);
                Assert.Contains(plugInAssembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright, texts);
                Assert.Contains(plugInAssembly.GetCustomAttribute<AssemblyDescriptionAttribute>().Description, texts);
            }
            using (Plugin plugin = new Plugin(standalone: true))
            {
                string[] texts = AboutBoxTexts(plugin);
                // In the standalone edition the title and product come from resource strings
                // instead of assembly attributes.
                Assert.Equal("About " + plugin.Strings("AssemblyTitleStandalone"), texts[0]);
                Assert.Contains(plugin.Strings("AssemblyProductStandalone"), texts);
            }
        }

        [Fact]
        public void EachDrawingHasItsOwnContextWhateverTheCaseOfItsPath()
        {
            using (Plugin plugin = new Plugin())
            {
                // The context of a.dwg, opened by the Plugin constructor.
                CommandContext first = plugin.Extension.CurrentContext;

                plugin.Open("b.dwg");
                CommandContext second = plugin.Extension.CurrentContext;
                Assert.NotSame(first, second);
                Assert.Equal(Path.Combine(plugin.ToolsFolder, "b.dwg"), second.DocumentPath);

                // Reopening a.dwg with its path in upper case gives back the first context, so
                // contexts are matched by path without regard to case.
                plugin.Open("A.DWG");
                Assert.Same(first, plugin.Extension.CurrentContext);
            }
        }

        [Fact]
        public void RibbonButtonsFollowTheirCommands()
        {
            using (Plugin plugin = new Plugin(standalone: true))
            {
                // Buttons are tied to commands through their macro text; the export macro carries
                // spaces around it, which must not stop it from matching.
                RibbonCommandButton import = Plugin.Button("SELVATRO_IMPORT"), mjf = Plugin.Button("SELVATRO_EXPORT_TO_MJF"),
                    export = Plugin.Button(" SELVATRO_EXPORT "), licence = Plugin.Button("SELVATRO_LICENSE");
                RibbonSplitButton importOrMjf = Plugin.Split(import, mjf), exports = Plugin.Split(export), licences = Plugin.Split(licence);
                plugin.Ribbon(importOrMjf, exports, licences);
                RibbonItemCollection items = RibbonServices.RibbonPaletteSet.RibbonControl.Tabs[0].Panels[0].Source.Items;

                plugin.Open("b.dwg");

                // In standalone the licence split loses its button and is taken off the panel,
                // since the licence command does not apply there; the other splits stay.
                Assert.Equal(new RibbonItem[] { importOrMjf, exports }, items);
                Assert.Empty(licences.Items);
                // Offline and without subscription: import is enabled and both exports are
                // disabled; a split is enabled when any of its buttons is, so importOrMjf is true
                // and exports is false.
                Assert.Equal(new[] { true, false, true, false, false }, new[] { import.IsEnabled, mjf.IsEnabled, importOrMjf.IsEnabled, export.IsEnabled, exports.IsEnabled });

                plugin.Service.GrantModule((int)_EnterpriseModules.ModuleSubscription);
                plugin.Service.SetOnline(true);
                // The online change is posted to Main and not run here, so UpdateRibbon is called
                // directly.
                plugin.Extension.UpdateRibbon();
                Assert.True(mjf.IsEnabled && exports.IsEnabled);

                bool[] whileRunning = null;
                // A chain with one action that samples the button states from inside the running
                // command.
                CommandActionChain chain = new CommandActionChain(null);
                chain.AddAction((CommandContext context, object parameter, out PluginCommandResult result) =>
                {
                    plugin.Extension.UpdateRibbon();
                    whileRunning = new[] { import.IsEnabled, mjf.IsEnabled, importOrMjf.IsEnabled, export.IsEnabled, exports.IsEnabled };
                    result = null;
                });
                plugin.Extension.CurrentContext.ExecuteCommandActionChain(chain);
                // While a command is in action every button and split is disabled, import
                // included.
                Assert.Equal(new[] { false, false, false, false, false }, whileRunning);
            }
        }

        [Fact]
        public void EnterpriseStatusReachesThePlugInThroughTheMainContext()
        {
            using (Plugin plugin = new Plugin(standalone: true))
            {
                // The endpoint is empty until the RPC file exists and is read again afterwards; it
                // takes the RootURL under MESDK, not the one under SiteLINK.
                IEndPointProvider owner = (IEndPointProvider)plugin.Service.Owner;
                Assert.Equal("", owner.EndPoint);
                string folder = Directory.CreateDirectory(Path.Combine(plugin.ToolsFolder, "tpsdata", "enterprise")).FullName;
                File.WriteAllText(Path.Combine(folder, "EnterpriseRPC.xml"),
                    "<root><MESDK><RootURL>http://localhost:8080/mesdk</RootURL></MESDK><SiteLINK><RootURL>http://localhost:8081/</RootURL></SiteLINK></root>");
                Assert.Equal("http://localhost:8080/mesdk", owner.EndPoint);

                RibbonCommandButton mjf = Plugin.Button("SELVATRO_EXPORT_TO_MJF");
                plugin.Ribbon(mjf);
                plugin.Extension.UpdateRibbon();
                Assert.False(mjf.IsEnabled);
                Assert.False(plugin.Extension.HasSubscription);
                plugin.Service.GrantModule((int)_EnterpriseModules.ModuleSubscription);
                Assert.True(plugin.Extension.HasSubscription);

                // Online changes at once on the client, but the ribbon update is posted to the
                // main context, so the button stays disabled until RunPosted.
                plugin.Service.SetOnline(true);
                Assert.True(plugin.Extension.Online);
                Assert.False(mjf.IsEnabled);
                plugin.Main.RunPosted();
                Assert.True(mjf.IsEnabled);
            }
        }

        /// <summary>
        /// Counts SetReady calls so the test can tell whether, and how often, a request was
        /// completed.
        /// </summary>
        private sealed class RequestHandler : IRequestEventsHandler
        {
            public int ReadyCount;

            public void SetReady()
            {
                ReadyCount++;
            }
        }

        [Fact]
        public void TheServiceIsReleasedOnceTheDrawingIsSavedForItAndWhenTheSaveFails()
        {
            using (Plugin plugin = new Plugin(standalone: true))
            {
                // Runs a request for the Tools folder, where the drawing can be saved, and for a
                // folder that does not exist, where saving fails; in both cases the handler must
                // be told ready exactly once.
                foreach (string folder in new[] { plugin.ToolsFolder, Path.Combine(plugin.ToolsFolder, "missing") })
                {
                    EnterpriseServiceApplicationCaller caller = new EnterpriseServiceApplicationCaller();
                    RequestHandler handler = new RequestHandler();
                    caller.Init(plugin.Main);
                    caller.RequestCurrentProjectAsync(folder, handler);
                    // Nothing is done until the main context runs its posted work.
                    Assert.Equal(0, handler.ReadyCount);
                    plugin.Main.RunPosted();
                    Assert.Equal(1, handler.ReadyCount);
                }
                Assert.True(File.Exists(Path.Combine(plugin.ToolsFolder, "a.dwg")));
                // The failed save is reported on the console as the exception type name followed
                // by its message.
                Assert.Contains("\nDirectoryNotFoundException: ", plugin.CommandLine.ToString());
            }
        }
    }
}
