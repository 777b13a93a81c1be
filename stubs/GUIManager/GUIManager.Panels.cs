// Stand-in for the frame's GUI manager: the panels registered by id, each with its business presenter, and the messages between them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.UIPresenter;
using GUIManager.Common;
using GUIManager.Presenters;
using Host;
using KernelInterfaces.Techno;

namespace GUIManager.Common
{
    /// <summary>A panel as the device description registers it: its configuration, its view and its business presenter.</summary>
    public partial class PanelData
    {
        public PanelData(string configuration, Type viewType)
        {
            Configuration = configuration;
            ViewType = viewType;
        }

        /// <summary>The panel's element of the device description, as XML.</summary>
        public string Configuration { get; private set; }

        /// <summary>The WinForms panel, or null for a panel that has only its business side here.</summary>
        public Type ViewType { get; private set; }

        public BaseBusinessPresenter Presenter { get; internal set; }
    }
}

namespace GUIManager.Architecture
{
    /// <summary>
    /// The GUI manager's panels: each &lt;Panel id presenter view&gt; of the device description. The business presenter
    /// of a panel is created and initialized the first time the panel is asked for; opening the panel creates its view,
    /// joins the view's HMI presenter and builds the layout. Requests of an HMI presenter go to the business presenter of
    /// its panel id, events of a business presenter go to the open HMI presenters of that id (and to HMIEventsSent).
    /// </summary>
    public partial class GUIManagerBrick : IPanelMessageRouter
    {
        private readonly IKernel kernel;
        private readonly Dictionary<string, PanelData> panels = new Dictionary<string, PanelData>();
        private readonly Dictionary<string, List<HMIPresenter>> openPresenters = new Dictionary<string, List<HMIPresenter>>();
        private XmlElement description;

        public GUIManagerBrick(IKernel kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>Raised with the panel id and the events each time a business presenter sends events.</summary>
        public event Action<string, UiEventMessage[]> HMIEventsSent;

        /// <summary>The panel registered under this id, its business presenter created and initialized; null when none is.</summary>
        public PanelData GetPanelData(string panelId)
        {
            return GetPanelData(panelId, null);
        }

        /// <summary>As GetPanelData; a view being opened joins before a new business presenter is initialized, so it hears its first events.</summary>
        private PanelData GetPanelData(string panelId, Action joinView)
        {
            if (panelId == null) return null;
            PanelData data;
            bool created = false;
            lock (panels)
            {
                if (!panels.TryGetValue(panelId, out data))
                {
                    XmlElement panel = Description().SelectNodes("Panel").OfType<XmlElement>().FirstOrDefault(p => p.GetAttribute("id") == panelId);
                    if (panel == null) return null;
                    string view = panel.GetAttribute("view");
                    data = new PanelData(panel.OuterXml, view.Length > 0 ? DtmHost.FindType(view) : null);
                    data.Presenter = (BaseBusinessPresenter)Activator.CreateInstance(DtmHost.FindType(panel.GetAttribute("presenter")), true);
                    data.Presenter.Attach(kernel, panelId, this);
                    panels[panelId] = data;
                    created = true;
                }
            }
            joinView?.Invoke();
            if (created) data.Presenter.InitializePresenter(panelId);
            return data;
        }

        /// <summary>Creates the panel's view with its HMI presenter joined (before a new business presenter is initialized), and builds its layout; a panel with no view has its presenter initialized, then throws.</summary>
        public PanelContainer OpenPanel(string panelId)
        {
            PanelContainer view = null;
            _ = GetPanelData(panelId, () =>
            {
                Type viewType = GetRegisteredPanel(panelId).ViewType;
                if (viewType == null) return;
                view = (PanelContainer)Activator.CreateInstance(viewType);
                HMIPresenter presenter = view.CreateHMIPresenter(panelId);
                presenter.MessageRouter = this;
                lock (openPresenters)
                {
                    List<HMIPresenter> open;
                    if (!openPresenters.TryGetValue(panelId, out open)) openPresenters[panelId] = open = new List<HMIPresenter>();
                    open.Add(presenter);
                }
            }) ?? throw new ArgumentException("No panel " + panelId);
            if (view == null) throw new InvalidOperationException("The panel " + panelId + " has no view");
            view.BuildLayout(panelId);
            return view;
        }

        /// <summary>Destroys the view's layout; its HMI presenter gets no more events.</summary>
        public void ClosePanel(string panelId, PanelContainer view)
        {
            view.DestroyLayout();
            lock (openPresenters)
            {
                List<HMIPresenter> open;
                if (openPresenters.TryGetValue(panelId, out open)) open.Remove(view.GetHMIPresenter(panelId));
            }
        }

        /// <summary>Each request to the business presenter of the panel id, in order; null when no panel has that id.</summary>
        public UiResponseMessage[] TreatRequests(string panelId, UiRequestMessage[] requests)
        {
            PanelData data = GetRegisteredPanel(panelId) ?? GetPanelData(panelId);
            if (data == null || requests == null) return null;
            return requests.Select(request => data.Presenter.TreatCurrentRequest(request)).ToArray();
        }

        public void NotifyHMIEventOccured(string panelId, UiEventMessage[] eventMessages)
        {
            List<HMIPresenter> open;
            lock (openPresenters)
            {
                open = openPresenters.TryGetValue(panelId ?? string.Empty, out open) ? open.ToList() : new List<HMIPresenter>();
            }
            foreach (HMIPresenter presenter in open)
            {
                presenter.SetMessagesFromExternal(eventMessages);
            }
            HMIEventsSent?.Invoke(panelId, eventMessages);
        }

        private PanelData GetRegisteredPanel(string panelId)
        {
            PanelData data;
            lock (panels) return panelId != null && panels.TryGetValue(panelId, out data) ? data : null;
        }

        private XmlElement Description()
        {
            if (description == null)
            {
                var document = new XmlDocument();
                document.Load(Path.Combine(kernel.FilesManager.DataFolder, DtmHost.DescriptionFile));
                description = document.DocumentElement;
            }
            return description;
        }
    }
}
