/*
 * Runs the plugin's lifetime inside AutoCAD. Initialize creates the COM application object from
 * license and key files, registers plugin commands, gives the active drawing a command context and
 * starts the enterprise service client; Terminate undoes this, finalizing the COM object last.
 * Once the ribbon palette, its control and a background render are ready, tabs whose id contains
 * the edition's root name lose command buttons that are not applicable, and the rest are enabled
 * and checked from each command. Document switches, render completion, online changes and command
 * CanExecuteChanged events, the last posted to the UI context captured at load, trigger ribbon
 * refreshes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Windows;
using TToolsCOMLib;
using Autodesk.AutoCAD.ApplicationServices.Core;


namespace BraveLix
{
    public partial class PluginExtension : IExtensionApplication
    {
        /// <summary>
        /// Any exception from setup is shown in a message box with its stack trace and swallowed,
        /// so loading goes on; m_Instance is set first so Instance is available even if setup fails
        /// partway.
        /// </summary>
        public void Initialize ()
        {
            m_Instance = this;
			try
			{
				DoInitialize ();
			}
			catch (System.Exception ex)
			{
				String message = ">Exception thrown, \nStack trace : " + ex.StackTrace + "\nMessage : " + ex.Message;
				MessageBox.Show(message);
			}
        }
        
        private void DoInitialize()
        {
            {
                // A dispatcher-based context is installed when the loading thread has none, so
                // m_mainSynchronizationContext is never null afterwards and ribbon updates can be
                // posted back to this thread.
                if (SynchronizationContext.Current == null)
                {
                    SynchronizationContext sc = new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Threading.Dispatcher.CurrentDispatcher);
                    SynchronizationContext.SetSynchronizationContext(sc);
                }
                m_mainSynchronizationContext = SynchronizationContext.Current;
            }

            // The list and the static Extension link must exist before LoadPluginCommands creates
            // the command instances.
            m_PluginCommands = new List<PluginCommandImpl>();
            PluginCommandImpl.Extension = this;

            // Create main application object
            Application = (TToolsApp)(System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("573F83B8-706B-4AFE-9BB9-BDF1BE850429"))));

            // The license file is looked for beside the plugin assembly; when mtacad.lic is
            // missing, meacad.lic is used and the standalone edition is selected, which changes
            // the ribbon root name and the displayed title and product.
            string dirPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string licPath = System.IO.Path.Combine(dirPath, "mtacad.lic");

            if (System.IO.File.Exists(licPath) == false)
            {
                licPath = System.IO.Path.Combine(dirPath, "meacad.lic");
                Standalone = true;
            }

            // The embedded key bytes are written to a fresh temporary file so the COM object can
            // be given a file path; that file is passed to the trash once Init has returned.
            String keyPath = System.IO.Path.GetTempFileName();
            System.IO.FileStream fs = System.IO.File.Open(keyPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
            fs.Write(CADOnPlugin2011.resources.Resources.key, 0, CADOnPlugin2011.resources.Resources.key.Length);
            fs.Close();

            Application.Init(new AppInit(licPath, keyPath), null);

            // Emptying comes before the new key file is moved in, so this call does not take the
            // key file just used; Terminate empties the trash again.
            Trash.EmptyTrash();
            Trash.MoveFileToTrash(keyPath);

            m_Contexts = new ContextCollection();
            CurrentContext = null;

            LoadPluginCommands();

            // Only commands registered by now are hooked; Terminate unhooks the same list.
            foreach (PluginCommandImpl p in m_PluginCommands)
            {
                p.CanExecuteChanged += new EventHandler(PluginCommand_CanExecuteChanged);
            }

            // When the palette set does not exist yet, the ribbon hookup waits for its creation
            // event; otherwise it is done at once.
            if (null == RibbonServices.RibbonPaletteSet)
            {
                RibbonServices.RibbonPaletteSetCreated += new EventHandler (OnRibbonPaletteSetCreated);
            }
            else
            {
                OnRibbonPaletteSetCreatedImpl();
            }

            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentBecameCurrent += OnDocumentBecameCurrent;

            {
                // A drawing already active at load time gets its context here, without waiting for
                // a DocumentBecameCurrent event.
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                if (doc != null)
                {
                    CurrentContext = GetContextForDrawing(doc);
                }

                AddAssemblyPathToTrusted();

                {
                    IProtection prot = Application.Protection as IProtection;
                    // The SSO target comes from the protection object when it implements
                    // IProtection and is an empty string otherwise; the callback refreshes the
                    // ribbon when online state changes.
                    m_enterpriseServiceClient = new EnterpriseServiceClient(Application[EPATH.PATH_APP], (val) => { OnOnlineChanged(val); }, prot == null ? string.Empty : prot["SSO", "Target"]);
                }
            }
        }

        /// <summary>
        /// Shutdown goes roughly in reverse of DoInitialize, with the COM application finalized
        /// last after the contexts are disposed; failures from the service client or from Fin are
        /// shown and do not stop the remaining steps.
        /// </summary>
        public void Terminate()
        {
			try
			{
				m_enterpriseServiceClient.Dispose();
				m_enterpriseServiceClient = null;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}

			Trash.EmptyTrash ();

             // Removing with a new delegate instance works because delegates with the same target
             // and method compare equal.
             RibbonServices.RibbonPaletteSetCreated -= new EventHandler(OnRibbonPaletteSetCreated);

			Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentBecameCurrent -= OnDocumentBecameCurrent;

            foreach (PluginCommandImpl p in m_PluginCommands)
            {
                p.CanExecuteChanged -= new EventHandler(PluginCommand_CanExecuteChanged);
            }

            m_PluginCommands = null;

            if (CurrentContext != null)
            {
                CurrentContext.Dispose();
                CurrentContext = null;
            }

			if (m_Contexts != null)
			{
				m_Contexts.Dispose ();
				m_Contexts = null;
			}

            try
            {
                Application.Fin();
                Application = null;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message) ;
            }            

        }

        public static PluginExtension Instance { get { return m_Instance; } }

        private static PluginExtension m_Instance;

        // COM root application object.
        public TToolsApp Application
        {
            get;
            private set;
        }

        /// <summary>
        /// The handle is stored only once the COM application exists; before initialization the
        /// call does nothing.
        /// </summary>
        public void set_HWND(long hWnd)
        {
            if (Application != null)
            {
                Application.HWND = hWnd;
            }
        }

        private void OnDocumentBecameCurrent(object sender, DocumentCollectionEventArgs e)
        {
            Trace.Message(ResourceManager.GetString("TraceMessageCurrentDocumentChanged"));
            // Each switch looks up or creates the context of the new drawing, then reapplies
            // ribbon removal and button state for it.
            CurrentContext = GetContextForDrawing(e.Document);            

            // Check the ribbon on document change
            CheckRibbon();
			UpdateRibbon();
        }

        private void OnRibbonPaletteSetCreated(object sender, EventArgs e)
        {
            OnRibbonPaletteSetCreatedImpl();
        }

        private void OnRibbonPaletteSetCreatedImpl()
        {
            // A ribbon control that is not loaded yet is hooked once its Loaded event comes.
            if (!Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.RibbonControl.IsLoaded)
            {
                Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.RibbonControl.Loaded += new System.Windows.RoutedEventHandler (OnRibbonControlLoaded);
            }
            else
            {
                OnRibbonControlLoadedImpl ();
            }
        }

        private void OnRibbonControlLoaded (object sender, RoutedEventArgs e)
        {
            OnRibbonControlLoadedImpl();
        }

        private void OnRibbonControlLoadedImpl()
        {
            // The ribbon is checked and refreshed only after a background render has finished.
            // A handler left by an earlier load is removed first, so there is only ever one.
            Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.RibbonControl.BackgroundRenderFinished -= new EventHandler(OnRibbonBackgroundRenderFinished);
            Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.RibbonControl.BackgroundRenderFinished += new EventHandler(OnRibbonBackgroundRenderFinished);            
        }

        private List<PluginCommandImpl> m_PluginCommands;

        public void RegisterPluginCommand(PluginCommandImpl plugin_command)
        {
            m_PluginCommands.Add(plugin_command);
        }

        // Context corresponding to a current drawing in the application.
        // May be null is there is not an active document.
        public CommandContext CurrentContext { get; private set; }

        private CommandContext GetContextForDrawing(Document doc)
        {
            // Contexts are looked up by the document's name; a drawing with no context yet gets a
            // new one bound to the COM application, kept in m_Contexts for later switches.
            CommandContext context = m_Contexts.Find(doc.Name);
            if (context == null)
            {
                context = new CommandContext(doc.Name, Application);
                m_Contexts.Add(context);
            }
            return context;
        }

        public void AddAssemblyPathToTrusted()
        {
            try
            {
                String trusted_paths = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("TRUSTEDPATHS").ToString();
                // The directory is matched with an exact, case-sensitive string comparison, so an
                // entry differing only in case or by a trailing backslash counts as absent and the
                // directory is appended again.
                String assemblyPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                // The directory counts as present only as a whole entry of the list.
                if (trusted_paths.Split(';').Contains(assemblyPath) == false)
                {
                    System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                    strBuilder.Append(trusted_paths);
                    // A separator is added only between an existing non-empty list and the new
                    // entry, and one always follows it: "D:\a;D:\b" with directory "D:\p" becomes
                    // "D:\a;D:\b;D:\p;", and an empty list becomes "D:\p;".
                    if (trusted_paths.EndsWith(";") == false && trusted_paths != string.Empty)
                    {
                        strBuilder.Append(";");
                    }
                    strBuilder.Append(assemblyPath);
                    strBuilder.Append(";");
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("TRUSTEDPATHS", strBuilder.ToString());
                }
            }
            catch (System.Exception ex)
            {
                // Failure to read or write the variable is traced and otherwise ignored.
                Trace.Message(ex);
            }
        }

        /// <summary>
        /// Removes at most one command button: the first whose trimmed macro equals the command's
        /// global name and whose command is not applicable, searching into split buttons. The
        /// method returns right after a removal, which also keeps the foreach from going on over
        /// the changed collection.
        /// </summary>
        private bool RemoveNonapplicableCommand (PluginCommandImpl pc, String command_attribute_name, RibbonItemCollection ribbon_items)
        {
            RibbonCommandButton rcb;
            String macro;
            RibbonSplitButton rsb;
            bool processed;

            foreach (RibbonItem ribbon_item in ribbon_items)
            {
                rcb = ribbon_item as RibbonCommandButton;
                if (null != rcb)
                {
                    // The macro must equal the name exactly after trimming: a macro
                    // "SELVATRO_ABOUT " matches, while one with a prefix such as
                    // "^C^CSELVATRO_ABOUT" does not.
                    macro = rcb.Macro.Trim();
                    // IsApplicable is asked only for matching buttons; an applicable match is
                    // skipped and the search goes on to later items.
                    if (0 != String.Compare(macro, command_attribute_name) || pc.IsApplicable(null))
                    {
                        continue;
                    }

                    ribbon_items.Remove(ribbon_item);
                    return true;
                }

                rsb = ribbon_item as RibbonSplitButton;
                if (null != rsb)
                {
                    processed = RemoveNonapplicableCommand (pc, command_attribute_name, rsb.Items);
                    if (processed)
                    {
                        // A split button left with no items after the removal is dropped as well.
                        if (0 == rsb.Items.Count)
                        {
                            ribbon_items.Remove(rsb);
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        private void CheckRibbon()
        {
            try
            {
                if (null == Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet)
                {
                    return;
                }

                RibbonControl rc = Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.RibbonControl;

                foreach (RibbonTab rt in rc.Tabs)
                {
                    // The tab test is a substring match, so in the full edition the root name
                    // SELVATRO_MAGNET also matches tabs whose id contains
                    // SELVATRO_MAGNET_STANDALONE.
                    if (rt.Id.Contains(CUIRootName))
                    {
                        foreach (PluginCommandImpl pc in m_PluginCommands)
                        {
                            Type trt = pc.GetType();
                            // Command names come from CommandMethod attributes, inherited ones
                            // included, on the public methods of each registered command type.
                            MethodInfo[] mis = trt.GetMethods();
                            foreach (MethodInfo mi in mis)
                            {
                                Object[] objs = mi.GetCustomAttributes(typeof(Autodesk.AutoCAD.Runtime.CommandMethodAttribute), true);
                                foreach (Object obj in objs)
                                {
                                    CommandMethodAttribute cma = obj as CommandMethodAttribute;
                                    if (null != cma)
                                    {
                                        foreach (RibbonPanel rp in rt.Panels)
                                        {
                                            // Panels are searched only until one removal is made
                                            // for this name, so each call removes at most one
                                            // button per name per tab; later calls remove further
                                            // matching buttons.
                                            if (RemoveNonapplicableCommand(pc, cma.GlobalName, rp.Source.Items))
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any ribbon or reflection failure is traced, leaving the ribbon as far as the
                // walk got.
                Trace.Message(ex);
            }
        }

        /// <summary>
        /// Both steps run after each background render, so removal and state are reapplied to
        /// freshly rendered items.
        /// </summary>
        private void OnRibbonBackgroundRenderFinished (object sender, EventArgs e)
        {
            CheckRibbon();
            UpdateRibbon();
        }

        /// <summary>
        /// Sets enabled and checked state on the first command button whose trimmed macro equals
        /// the name, looking inside split buttons, and returns whether one was found.
        /// </summary>
        private bool UpdateRibbonControls(PluginCommandImpl pc, String command_attribute_name, RibbonItemCollection ribbon_items)
        {
            RibbonCommandButton rcb;
            String macro;
            RibbonSplitButton rsb;
            bool processed;

            foreach (RibbonItem ribbon_item in ribbon_items)
            {
                rcb = ribbon_item as RibbonCommandButton;
                if (null != rcb)
                {
                    macro = rcb.Macro.Trim();
                    if (0 != String.Compare(macro, command_attribute_name))
                    {
                        continue;
                    }

                    // A button is enabled only when the command can execute and the current
                    // drawing has no command in progress; with no current context, CanExecute
                    // alone decides.
                    rcb.IsEnabled = pc.CanExecute(null) && (CurrentContext == null || !CurrentContext.HasCommandInAction ());
                    rcb.IsChecked = pc.IsChecked(null);
                    return true;
                }

                rsb = ribbon_item as RibbonSplitButton;
                if (null != rsb)
                {
                    processed = UpdateRibbonControls(pc, command_attribute_name, rsb.Items);
                    if (processed)
                    {
                        // A split button is enabled when any direct command button in it is
                        // enabled: with one disabled and one enabled button it stays enabled;
                        // nested split buttons do not count.
                        bool noenabled = true;
                        foreach (RibbonItem command_item in rsb.Items)
                        {
                            RibbonCommandButton command_button = command_item as RibbonCommandButton;
                            if(command_button != null && command_button.IsEnabled)
                            {
                                noenabled = false;
                                break;
                            }
                        }

                        rsb.IsEnabled = !noenabled;
                        return true;
                    }
                }
            }
            return false;
        }

        public void UpdateRibbon()
        {
            try
            {
                if (null == Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet)
                {
                    return;
                }

                RibbonControl rc = Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.RibbonControl;

                foreach (RibbonTab rt in rc.Tabs)
                {
                    if (rt.Id.Contains(CUIRootName))
                    {
                        foreach (PluginCommandImpl pc in m_PluginCommands)
                        {
                            Type trt = pc.GetType();
                            MethodInfo[] mis = trt.GetMethods();
                            foreach (MethodInfo mi in mis)
                            {
                                Object[] objs = mi.GetCustomAttributes(typeof(Autodesk.AutoCAD.Runtime.CommandMethodAttribute), true);
                                foreach (Object obj in objs)
                                {
                                    CommandMethodAttribute cma = obj as CommandMethodAttribute;
                                    if (null != cma)
                                    {
                                        foreach (RibbonPanel rp in rt.Panels)
                                        {
                                            // Unlike CheckRibbon, every panel is visited for each
                                            // name, so one matching button per panel is updated.
                                            UpdateRibbonControls(pc, cma.GlobalName, rp.Source.Items);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Trace.Message(ex);
            }
        }

        /// <summary>
        /// Called through the enterprise service client callback; it only refreshes the ribbon,
        /// whatever value is passed.
        /// </summary>
        public void OnOnlineChanged(Object val)
        {
            UpdateRibbon();
        }

        public bool Standalone { get; private set; }

        public string AssemblyTitle
        {
            get
            {
                // In the standalone edition a non-empty resource string is preferred; otherwise
                // the assembly's title attribute is used, then the assembly file name.
                if (Standalone)
                {
                    string standalone_edition_title = Instance.ResourceManager.GetString("AssemblyTitleStandalone");
                    if (string.Empty != standalone_edition_title)
                    {
                        return standalone_edition_title;
                    }
                }

                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion
        {
            get
            {
                Version v = Assembly.GetExecutingAssembly().GetName().Version;
                return v.Major.ToString() + "." + v.Minor.ToString() + "." + v.Build.ToString();
            }
        }

        public string AssemblyDescription
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                // An assembly without the attribute yields an empty string.
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                if (Standalone)
                {
                    string standalone_edition_title = Instance.ResourceManager.GetString("AssemblyProductStandalone");
                    if (string.Empty != standalone_edition_title)
                    {
                        return standalone_edition_title;
                    }
                }

                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyBuildDate
        {
            get
            {
                string dateTemplate = Instance.ResourceManager.GetString("AssemblyBuildDate");
                // The template's {0} and {1} placeholders are filled with fixed literal values.
                return String.Format (dateTemplate, "2016-07-22", "243261");
            }
        }

        [CommandMethod("SELVATRO_ABOUT")]
        public void SelvatroAbout()
        {
            // Errors from building or showing the dialog are traced, not shown.
            try
            {
                AboutDialog dlg = new AboutDialog();
                dlg.ShowDialog();
            }
            catch (System.Exception ex)
            {
                Trace.Message(ex);
            }
        }

        public string ApplicationDirectory
        {
            get
            {
                return Application[EPATH.PATH_APP];
            }
        }

        public string ConfigurationDirectory
        {
            get
            {
                // The configuration folder is a fixed subpath of the directory reported by the COM
                // application.
                return System.IO.Path.Combine(ApplicationDirectory, "Configurations\\CADOnPlugin");
            }
        }

        /// <summary>
        /// Creates one instance of each non-generic subclass of PluginCommandImpl in this assembly
        /// through its parameterless constructor; this method does not keep the instances.
        /// </summary>
        private void LoadPluginCommands()
        {
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            foreach (Type t in asm.GetTypes())
            {
                if (t.IsSubclassOf(typeof(PluginCommandImpl)) && (t.ContainsGenericParameters == false))
                {
                    System.Activator.CreateInstance(t);
                }
            }
        }

        /// <summary>
        /// Checks run in order: CanExecute, IsApplicable, then whether the current drawing is busy
        /// with another command; the first failing check shows its message and the command is not
        /// run.
        /// </summary>
        public void ExecutePluginCommand(Type t, object parameter)
        {
            try
            {
                // A type that was never registered gives null here, and the exception that follows
                // is only traced.
                PluginCommandImpl cmd = GetPluginCommand(t);
                if (!cmd.CanExecute(parameter))
                {
                    MessageBox.Show(ResourceManager.GetString("MessageCommandCannotBeExecuted"));
                    return;
                }
                else if (!cmd.IsApplicable(parameter))
                {
                    MessageBox.Show(ResourceManager.GetString("MessageCommandCannotBeExecutedAsNotApplicable"));
                    return;
                }

                if (null != CurrentContext && CurrentContext.HasCommandInAction ())
                {
                    MessageBox.Show(ResourceManager.GetString("MessageCannotExecuteCommandWhileAntotherCommandRunning"));
                    return;
                }

                cmd.CallExecute(parameter);
            }
            catch (System.Exception ex)
            {
                Trace.Message(ex);
            }
        }

        /// <summary>
        /// Matches the exact runtime type, so asking for a base class returns null even when a
        /// subclass is registered; the first match in registration order wins.
        /// </summary>
        public PluginCommandImpl GetPluginCommand(Type t)
        {
            foreach (PluginCommandImpl p in m_PluginCommands)
            {
                if (p.GetType() == t)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// The manager is created on first use and kept in a static field, so all instances share
        /// it.
        /// </summary>
        public System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (m_resourceManager == null)
                {
                    m_resourceManager =
                        new System.Resources.ResourceManager("CADOnPlugin2011.resources.Strings",
                            System.Reflection.Assembly.GetExecutingAssembly());
                }
                return m_resourceManager;
            }
        }

        private static System.Resources.ResourceManager m_resourceManager;

        private ContextCollection m_Contexts;

        private SynchronizationContext m_mainSynchronizationContext;

        /// <summary>
        /// The ribbon root name follows the edition chosen by which license file was found.
        /// </summary>
        private String CUIRootName
        {
            get
            {
                if (Standalone)
                {
                    return "SELVATRO_MAGNET_STANDALONE";
                }

                return "SELVATRO_MAGNET";
            }
        }

		/// <summary>
		/// Whatever thread raises the event, Post queues the ribbon refresh on the context captured
		/// at load without waiting, so UpdateRibbon runs there rather than on the raiser's thread.
		/// </summary>
		private void PluginCommand_CanExecuteChanged(object sender, EventArgs e)
		{
            try
            {
                m_mainSynchronizationContext.Post(new SendOrPostCallback(OnActionCanExecuteChanged), null);
            }
            catch (System.Exception ex)
            {
                Trace.Message(ex);
            }
		}

        private void OnActionCanExecuteChanged(Object val)
        {
            UpdateRibbon();
        }

        private void OnPostUpdateRibbon(Object val)
        {
            UpdateRibbon();
        }

        /// <summary>
        /// These report false while no service client exists, that is before initialization creates
        /// it and after Terminate.
        /// </summary>
        public bool Online
        {
            get
            {
                return m_enterpriseServiceClient != null && m_enterpriseServiceClient.Online;
            }
        }

        public bool HasSubscription
        {
            get
            {
                return m_enterpriseServiceClient != null && m_enterpriseServiceClient.HasSubscription;
            }
        }

        public bool IsProjectConnected
        {
            get
            {
                return m_enterpriseServiceClient != null && m_enterpriseServiceClient.IsProjectConnected;
            }
        }

        public EnterpriseServiceClient EnterpriseServiceClient
        {
            get
            {
                return m_enterpriseServiceClient;
            }
        }

        private EnterpriseServiceClient m_enterpriseServiceClient;
    }
}
