/*
 * Drives the export, import and licence-dialog commands through a Plugin and checks the Tools
 * calls each one makes, the trace lines it writes to the captured console, and when it may run.
 * Each test builds its own Plugin in a using block, so the temporary Tools folder, console
 * redirection and document handler are undone afterwards. A command is fetched with Command<T> and
 * started with CallExecute, and plugin.Tools.Calls is then read in order as one object array per
 * call, method name first. A command string added to Tools.CancelledCommands makes that step end
 * the run, as the cancel tests show.
 */
using System.Collections.Generic;
using System.IO;
using EntServiceAppLib;
using Xunit;

namespace BraveLix.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// The export parameter is passed through unchanged as the argument of the write-format
        /// command, as the third recorded call shows.
        /// </summary>
        private const string ExportToMjf = ",,,{063BDB45-D741-4CDD-B57E-BDA35FEAC7C3}";
        /// <summary>
        /// Command strings the tests expect the plugin to hand to ExecuteCommand; they are compared
        /// only as whole values.
        /// </summary>
        private const string PrepareData = "{41DE9D62-D3E5-4df8-AEF6-139C4400E6C3}.0";
        private const string WriteFormat = "{64F898BB-C459-4c6d-BCE3-0A650EA52099}.0";
        private const string ReadFile = "{1B082FE0-EE41-4694-83F8-1DBB1DB7BA2A}.0";
        private const string CopyToDrawing = "{DC283591-F00D-432a-98EC-82BBBB1CE2E1}.0";
        private const string LicenceDialog = "{23073BA0-95F9-4967-BEF8-E06C51AC0DA9}.0";

        /// <summary>
        /// Combining with a file name and taking its directory gives the temp path without a
        /// trailing separator, which is the form the tests expect CreateProject to receive.
        /// </summary>
        private static readonly string TempFolder = Path.GetDirectoryName(Path.Combine(Path.GetTempPath(), "x"));

        /// <summary>
        /// Builds the expected tail of the console output: each key's resource string, each
        /// preceded by a newline, so keys A and B give "\n" + text of A + "\n" + text of B; it is
        /// used with Assert.EndsWith, so earlier output does not matter.
        /// </summary>
        private static string Lines(Plugin plugin, params string[] keys)
        {
            string lines = "";
            foreach (string key in keys)
            {
                lines += "\n" + plugin.Strings(key);
            }
            return lines;
        }

        [Fact]
        public void ExportWritesTheFormatThroughATemporaryToolsProject()
        {
            using (Plugin plugin = new Plugin())
            {
                plugin.Command<ExportFileCommand>().CallExecute(ExportToMjf);

                List<object[]> calls = plugin.Tools.Calls;
                string configuration = ApplicationUtils.GetConfigurationName();
                Assert.Equal(4, calls.Count);
                // calls[0][1] is compared with itself because the project name is not fixed; the
                // remaining arguments are the temp folder, the configuration name and a .ttcfg
                // file named after it under the Tools folder.
                Assert.Equal(new object[] { "CreateProject", calls[0][1], TempFolder, configuration,
                    Path.Combine(plugin.ToolsFolder, "Configurations\\CADOnPlugin", configuration + ".ttcfg") }, calls[0]);
                Assert.Equal(new object[] { "ExecuteCommand", PrepareData, "Silent" }, calls[1]);
                Assert.Equal(new object[] { "ExecuteCommand", WriteFormat, ExportToMjf }, calls[2]);
                Assert.Equal(new object[] { "CloseProject" }, calls[3]);
                // The four trace messages must be the last lines written, in this order.
                Assert.EndsWith(Lines(plugin, "TraceMessagePreparingDataForExport", "TraceMessageDataPrepared",
                    "TraceMessageExportingDataToFile", "TraceMessageExportFinished"), plugin.CommandLine.ToString());
                // Once the run ends, no command may be left in action on the current context.
                Assert.False(plugin.Extension.CurrentContext.HasCommandInAction());
            }
        }

        [Fact]
        public void ExportEndsWhenTheUserCancelsTheFormat()
        {
            using (Plugin plugin = new Plugin())
            {
                plugin.Tools.CancelledCommands.Add(WriteFormat);

                plugin.Command<ExportFileCommand>().CallExecute(ExportToMjf);

                // Only three calls: CreateProject, the prepare step and the cancelled write step;
                // no CloseProject call is recorded after the cancel.
                Assert.Equal(3, plugin.Tools.Calls.Count);
                Assert.Equal(WriteFormat, plugin.Tools.Calls[2][1]);
                Assert.EndsWith(Lines(plugin, "TraceMessageExecutionCancelled"), plugin.CommandLine.ToString());
            }
        }

        [Fact]
        public void StandaloneExportNeedsTheServiceOnlineAndASubscription()
        {
            // In the standalone edition export needs both conditions at once; each assert changes
            // one of them, online or subscription, and checks the result.
            using (Plugin plugin = new Plugin(standalone: true))
            {
                ExportFileCommand export = plugin.Command<ExportFileCommand>();
                Assert.False(export.CanExecute(null));
                plugin.Service.SetOnline(true);
                Assert.False(export.CanExecute(null));
                plugin.Service.GrantModule((int)_EnterpriseModules.ModuleSubscription);
                Assert.True(export.CanExecute(null));
                plugin.Service.SetOnline(false);
                Assert.False(export.CanExecute(null));
            }
        }

        [Fact]
        public void ImportReadsTheFileIntoAToolsProjectAndCopiesItToTheDrawing()
        {
            using (Plugin plugin = new Plugin())
            {
                plugin.Command<ImportFileCommand>().CallExecute("survey.txt");

                List<object[]> calls = plugin.Tools.Calls;
                Assert.Equal(4, calls.Count);
                // Unlike export, import creates its project with empty configuration arguments.
                Assert.Equal(new object[] { "CreateProject", calls[0][1], TempFolder, "", "" }, calls[0]);
                Assert.Equal(new object[] { "ExecuteCommand", ReadFile, "survey.txt" }, calls[1]);
                Assert.Equal(new object[] { "ExecuteCommand", CopyToDrawing, "Silent" }, calls[2]);
                Assert.Equal(new object[] { "CloseProject" }, calls[3]);
            }
        }

        [Fact]
        public void ImportEndsWhenTheUserCancelsTheDrawingStep()
        {
            using (Plugin plugin = new Plugin())
            {
                plugin.Tools.CancelledCommands.Add(CopyToDrawing);

                // An empty file name still reaches the read step; the run ends only at the
                // cancelled copy step, the third call.
                plugin.Command<ImportFileCommand>().CallExecute("");

                Assert.Equal(3, plugin.Tools.Calls.Count);
                Assert.Equal(CopyToDrawing, plugin.Tools.Calls[2][1]);
            }
        }

        [Fact]
        public void LicenceDialogRunsTheToolsCommandOutsideTheStandaloneEdition()
        {
            using (Plugin plugin = new Plugin())
            {
                LicenseDialogCommand licence = plugin.Command<LicenseDialogCommand>();
                // IsApplicable is given a null parameter; the two Plugins show it follows the
                // edition.
                Assert.True(licence.IsApplicable(null));

                licence.CallExecute("");

                // Exactly one call with a null argument, and no project is created around it.
                Assert.Equal(new[] { new object[] { "ExecuteCommand", LicenceDialog, null } }, plugin.Tools.Calls);
            }
            // A fresh Plugin is needed to change edition, since Standalone is set only while a
            // Plugin is built.
            using (Plugin plugin = new Plugin(standalone: true))
            {
                Assert.False(plugin.Command<LicenseDialogCommand>().IsApplicable(null));
            }
        }
    }
}
