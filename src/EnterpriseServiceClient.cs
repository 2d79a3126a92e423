using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
namespace BraveLix
{
	/// <summary>
	/// The file shape read from EnterpriseRPC.xml: a root element with MESDK and SiteLINK entries,
	/// each holding a RootURL.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("root")]
	[Serializable]
	public class _ConfigFile
	{
		public _MESDK MESDK { get; set; }
		public _SiteLINK SiteLINK { get; set; }
	}

	[Serializable]
	public class _MESDK
	{
		public string RootURL { get; set; }
	}
	[Serializable]
	public class _SiteLINK
	{
		public string RootURL { get; set; }
	}

	[GuidAttribute("9E92D7C6-EFD3-419A-A46D-9A3E1D84724B")]
	class EnterpriseServiceOwner : EntServiceAppLib.IEntServiceOwner, EntServiceAppLib.IEndPointProvider,
			EntServiceAppLib.ISSOCodeProvider
	{
		private string m_appDir = "";
		private string m_codeString = "";
		
		public EnterpriseServiceOwner(string app_dir, string code_string)
		{
			m_appDir = app_dir;
			m_codeString = code_string;
		}
		#region IEntServiceOwner members
		public Guid ApplicationId
		{
			get { return m_appId; }
		}
		public string ConnectionId
		{
			get { return "EnterpriseDesktopConnection"; }
		}
		public string Name
		{
			get { return "[MAGNET CADOn]"; }
		}
		#endregion
		#region IEndPointProvider members
		/// <summary>
		/// Reads the service URL from the configuration file on each access; any failure, including
		/// a missing file or MESDK entry, yields an empty string.
		/// </summary>
		public string EndPoint
		{
			get 
			{
				try
				{
					string config_path = System.IO.Path.Combine(m_appDir, "tpsdata\\enterprise\\EnterpriseRPC.xml");
					XmlSerializer serializer = new XmlSerializer(typeof(_ConfigFile));
					using (System.IO.StreamReader reader = new System.IO.StreamReader(config_path))
					{
						_ConfigFile config = (_ConfigFile)serializer.Deserialize(reader);

						return config.MESDK.RootURL;
					}
				}
				catch (Exception)
				{
				}

				return "";
			}
		}
		public string EndPointDesc
		{
			get { return ""; }
		}
		public string SiteLinkEndPointDesc
		{
			get { return ""; }
		}
		#endregion
		#region ISSOCodeProvider members

		public string SSOCode
		{
			get
			{
				return m_codeString;
			}
		}
		#endregion
		private static Guid m_appId = new Guid("223FBB71-18A2-4F11-9B00-E1C7B8F397A8");
	}
	/// <summary>
	/// Supplies the drawing to the service; when uploading with no preset FilePath it saves the
	/// active drawing, and otherwise it copies the folder of FilePath.
	/// </summary>
	[Guid("B7BB60B3-C021-4E5E-85E1-C3ED04389EE7")]
	class EnterpriseServiceApplicationCaller : EntServiceAppLib.IEntServiceAppCaller
	{
		public string FilePath { get; set; }
		public bool Download { get; set; }

		public EnterpriseServiceApplicationCaller()
		{
			FilePath = String.Empty;
			Download = false;
		}
		// Local members
		private EntServiceAppLib.IRequestEventsHandler m_pHandler;
		private Document m_document;
		private SynchronizationContext m_mainContext;

		#region IEntServiceAppCaller members

