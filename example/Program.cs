// Does the CAD host's part, and no more: opens the drawing named first in the stand-in host, loads
// the plug-in as the host does, runs each following argument as a typed command, and unloads it.
using System;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;
using BraveLix;

namespace Example
{
    static class Program
    {
        static int Main(string[] args)
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Open(args[0]);

            PluginExtension plugin = new PluginExtension();
            try
            {
                plugin.Initialize();
            }
            catch (System.Exception ex)
            {
                Console.Error.WriteLine("Initialize stopped: " + ex.Message);
                return 1;
            }

            foreach (string command in args.Skip(1))
            {
                MethodInfo method = typeof(PluginExtension).Assembly.GetTypes().SelectMany(type => type.GetMethods())
                    .First(m => m.GetCustomAttributes<CommandMethodAttribute>().Any(attribute => attribute.GlobalName == command));
                method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType), null);
            }

            plugin.Terminate();
            return 0;
        }
    }
}
