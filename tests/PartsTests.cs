/*
 * Tests smaller parts of the plugin: listing land points and roadway corridors for selection, the
 * order and error handling of CommandActionChain, the Trash folder, and adding the plugin folder
 * to the host's TRUSTEDPATHS variable. Land and roadway application objects are put into the host
 * application under their interface names before the selection classes are built, so those classes
 * see the documents set up here. The chain and Trash tests use a Plugin only for its captured
 * console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.Roadway;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.UiRoadway;
using Autodesk.AutoCAD.Interop;
using Xunit;
using Host = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace BraveLix.Tests
{
    public class PartsTests
    {
        /// <summary>
        /// The host application as its COM interop type, which offers PutInterfaceObject.
        /// </summary>
        private static AcadApplication Acad
        {
            get { return (AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication; }
        }

        private static string[] Names(ObjectsForSelection objects)
        {
            return objects.Cast<ObjectForSelection>().Select(o => o.Name).ToArray();
        }

        [Fact]
        public void CivilPointsAndCorridorsListInNaturalOrderWithTheirIcon()
        {
            AeccDocument land = new AeccDocument();
            // A point that has only a Number is listed by that number; names sort naturally, so
            // Point2 comes before Point10.
            land.Points.AddRange(new[] { new AeccPoint { Name = "Point10" }, new AeccPoint { Name = "Point2" }, new AeccPoint { Number = 7 } });
            Acad.PutInterfaceObject("AeccXUiLand.AeccApplication.8.0", new AeccApplication { ActiveDocument = land });
            AeccRoadwayDocument roads = new AeccRoadwayDocument();
            // Corridors sort naturally and without regard to case, giving Road 1, road 9, Road 10,
            // where ordinal order would give Road 1, Road 10, road 9.
            roads.Corridors.AddRange(new[] { new AeccCorridor { Name = "Road 10" }, new AeccCorridor { Name = "road 9" }, new AeccCorridor { Name = "Road 1" } });
            Acad.PutInterfaceObject("AeccXUiRoadway.AeccRoadwayApplication.8.0", new AeccRoadwayApplication { ActiveDocument = roads });

            AeccPointsSelection points = new AeccPointsSelection();
            CorridorsSelection corridors = new CorridorsSelection();

            Assert.Equal(new[] { "7", "Point2", "Point10" }, Names(points));
            Assert.NotNull(points.Icon);
            Assert.Equal(new[] { "Road 1", "road 9", "Road 10" }, Names(corridors));
            Assert.NotNull(corridors.Icon);
        }

        [Fact]
        public void ChainRunsTheOldestActionFirstAndGoesOnAfterOneThrows()
        {
            using (Plugin plugin = new Plugin())
            {
                List<string> ran = new List<string>();
                // Every action receives the chain's parameter "p".
                CommandActionChain chain = new CommandActionChain("p");
                chain.AddAction((CommandContext context, object parameter, out PluginCommandResult result) =>
                {
                    ran.Add("first " + parameter);
                    result = new PluginCommandResult(context);
                });
                chain.AddAction((CommandContext context, object parameter, out PluginCommandResult result) =>
                {
                    throw new InvalidOperationException();
                });
                chain.AddAction((CommandContext context, object parameter, out PluginCommandResult result) =>
                {
                    ran.Add("third " + parameter);
                    result = new PluginCommandResult(context);
                });
                // ExecuteNext is called once per action and once more; each call runs the oldest
                // action not yet run.
                PluginCommandResult first, second, third, none;

                chain.ExecuteNext(null, out first);
                chain.ExecuteNext(null, out second);
                chain.ExecuteNext(null, out third);
                chain.ExecuteNext(null, out none);

                Assert.Equal(new[] { "first p", "third p" }, ran);
                Assert.NotNull(first);
                // The throwing action gives a null result and its exception is written to the
                // console, yet the next call still runs the third action.
                Assert.Null(second);
                Assert.NotNull(third);
                // With no action left, ExecuteNext gives a null result.
                Assert.Null(none);
                Assert.EndsWith("\nInvalidOperationException: " + new InvalidOperationException().Message, plugin.CommandLine.ToString());
            }
        }

        [Fact]
        public void TrashTakesExistingFilesAndEmptiesThem()
        {
            using (Plugin plugin = new Plugin())
            {
                // TrashDirectory is a non-public static property, so it is read through
                // reflection.
                string trash = (string)typeof(Trash).GetProperty("TrashDirectory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                string file = Path.GetTempFileName();
                string commandLine = plugin.CommandLine.ToString();

                // The file is moved, not copied: it is gone from its place and present in the
                // trash.
                Trash.MoveFileToTrash(file);
                Assert.False(File.Exists(file));
                Assert.NotEmpty(Directory.GetFiles(trash));
                Trash.EmptyTrash();
                Assert.Empty(Directory.GetFiles(trash));

                // Moving a file that no longer exists writes nothing to the console.
                Trash.MoveFileToTrash(file);
                Assert.Equal(commandLine, plugin.CommandLine.ToString());
            }
        }

        /// <summary>
        /// before is the variable's starting value and after the expected one, with &lt;dir&gt;
        /// replaced by the plugin's folder; the folder is appended followed by a semicolon, so "a"
        /// becomes "a;&lt;dir&gt;;", and a list that already holds it is left as it is.
        /// </summary>
        [Theory]
        [InlineData("", "<dir>;")]
        [InlineData("a", "a;<dir>;")]
        [InlineData("x;<dir>;y", "x;<dir>;y")]
        public void PlugInFolderIsAddedToTrustedPathsOnce(string before, string after)
        {
            string dir = Path.GetDirectoryName(typeof(PluginExtension).Assembly.Location);
            // Each case sets the host variable itself, so it starts from its own value.
            Host.SetSystemVariable("TRUSTEDPATHS", before.Replace("<dir>", dir));

            new PluginExtension().AddAssemblyPathToTrusted();

            Assert.Equal(after.Replace("<dir>", dir), Host.GetSystemVariable("TRUSTEDPATHS"));
        }
    }
}
