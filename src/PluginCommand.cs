using System;

namespace BraveLix
{
    /// <summary>
    /// The base of every plug-in command. The extension creates one of each at load time, checks
    /// it before it runs, and keeps the ribbon buttons in step through CanExecuteChanged.
    /// </summary>
    public abstract class PluginCommandImpl
    {
        public static PluginExtension Extension { get; set; }

        public event EventHandler CanExecuteChanged;

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter, out CommandActionChain result);

        public virtual bool IsApplicable(object parameter)
        {
            return true;
        }

        public virtual bool IsChecked(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Runs the command's chain in the current drawing's context. CanExecuteChanged is raised
        /// when the chain starts and when it has ended, so the ribbon greys and restores the buttons.
        /// </summary>
        public void CallExecute(object parameter)
        {
            CommandActionChain chain;
            Execute(parameter, out chain);

            OnCanExecuteChanged();
            try
            {
                Extension.CurrentContext.ExecuteCommandActionChain(chain);
            }
            finally
            {
                OnCanExecuteChanged();
            }
        }

        private void OnCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }
    }

    public abstract class PluginCommand<T> : PluginCommandImpl where T : PluginCommandImpl
    {
        protected PluginCommand()
        {
            // Created by LoadPluginCommands; the extension keeps the command.
            Extension.RegisterPluginCommand(this);
        }

        protected static void CommandMethodImpl(string parameter)
        {
            Extension.ExecutePluginCommand(typeof(T), parameter);
        }
    }
}
