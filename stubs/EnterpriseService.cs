// Stand-in for the enterprise service's COM library (EntServiceAppLib), a sign-in service. There
// is no service here: the control is offline and grants no module, until a test's own call
// (SetOnline, GrantModule) says otherwise.
using System;
using System.Collections.Generic;
using System.Threading;

namespace EntServiceAppLib
{
    public interface IEntServiceOwner
    {
        Guid ApplicationId { get; }
        string ConnectionId { get; }
        string Name { get; }
    }

    public interface IEndPointProvider
    {
        string EndPoint { get; }
        string EndPointDesc { get; }
        string SiteLinkEndPointDesc { get; }
    }

    public interface ISSOCodeProvider
    {
        string SSOCode { get; }
    }

    public interface IEntServiceAppCaller
    {
        void Init(SynchronizationContext mainContext);
        void ImportFilesFromDirectoryAsync(string val, object pHandler);
        bool IsProjectAvailable();
        void RequestCurrentProjectAsync(string val, object pHandler);
    }

    public interface IRequestEventsHandler
    {
        void SetReady();
    }

    public enum _EnterpriseModules
    {
        ModuleSubscription
    }

    public delegate void OnlineChangedEventHandler(bool online);

    public class BasicServiceControl
    {
        private readonly List<int> m_grantedModules = new List<int>();

        public event OnlineChangedEventHandler OnlineChanged;

        public IEntServiceOwner Owner { get; private set; }

        public bool IsOnline { get; private set; }

        public object CurrentProject
        {
            get { return null; }
        }

        public void Init(IEntServiceOwner owner)
        {
            Owner = owner;
        }

        public bool IsModuleAvailable(int module)
        {
            return m_grantedModules.Contains(module);
        }

        /// <summary>
        /// For tests only.
        /// </summary>
        public void SetOnline(bool online)
        {
            IsOnline = online;
            if (OnlineChanged != null)
            {
                OnlineChanged(online);
            }
        }

        /// <summary>
        /// For tests only.
        /// </summary>
        public void GrantModule(int module)
        {
            m_grantedModules.Add(module);
        }
    }
}
