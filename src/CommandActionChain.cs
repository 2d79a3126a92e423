/*
 * Holds a queue of action delegates that share one parameter and runs them one at a time.
 * AddAction appends actions. Each ExecuteNext call takes the oldest action, removes it and runs it
 * with the caller's context and the stored parameter, passing back its result. IsEmpty reports
 * whether any actions remain.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Ribbon;

namespace BraveLix
{
    [GuidAttribute("F1DDE6E0-8CC5-41c7-B062-301941C3A53F")]
    public class CommandAction
    {
        public CommandAction(ActionFunc af)
        {
            Func = af;
        }

        public void Execute(CommandContext context, Object parameter, out PluginCommandResult result)
        {
            Func(context, parameter, out result);
        }

        private ActionFunc Func;
    }

    public class CommandActionChain
    {
        public CommandActionChain(Object parameter)
        {
            m_Parameter = parameter;
            m_Actions = new List<CommandAction>();
            m_CurrentAction = null;
        }

        /// <summary>
        /// Result stays null when the queue is empty or the action throws; the exception is traced,
        /// not rethrown.
        /// </summary>
        public void ExecuteNext(CommandContext context, out PluginCommandResult result)
        {
            result = null;
            try
            {
                lock (m_Actions)
                {
                    if (m_Actions.Count > 0)
                    {
                        m_CurrentAction = m_Actions[0];
                        m_Actions.RemoveAt(0);
                        // The action runs while the lock is held, so other threads calling
                        // AddAction or IsEmpty wait for it; the same thread can still add actions
                        // because the lock is reentrant.
                        m_CurrentAction.Execute(context, m_Parameter, out result);
                    }
                    else
                    {
                        m_CurrentAction = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.Message(ex);
                m_CurrentAction = null;
                return;
            }
        }

        public void AddAction(ActionFunc af)
        {
            lock (m_Actions)
            {
                m_Actions.Add(new CommandAction(af));
            }            
        }

        public bool IsEmpty ()
        {
            lock (m_Actions)
            {
                return m_Actions.Count == 0;
            }
        }

        private List<CommandAction> m_Actions;
        private Object m_Parameter;
        private CommandAction m_CurrentAction;
    }
}
