// Stand-in for the Selvatro Tools COM library (TToolsCOMLib), not the desktop application. Init
// stands in for its licence check and always refuses. The project and command calls do no survey
// work: each is recorded, in order, in Calls, for the host's part and the tests to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace TToolsCOMLib
{
    public interface IAppInit
    {
        string AppDir { get; }
        string AppName { get; }
        object AppVer { get; }
        object Language { get; }
        object License { get; }
        object LicenseKey { get; }
    }

    public interface IProtection
    {
        string this[string section, string key] { get; }
    }

    public enum EPATH
    {
        PATH_APP
    }

    public class TToolsApp
    {
        private string m_appDir = Path.GetDirectoryName(typeof(TToolsApp).Assembly.Location);

        /// <summary>
        /// Each call as its name followed by its arguments.
        /// </summary>
        public List<object[]> Calls { get; } = new List<object[]>();

        /// <summary>
        /// Commands whose user cancels them: ExecuteCommand answers null data for these.
        /// </summary>
        public List<string> CancelledCommands { get; } = new List<string>();

        public long HWND { get; set; }

        public object Protection
        {
            get { return new NoProtection(); }
        }

        public string this[EPATH path]
        {
            get { return m_appDir; }
            set { m_appDir = value; }
        }

        public void Init(IAppInit appInit, object reserved)
        {
            throw new COMException("The licence " + appInit.License + " was refused.");
        }

        public void Fin()
        {
        }

        public void CreateProject(string name, string folder, string configurationName, string configurationFile)
        {
            Calls.Add(new object[] { "CreateProject", name, folder, configurationName, configurationFile });
        }

        public void CloseProject()
        {
            Calls.Add(new object[] { "CloseProject" });
        }

        public void ExecuteCommand(string command, string parameters, out object data)
        {
            object[] call = new object[] { "ExecuteCommand", command, parameters };
            Calls.Add(call);
            data = CancelledCommands.Contains(command) ? null : call;
        }

        private class NoProtection : IProtection
        {
            public string this[string section, string key]
            {
                get { return ""; }
            }
        }
    }
}
