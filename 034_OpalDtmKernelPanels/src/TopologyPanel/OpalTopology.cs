using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.UIPresenter;

namespace OpalDtmKernelPanels.TopologyPanel
{
    /// <summary>
    /// The topology panel: the drive's family and reference, chosen among the references of the reference filter
    /// file, and the option boards of its three slots. Its HMI presenter (OpalTopologyHMIPresenter) brings the
    /// business presenter's events to BuildReferenceFilteringObjects and ChangeComboItems.
    /// </summary>
    public class OpalTopology : PanelContainer
    {
        private readonly Dictionary<string, ComboBox> comboBoxes = new Dictionary<string, ComboBox>();
        private FamilyFirmwareReferenceInfoCollection references;

        public OpalTopology()
        {
            Size = new System.Drawing.Size(360, 180);
            AddComboBox("comboBoxFamily", "Family");
            AddComboBox("comboBoxReference", "Reference");
            AddComboBox("comboBoxOptionBoard1", "Option board 1");
            AddComboBox("comboBoxOptionBoard2", "Option board 2");
            AddComboBox("comboBoxOptionBoard3", "Option board 3");
            comboBoxes["comboBoxFamily"].SelectedIndexChanged += (sender, e) => ShowReferencesOf(comboBoxes["comboBoxFamily"].SelectedItem as string);
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            SketchViewPresenter = new OpalTopologyHMIPresenter(id, this);
            return SketchViewPresenter;
        }

        /// <summary>Asks the business presenter for the reference filter file; its answer comes as an event.</summary>
        public override void BuildLayout(string context)
        {
            ((OpalTopologyHMIPresenter)SketchViewPresenter).SendSetInfoRequest("referenceFilteringContent", null);
        }

        /// <summary>Reads the reference filter file (the serialized references by family and firmware) and shows its families.</summary>
        public void BuildReferenceFilteringObjects(string referenceFilterFile)
        {
            using (Stream stream = File.OpenRead(referenceFilterFile))
            {
                references = new BinaryFormatter().Deserialize(stream) as FamilyFirmwareReferenceInfoCollection;
            }
            if (references == null) return;
            List<string> families = references.FamilyFirmWareReferenceInfoCollObj.Select(info => info.Family).Distinct().ToList();
            ChangeComboItems("comboBoxFamily", families);
            comboBoxes["comboBoxFamily"].SelectedItem = families.Contains(references.DefaultSelectedFamily) ? references.DefaultSelectedFamily : families.FirstOrDefault();
        }

        /// <summary>The items of the combo box of that name.</summary>
        public void ChangeComboItems(string comboBoxName, List<string> items)
        {
            ComboBox comboBox;
            if (!comboBoxes.TryGetValue(comboBoxName, out comboBox)) return;
            comboBox.Items.Clear();
            comboBox.Items.AddRange(items.Cast<object>().ToArray());
            if (comboBox.Items.Count > 0) comboBox.SelectedIndex = 0;
        }

        private void ShowReferencesOf(string family)
        {
            if (references == null) return;
            ChangeComboItems("comboBoxReference", references.FamilyFirmWareReferenceInfoCollObj.Where(info => info.Family == family)
                .SelectMany(info => info.ReferenceInfoCollection).Select(reference => reference.Reference).Distinct().ToList());
        }

        private void AddComboBox(string name, string label)
        {
            int top = 10 + comboBoxes.Count * 32;
            Controls.Add(new Label { Name = name.Replace("comboBox", "label"), Text = label, Left = 10, Top = top + 3, Width = 110 });
            var comboBox = new ComboBox { Name = name, Left = 130, Top = top, Width = 210, DropDownStyle = ComboBoxStyle.DropDownList };
            Controls.Add(comboBox);
            comboBoxes[name] = comboBox;
        }
    }
}
