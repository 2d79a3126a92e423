/*
 * The SELVATRO_LICENSE command runs a one-step chain whose single action calls one tools command
 * with no parameters. The command is applicable only when the extension is not standalone.
 */
using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;

namespace BraveLix
{
	public class LicenseDialogCommand : PluginCommand<LicenseDialogCommand>
	{
		public LicenseDialogCommand()
		{ }

		#region PluginCommand members

		public override bool CanExecute(object parameter)
		{
			return true;
		}

		public override void Execute(object parameter, out CommandActionChain result)
		{
	        CommandActionChain commands = new CommandActionChain(parameter);
            {
                commands.AddAction(new ActionFunc(DoExecute));
            }
            result = commands;
	    }

        public override bool IsApplicable(object parameter)
        {
            return !Extension.Standalone;
        }

	
		#endregion

        #region Actions
        private void DoExecute(CommandContext context, object parameter, out PluginCommandResult result)
        {
            result = null;

			object pData;
			
			// No parameter string is passed and the returned data is discarded, so this action
			// always ends with a null result whatever the command returns.
			context.ExecuteSelvatroToolsCommand("{23073BA0-95F9-4967-BEF8-E06C51AC0DA9}.0", null, out pData);
        }
        #endregion
        #region Exported commands
        
        [CommandMethod("SELVATRO_LICENSE")]
		public static void SelvatroLicense()
		{
            CommandMethodImpl(string.Empty);
        }

        #endregion
	}
}
