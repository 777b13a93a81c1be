// Stand-in for the diagnostic panels' bases: a notification panel (header, notification area, parameter list), its HMI presenter, the fault control.
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace DiagnosticPanel.Panels
{
    /// <summary>
    /// A panel of notifications: a header, the area holding one control per notification, and under a second header
    /// the parameter list; minimized, only the header and the notifications show. BuildLayout runs InitializePanel.
    /// </summary>
    public partial class BaseNotificationPanel : PanelContainer
    {
        private readonly Label headerLabel;
        private readonly FlowLayoutPanel notificationArea;
        private readonly Panel parameterArea;
        private readonly Label header2Label;
        private readonly DataGridView parameterList;
        private bool minimize;
        private bool parameterListVisible = true;

        public BaseNotificationPanel()
        {
            headerLabel = new Label { Dock = DockStyle.Top, Height = 30, Font = new Font("Arial", 10.8F, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
            notificationArea = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, FlowDirection = FlowDirection.TopDown, MinimumSize = new Size(0, 40) };
            header2Label = new Label { Dock = DockStyle.Top, Height = 26, Font = new Font("Arial", 9.75F, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
            parameterList = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, BackgroundColor = Color.White };
            parameterArea = new Panel { Dock = DockStyle.Fill };
            parameterArea.Controls.Add(parameterList);
            parameterArea.Controls.Add(header2Label);
            Controls.Add(parameterArea);
            Controls.Add(notificationArea);
            Controls.Add(headerLabel);
            BackColor = Color.White;
            Size = new Size(700, 320);
        }

        public string Header
        {
            get { return headerLabel.Text; }
            set { headerLabel.Text = value; }
        }

        public string Header2
        {
            get { return header2Label.Text; }
            set { header2Label.Text = value; }
        }

        public Color HeaderForeColor
        {
            get { return headerLabel.ForeColor; }
            set { headerLabel.ForeColor = header2Label.ForeColor = value; }
        }

        public Padding NotificationAreaPadding
        {
            get { return notificationArea.Padding; }
            set { notificationArea.Padding = value; }
        }

        public bool ParameterListVisible
        {
            get { return parameterListVisible; }
            set { parameterListVisible = value; parameterArea.Visible = parameterListVisible && !minimize; }
        }

        /// <summary>Collapses the panel to its header and notifications.</summary>
        public bool Minimize
        {
            get { return minimize; }
            set { minimize = value; parameterArea.Visible = parameterListVisible && !minimize; }
        }

        public override void BuildLayout(string context)
        {
            InitializePanel();
        }

        protected virtual void InitializePanel()
        {
            ClearControls();
        }

        /// <summary>Removes the notifications and disposes them, and empties the parameter list.</summary>
        public void ClearControls()
        {
            parameterList.DataSource = null;
            while (notificationArea.Controls.Count > 0)
            {
                Control control = notificationArea.Controls[0];
                notificationArea.Controls.RemoveAt(0);
                control.Dispose();
            }
        }

        /// <summary>Adds a notification; the parameter list shows that notification's parameters.</summary>
        public void AddControl(Control control)
        {
            notificationArea.Controls.Add(control);
            var presenter = SketchViewPresenter as BaseNotificationPanelPresenter;
            parameterList.DataSource = presenter?.GetNotificationParameterList(control.Name, notificationArea.Controls.IndexOf(control));
        }
    }

    /// <summary>The HMI presenter of a notification panel.</summary>
    public partial class BaseNotificationPanelPresenter : HMIPresenter
    {
        public BaseNotificationPanelPresenter(string panelId, PanelContainer panelContainer)
            : base(panelId, panelContainer)
        {
        }

        /// <summary>The parameters of a notification ("NotificationParameterList" with its id and its control's index).</summary>
        public DataTable GetNotificationParameterList(string id, int controlId)
        {
            UiResponseMessage[] responses = SendRequestsSync(new GetInfoRqst(panelId) { InfoId = "NotificationParameterList", arguments = new object[] { id, controlId } });
            return (responses != null && responses.Length > 0 ? responses[0] as GetInfoRsp : null)?.Value as DataTable;
        }
    }

    /// <summary>One fault: its code, its long label and when it happened.</summary>
    public partial class CurrentFaultControl : UserControl
    {
        private readonly Label codeLabel;
        private readonly Label longLabel;
        private readonly Label timeStampLabel;

        public CurrentFaultControl()
        {
            codeLabel = new Label { Location = new Point(6, 6), AutoSize = true, Font = new Font("Arial", 12F, FontStyle.Bold), ForeColor = Color.FromArgb(177, 0, 67) };
            longLabel = new Label { Location = new Point(120, 8), AutoSize = true, Font = new Font("Arial", 10F) };
            timeStampLabel = new Label { Location = new Point(120, 32), AutoSize = true, Font = new Font("Arial", 9F), ForeColor = Color.DimGray };
            Controls.Add(codeLabel);
            Controls.Add(longLabel);
            Controls.Add(timeStampLabel);
            Size = new Size(600, 56);
        }

        public void UpdateControl(string code, string label, string timeStamp)
        {
            codeLabel.Text = code;
            longLabel.Text = label;
            timeStampLabel.Text = timeStamp;
        }
    }
}