		public void Init(SynchronizationContext mainContext)
		{
			m_mainContext = mainContext;

			if (!Download)
			{
				Database database = HostApplicationServices.WorkingDatabase;

				// Save events are hooked only for the active-drawing case, since only that path
				// waits for OnSaveComplete to report readiness.
				if (FilePath == String.Empty)
				{
					m_document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.GetDocument(database);
					m_document.Database.BeginSave += new DatabaseIOEventHandler(OnBeginSave);
					m_document.Database.SaveComplete += new DatabaseIOEventHandler(OnSaveComplete);
				}
			}
		}
		public void ImportFilesFromDirectoryAsync(string val, object pHandler)
		{
		}
		public bool IsProjectAvailable()
		{
			return !Download;
		}
		private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
		{
			// Get the subdirectories for the specified directory.
			DirectoryInfo dir = new DirectoryInfo(sourceDirName);
			DirectoryInfo[] dirs = dir.GetDirectories();

			if (!dir.Exists)
			{
				throw new DirectoryNotFoundException(sourceDirName);
			}

			// If the destination directory doesn't exist, create it.       
			if (!Directory.Exists(destDirName))
			{
				Directory.CreateDirectory(destDirName);
			}

			// Get the files in the directory and copy them to the new location.
			FileInfo[] files = dir.GetFiles();
			foreach (FileInfo file in files)
			{
				string temppath = Path.Combine(destDirName, file.Name);
				// Existing files are never overwritten; a name clash in the destination throws.
				file.CopyTo(temppath, false);
			}

			// If copying subdirectories, copy them and their contents to new location.
			if (copySubDirs)
			{
				foreach (DirectoryInfo subdir in dirs)
				{
					string temppath = Path.Combine(destDirName, subdir.Name);
					DirectoryCopy(subdir.FullName, temppath, copySubDirs);
				}
			}
		}
		public void RequestCurrentProjectAsync(string val, object pHandler)
		{
			if (!Download)
			{
				if (FilePath == String.Empty)
				{
					try
					{
						// DisposableWrapper's null comparison treats a wrapper with no native object
						// as null.
						if (m_document != null)
						{
							string filepath = val + "\\" + Path.GetFileName(m_document.Name);

							FilePath = filepath;

							m_pHandler = (EntServiceAppLib.IRequestEventsHandler)pHandler;

							// The save is posted to the main context because Init captured it on
							// AutoCAD's thread, and saving the database must run there.
							m_mainContext.Post(SaveDrawing, filepath);
						}
					}
					catch (Exception)
					{
					}
				}
				else
				{
					// The folder of a preset file path is copied whole; the handler is told it is
					// ready at once, because no save event is awaited here.
					string folderPath = Path.GetDirectoryName(FilePath) + "\\";

					if(!Directory.Exists(folderPath))
					{
						throw new DirectoryNotFoundException();
					}

					m_pHandler = (EntServiceAppLib.IRequestEventsHandler)pHandler;

					DirectoryCopy(folderPath, val, true);

					m_pHandler.SetReady();

                }
			}
		}
		private void SaveDrawing(object arg)
		{
			try
			{
				string filepath = arg as string;

				m_document.Database.SaveAs(filepath, DwgVersion.Current);
			}
			catch (Exception ex)
			{
				// A failed save is reported, and the handler is still released so the service does
				// not wait for a save that will never complete.
				Trace.Message(ex);
				ReleaseHandler();
			}
		}
		private void ReleaseHandler()
		{
			m_pHandler.SetReady();
			m_pHandler = null;
			m_document.Database.BeginSave -= new DatabaseIOEventHandler(OnBeginSave);
			m_document.Database.SaveComplete -= new DatabaseIOEventHandler(OnSaveComplete);
		}
		private void OnSaveComplete(object sender, DatabaseIOEventArgs e)
		{
			try
			{
				// Only a completed save to the requested path signals the handler; readiness is
				// then reset and the save events unhooked so a later save does not signal again.
				if (e.FileName == FilePath && m_pHandler != null)
				{
					ReleaseHandler();
					FilePath = String.Empty;
				}
			}
			catch (Exception)
			{
			}
		}
		private void OnBeginSave(object sender, DatabaseIOEventArgs e)
		{
		}
		#endregion
	}
	/// <summary>
	/// Calls one method on the service control, owned by a hidden modal form so the call runs on
	/// the UI thread with a window handle.
	/// </summary>
	class EnterpriseMethodCaller
	{
		// Store client for future
		private EnterpriseServiceClient m_oClient;
		// Create local service implementation
		private EnterpriseServiceApplicationCaller m_oCaller;
		private EnterpriseAuxiliaryForm m_form;
		private string m_methodName;
		private bool m_bMethodCalled;

		public EnterpriseMethodCaller(string methodName, EnterpriseServiceClient client)
		{
			// Store client for future
			m_oClient = client;
			// Create local service implementation
			m_oCaller = new EnterpriseServiceApplicationCaller();
			// Store the method name
			m_methodName = methodName;
			// Create an auxiliary windows forms object as an owner for enterprise service
			m_form = new EnterpriseAuxiliaryForm();
			// Hide it from a user
			m_form.Visible = false;
			// Subscribe to OnShow event of the auxiliary windows form
			m_form.Shown += new EventHandler(OnAuxiliaryFormShown);
			m_form.Activated += new EventHandler(OnAuxiliaryFormActivated);
			// Show the auxiliary form
			m_form.ShowDialog();
			m_form.Dispose();
		}

		public EnterpriseMethodCaller(string methodName, EnterpriseServiceClient client, string filePath)
		{
			// Store client for future
			m_oClient = client;
			// Create local service implementation
			m_oCaller = new EnterpriseServiceApplicationCaller();
			m_oCaller.FilePath = filePath;
			// Store the method name
			m_methodName = methodName;
			// Create an auxiliary windows forms object as an owner for enterprise service
			m_form = new EnterpriseAuxiliaryForm();
			// Hide it from a user
			m_form.Visible = false;
			// Subscribe to OnShow event of the auxiliary windows form
			m_form.Shown += new EventHandler(OnAuxiliaryFormShown);
			m_form.Activated += new EventHandler(OnAuxiliaryFormActivated);
			// Show the auxiliary form
			m_form.ShowDialog();
			m_form.Dispose();
		}

