using System;
using TToolsCOMLib;

namespace BraveLix
{
    /// <summary>
    /// The state of one drawing: its path, the Selvatro Tools application its commands use, and
    /// the chain running in it, if any.
    /// </summary>
    public class CommandContext : IDisposable
    {
        private CommandActionChain m_ChainInAction;

        public CommandContext(string document_path, TToolsApp application)
        {
            DocumentPath = document_path;
            Application = application;
        }

        public string DocumentPath { get; private set; }

        public TToolsApp Application { get; private set; }

        public bool HasCommandInAction()
        {
            return m_ChainInAction != null;
        }

        /// <summary>
        /// Runs the actions in order until one hands back no result or none is left.
        /// </summary>
        public void ExecuteCommandActionChain(CommandActionChain chain)
        {
            m_ChainInAction = chain;
            try
            {
                PluginCommandResult result;
                do
                {
                    chain.ExecuteNext(this, out result);
                }
                while (result != null && !chain.IsEmpty());
            }
            finally
            {
                m_ChainInAction = null;
            }
        }

        public void ExecuteSelvatroToolsCommand(string command, string parameters, out object data)
        {
            Application.ExecuteCommand(command, parameters, out data);
        }

        #region IDisposable members

        public void Dispose()
        {
            m_ChainInAction = null;
            Application = null;
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
