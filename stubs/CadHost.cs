// Stand-in for the CAD host's .NET API (runtime, documents, database, editor, ribbon and its COM
// application object). It is not the host: it keeps documents, system variables and ribbon items
// so the plug-in's code can run, and draws nothing. The host's part (the example, the tests) opens
// drawings, builds a ribbon and puts COM objects into it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Autodesk.AutoCAD.Runtime
{
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName)
        {
            GlobalName = globalName;
        }

        public string GlobalName { get; private set; }
    }

    /// <summary>
    /// A wrapper of a host object; once disposed it compares equal to null.
    /// </summary>
    public class DisposableWrapper : IDisposable
    {
        private bool m_disposed;

        public void Dispose()
        {
            // This only sets a flag, where AutoCAD's wrapper also releases the native object it
            // wraps.
            m_disposed = true;
        }

        private static bool IsNull(DisposableWrapper wrapper)
        {
            return ReferenceEquals(wrapper, null) || wrapper.m_disposed;
        }

        public static bool operator ==(DisposableWrapper a, DisposableWrapper b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(DisposableWrapper a, DisposableWrapper b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj as DisposableWrapper;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;

    public class Document : Autodesk.AutoCAD.Runtime.DisposableWrapper
    {
        public Document(string name)
        {
            Name = name;
            Database = new Database();
            Editor = new Editor();
        }

        public string Name { get; private set; }
        public Database Database { get; private set; }
        public Editor Editor { get; private set; }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; private set; }
    }

    public class DocumentCollection
    {
        private readonly List<Document> m_documents = new List<Document>();

        public Document MdiActiveDocument { get; private set; }

        public event DocumentCollectionEventHandler DocumentBecameCurrent;

        public Document GetDocument(Database database)
        {
            return m_documents.Find(document => document.Database == database);
        }

        /// <summary>
        /// The host's part: a document for the path becomes the active one.
        /// </summary>
        public Document Open(string fileName)
        {
            // The file is neither read nor checked here, whereas AutoCAD loads the drawing from
            // disk and throws when it cannot.
            Document document = new Document(fileName);
            m_documents.Add(document);
            MdiActiveDocument = document;
            if (DocumentBecameCurrent != null)
            {
                DocumentBecameCurrent(this, new DocumentCollectionEventArgs(document));
            }
            return document;
        }
    }

    public class Application
    {
        private static readonly object m_acadApplication = new Autodesk.AutoCAD.Interop.AcadApplication();

        public static object AcadApplication
        {
            get { return m_acadApplication; }
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        private static readonly DocumentCollection m_documentManager = new DocumentCollection();
        /// <summary>
        /// Only TRUSTEDPATHS exists at start, empty; the host holds its full set of system
        /// variables, while here reading a name never set throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, object> m_variables =
            new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "TRUSTEDPATHS", "" } };

        public static DocumentCollection DocumentManager
        {
            get { return m_documentManager; }
        }

        public static object GetSystemVariable(string name)
        {
            return m_variables[name];
        }

        public static void SetSystemVariable(string name, object value)
        {
            // Any name is stored here, whereas AutoCAD rejects a system variable it does not know.
            m_variables[name] = value;
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DwgVersion
    {
        Current
    }

    public delegate void DatabaseIOEventHandler(object sender, DatabaseIOEventArgs e);

    public class DatabaseIOEventArgs : EventArgs
    {
        public DatabaseIOEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }

    public class Database
    {
        public event DatabaseIOEventHandler BeginSave;
        public event DatabaseIOEventHandler SaveComplete;

        public void SaveAs(string fileName, DwgVersion version)
        {
            if (BeginSave != null)
            {
                BeginSave(this, new DatabaseIOEventArgs(fileName));
            }
            // This writes an empty file, where AutoCAD writes the drawing's contents.
            File.WriteAllBytes(fileName, new byte[0]);
            if (SaveComplete != null)
            {
                SaveComplete(this, new DatabaseIOEventArgs(fileName));
            }
        }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase
        {
            get { return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database; }
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// The host's command line is standard output.
    /// </summary>
    public class Editor
    {
        public void WriteMessage(string message)
        {
            Console.Write(message);
        }
    }
}

namespace Autodesk.AutoCAD.Ribbon
{
    public class RibbonPaletteSet
    {
        public Autodesk.Windows.RibbonControl RibbonControl { get; set; }
    }

    public static class RibbonServices
    {
        public static RibbonPaletteSet RibbonPaletteSet { get; set; }

        /// <summary>
        /// Nothing in this stub raises this event, whereas AutoCAD raises it once the ribbon
        /// palette set has been created.
        /// </summary>
        public static event EventHandler RibbonPaletteSetCreated;
    }

    public class RibbonCommandButton : Autodesk.Windows.RibbonItem
    {
        public string Macro { get; set; }
        public bool IsChecked { get; set; }
    }
}

namespace Autodesk.Windows
{
    public class RibbonItem
    {
        public RibbonItem()
        {
            IsEnabled = true;
        }

        public bool IsEnabled { get; set; }
    }

    public class RibbonItemCollection : List<RibbonItem>
    {
    }

    public class RibbonSplitButton : RibbonItem
    {
        private readonly RibbonItemCollection m_items = new RibbonItemCollection();

        public RibbonItemCollection Items
        {
            get { return m_items; }
        }
    }

    public class RibbonPanelSource
    {
        private readonly RibbonItemCollection m_items = new RibbonItemCollection();

        public RibbonItemCollection Items
        {
            get { return m_items; }
        }
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonTab
    {
        private readonly List<RibbonPanel> m_panels = new List<RibbonPanel>();

        public string Id { get; set; }

        public List<RibbonPanel> Panels
        {
            get { return m_panels; }
        }
    }

    public class RibbonControl
    {
        private readonly List<RibbonTab> m_tabs = new List<RibbonTab>();

        public List<RibbonTab> Tabs
        {
            get { return m_tabs; }
        }

        public bool IsLoaded
        {
            get { return true; }
        }

        /// <summary>
        /// The stand-in's control is always loaded, so Loaded never comes; the accessors are empty
        /// so the class loads where WPF is missing.
        /// </summary>
        public event System.Windows.RoutedEventHandler Loaded
        {
            add { }
            remove { }
        }

        public event EventHandler BackgroundRenderFinished;
    }
}

namespace Autodesk.AutoCAD.Interop
{
    /// <summary>
    /// The host's COM application: GetInterfaceObject answers what the host's part has put under
    /// a ProgID.
    /// </summary>
    public class AcadApplication
    {
        private readonly Dictionary<string, object> m_objects = new Dictionary<string, object>();

        public void PutInterfaceObject(string progId, object value)
        {
            m_objects[progId] = value;
        }

        public object GetInterfaceObject(string progId)
        {
            object value;
            if (!m_objects.TryGetValue(progId, out value))
            {
                throw new COMException("Problem in loading application " + progId);
            }
            return value;
        }
    }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    public class AcadObject
    {
        public long ObjectID { get; set; }
    }
}
