// Stand-in for the common DTM panels' sketch view: a panel whose sketch view controls show the parameters its business presenter gives.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using CommonDtmShared.Common;
using GUILibraryInterfaces.UIPresenter;
using HMIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace CommonDtmPanels.Common
{
    /// <summary>
    /// A sketch view of the frame's wizard: given its context when the GUI manager joins its HMI presenter
    /// (OnSetContext), built (BuildLayout: its controls are handed to the business presenter and shown with the values it
    /// gives), activated when it is shown (OnSetActive), destroyed (DestroyLayout) and unloaded when it is disposed
    /// (Unload). A control the user leaves is written through the business presenter (OnSketchviewControl_Validated);
    /// the values it sends come through SetControlValue. The frame shows Title, Description and Image above the panel.
    /// </summary>
    public partial class SketchViewCommonPanel : SketchViewBase
    {
        protected SketchViewCommonPresenter hmiPresenter;

        /// <summary>Set once BuildLayout has built the layout, until it is destroyed or unloaded.</summary>
        protected bool layoutBuilt;

        /// <summary>Set by a panel whose controls take their tooltips from the frame.</summary>
        protected bool isTooltipNeeded;

        private readonly Dictionary<string, SketchviewUserControl> sketchviewControls = new Dictionary<string, SketchviewUserControl>();
        private readonly HashSet<string> labelledControls = new HashSet<string>();

        public string Title { get; set; }

        public string Description { get; set; }

        public Image Image { get; set; }

        public bool CancelButtonEnable { get; set; }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            hmiPresenter = new SketchViewCommonPresenter(id, this);
            SketchViewPresenter = hmiPresenter;
            OnSetContext(id);
            return hmiPresenter;
        }

        public virtual void OnSetContext(string context)
        {
        }

        public virtual void OnSetActive(CancelEventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            OnSetActive(new CancelEventArgs());
        }

        /// <summary>Hands the controls listed (PopulateSketchViewControlsList) to the business presenter and shows what it gives.</summary>
        public override void BuildLayout(string context)
        {
            if (!IsHandleCreated) CreateHandle();
            Dictionary<string, SketchviewControlInfo> controlsInfo = sketchviewControls.Values.ToDictionary(c => c.Name, c => new SketchviewControlInfo
            {
                Id = c.Name,
                ParameterCode = c.LinkedParameterName,
                ValueControlType = c.ValueControlType,
                EnumItems = c.EnumItems,
                ValueControlEnabled = c.ValueControlEnabled,
                Value = c.Value
            });
            if (hmiPresenter != null && hmiPresenter.SendSetInfoRequest("SketchviewControlsInfo", controlsInfo))
            {
                var given = hmiPresenter.SendGetInfoRequest("SketchviewControlsInfo") as Dictionary<string, SketchviewControlInfo>;
                foreach (SketchviewControlInfo controlInfo in given?.Values.ToList() ?? new List<SketchviewControlInfo>())
                {
                    SetControlValue(controlInfo);
                }
            }
            layoutBuilt = true;
        }

        public override void DestroyLayout()
        {
            layoutBuilt = false;
        }

        public virtual void Unload()
        {
            layoutBuilt = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Unload();
            base.Dispose(disposing);
        }

        /// <summary>Shows a control's value, items, limits and writability (and its parameter's label when bound).</summary>
        public virtual void SetControlValue(SketchviewControlInfo controlInfo)
        {
            SketchviewUserControl control;
            if (controlInfo?.Id == null || !sketchviewControls.TryGetValue(controlInfo.Id, out control)) return;
            if (controlInfo.EnumItems != null) control.EnumItems = controlInfo.EnumItems;
            control.Value = Convert.ToString(controlInfo.Value, CultureInfo.InvariantCulture);
            control.MinValue = Convert.ToString(controlInfo.MinValue, CultureInfo.InvariantCulture);
            control.MaxValue = Convert.ToString(controlInfo.MaxValue, CultureInfo.InvariantCulture);
            control.ValueControlEnabled = controlInfo.ValueControlEnabled;
            if (labelledControls.Contains(control.Name) && !string.IsNullOrEmpty(controlInfo.LongLabel))
            {
                control.LabelText = controlInfo.LongLabel + " [" + controlInfo.ParameterCode + "]";
            }
        }

        /// <summary>The controls' labels show their linked parameter's long label and code.</summary>
        protected void BindLinkedParameterNames(Control.ControlCollection controls)
        {
            foreach (SketchviewUserControl control in SketchviewControls(controls)) labelledControls.Add(control.Name);
        }

        protected void BindEventHanders(Control.ControlCollection controls)
        {
            foreach (SketchviewUserControl control in SketchviewControls(controls)) control.Validated += OnSketchviewControl_Validated;
        }

        protected void PopulateSketchViewControlsList(Control.ControlCollection controls)
        {
            sketchviewControls.Clear();
            foreach (SketchviewUserControl control in SketchviewControls(controls)) sketchviewControls[control.Name] = control;
        }

        /// <summary>Writes the control's value through the business presenter.</summary>
        protected virtual void OnSketchviewControl_Validated(object sender, EventArgs e)
        {
            var control = sender as SketchviewUserControl;
            if (control == null || hmiPresenter == null) return;
            hmiPresenter.SendSetInfoRequest("ControlValue", new SketchviewControlInfo
            {
                Id = control.Name,
                ParameterCode = control.LinkedParameterName,
                ValueControlType = control.ValueControlType,
                ValueControlEnabled = control.ValueControlEnabled,
                Value = control.Value
            });
        }

        private static IEnumerable<SketchviewUserControl> SketchviewControls(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is SketchviewUserControl sketchviewControl) yield return sketchviewControl;
                foreach (SketchviewUserControl inner in SketchviewControls(control.Controls)) yield return inner;
            }
        }
    }

    /// <summary>
    /// The HMI presenter of a sketch view: the panel's requests to its business presenter, and the control values that
    /// presenter sends ("SetControlValue" events) to the panel.
    /// </summary>
    public partial class SketchViewCommonPresenter : SketchViewBasePresenter
    {
        private readonly SketchViewCommonPanel panel;

        public SketchViewCommonPresenter(string panelId, SketchViewCommonPanel panel)
            : base(panelId, panel)
        {
            this.panel = panel;
        }

        /// <summary>The action's result, null when the business presenter gives none.</summary>
        public object SendPerformActionRequest(string actionId, object arguments)
        {
            UiResponseMessage[] responses = SendRequestsSync(new PerformActionRqst(panelId) { ActionId = actionId, Arguments = arguments });
            return (responses != null && responses.Length > 0 ? responses[0] as PerformActionRspExt : null)?.Result;
        }

        public bool SendSetInfoRequest(string infoId, object value)
        {
            UiResponseMessage[] responses = SendRequestsSync(new SetInfoRqst(panelId) { InfoId = infoId, Value = value });
            return (responses != null && responses.Length > 0 ? responses[0] as SetInfoRsp : null)?.Success ?? false;
        }

        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            foreach (EventInfo eventInfo in (eventMessages ?? new UiEventMessage[0]).OfType<EventInfo>())
            {
                if (eventInfo.InfoId == "SetControlValue" && eventInfo.Value is SketchviewControlInfo controlInfo)
                {
                    panel.SetControlValue(controlInfo);
                }
            }
        }
    }
}
