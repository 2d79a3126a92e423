/*
 * Imports a file into the current drawing by way of a temporary project. Execute queues four
 * actions: create an empty project, import the file into it, push the project into the drawing,
 * and close it. SELVATRO_IMPORT starts the chain with an empty parameter string, which the import
 * step forwards as its options.
 */
using System;
using System.IO;
using Autodesk.AutoCAD.Runtime;
using System.Runtime.InteropServices;

namespace BraveLix
{
	[Guid("61561CFE-24E6-48be-867D-AB3B750338BB")]
	public class ImportFileCommand : PluginCommand<ImportFileCommand>
	{
            public ImportFileCommand()
		{
		}

		#region PluginCommand members

		public override bool CanExecute(object parameter)
		{
			// Always available; there is no online or subscription check as in the export command.
			return true;
		}

		public override void Execute(object parameter, out CommandActionChain result)
		{
			CommandActionChain commands = new CommandActionChain(parameter);

			{
				commands.AddAction(new ActionFunc(CreateSelvatroToolsProject));
				commands.AddAction(new ActionFunc(ImportFileToSelvatroToolsProject));
				commands.AddAction(new ActionFunc(ImportSelvatroToolsProjectToDrawing));
				commands.AddAction(new ActionFunc(CloseSelvatroToolsProject));
			}
			
			result = commands;
		}

		#endregion

		#region Action functions

		private void CreateSelvatroToolsProject(CommandContext context, object parameter, out PluginCommandResult result)
		{
			// Set before the try block, so a result exists even if creating the project fails.
			result = new CreateSelvatroToolsProjectCommandResult(context);
			
			try
			{
                string tempFileName = Path.GetTempFileName();
                File.Delete(tempFileName);

                // Unlike the export, the temporary name keeps its own extension. For example,
                // tmp3F2A.tmp is used as the project path, and the project name is tmp3F2A.
                string project_path = tempFileName;
                string project_name = Path.GetFileNameWithoutExtension(project_path);
                string project_folder = Path.GetDirectoryName(project_path);

                Trace.Message(String.Format(
                              PluginExtension.Instance.ResourceManager.GetString("TraceMessageCreatingMagnetToolsProject"),
                              project_name, project_folder));

                Trash.MoveFileToTrash(project_path);
                Trash.MoveFileToTrash(FileUtils.MakeOptionsFileName(project_path));
                Trash.MoveFileToTrash(FileUtils.MakeSettingsFileName(project_path));

				// An empty configuration name and an empty configuration file path are passed, so
				// no configuration is named for this project.
				context.Application.CreateProject(Path.GetFileNameWithoutExtension(project_name), project_folder, string.Empty, string.Empty);
			}
			catch (Exception e)
			{
				Trace.Message(e);
			}
		}
		
		private void ImportFileToSelvatroToolsProject(CommandContext context, object parameter, out PluginCommandResult result)
		{
			object pData = null;

			// The command parameter, empty for SELVATRO_IMPORT, is passed through as the import
			// options.
			context.ExecuteSelvatroToolsCommand("{1B082FE0-EE41-4694-83F8-1DBB1DB7BA2A}.0", parameter as string, out pData);

			result = new SelvatroToolsCommandResult(context, pData);
		}
		
		private void ImportSelvatroToolsProjectToDrawing(CommandContext context, object parameter, out PluginCommandResult result)
		{
			object pData = null;
			string strParameters = "Silent";			
		
			context.ExecuteSelvatroToolsCommand("{DC283591-F00D-432a-98EC-82BBBB1CE2E1}.0", strParameters, out pData);

			if (pData == null) // cancelled
			{
				// A cancelled load into the drawing gives a null result instead of wrapping
				// missing data.
				result = null;
				return;
			}

			result = new SelvatroToolsCommandResult(context, pData);
		}

		private void CloseSelvatroToolsProject(CommandContext context, object parameter, out PluginCommandResult result)
		{
			try
			{
				context.Application.CloseProject();
			}
			catch (Exception e)
			{
				// A failure to close is traced, and the step still ends with a null result.
				Trace.Message(e);
			}

			result = null;
		}

		#endregion

		#region Exported commands

		[CommandMethod("SELVATRO_IMPORT")]
		public static void SelvatroImport()
		{
			CommandMethodImpl(string.Empty);
		}

		#endregion
	}
}
