// The host's part for the tests. PluginExtension.Initialize cannot run here (it names WPF types,
// creates Selvatro Tools through COM, and the Tools stand-in refuses every licence), so Plugin
// builds the state that DoInitialize builds, through reflection, and opens a drawing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.Windows;
using EntServiceAppLib;
using TToolsCOMLib;
using Xunit;
using Host = Autodesk.AutoCAD.ApplicationServices.Core.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BraveLix.Tests
{
    /// <summary>
    /// Each instance gets its own temporary Tools folder and installs its MainContext as the
    /// thread's synchronization context; Dispose undoes the console, ribbon and event changes and
    /// deletes the folder, and test parallelization is disabled because these settings are shared
    /// by the whole process.
    /// </summary>
    public sealed class Plugin : IDisposable
    {
        /// <summary>
        /// Every binding flag, so the lookups find private and static members as well as public
        /// ones.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public readonly PluginExtension Extension = new PluginExtension();
        public readonly TToolsApp Tools = new TToolsApp();
        public readonly MainContext Main = new MainContext();
        public readonly StringWriter CommandLine = new StringWriter();
        /// <summary>
        /// The console writer in place before redirection, put back by Dispose.
        /// </summary>
        private readonly TextWriter m_stdout = Console.Out;
        /// <summary>
        /// Kept so the same delegate instance can be removed in Dispose.
        /// </summary>
        private readonly DocumentCollectionEventHandler m_onDocumentBecameCurrent;

        public Plugin(bool standalone = false)
        {
            // A new folder per Plugin keeps drawings and files of one test away from the next;
            // Dispose deletes it with its contents.
            Tools[EPATH.PATH_APP] = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            Set("m_Instance", Extension);
            Set("Application", Tools);
            Set("Standalone", standalone);
            // Main is installed both on the test thread and in the extension, so posts through
            // either queue until RunPosted.
            SynchronizationContext.SetSynchronizationContext(Main);
            Set("m_mainSynchronizationContext", Main);
            // An empty command list and context collection are set before LoadPluginCommands is
            // invoked.
            Set("m_PluginCommands", new List<PluginCommandImpl>());
            PluginCommandImpl.Extension = Extension;
            Set("m_Contexts", new ContextCollection());
            typeof(PluginExtension).GetMethod("LoadPluginCommands", Members).Invoke(Extension, null);
            // The client gets the Tools folder and Extension.OnOnlineChanged as its callback,
            // which is how SetOnline reaches the extension.
            Set("m_enterpriseServiceClient", new EnterpriseServiceClient(Tools[EPATH.PATH_APP], Extension.OnOnlineChanged, ""));
            // OnDocumentBecameCurrent is non-public, so its delegate is built through reflection
            // before being hooked to the document manager.
            m_onDocumentBecameCurrent = (DocumentCollectionEventHandler)Delegate.CreateDelegate(typeof(DocumentCollectionEventHandler),
                Extension, typeof(PluginExtension).GetMethod("OnDocumentBecameCurrent", Members));
            Host.DocumentManager.DocumentBecameCurrent += m_onDocumentBecameCurrent;
            // From here on, console output is captured in CommandLine, whose tail the tests check.
            Console.SetOut(CommandLine);
            // Opening a.dwg raises DocumentBecameCurrent, which gives the extension its first
            // context.
            Open("a.dwg");
        }

        public string ToolsFolder
        {
            get { return Tools[EPATH.PATH_APP]; }
        }

        public BasicServiceControl Service
        {
            get { return Extension.EnterpriseServiceClient.BasicServiceControl; }
        }

        public void Open(string drawing)
        {
            // Drawing names are taken relative to the Tools folder.
            Host.DocumentManager.Open(Path.Combine(ToolsFolder, drawing));
        }

        public T Command<T>() where T : PluginCommandImpl
        {
            return (T)Extension.GetPluginCommand(typeof(T));
        }

        public string Strings(string key)
        {
            // ResourceManager.GetString returns null for a key it does not have.
            return Extension.ResourceManager.GetString(key);
        }

        /// <summary>
        /// A ribbon with one tab of the edition and one panel holding the items.
        /// </summary>
        public void Ribbon(params RibbonItem[] items)
        {
            RibbonPanel panel = new RibbonPanel { Source = new RibbonPanelSource() };
            panel.Source.Items.AddRange(items);
            // The tab Id follows the edition the Plugin was built with.
            RibbonTab tab = new RibbonTab { Id = Extension.Standalone ? "ID_SELVATRO_MAGNET_STANDALONE_TAB" : "ID_SELVATRO_MAGNET_TAB" };
            tab.Panels.Add(panel);
            // Replaces any earlier palette set; Dispose clears it again.
            RibbonServices.RibbonPaletteSet = new RibbonPaletteSet { RibbonControl = new RibbonControl() };
            RibbonServices.RibbonPaletteSet.RibbonControl.Tabs.Add(tab);
        }

        public static RibbonCommandButton Button(string macro)
        {
            return new RibbonCommandButton { Macro = macro };
        }

        public static RibbonSplitButton Split(params RibbonItem[] items)
        {
            RibbonSplitButton split = new RibbonSplitButton();
            split.Items.AddRange(items);
            return split;
        }

        private void Set(string name, object value)
        {
            // A field is tried first, then a property of the same name.
            FieldInfo field = typeof(PluginExtension).GetField(name, Members);
            if (field != null)
            {
                field.SetValue(Extension, value);
            }
            else
            {
                typeof(PluginExtension).GetProperty(name, Members).SetValue(Extension, value);
            }
        }

        public void Dispose()
        {
            // Undoes the constructor's process-wide changes so the next test's Plugin starts from
            // the same state; deleting the folder also removes any saved drawings.
            Host.DocumentManager.DocumentBecameCurrent -= m_onDocumentBecameCurrent;
            RibbonServices.RibbonPaletteSet = null;
            Console.SetOut(m_stdout);
            Directory.Delete(ToolsFolder, true);
        }
    }

    /// <summary>
    /// The main thread's context: what is posted to it runs when the test says so.
    /// </summary>
    public sealed class MainContext : SynchronizationContext
    {
        /// <summary>
        /// Posted callbacks with their state, kept in the order they were posted.
        /// </summary>
        private readonly Queue<KeyValuePair<SendOrPostCallback, object>> m_posted = new Queue<KeyValuePair<SendOrPostCallback, object>>();

        /// <summary>
        /// Post only queues the callback; Send is not overridden and so still runs at once on the
        /// caller.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            m_posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
        }

        public void RunPosted()
        {
            // Runs queued callbacks in order, including any a callback posts while running, until
            // the queue is empty.
            while (m_posted.Count > 0)
            {
                KeyValuePair<SendOrPostCallback, object> posted = m_posted.Dequeue();
                posted.Key(posted.Value);
            }
        }
    }
}
