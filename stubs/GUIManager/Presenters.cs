// Stand-in for the GUI manager's business presenters: the business side of a panel and the links it follows in the models.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;

namespace GUIManager.Presenters
{
    /// <summary>
    /// The business side of a panel. The GUI manager creates it for the panel id it is registered under, gives it the
    /// kernel (Attach), initializes it, hands it the panel's requests (TreatCurrentRequest) and takes its events
    /// (NotifyHMIEventOccured) to the panel. A get or set request goes to GetInfoIdValue or SetInfoIdValue.
    /// </summary>
    public abstract partial class BaseBusinessPresenter
    {
        protected IKernel kernel;
        protected string panelId;
        private IPanelMessageRouter messageRouter;

        protected BaseBusinessPresenter()
        {
            Linker = new DataLinker(this);
        }

        public IKernel Kernel
        {
            get { return kernel; }
        }

        /// <summary>The links to model attributes whose changes reach NotificationLinkedDataHasChanged.</summary>
        public DataLinker Linker { get; private set; }

        /// <summary>The GUI manager's part, before InitializePresenter: the kernel, the panel id and the way to the panels.</summary>
        public void Attach(IKernel dtmKernel, string id, IPanelMessageRouter router)
        {
            kernel = dtmKernel;
            panelId = id;
            messageRouter = router;
        }

        public virtual bool InitializePresenter(string id)
        {
            panelId = id;
            return true;
        }

        public virtual bool ReleasePresenter()
        {
            Linker.UnRegisterAllLinks();
            return true;
        }

        public virtual UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            switch (request)
            {
                case GetInfoRqst getInfo: return GetInfoIdValue(getInfo.InfoId);
                case SetInfoRqst setInfo: return SetInfoIdValue(setInfo.InfoId, setInfo.Value);
                default: return null;
            }
        }

        /// <summary>No information is known here: null.</summary>
        protected virtual UiResponseMessage GetInfoIdValue(string infoId)
        {
            return null;
        }

        protected virtual UiResponseMessage SetInfoIdValue(string infoId, object newValue)
        {
            return null;
        }

        /// <summary>A linked attribute changed: objectId is the link id, newValue the attribute's value.</summary>
        public virtual void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
        }

        /// <summary>Sends the events to the panels of this presenter's panel id, before returning.</summary>
        public void NotifyHMIEventOccured(params UiEventMessage[] eventMessages)
        {
            NotifyHMIEventOccured(eventMessages, false);
        }

        /// <summary>Sends the events to the panels of this presenter's panel id; asynchronous ones on a worker thread.</summary>
        public void NotifyHMIEventOccured(UiEventMessage[] eventMessages, bool asynchronous)
        {
            IPanelMessageRouter router = messageRouter;
            if (router == null || eventMessages == null) return;
            if (asynchronous) ThreadPool.QueueUserWorkItem(state => router.NotifyHMIEventOccured(panelId, eventMessages));
            else router.NotifyHMIEventOccured(panelId, eventMessages);
        }
    }

    /// <summary>
    /// Links by id to model attributes, named by their element path ("{brick id}|MDL#…|ATB#…") or given: each change of
    /// a linked attribute calls the presenter's NotificationLinkedDataHasChanged with the link id and the new value.
    /// One id may link several attributes.
    /// </summary>
    public partial class DataLinker
    {
        private readonly BaseBusinessPresenter presenter;
        private readonly Dictionary<string, List<IAttribute>> links = new Dictionary<string, List<IAttribute>>();

        public DataLinker(BaseBusinessPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>False when the path leads to no attribute.</summary>
        public bool RegisterLink(string linkId, string elementPath)
        {
            IAttribute attribute = presenter.Kernel != null ? presenter.Kernel.ElementsProvider.GetElement(elementPath) as IAttribute : null;
            return attribute != null && RegisterLink(linkId, attribute);
        }

        public bool RegisterLink(string linkId, IAttribute attribute)
        {
            if (linkId == null || attribute == null) return false;
            lock (links)
            {
                List<IAttribute> linked;
                if (!links.TryGetValue(linkId, out linked)) links[linkId] = linked = new List<IAttribute>();
                if (linked.Contains(attribute)) return true;
                linked.Add(attribute);
            }
            attribute.ValueChanged += OnValueChanged;
            return true;
        }

        public void UnRegisterLink(string linkId)
        {
            List<IAttribute> linked;
            lock (links)
            {
                if (linkId == null || !links.TryGetValue(linkId, out linked)) return;
                links.Remove(linkId);
            }
            foreach (IAttribute attribute in linked) Release(attribute);
        }

        public void UnRegisterAllLinks()
        {
            List<IAttribute> linked;
            lock (links)
            {
                linked = links.Values.SelectMany(l => l).ToList();
                links.Clear();
            }
            foreach (IAttribute attribute in linked) Release(attribute);
        }

        /// <summary>An attribute linked under several ids keeps its handler until the last id goes.</summary>
        private void Release(IAttribute attribute)
        {
            lock (links)
            {
                if (links.Values.Any(l => l.Contains(attribute))) return;
            }
            attribute.ValueChanged -= OnValueChanged;
        }

        private void OnValueChanged(object sender, IAttribute attribute)
        {
            List<string> linkIds;
            lock (links)
            {
                linkIds = links.Where(l => l.Value.Contains(attribute)).Select(l => l.Key).ToList();
            }
            foreach (string linkId in linkIds)
            {
                presenter.NotificationLinkedDataHasChanged(linkId, attribute.AsObject());
            }
        }
    }
}
