using System;

namespace BraveLix
{
    /// <summary>
    /// One step of a command chain. The step hands back a result to let the chain go on, or null
    /// to end it.
    /// </summary>
    public delegate void ActionFunc(CommandContext context, Object parameter, out PluginCommandResult result);

    public class PluginCommandResult
    {
        public PluginCommandResult(CommandContext context)
        {
            Context = context;
        }

        public CommandContext Context { get; private set; }
    }

    public class CreateSelvatroToolsProjectCommandResult : PluginCommandResult
    {
        public CreateSelvatroToolsProjectCommandResult(CommandContext context)
            : base(context)
        {
        }
    }

    /// <summary>
    /// The result of a Selvatro Tools command, with the data the command answered.
    /// </summary>
    public class SelvatroToolsCommandResult : PluginCommandResult
    {
        public SelvatroToolsCommandResult(CommandContext context, object data)
            : base(context)
        {
            Data = data;
        }

        public object Data { get; private set; }
    }
}
