/*
 * Exports the current drawing to a file by way of a temporary project. Execute queues four
 * actions: create the project, fill it from the drawing, write it out, and close it. Each exported
 * AutoCAD command only chooses the parameter string it hands to CommandMethodImpl. The chain
 * carries that string, and the export step reads it to pick the target format. Results pass
 * between the steps along the CommandActionChain, and the export step returns null when it is
 * cancelled.
 */
using System;
using System.Text;

using Autodesk.AutoCAD.Runtime;
using System.Runtime.InteropServices;
using System.IO;

namespace BraveLix
{
	[Guid("4F83E269-501F-4871-A541-877270DCEDBE")]
	public class ExportFileCommand : PluginCommand<ExportFileCommand>
	{
        public ExportFileCommand()
		{
		}

		#region PluginCommand members

		/// <summary>
		/// When the extension is not standalone the command is always available; when it is
		/// standalone, the service must also be online and have a subscription.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
            if (!Extension.Standalone) return true;

            return Extension.Online && Extension.HasSubscription;
		}

		public override void Execute(object parameter, out CommandActionChain result)
		{
			// The actions are added in the order they depend on each other: the project must exist
			// before the drawing is pushed into it, the export needs the filled project, and
			// closing comes last.
			CommandActionChain commands = new CommandActionChain(parameter);

			{
				commands.AddAction(new ActionFunc(CreateSelvatroToolsProject));
				commands.AddAction(new ActionFunc(ExportDrawingToSelvatroToolsProject));
				commands.AddAction(new ActionFunc(ExportSelvatroToolsProjectToFile));
				commands.AddAction(new ActionFunc(CloseSelvatroToolsProject));
			}
			
			result = commands;
		}

		#endregion

		#region Action functions

		private void CreateSelvatroToolsProject(CommandContext context, object parameter, out PluginCommandResult result)
		{
			// The result is set before the try block, so the step still yields a result when
			// creating the project throws and the error is only traced.
			result = new CreateSelvatroToolsProjectCommandResult(context);

			// Create temporary Magnet Tools project
			try
			{
                // GetTempFileName creates an empty file with a unique name, and deleting it frees
                // the name for reuse. The extension is then swapped, so tmp3F2A.tmp in the temp
                // folder becomes the project tmp3F2A.mjt in the same folder.
                string tempFileName = Path.GetTempFileName();
                File.Delete(tempFileName);

				string project_path = Path.ChangeExtension(tempFileName, "mjt");
				string project_name = Path.GetFileNameWithoutExtension(project_path);
				string project_folder = Path.GetDirectoryName(project_path);

                // Any project, options or settings file already using that name is moved to trash
                // first, so the new project does not start from leftovers.
                Trash.MoveFileToTrash(project_path);
                Trash.MoveFileToTrash(FileUtils.MakeOptionsFileName(project_path));
                Trash.MoveFileToTrash(FileUtils.MakeSettingsFileName(project_path));

                // The configuration file path is the configuration directory joined with the
                // configuration name plus .ttcfg. For example, name X in directory D gives
                // D\X.ttcfg.
                context.Application.CreateProject(Path.GetFileNameWithoutExtension(project_name), project_folder, ApplicationUtils.GetConfigurationName(), Path.Combine(PluginExtension.Instance.ConfigurationDirectory, ApplicationUtils.GetConfigurationName()) + ".ttcfg");
            }
			catch (Exception e)
			{
                Trace.Message(e);
			}
		}

		private void ExportDrawingToSelvatroToolsProject(CommandContext context, object parameter, out PluginCommandResult result)
		{
            Trace.Message(String.Format(PluginExtension.Instance.ResourceManager.GetString("TraceMessagePreparingDataForExport")));

            object pData = null;
            string strParameters = "Silent";

			// The returned data is wrapped for the chain even when it is null; unlike the export
			// step, this step makes no cancel check.
			context.ExecuteSelvatroToolsCommand("{41DE9D62-D3E5-4df8-AEF6-139C4400E6C3}.0", strParameters, out pData);

			result = new SelvatroToolsCommandResult(context, pData);
		}