		public EnterpriseMethodCaller(string methodName, EnterpriseServiceClient client, bool bDownload)
		{
			// Store client for future
			m_oClient = client;
			// Create local service implementation
			m_oCaller = new EnterpriseServiceApplicationCaller();
			m_oCaller.Download = bDownload;
			// Store the method name
			m_methodName = methodName;
			// Create an auxiliary windows forms object as an owner for enterprise service
			m_form = new EnterpriseAuxiliaryForm();
			// Hide it from a user
			m_form.Visible = false;
			// Subscribe to OnShow event of the auxiliary windows form
			m_form.Shown += new EventHandler(OnAuxiliaryFormShown);
			m_form.Activated += new EventHandler(OnAuxiliaryFormActivated);
			// Show the auxiliary form
			m_form.ShowDialog();
			m_form.Dispose();
		}

		private void OnAuxiliaryFormShown(object sender, EventArgs e)
		{
            // Initialize local service implementation.
            // This should be executed in AutoCAD's thread.
            m_oCaller.Init(SynchronizationContext.Current);
			// Make sure auxiliary form is not visible
			m_form.Width = 1;
			m_form.Height = 1;
			m_form.Left = -100;
			m_form.Top = -100;
			// Get the handle of the auxiliary win form
			int handle = m_form.Handle.ToInt32();
			// Call the ECP method
			CallEnterpriseServiceMethod(m_methodName, handle);

			m_bMethodCalled = true;
		}

		/// <summary>
		/// Activation comes back after the service call returns focus, so the form is closed only
		/// once the method has been called.
		/// </summary>
		private void OnAuxiliaryFormActivated(object sender, EventArgs e)
		{
			if (m_bMethodCalled)
			{
				m_form.Activated -= new EventHandler(OnAuxiliaryFormActivated);
				m_bMethodCalled = false;

				m_form.Close();
			}
		}

		private void CallEnterpriseServiceMethod(string methodName, int handle)
		{
			try
			{
				if (m_oClient != null && m_oClient.BasicServiceControl != null)
				{
					try
					{
						// The method is tried with the handle alone; if that throws, it is retried
						// with the handle and the local caller as a second argument.
						m_oClient.BasicServiceControl.GetType().InvokeMember(
										methodName,
										BindingFlags.InvokeMethod,
										null,
										m_oClient.BasicServiceControl,
										new object[] { handle });
					}
					catch (Exception)
					{
						m_oClient.BasicServiceControl.GetType().InvokeMember(
										methodName,
										BindingFlags.InvokeMethod,
										null,
										m_oClient.BasicServiceControl,
										new object[] { handle, m_oCaller });
					}
				}
			}
			catch (Exception ex)
			{
				Trace.Message(ex);
			}
		}
	}

	public partial class EnterpriseServiceClient : IDisposable
	{
		// This delegate is used to notify the client of online status change
		public delegate void OnOnlineChangedDelegate(object val);

		// Local members
		private EntServiceAppLib.BasicServiceControl m_oBasicServiceControl;

		private SynchronizationContext m_mainContext;
		private OnOnlineChangedDelegate m_onlineChangedDelegate;

		public EnterpriseServiceClient(string appDir, OnOnlineChangedDelegate onOnlineChanged, string codeString)
		{
			CodeString = codeString;
			m_onlineChangedDelegate = onOnlineChanged;
			// Captured on the main thread, where online changes are posted back to.
			m_mainContext = SynchronizationContext.Current;

			m_oBasicServiceControl = new EntServiceAppLib.BasicServiceControl();
			m_oBasicServiceControl.Init(new EnterpriseServiceOwner(appDir, codeString));
			m_oBasicServiceControl.OnlineChanged += OnOnlineChanged;
		}

		public void Dispose()
		{
			if (m_oBasicServiceControl != null)
			{
				m_oBasicServiceControl.OnlineChanged -= OnOnlineChanged;
				m_oBasicServiceControl = null;
			}
		}

		// Online status change event handler
		private void OnOnlineChanged(bool val)
		{
			// Status changes are posted to the main context so subscribers run on the UI thread.
			m_mainContext.Post(OnOnlineChangedImpl, val);
		}

		private void OnOnlineChangedImpl(object val)
		{
			if (m_onlineChangedDelegate != null)
				m_onlineChangedDelegate(val);
		}

		// Properties
		public bool Online
		{
			get
			{
				try
				{
					return m_oBasicServiceControl.IsOnline;
				}
				catch
				{
					return false;
				}
			}
		}

		public bool IsProjectConnected
		{
			get
			{
				try
				{
					return m_oBasicServiceControl.CurrentProject != null;
				}
				catch
				{
					return false;
				}
			}
		}

		public EntServiceAppLib.BasicServiceControl BasicServiceControl
		{
			get
			{
				return m_oBasicServiceControl;
			}
		}

		public bool HasSubscription
		{
			get
			{
                try
                {
                    return m_oBasicServiceControl.IsModuleAvailable((int)EntServiceAppLib._EnterpriseModules.ModuleSubscription);
                }
                catch
                {
                    return false;
                }
            }
		}

		public string CodeString
		{
            get;
            private set;
		}
	}
}
