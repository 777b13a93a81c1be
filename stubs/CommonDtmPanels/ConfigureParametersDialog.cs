// Stand-in for the common DTM panels' parameter selection dialog: the menus of the drive with their parameters, the ones ticked kept.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CommonParameterTemplates;
using GUILibraryInterfaces.DialogBox;

namespace CommonDtmPanels.Dialogs
{
    /// <summary>
    /// User data: the tree (menus and their parameters) and the parameters selected so far. Each parameter is a check box
    /// named by its id and ticked when selected; a run's answer ticks or unticks one. On OK, Result[0] is {"OK", the ticked
    /// parameters' ids with their texts}.
    /// </summary>
    public class ConfigureParametersDialog : PSDialogBoxStandard
    {
        private readonly FlowLayoutPanel tree;

        public ConfigureParametersDialog()
        {
            tree = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            Size = new Size(420, 360);
            Controls.Add(tree);
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            List<ConfigureParams> all = userData != null && userData.Length > 0 ? userData[0] as List<ConfigureParams> : null;
            List<ConfigureParams> selected = userData != null && userData.Length > 1 ? userData[1] as List<ConfigureParams> : null;
            var selectedIds = new HashSet<string>((selected ?? new List<ConfigureParams>()).Select(p => p.ParamId));
            tree.Controls.Clear();
            foreach (ConfigureParams menu in all ?? new List<ConfigureParams>())
            {
                tree.Controls.Add(new Label { Text = menu.Node, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
                foreach (ConfigureParams parameter in menu.ChileNodes ?? new List<ConfigureParams>())
                {
                    tree.Controls.Add(new CheckBox { Name = parameter.ParamId, Text = parameter.Node, AutoSize = true, Checked = selectedIds.Contains(parameter.ParamId) });
                }
            }
        }

        protected override bool ValidateDialog()
        {
            var ticked = new Dictionary<string, string>();
            foreach (CheckBox box in tree.Controls.OfType<CheckBox>().Where(b => b.Checked && !string.IsNullOrEmpty(b.Name)))
            {
                ticked[box.Name] = box.Text;
            }
            Result[0] = new object[] { "OK", ticked };
            return true;
        }
    }
}