		private void ExportSelvatroToolsProjectToFile(CommandContext context, object parameter, out PluginCommandResult result)
		{
            Trace.Message(String.Format(PluginExtension.Instance.ResourceManager.GetString("TraceMessageDataPrepared")));
            Trace.Message(String.Format(PluginExtension.Instance.ResourceManager.GetString("TraceMessageExportingDataToFile")));

            object pData = null;
			// The parameter string from the exported command selects the target format; an empty
			// string is passed by SELVATRO_EXPORT.
			string strParameters = parameter as string;

			context.ExecuteSelvatroToolsCommand("{64F898BB-C459-4c6d-BCE3-0A650EA52099}.0", strParameters, out pData);

			if (pData == null) // cancelled
			{
                // A cancellation is traced, and the step gives a null result instead of wrapping
                // missing data.
                Trace.Message(String.Format(PluginExtension.Instance.ResourceManager.GetString("TraceMessageExecutionCancelled")));
				result = null;
				return;
			}

			result = new SelvatroToolsCommandResult(context, pData);
		}

		private void CloseSelvatroToolsProject(CommandContext context, object parameter, out PluginCommandResult result)
		{
			try
			{
				// A failure to close is only traced, so the finished message is written in every
				// case.
				context.Application.CloseProject();
            }
			catch (Exception e)
			{
                Trace.Message(e);
            }

            Trace.Message(String.Format(PluginExtension.Instance.ResourceManager.GetString("TraceMessageExportFinished")));
            result = null;
        }

		#endregion

		#region Exported commands

		[CommandMethod("SELVATRO_EXPORT")]
		public static void SelvatroExport()
		{
			// Plain export passes an empty parameter string instead of a format selector.
			CommandMethodImpl(string.Empty);
		}

		[CommandMethod("SELVATRO_EXPORT_TO_MJF")]
		public static void SelvatroExportToMJF()
		{
			// Each SELVATRO_EXPORT_TO_ command passes three empty comma-separated fields followed
			// by a braced GUID. Only that GUID differs between the commands.
			string parameters = @",,,{063BDB45-D741-4CDD-B57E-BDA35FEAC7C3}";		

			CommandMethodImpl(parameters);
		}

		[CommandMethod("SELVATRO_EXPORT_TO_LN3")]
		public static void SelvatroExportToLN3()
		{
			string parameters = @",,,{690567E3-0DF2-4D88-8354-F9BBE4010A68}";		

			CommandMethodImpl(parameters);
		}

		[CommandMethod("SELVATRO_EXPORT_TO_PT3")]
		public static void SelvatroExportToPT3()
		{
			string parameters = @",,,{1A58A4B4-3146-4509-932D-06F48D5BE2A6}";		

			CommandMethodImpl(parameters);
		}

		[CommandMethod("SELVATRO_EXPORT_TO_RD3")]
		public static void SelvatroExportToRD3()
		{
			string parameters = @",,,{BB1814CD-3729-40DC-85FA-428EBF93E4E1}";		

			CommandMethodImpl(parameters);
		}

		[CommandMethod("SELVATRO_EXPORT_TO_TN3")]
		public static void SelvatroExportToTN3()
		{
			string parameters = @",,,{DEC51073-CCF4-4A93-A2F8-E43B448D5E49}";		

			CommandMethodImpl(parameters);
		}

		[CommandMethod("SELVATRO_EXPORT_TO_GC3")]
		public static void SelvatroExportToGC3()
		{
			string parameters = @",,,{C91FE634-5567-484D-B066-6C71AC27487D}";		

			CommandMethodImpl(parameters);
		}

		[CommandMethod("SELVATRO_EXPORT_TO_TP3")]
		public static void SelvatroExportToTP3()
		{
			string parameters = @",,,{3B86237C-C4FC-48FF-A728-816B9BA6A26A}";		

			CommandMethodImpl(parameters);
		}


        [CommandMethod("SELVATRO_EXPORT_TO_MJT")]
        public static void SelvatroExportToMJT()
        {
            string parameters = @",,,{294F7464-D722-4F11-8DC0-9D3715532F6C}";

            CommandMethodImpl(parameters);
        }

		#endregion
	}
}
