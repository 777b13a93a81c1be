// Stand-in for the DTM kernel's services layer: service lifecycles and the internal services manager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Services
{
    public interface IServiceOwner : IArchitectureElement
    {
    }

    public interface IAsynchronousServiceLauncher
    {
        void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner serviceOwner, object[] result);
    }

    public enum ErrorLevel
    {
        Information,
        INFORMATION = Information,
        Warning,
        ServiceWarning,
        MODULE_WARNING,
        MayHaveImpact,
        Error,
        ERROR = Error,
        Critical
    }

    /// <summary>Base of all services: an id and the element that owns it.</summary>
    public abstract partial class Service
    {
        public IKernel kernel;

        protected Service(string serviceId, IServiceOwner serviceOwner)
        {
            ServiceId = serviceId;
            ServiceOwner = serviceOwner;
            kernel = serviceOwner?.Kernel;
        }

        public string ServiceId { get; private set; }

        public IServiceOwner ServiceOwner { get; private set; }
    }

    /// <summary>A service run in one call: BeforeExecute, DoExecute, then EndExecute.</summary>
    public abstract partial class SynchronousService : Service
    {
        protected SynchronousService(string serviceId, IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
        }

        public virtual bool BeforeExecute()
        {
            return true;
        }

        protected virtual object[] DoExecute(params object[] arguments)
        {
            return null;
        }

        public virtual void EndExecute()
        {
        }

        public object[] Execute(params object[] arguments)
        {
            return DoExecute(arguments);
        }
    }

    /// <summary>A service run on its own thread: BeforeRun, OnRun, AfterRun, then the launcher is told.</summary>
    public abstract partial class AsynchronousService : Service
    {
        private Thread thread;
        private protected volatile bool stopRequired;

        protected AsynchronousService(string serviceId, IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
        }

        protected AsynchronousService(IServiceOwner serviceOwner)
            : this(null, serviceOwner)
        {
        }

        public virtual bool BeforeRun(params object[] arguments)
        {
            return true;
        }

        protected virtual void OnRun(params object[] arguments)
        {
        }

        public virtual object[] AfterRun(bool interupted, params object[] arguments)
        {
            return null;
        }

        public bool IsRunning
        {
            get { return thread != null && thread.IsAlive; }
        }

        protected bool StopRequired()
        {
            return stopRequired;
        }

        /// <summary>Starts the service on its own thread; false when it already runs or BeforeRun refuses.</summary>
        public bool Start(IAsynchronousServiceLauncher launcher, string serviceId, object[] arguments)
        {
            if (IsRunning || !BeforeRun(arguments ?? new object[0]))
            {
                return false;
            }
            stopRequired = false;
            thread = new Thread(() =>
            {
                object[] result = null;
                try
                {
                    OnRun(arguments ?? new object[0]);
                }
                finally
                {
                    result = AfterRun(stopRequired, arguments ?? new object[0]);
                }
                launcher?.NotifyAsynchronousServiceExecutionFinished(serviceId ?? ServiceId, ServiceOwner, result);
            });
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        /// <summary>Asks the service to stop and waits for it.</summary>
        public void Stop()
        {
            stopRequired = true;
            WakeUp();
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join(10000);
            }
        }

        protected virtual void WakeUp()
        {
        }
    }

    /// <summary>An asynchronous service that runs DoOneStep every wait time until it is asked to stop.</summary>
    public abstract partial class AsynchronousServiceLoop : AsynchronousService
    {
        private int waitTime = 1000;
        private readonly ManualResetEvent wake = new ManualResetEvent(false);

        protected AsynchronousServiceLoop(string serviceId, IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
        }

        protected AsynchronousServiceLoop(IServiceOwner serviceOwner)
            : base(serviceOwner)
        {
        }

        protected void ChangeWaitTime(int milliseconds)
        {
            waitTime = milliseconds;
        }

        protected abstract void DoOneStep();

        protected override void OnRun(params object[] arguments)
        {
            wake.Reset();
            while (!StopRequired())
            {
                DoOneStep();
                wake.WaitOne(waitTime);
            }
        }

        protected override void WakeUp()
        {
            wake.Set();
        }

        /// <summary>The host's one-shot run: BeforeRun, the given number of steps, AfterRun, on this thread.</summary>
        public object[] RunSteps(int steps, params object[] arguments)
        {
            stopRequired = false;
            if (!BeforeRun(arguments))
            {
                return null;
            }
            for (int i = 0; i < steps; i++)
            {
                DoOneStep();
            }
            return AfterRun(false, arguments);
        }
    }

    /// <summary>The kernel's internal services (by id), its events and its error notices.</summary>
    public partial class ServicesManager
    {
        private readonly IKernel kernel;
        private readonly Dictionary<string, SynchronousService> services = new Dictionary<string, SynchronousService>();

        public ServicesManager(IKernel kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>Events notified by the parts (name, content), in order.</summary>
        public List<KeyValuePair<string, string>> Events { get; } = new List<KeyValuePair<string, string>>();

        /// <summary>Error notices (level, message), in order.</summary>
        public List<KeyValuePair<ErrorLevel, string>> Errors { get; } = new List<KeyValuePair<ErrorLevel, string>>();

        /// <summary>Raised for every event and error notice, for the host to print.</summary>
        public event Action<string, string> Notified;

        public CultureInfo UICulture { get; set; } = CultureInfo.InvariantCulture;

        public CultureInfo GetUICulture()
        {
            return UICulture;
        }

        public void RegisterInternalService(string serviceId, SynchronousService service)
        {
            services[serviceId] = service;
        }

        public bool SynchronousServiceRegistered(string serviceId)
        {
            return serviceId != null && services.ContainsKey(serviceId);
        }

        /// <summary>Runs an internal service through its whole cycle; null when none has this id.</summary>
        public object[] ExecuteInternalService(string serviceId, params object[] arguments)
        {
            SynchronousService service;
            if (serviceId == null || !services.TryGetValue(serviceId, out service))
            {
                return null;
            }
            if (!service.BeforeExecute())
            {
                return null;
            }
            try
            {
                return service.Execute(arguments);
            }
            finally
            {
                service.EndExecute();
            }
        }

        public void NotifyEvent(string eventName, string content)
        {
            lock (Events) Events.Add(new KeyValuePair<string, string>(eventName, content));
            Notified?.Invoke(eventName, content);
        }

        public void NotifyEvent(string eventName)
        {
            NotifyEvent(eventName, null);
        }

        public void NotifyError(ErrorLevel level, string message)
        {
            lock (Errors) Errors.Add(new KeyValuePair<ErrorLevel, string>(level, message));
            Notified?.Invoke(level.ToString(), message);
        }
    }
}
