/*
 * Builds a Windows Forms page of labelled parameter rows for logic input assignments, input
 * delays, pulse inputs, pulse outputs and digital outputs, and reacts to values pushed in through
 * SetControlValue. The designer code creates each row with its linked parameter name, label and
 * editor type, and loads layout and enum items from resources. BuildLayout then binds event
 * handlers and builds the widget tree through the base class. Incoming values are moved onto the
 * UI thread and applied by the base class before this page inspects them. A DriveFamily value
 * chooses which rows are visible, and a value for any assignment row disables the editors of every
 * assignment row. The family choice is kept in a field so it can be applied once the window handle
 * exists.
 */
using CommonDtmPanels.Common;
using CommonDtmShared.Common;
using GUILibraryInterfaces.Common.PropertyModel;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

#region OpalSketchViewHMI.InputOutputPage namespace
namespace OpalSketchViewHMI.InputOutputCFG
{
    #region InputOutputPage1 public class
    /// <summary>
    /// Input/output configuration page of the sketch view
    /// </summary>
    public class InputOutputPage1 : SketchViewCommonPanel
    {
        /// <summary>
        /// Creates the page and its controls
        /// </summary>
        public InputOutputPage1()
        {
            // Only creates and configures the rows; family-dependent visibility is not applied
            // here but in OnHandleCreated, so every row starts visible.
            InitializeComponent();
        }

           /// <summary>
           /// Defaults to true, so the standard layout is shown until a DriveFamily value says
           /// otherwise; SetControlValue writes it and SetControlsVisiblity reads it.
           /// </summary>
           private bool isStandardFamily = true;

           /// <summary>
           /// Shows the controls that belong to the current drive family
           /// </summary>
           private void SetControlsVisiblity()
           {
               // These 11 rows are shown only for the standard family.
               this.PIAsketchviewUserControl.Visible = isStandardFamily;
               this.PTITsketchviewUserControl.Visible = isStandardFamily;
               this.PTILsketchviewUserControl.Visible = isStandardFamily;
               this.PTIHsketchviewUserControl.Visible = isStandardFamily;
               this.PTOEsketchviewUserControl.Visible = isStandardFamily;
               this.PTOBsketchviewUserControl.Visible = isStandardFamily;
               this.PTOUsketchviewUserControl.Visible = isStandardFamily;

               this.DO2sketchviewUserControl.Visible = isStandardFamily;
               this.DO2HsketchviewUserControl.Visible = isStandardFamily;
               this.DO2SsketchviewUserControl.Visible = isStandardFamily;
               this.DO2DsketchviewUserControl.Visible = isStandardFamily;

               // These 15 rows are shown only for the other family; rows named in neither list
               // stay visible for both. A FlowLayoutPanel skips hidden controls when laying out,
               // so the remaining rows close up.
               this.L8HsketchviewUserControl.Visible = !isStandardFamily;
               this.L8LsketchviewUserControl.Visible = !isStandardFamily;
               this.PI7AsketchviewUserControl.Visible = !isStandardFamily;
               this.PI8AsketchviewUserControl.Visible = !isStandardFamily;
               this.AI3AsketchviewUserControl.Visible = !isStandardFamily;
               this.L8DsketchviewUserControl.Visible = !isStandardFamily;
               this.PFI7sketchviewUserControl.Visible = !isStandardFamily;

               this.PFI8sketchviewUserControl.Visible = !isStandardFamily;
               this.PIL7sketchviewUserControl.Visible = !isStandardFamily;
               this.PIH7sketchviewUserControl.Visible = !isStandardFamily;
               this.PIL8sketchviewUserControl.Visible = !isStandardFamily;
               this.PIH8sketchviewUserControl.Visible = !isStandardFamily;

               this.PTOsketchviewUserControl.Visible = !isStandardFamily;
               this.PTOHsketchviewUserControl.Visible = !isStandardFamily;
               this.PTOLsketchviewUserControl.Visible = !isStandardFamily;
           }

           protected override void OnHandleCreated(EventArgs e)
           {
               // Calling base first keeps the normal handle-created notification, and the rows
               // exist by now because the constructor built them.
               base.OnHandleCreated(e);
               // Applies whatever the field holds at this moment, so a DriveFamily value stored
               // before the handle existed still takes effect here.
               SetControlsVisiblity();
    }

    /// <summary>
    /// Build Sketch View content for the first time
    /// </summary>
    /// <param name="context">The context parameter</param>
    public override void BuildLayout(string context)
    {
    	// Handler binding is guarded by layoutBuilt, which this class only reads, so it happens
    	// only while that flag is false.
    	if (!this.layoutBuilt)
    	{
    		this.BindEventHanders(Controls);
    	}
    
    	// Unlike the guarded steps, this runs on every call, first build or not.
    	this.PopulateSketchViewControlsList(Controls);
    
    	// Same flag as above; the base widget tree and the tooltip request are set up only while
    	// it is still false.
    	if (!this.layoutBuilt)
    	{
    		// Call base to create widget tree
    		base.BuildLayout(context);
    
    		// Allow to tell to the framework to serach tooltip from the XML file
    		isTooltipNeeded = true;
       	}
    }
    
    /// <summary>
    /// Sets a control value and updates the page for the drive family and the assignments
    /// </summary>
    public override void SetControlValue(SketchviewControlInfo controlInfo)
    {
        // SetControlValue may be called from a thread other than the one owning the page's handle,
        // and controls may only be changed on their owning thread.
        if (this.InvokeRequired)
        {
            // The delegate calls this same method again; on the UI thread InvokeRequired is false,
            // so the second pass runs the body below.
            MethodInvoker setValue = delegate { this.SetControlValue(controlInfo); };
    
            // BeginInvoke queues the call and does not wait, so the caller returns before the
            // value is applied.
            this.BeginInvoke(setValue);

            // Returning here keeps the rest of the method from touching controls on the wrong
            // thread.
            return;
       	}
    
        // The base class applies the value first; the family and lock handling below only adds to
        // it.
        base.SetControlValue(controlInfo);

        // Lock handling runs only once the window handle exists. A DriveFamily value that
        // arrives earlier is still stored in isStandardFamily; OnHandleCreated then applies
        // whatever the field holds at that moment.
        if (this.IsHandleCreated || (controlInfo != null && controlInfo.Id == "DriveFamily"))
        {
            // A null info or null value stops here, after it has already been handed to the base
            // class.
            if (controlInfo == null || controlInfo.Value == null)
            {
                return;
            }
    
            // The family is matched by the literal id "DriveFamily", whereas assignment rows below
            // are matched against the control's Name, such as "L1LsketchviewUserControl", not
            // against its LinkedParameterName "L1L".
            if (controlInfo.Id == "DriveFamily")
            {
                if (controlInfo.Value != null)
                {
                    // Only an exact "Standard" selects the standard family; for a string value the
                    // match is ordinal and case-sensitive, so "standard" or any other text sets
                    // false. Example: "Standard" shows the 11 standard rows and hides the 15
                    // others; any other value does the reverse.
                    this.isStandardFamily = controlInfo.Value.Equals("Standard");
                    // Without a handle only the field changes; OnHandleCreated applies it later.
                    if (this.IsHandleCreated)
                    {
                        SetControlsVisiblity();
                    }
                }
            }

            // An assignment value has been received: lock all assignment controls
            else if (string.Equals(controlInfo.Id, L1LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L1HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L2LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L2HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L3LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L3HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L4LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L4HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L5LAsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L5HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L6LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L6HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L7LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L7HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L8LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L8HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L11LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L11HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L12LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L12HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L13LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L13HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L14LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L14HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L15LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L15HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L16LsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, L16HsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, PIAsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, PI7AsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, PI8AsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, AI1AsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, AI2AsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, AI3AsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, AI4AsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, AI5AsketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, DO11sketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, DO12sketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, DO1sketchviewUserControl.Name)
                || string.Equals(controlInfo.Id, DO2sketchviewUserControl.Name))
            {
                // A value for any one of the 40 compared rows disables the editors of those same
                // 40 rows at once. Nothing in this class sets ValueControlEnabled back to true, so
                // the lock stays for the life of the page. The designer starts every row enabled.
                // AV1A sits in the same panel but is outside this set.
                this.L1LsketchviewUserControl.ValueControlEnabled = false;
                this.L1HsketchviewUserControl.ValueControlEnabled = false;
                this.L2LsketchviewUserControl.ValueControlEnabled = false;
                this.L2HsketchviewUserControl.ValueControlEnabled = false;
                this.L3LsketchviewUserControl.ValueControlEnabled = false;
                this.L3HsketchviewUserControl.ValueControlEnabled = false;
                this.L4LsketchviewUserControl.ValueControlEnabled = false;
                this.L4HsketchviewUserControl.ValueControlEnabled = false;
                this.L5LAsketchviewUserControl.ValueControlEnabled = false;
                this.L6LsketchviewUserControl.ValueControlEnabled = false;
                this.L6HsketchviewUserControl.ValueControlEnabled = false;
                this.L7LsketchviewUserControl.ValueControlEnabled = false;
                this.L7HsketchviewUserControl.ValueControlEnabled = false;
                this.L8LsketchviewUserControl.ValueControlEnabled = false;
                this.L8HsketchviewUserControl.ValueControlEnabled = false;
                this.L11LsketchviewUserControl.ValueControlEnabled = false;
                this.L11HsketchviewUserControl.ValueControlEnabled = false;
                this.L12LsketchviewUserControl.ValueControlEnabled = false;
                this.L12HsketchviewUserControl.ValueControlEnabled = false;
                this.L13LsketchviewUserControl.ValueControlEnabled = false;
                this.L13HsketchviewUserControl.ValueControlEnabled = false;
                this.L14LsketchviewUserControl.ValueControlEnabled = false;
                this.L14HsketchviewUserControl.ValueControlEnabled = false;
                this.L15LsketchviewUserControl.ValueControlEnabled = false;
                this.L15HsketchviewUserControl.ValueControlEnabled = false;
                this.L16LsketchviewUserControl.ValueControlEnabled = false;
                this.L16HsketchviewUserControl.ValueControlEnabled = false;
                this.L5HsketchviewUserControl.ValueControlEnabled = false;
                this.PIAsketchviewUserControl.ValueControlEnabled = false;
                this.PI7AsketchviewUserControl.ValueControlEnabled = false;
                this.PI8AsketchviewUserControl.ValueControlEnabled = false;
                this.AI1AsketchviewUserControl.ValueControlEnabled = false;
                this.AI2AsketchviewUserControl.ValueControlEnabled = false;
                this.AI3AsketchviewUserControl.ValueControlEnabled = false;
                this.AI4AsketchviewUserControl.ValueControlEnabled = false;
                this.AI5AsketchviewUserControl.ValueControlEnabled = false;
                this.DO11sketchviewUserControl.ValueControlEnabled = false;
                this.DO12sketchviewUserControl.ValueControlEnabled = false;
                this.DO1sketchviewUserControl.ValueControlEnabled = false;
                this.DO2sketchviewUserControl.ValueControlEnabled = false;
            }
        }
    }

    /// <summary>
    /// Releases the components of the page
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // components owns the tooltip created in InitializeComponent, so disposing the container
        // releases it; child controls are disposed by the base Control.Dispose called below.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        // Called for both disposing and finalizing paths so the base class can release its own
        // resources.
        base.Dispose(disposing);
    }


    #region Tooltip component
    /// <summary>
    /// Created first in InitializeComponent so the tooltip can be registered with it for disposal.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolTip toolTip;
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Creates and lays out the controls of the page
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputOutputPage1));
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.diGroupBox = new System.Windows.Forms.GroupBox();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.groupBoxPulseOutput = new System.Windows.Forms.GroupBox();
        this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
        this.PTOsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PTOLsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PTOHsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PTOEsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PTOBsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PTOUsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
        this.DO1sketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.DO1HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.DO1SsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.DO1DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.DO2sketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.DO2HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.DO2SsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.DO2DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.DO11sketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.D11HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.D11SsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.D11DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.DO12sketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.D12HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.D12SsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.D12DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.pulseInputgroupBox = new System.Windows.Forms.GroupBox();
        this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        this.PFI7sketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PIL7sketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PIH7sketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PFI8sketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PIL8sketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PIH8sketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PTITsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PTILsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PTIHsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.logicalInputgroupBox = new System.Windows.Forms.GroupBox();
        this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
        this.L1DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L2DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L3DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L4DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L5DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L6DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L7DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L8DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L11DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L12DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L13DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L14DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L15DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L16DsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.customFlowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        this.L1LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L1HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L2LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L2HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L3LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L3HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L4LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L4HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L5LAsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L5HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L6LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L6HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L7LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L7HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L8LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L8HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L11LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L11HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L12LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L12HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L13LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L13HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L14LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L14HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L15LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L15HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L16LsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.L16HsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PIAsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PI7AsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.PI8AsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.AI1AsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.AI2AsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.AI3AsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.AI4AsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.AI5AsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.AV1AsketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
        this.diGroupBox.SuspendLayout();
        this.groupBox1.SuspendLayout();
        this.groupBoxPulseOutput.SuspendLayout();
        this.flowLayoutPanel4.SuspendLayout();
        this.groupBox2.SuspendLayout();
        this.flowLayoutPanel2.SuspendLayout();
        this.pulseInputgroupBox.SuspendLayout();
        this.flowLayoutPanel1.SuspendLayout();
        this.logicalInputgroupBox.SuspendLayout();
        this.flowLayoutPanel3.SuspendLayout();
        this.customFlowLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // diGroupBox
        // 
        this.diGroupBox.Controls.Add(this.groupBox1);
        this.diGroupBox.Controls.Add(this.customFlowLayoutPanel1);
        resources.ApplyResources(this.diGroupBox, "diGroupBox");
        this.diGroupBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(149)))), ((int)(((byte)(48)))));
        this.diGroupBox.Name = "diGroupBox";
        this.diGroupBox.TabStop = false;
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.groupBoxPulseOutput);
        this.groupBox1.Controls.Add(this.groupBox2);
        this.groupBox1.Controls.Add(this.pulseInputgroupBox);
        this.groupBox1.Controls.Add(this.logicalInputgroupBox);
        resources.ApplyResources(this.groupBox1, "groupBox1");
        this.groupBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(149)))), ((int)(((byte)(48)))));
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.TabStop = false;
        // 
        // groupBoxPulseOutput
        // 
        this.groupBoxPulseOutput.Controls.Add(this.flowLayoutPanel4);
        this.groupBoxPulseOutput.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(149)))), ((int)(((byte)(48)))));
        resources.ApplyResources(this.groupBoxPulseOutput, "groupBoxPulseOutput");
        this.groupBoxPulseOutput.Name = "groupBoxPulseOutput";
        this.groupBoxPulseOutput.TabStop = false;
        // 
        // flowLayoutPanel4
        // 
        this.flowLayoutPanel4.Controls.Add(this.PTOsketchviewUserControl);
        this.flowLayoutPanel4.Controls.Add(this.PTOLsketchviewUserControl);
        this.flowLayoutPanel4.Controls.Add(this.PTOHsketchviewUserControl);
        this.flowLayoutPanel4.Controls.Add(this.PTOEsketchviewUserControl);
        this.flowLayoutPanel4.Controls.Add(this.PTOBsketchviewUserControl);
        this.flowLayoutPanel4.Controls.Add(this.PTOUsketchviewUserControl);
        resources.ApplyResources(this.flowLayoutPanel4, "flowLayoutPanel4");
        this.flowLayoutPanel4.Name = "flowLayoutPanel4";
        // 
        // PTOsketchviewUserControl
        // 
        this.PTOsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PTOsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PTOsketchviewUserControl, "PTOsketchviewUserControl");
        this.PTOsketchviewUserControl.GroupName = null;
        this.PTOsketchviewUserControl.HideLongLabel = true;
        this.PTOsketchviewUserControl.HideModifySymbol = false;
        this.PTOsketchviewUserControl.IsAcceptDiscard = false;
        this.PTOsketchviewUserControl.LabelText = "PTO   Pulse Train Output Assignment :";
        this.PTOsketchviewUserControl.LabelWidth = 250F;
        this.PTOsketchviewUserControl.LinkedParameterName = "PTO";
        this.PTOsketchviewUserControl.MaxValue = "";
        this.PTOsketchviewUserControl.MinValue = "";
        this.PTOsketchviewUserControl.Name = "PTOsketchviewUserControl";
        this.PTOsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PTOsketchviewUserControl.Value = "";
        this.PTOsketchviewUserControl.ValueControlEnabled = true;
        this.PTOsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.Combobox;
        this.PTOsketchviewUserControl.ValueControlWidth = 120F;
        this.PTOsketchviewUserControl.WTooltipText = "";
        // 
        // PTOLsketchviewUserControl
        // 
        this.PTOLsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PTOLsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PTOLsketchviewUserControl, "PTOLsketchviewUserControl");
        this.PTOLsketchviewUserControl.GroupName = null;
        this.PTOLsketchviewUserControl.HideLongLabel = true;
        this.PTOLsketchviewUserControl.HideModifySymbol = false;
        this.PTOLsketchviewUserControl.IsAcceptDiscard = false;
        this.PTOLsketchviewUserControl.LabelText = "PTOL   Pulse Train Output Low Frequency :";
        this.PTOLsketchviewUserControl.LabelWidth = 250F;
        this.PTOLsketchviewUserControl.LinkedParameterName = "PTOL";
        this.PTOLsketchviewUserControl.MaxValue = null;
        this.PTOLsketchviewUserControl.MinValue = null;
        this.PTOLsketchviewUserControl.Name = "PTOLsketchviewUserControl";
        this.PTOLsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PTOLsketchviewUserControl.Value = "";
        this.PTOLsketchviewUserControl.ValueControlEnabled = true;
        this.PTOLsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PTOLsketchviewUserControl.ValueControlWidth = 80F;
        this.PTOLsketchviewUserControl.WTooltipText = "";
        // 
        // PTOHsketchviewUserControl
        // 
        this.PTOHsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PTOHsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PTOHsketchviewUserControl, "PTOHsketchviewUserControl");
        this.PTOHsketchviewUserControl.GroupName = null;
        this.PTOHsketchviewUserControl.HideLongLabel = true;
        this.PTOHsketchviewUserControl.HideModifySymbol = false;
        this.PTOHsketchviewUserControl.IsAcceptDiscard = false;
        this.PTOHsketchviewUserControl.LabelText = "PTOH  Pulse Train Output High Frequency :";
        this.PTOHsketchviewUserControl.LabelWidth = 250F;
        this.PTOHsketchviewUserControl.LinkedParameterName = "PTOH";
        this.PTOHsketchviewUserControl.MaxValue = null;
        this.PTOHsketchviewUserControl.MinValue = null;
        this.PTOHsketchviewUserControl.Name = "PTOHsketchviewUserControl";
        this.PTOHsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PTOHsketchviewUserControl.Value = "";
        this.PTOHsketchviewUserControl.ValueControlEnabled = true;
        this.PTOHsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PTOHsketchviewUserControl.ValueControlWidth = 80F;
        this.PTOHsketchviewUserControl.WTooltipText = "";
        // 
        // PTOEsketchviewUserControl
        // 
        this.PTOEsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PTOEsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PTOEsketchviewUserControl, "PTOEsketchviewUserControl");
        this.PTOEsketchviewUserControl.GroupName = null;
        this.PTOEsketchviewUserControl.HideLongLabel = true;
        this.PTOEsketchviewUserControl.HideModifySymbol = false;
        this.PTOEsketchviewUserControl.IsAcceptDiscard = false;
        this.PTOEsketchviewUserControl.LabelText = "PTOE   Pulse Train Output Assignment :";
        this.PTOEsketchviewUserControl.LabelWidth = 250F;
        this.PTOEsketchviewUserControl.LinkedParameterName = "PTOE";
        this.PTOEsketchviewUserControl.MaxValue = "";
        this.PTOEsketchviewUserControl.MinValue = "";
        this.PTOEsketchviewUserControl.Name = "PTOEsketchviewUserControl";
        this.PTOEsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PTOEsketchviewUserControl.Value = "";
        this.PTOEsketchviewUserControl.ValueControlEnabled = true;
        this.PTOEsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.Combobox;
        this.PTOEsketchviewUserControl.ValueControlWidth = 120F;
        this.PTOEsketchviewUserControl.WTooltipText = "";
        // 
        // PTOBsketchviewUserControl
        // 
        this.PTOBsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PTOBsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PTOBsketchviewUserControl, "PTOBsketchviewUserControl");
        this.PTOBsketchviewUserControl.GroupName = null;
        this.PTOBsketchviewUserControl.HideLongLabel = true;
        this.PTOBsketchviewUserControl.HideModifySymbol = false;
        this.PTOBsketchviewUserControl.IsAcceptDiscard = false;
        this.PTOBsketchviewUserControl.LabelText = "PTOB   Pulse Train Output Low Frequency :";
        this.PTOBsketchviewUserControl.LabelWidth = 250F;
        this.PTOBsketchviewUserControl.LinkedParameterName = "PTOB";
        this.PTOBsketchviewUserControl.MaxValue = null;
        this.PTOBsketchviewUserControl.MinValue = null;
        this.PTOBsketchviewUserControl.Name = "PTOBsketchviewUserControl";
        this.PTOBsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PTOBsketchviewUserControl.Value = "";
        this.PTOBsketchviewUserControl.ValueControlEnabled = true;
        this.PTOBsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PTOBsketchviewUserControl.ValueControlWidth = 120F;
        this.PTOBsketchviewUserControl.WTooltipText = "";
        // 
        // PTOUsketchviewUserControl
        // 
        this.PTOUsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PTOUsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PTOUsketchviewUserControl, "PTOUsketchviewUserControl");
        this.PTOUsketchviewUserControl.GroupName = null;
        this.PTOUsketchviewUserControl.HideLongLabel = true;
        this.PTOUsketchviewUserControl.HideModifySymbol = false;
        this.PTOUsketchviewUserControl.IsAcceptDiscard = false;
        this.PTOUsketchviewUserControl.LabelText = "PTOU  Pulse Train Output High Frequency :";
        this.PTOUsketchviewUserControl.LabelWidth = 250F;
        this.PTOUsketchviewUserControl.LinkedParameterName = "PTOU";
        this.PTOUsketchviewUserControl.MaxValue = null;
        this.PTOUsketchviewUserControl.MinValue = null;
        this.PTOUsketchviewUserControl.Name = "PTOUsketchviewUserControl";
        this.PTOUsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PTOUsketchviewUserControl.Value = "";
        this.PTOUsketchviewUserControl.ValueControlEnabled = true;
        this.PTOUsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PTOUsketchviewUserControl.ValueControlWidth = 120F;
        this.PTOUsketchviewUserControl.WTooltipText = "";
        // 
        // groupBox2
        // 
        this.groupBox2.Controls.Add(this.flowLayoutPanel2);
        this.groupBox2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(149)))), ((int)(((byte)(48)))));
        resources.ApplyResources(this.groupBox2, "groupBox2");
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.TabStop = false;
        // 
        // flowLayoutPanel2
        // 
        this.flowLayoutPanel2.Controls.Add(this.DO1sketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.DO1HsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.DO1SsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.DO1DsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.DO2sketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.DO2HsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.DO2SsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.DO2DsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.DO11sketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.D11HsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.D11SsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.D11DsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.DO12sketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.D12HsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.D12SsketchviewUserControl);
        this.flowLayoutPanel2.Controls.Add(this.D12DsketchviewUserControl);
        resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
        this.flowLayoutPanel2.Name = "flowLayoutPanel2";
        // 
        // DO1sketchviewUserControl
        // 
        this.DO1sketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("DO1sketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.DO1sketchviewUserControl, "DO1sketchviewUserControl");
        this.DO1sketchviewUserControl.GroupName = null;
        this.DO1sketchviewUserControl.HideLongLabel = true;
        this.DO1sketchviewUserControl.HideModifySymbol = false;
        this.DO1sketchviewUserControl.IsAcceptDiscard = false;
        this.DO1sketchviewUserControl.LabelText = "DO1       DO1 Assignment :";
        this.DO1sketchviewUserControl.LabelWidth = 320F;
        this.DO1sketchviewUserControl.LinkedParameterName = "DO1";
        this.DO1sketchviewUserControl.MaxValue = "";
        this.DO1sketchviewUserControl.MinValue = "";
        this.DO1sketchviewUserControl.Name = "DO1sketchviewUserControl";
        this.DO1sketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.DO1sketchviewUserControl.Value = "";
        this.DO1sketchviewUserControl.ValueControlEnabled = true;
        this.DO1sketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.SimpleCommand;
        this.DO1sketchviewUserControl.ValueControlWidth = 150F;
        this.DO1sketchviewUserControl.WTooltipText = "";
        // 
        // DO1HsketchviewUserControl
        // 
        this.DO1HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("DO1HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.DO1HsketchviewUserControl, "DO1HsketchviewUserControl");
        this.DO1HsketchviewUserControl.GroupName = null;
        this.DO1HsketchviewUserControl.HideLongLabel = true;
        this.DO1HsketchviewUserControl.HideModifySymbol = false;
        this.DO1HsketchviewUserControl.IsAcceptDiscard = false;
        this.DO1HsketchviewUserControl.LabelText = "DO1H    DO1 holding delay :";
        this.DO1HsketchviewUserControl.LabelWidth = 320F;
        this.DO1HsketchviewUserControl.LinkedParameterName = "DO1H";
        this.DO1HsketchviewUserControl.MaxValue = null;
        this.DO1HsketchviewUserControl.MinValue = null;
        this.DO1HsketchviewUserControl.Name = "DO1HsketchviewUserControl";
        this.DO1HsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.DO1HsketchviewUserControl.Value = "";
        this.DO1HsketchviewUserControl.ValueControlEnabled = true;
        this.DO1HsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.DO1HsketchviewUserControl.ValueControlWidth = 150F;
        this.DO1HsketchviewUserControl.WTooltipText = "";
        // 
        // DO1SsketchviewUserControl
        // 
        this.DO1SsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("DO1SsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.DO1SsketchviewUserControl, "DO1SsketchviewUserControl");
        this.DO1SsketchviewUserControl.GroupName = null;
        this.DO1SsketchviewUserControl.HideLongLabel = true;
        this.DO1SsketchviewUserControl.HideModifySymbol = false;
        this.DO1SsketchviewUserControl.IsAcceptDiscard = false;
        this.DO1SsketchviewUserControl.LabelText = "DO1S    DO1 status (output active level) :";
        this.DO1SsketchviewUserControl.LabelWidth = 320F;
        this.DO1SsketchviewUserControl.LinkedParameterName = "DO1S";
        this.DO1SsketchviewUserControl.MaxValue = "";
        this.DO1SsketchviewUserControl.MinValue = "";
        this.DO1SsketchviewUserControl.Name = "DO1SsketchviewUserControl";
        this.DO1SsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.DO1SsketchviewUserControl.Value = "";
        this.DO1SsketchviewUserControl.ValueControlEnabled = true;
        this.DO1SsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.Combobox;
        this.DO1SsketchviewUserControl.ValueControlWidth = 150F;
        this.DO1SsketchviewUserControl.WTooltipText = "";
        // 
        // DO1DsketchviewUserControl
        // 
        this.DO1DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("DO1DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.DO1DsketchviewUserControl, "DO1DsketchviewUserControl");
        this.DO1DsketchviewUserControl.GroupName = null;
        this.DO1DsketchviewUserControl.HideLongLabel = true;
        this.DO1DsketchviewUserControl.HideModifySymbol = false;
        this.DO1DsketchviewUserControl.IsAcceptDiscard = false;
        this.DO1DsketchviewUserControl.LabelText = "DO1D    DO1 activation delay :";
        this.DO1DsketchviewUserControl.LabelWidth = 320F;
        this.DO1DsketchviewUserControl.LinkedParameterName = "DO1D";
        this.DO1DsketchviewUserControl.MaxValue = null;
        this.DO1DsketchviewUserControl.MinValue = null;
        this.DO1DsketchviewUserControl.Name = "DO1DsketchviewUserControl";
        this.DO1DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.DO1DsketchviewUserControl.Value = "";
        this.DO1DsketchviewUserControl.ValueControlEnabled = true;
        this.DO1DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.DO1DsketchviewUserControl.ValueControlWidth = 150F;
        this.DO1DsketchviewUserControl.WTooltipText = "";
        // 
        // DO2sketchviewUserControl
        // 
        this.DO2sketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("DO2sketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.DO2sketchviewUserControl, "DO2sketchviewUserControl");
        this.DO2sketchviewUserControl.GroupName = null;
        this.DO2sketchviewUserControl.HideLongLabel = true;
        this.DO2sketchviewUserControl.HideModifySymbol = false;
        this.DO2sketchviewUserControl.IsAcceptDiscard = false;
        this.DO2sketchviewUserControl.LabelText = "DO2       DO2 Assignment :";
        this.DO2sketchviewUserControl.LabelWidth = 320F;
        this.DO2sketchviewUserControl.LinkedParameterName = "DO2";
        this.DO2sketchviewUserControl.MaxValue = "";
        this.DO2sketchviewUserControl.MinValue = "";
        this.DO2sketchviewUserControl.Name = "DO2sketchviewUserControl";
        this.DO2sketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.DO2sketchviewUserControl.Value = "";
        this.DO2sketchviewUserControl.ValueControlEnabled = true;
        this.DO2sketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.SimpleCommand;
        this.DO2sketchviewUserControl.ValueControlWidth = 150F;
        this.DO2sketchviewUserControl.WTooltipText = "";
        // 
        // DO2HsketchviewUserControl
        // 
        this.DO2HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("DO2HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.DO2HsketchviewUserControl, "DO2HsketchviewUserControl");
        this.DO2HsketchviewUserControl.GroupName = null;
        this.DO2HsketchviewUserControl.HideLongLabel = true;
        this.DO2HsketchviewUserControl.HideModifySymbol = false;
        this.DO2HsketchviewUserControl.IsAcceptDiscard = false;
        this.DO2HsketchviewUserControl.LabelText = "DO2H    DO2 holding delay :";
        this.DO2HsketchviewUserControl.LabelWidth = 320F;
        this.DO2HsketchviewUserControl.LinkedParameterName = "DO2H";
        this.DO2HsketchviewUserControl.MaxValue = null;
        this.DO2HsketchviewUserControl.MinValue = null;
        this.DO2HsketchviewUserControl.Name = "DO2HsketchviewUserControl";
        this.DO2HsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.DO2HsketchviewUserControl.Value = "";
        this.DO2HsketchviewUserControl.ValueControlEnabled = true;
        this.DO2HsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.DO2HsketchviewUserControl.ValueControlWidth = 150F;
        this.DO2HsketchviewUserControl.WTooltipText = "";
        // 
        // DO2SsketchviewUserControl
        // 
        this.DO2SsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("DO2SsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.DO2SsketchviewUserControl, "DO2SsketchviewUserControl");
        this.DO2SsketchviewUserControl.GroupName = null;
        this.DO2SsketchviewUserControl.HideLongLabel = true;
        this.DO2SsketchviewUserControl.HideModifySymbol = false;
        this.DO2SsketchviewUserControl.IsAcceptDiscard = false;
        this.DO2SsketchviewUserControl.LabelText = "DO2S    DO2 status (output active level) :";
        this.DO2SsketchviewUserControl.LabelWidth = 320F;
        this.DO2SsketchviewUserControl.LinkedParameterName = "DO2S";
        this.DO2SsketchviewUserControl.MaxValue = "";
        this.DO2SsketchviewUserControl.MinValue = "";
        this.DO2SsketchviewUserControl.Name = "DO2SsketchviewUserControl";
        this.DO2SsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.DO2SsketchviewUserControl.Value = "";
        this.DO2SsketchviewUserControl.ValueControlEnabled = true;
        this.DO2SsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.Combobox;
        this.DO2SsketchviewUserControl.ValueControlWidth = 150F;
        this.DO2SsketchviewUserControl.WTooltipText = "";
        // 
        // DO2DsketchviewUserControl
        // 
        this.DO2DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("DO2DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.DO2DsketchviewUserControl, "DO2DsketchviewUserControl");
        this.DO2DsketchviewUserControl.GroupName = null;
        this.DO2DsketchviewUserControl.HideLongLabel = true;
        this.DO2DsketchviewUserControl.HideModifySymbol = false;
        this.DO2DsketchviewUserControl.IsAcceptDiscard = false;
        this.DO2DsketchviewUserControl.LabelText = "DO2D    DO2 activation delay :";
        this.DO2DsketchviewUserControl.LabelWidth = 320F;
        this.DO2DsketchviewUserControl.LinkedParameterName = "DO2D";
        this.DO2DsketchviewUserControl.MaxValue = null;
        this.DO2DsketchviewUserControl.MinValue = null;
        this.DO2DsketchviewUserControl.Name = "DO2DsketchviewUserControl";
        this.DO2DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.DO2DsketchviewUserControl.Value = "";
        this.DO2DsketchviewUserControl.ValueControlEnabled = true;
        this.DO2DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.DO2DsketchviewUserControl.ValueControlWidth = 150F;
        this.DO2DsketchviewUserControl.WTooltipText = "";
        // 
        // DO11sketchviewUserControl
        // 
        this.DO11sketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("DO11sketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.DO11sketchviewUserControl, "DO11sketchviewUserControl");
        this.DO11sketchviewUserControl.GroupName = null;
        this.DO11sketchviewUserControl.HideLongLabel = true;
        this.DO11sketchviewUserControl.HideModifySymbol = false;
        this.DO11sketchviewUserControl.IsAcceptDiscard = false;
        this.DO11sketchviewUserControl.LabelText = "DO11    DO11 Assignment :";
        this.DO11sketchviewUserControl.LabelWidth = 320F;
        this.DO11sketchviewUserControl.LinkedParameterName = "DO11";
        this.DO11sketchviewUserControl.MaxValue = "";
        this.DO11sketchviewUserControl.MinValue = "";
        this.DO11sketchviewUserControl.Name = "DO11sketchviewUserControl";
        this.DO11sketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.DO11sketchviewUserControl.Value = "";
        this.DO11sketchviewUserControl.ValueControlEnabled = true;
        this.DO11sketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.SimpleCommand;
        this.DO11sketchviewUserControl.ValueControlWidth = 150F;
        this.DO11sketchviewUserControl.WTooltipText = "";
        // 
        // D11HsketchviewUserControl
        // 
        this.D11HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("D11HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.D11HsketchviewUserControl, "D11HsketchviewUserControl");
        this.D11HsketchviewUserControl.GroupName = null;
        this.D11HsketchviewUserControl.HideLongLabel = true;
        this.D11HsketchviewUserControl.HideModifySymbol = false;
        this.D11HsketchviewUserControl.IsAcceptDiscard = false;
        this.D11HsketchviewUserControl.LabelText = "D11H     DQ11 holding delay :";
        this.D11HsketchviewUserControl.LabelWidth = 320F;
        this.D11HsketchviewUserControl.LinkedParameterName = "D11H";
        this.D11HsketchviewUserControl.MaxValue = null;
        this.D11HsketchviewUserControl.MinValue = null;
        this.D11HsketchviewUserControl.Name = "D11HsketchviewUserControl";
        this.D11HsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.D11HsketchviewUserControl.Value = "";
        this.D11HsketchviewUserControl.ValueControlEnabled = true;
        this.D11HsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.D11HsketchviewUserControl.ValueControlWidth = 150F;
        this.D11HsketchviewUserControl.WTooltipText = "";
        // 
        // D11SsketchviewUserControl
        // 
        this.D11SsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("D11SsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.D11SsketchviewUserControl, "D11SsketchviewUserControl");
        this.D11SsketchviewUserControl.GroupName = null;
        this.D11SsketchviewUserControl.HideLongLabel = true;
        this.D11SsketchviewUserControl.HideModifySymbol = false;
        this.D11SsketchviewUserControl.IsAcceptDiscard = false;
        this.D11SsketchviewUserControl.LabelText = "D11S     DQ11 status (output active level) :";
        this.D11SsketchviewUserControl.LabelWidth = 320F;
        this.D11SsketchviewUserControl.LinkedParameterName = "D11S";
        this.D11SsketchviewUserControl.MaxValue = "";
        this.D11SsketchviewUserControl.MinValue = "";
        this.D11SsketchviewUserControl.Name = "D11SsketchviewUserControl";
        this.D11SsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.D11SsketchviewUserControl.Value = "";
        this.D11SsketchviewUserControl.ValueControlEnabled = true;
        this.D11SsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.Combobox;
        this.D11SsketchviewUserControl.ValueControlWidth = 150F;
        this.D11SsketchviewUserControl.WTooltipText = "";
        // 
        // D11DsketchviewUserControl
        // 
        this.D11DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("D11DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.D11DsketchviewUserControl, "D11DsketchviewUserControl");
        this.D11DsketchviewUserControl.GroupName = null;
        this.D11DsketchviewUserControl.HideLongLabel = true;
        this.D11DsketchviewUserControl.HideModifySymbol = false;
        this.D11DsketchviewUserControl.IsAcceptDiscard = false;
        this.D11DsketchviewUserControl.LabelText = "D11D     DQ11 activation delay :";
        this.D11DsketchviewUserControl.LabelWidth = 320F;
        this.D11DsketchviewUserControl.LinkedParameterName = "D11D";
        this.D11DsketchviewUserControl.MaxValue = null;
        this.D11DsketchviewUserControl.MinValue = null;
        this.D11DsketchviewUserControl.Name = "D11DsketchviewUserControl";
        this.D11DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.D11DsketchviewUserControl.Value = "";
        this.D11DsketchviewUserControl.ValueControlEnabled = true;
        this.D11DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.D11DsketchviewUserControl.ValueControlWidth = 150F;
        this.D11DsketchviewUserControl.WTooltipText = "";
        // 
        // DO12sketchviewUserControl
        // 
        this.DO12sketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("DO12sketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.DO12sketchviewUserControl, "DO12sketchviewUserControl");
        this.DO12sketchviewUserControl.GroupName = null;
        this.DO12sketchviewUserControl.HideLongLabel = true;
        this.DO12sketchviewUserControl.HideModifySymbol = false;
        this.DO12sketchviewUserControl.IsAcceptDiscard = false;
        this.DO12sketchviewUserControl.LabelText = "DO12    DO12 Assignment :";
        this.DO12sketchviewUserControl.LabelWidth = 320F;
        this.DO12sketchviewUserControl.LinkedParameterName = "DO12";
        this.DO12sketchviewUserControl.MaxValue = "";
        this.DO12sketchviewUserControl.MinValue = "";
        this.DO12sketchviewUserControl.Name = "DO12sketchviewUserControl";
        this.DO12sketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.DO12sketchviewUserControl.Value = "";
        this.DO12sketchviewUserControl.ValueControlEnabled = true;
        this.DO12sketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.SimpleCommand;
        this.DO12sketchviewUserControl.ValueControlWidth = 150F;
        this.DO12sketchviewUserControl.WTooltipText = "";
        // 
        // D12HsketchviewUserControl
        // 
        this.D12HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("D12HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.D12HsketchviewUserControl, "D12HsketchviewUserControl");
        this.D12HsketchviewUserControl.GroupName = null;
        this.D12HsketchviewUserControl.HideLongLabel = true;
        this.D12HsketchviewUserControl.HideModifySymbol = false;
        this.D12HsketchviewUserControl.IsAcceptDiscard = false;
        this.D12HsketchviewUserControl.LabelText = "D12H    DQ12 holding delay :";
        this.D12HsketchviewUserControl.LabelWidth = 320F;
        this.D12HsketchviewUserControl.LinkedParameterName = "D12H";
        this.D12HsketchviewUserControl.MaxValue = null;
        this.D12HsketchviewUserControl.MinValue = null;
        this.D12HsketchviewUserControl.Name = "D12HsketchviewUserControl";
        this.D12HsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.D12HsketchviewUserControl.Value = "";
        this.D12HsketchviewUserControl.ValueControlEnabled = true;
        this.D12HsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.D12HsketchviewUserControl.ValueControlWidth = 150F;
        this.D12HsketchviewUserControl.WTooltipText = "";
        // 
        // D12SsketchviewUserControl
        // 
        this.D12SsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("D12SsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.D12SsketchviewUserControl, "D12SsketchviewUserControl");
        this.D12SsketchviewUserControl.GroupName = null;
        this.D12SsketchviewUserControl.HideLongLabel = true;
        this.D12SsketchviewUserControl.HideModifySymbol = false;
        this.D12SsketchviewUserControl.IsAcceptDiscard = false;
        this.D12SsketchviewUserControl.LabelText = "D12S    DQ12 status (output active level) :";
        this.D12SsketchviewUserControl.LabelWidth = 320F;
        this.D12SsketchviewUserControl.LinkedParameterName = "D12S";
        this.D12SsketchviewUserControl.MaxValue = "";
        this.D12SsketchviewUserControl.MinValue = "";
        this.D12SsketchviewUserControl.Name = "D12SsketchviewUserControl";
        this.D12SsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.D12SsketchviewUserControl.Value = "";
        this.D12SsketchviewUserControl.ValueControlEnabled = true;
        this.D12SsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.Combobox;
        this.D12SsketchviewUserControl.ValueControlWidth = 150F;
        this.D12SsketchviewUserControl.WTooltipText = "";
        // 
        // D12DsketchviewUserControl
        // 
        this.D12DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("D12DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.D12DsketchviewUserControl, "D12DsketchviewUserControl");
        this.D12DsketchviewUserControl.GroupName = null;
        this.D12DsketchviewUserControl.HideLongLabel = true;
        this.D12DsketchviewUserControl.HideModifySymbol = false;
        this.D12DsketchviewUserControl.IsAcceptDiscard = false;
        this.D12DsketchviewUserControl.LabelText = "D12D    DQ12 activation delay :";
        this.D12DsketchviewUserControl.LabelWidth = 320F;
        this.D12DsketchviewUserControl.LinkedParameterName = "D12D";
        this.D12DsketchviewUserControl.MaxValue = null;
        this.D12DsketchviewUserControl.MinValue = null;
        this.D12DsketchviewUserControl.Name = "D12DsketchviewUserControl";
        this.D12DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.D12DsketchviewUserControl.Value = "";
        this.D12DsketchviewUserControl.ValueControlEnabled = true;
        this.D12DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.D12DsketchviewUserControl.ValueControlWidth = 150F;
        this.D12DsketchviewUserControl.WTooltipText = "";
        // 
        // pulseInputgroupBox
        // 
        this.pulseInputgroupBox.Controls.Add(this.flowLayoutPanel1);
        this.pulseInputgroupBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(149)))), ((int)(((byte)(48)))));
        resources.ApplyResources(this.pulseInputgroupBox, "pulseInputgroupBox");
        this.pulseInputgroupBox.Name = "pulseInputgroupBox";
        this.pulseInputgroupBox.TabStop = false;
        // 
        // flowLayoutPanel1
        // 
        this.flowLayoutPanel1.Controls.Add(this.PFI7sketchviewUserControl);
        this.flowLayoutPanel1.Controls.Add(this.PIL7sketchviewUserControl);
        this.flowLayoutPanel1.Controls.Add(this.PIH7sketchviewUserControl);
        this.flowLayoutPanel1.Controls.Add(this.PFI8sketchviewUserControl);
        this.flowLayoutPanel1.Controls.Add(this.PIL8sketchviewUserControl);
        this.flowLayoutPanel1.Controls.Add(this.PIH8sketchviewUserControl);
        this.flowLayoutPanel1.Controls.Add(this.PTITsketchviewUserControl);
        this.flowLayoutPanel1.Controls.Add(this.PTILsketchviewUserControl);
        this.flowLayoutPanel1.Controls.Add(this.PTIHsketchviewUserControl);
        resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
        this.flowLayoutPanel1.Name = "flowLayoutPanel1";
        // 
        // PFI7sketchviewUserControl
        // 
        this.PFI7sketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PFI7sketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PFI7sketchviewUserControl, "PFI7sketchviewUserControl");
        this.PFI7sketchviewUserControl.GroupName = null;
        this.PFI7sketchviewUserControl.HideLongLabel = true;
        this.PFI7sketchviewUserControl.HideModifySymbol = false;
        this.PFI7sketchviewUserControl.IsAcceptDiscard = false;
        this.PFI7sketchviewUserControl.LabelText = "PFI7   DI7 Frequency filter :";
        this.PFI7sketchviewUserControl.LabelWidth = 250F;
        this.PFI7sketchviewUserControl.LinkedParameterName = "PFI7";
        this.PFI7sketchviewUserControl.MaxValue = null;
        this.PFI7sketchviewUserControl.MinValue = null;
        this.PFI7sketchviewUserControl.Name = "PFI7sketchviewUserControl";
        this.PFI7sketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PFI7sketchviewUserControl.Value = "";
        this.PFI7sketchviewUserControl.ValueControlEnabled = true;
        this.PFI7sketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PFI7sketchviewUserControl.ValueControlWidth = 85F;
        this.PFI7sketchviewUserControl.WTooltipText = "";
        // 
        // PIL7sketchviewUserControl
        // 
        this.PIL7sketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PIL7sketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PIL7sketchviewUserControl, "PIL7sketchviewUserControl");
        this.PIL7sketchviewUserControl.GroupName = null;
        this.PIL7sketchviewUserControl.HideLongLabel = true;
        this.PIL7sketchviewUserControl.HideModifySymbol = false;
        this.PIL7sketchviewUserControl.IsAcceptDiscard = false;
        this.PIL7sketchviewUserControl.LabelText = "PIL7   DI7 PulseInput Low Frequency :";
        this.PIL7sketchviewUserControl.LabelWidth = 250F;
        this.PIL7sketchviewUserControl.LinkedParameterName = "PIL7";
        this.PIL7sketchviewUserControl.MaxValue = null;
        this.PIL7sketchviewUserControl.MinValue = null;
        this.PIL7sketchviewUserControl.Name = "PIL7sketchviewUserControl";
        this.PIL7sketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PIL7sketchviewUserControl.Value = "";
        this.PIL7sketchviewUserControl.ValueControlEnabled = true;
        this.PIL7sketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PIL7sketchviewUserControl.ValueControlWidth = 85F;
        this.PIL7sketchviewUserControl.WTooltipText = "";
        // 
        // PIH7sketchviewUserControl
        // 
        this.PIH7sketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PIH7sketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PIH7sketchviewUserControl, "PIH7sketchviewUserControl");
        this.PIH7sketchviewUserControl.GroupName = null;
        this.PIH7sketchviewUserControl.HideLongLabel = true;
        this.PIH7sketchviewUserControl.HideModifySymbol = false;
        this.PIH7sketchviewUserControl.IsAcceptDiscard = false;
        this.PIH7sketchviewUserControl.LabelText = "PIH7   DI7 PulseInput High Frequency :";
        this.PIH7sketchviewUserControl.LabelWidth = 250F;
        this.PIH7sketchviewUserControl.LinkedParameterName = "PIH7";
        this.PIH7sketchviewUserControl.MaxValue = null;
        this.PIH7sketchviewUserControl.MinValue = null;
        this.PIH7sketchviewUserControl.Name = "PIH7sketchviewUserControl";
        this.PIH7sketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PIH7sketchviewUserControl.Value = "";
        this.PIH7sketchviewUserControl.ValueControlEnabled = true;
        this.PIH7sketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PIH7sketchviewUserControl.ValueControlWidth = 85F;
        this.PIH7sketchviewUserControl.WTooltipText = "";
        // 
        // PFI8sketchviewUserControl
        // 
        this.PFI8sketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PFI8sketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PFI8sketchviewUserControl, "PFI8sketchviewUserControl");
        this.PFI8sketchviewUserControl.GroupName = null;
        this.PFI8sketchviewUserControl.HideLongLabel = true;
        this.PFI8sketchviewUserControl.HideModifySymbol = false;
        this.PFI8sketchviewUserControl.IsAcceptDiscard = false;
        this.PFI8sketchviewUserControl.LabelText = "PFI8   DI8 Frequency filter :";
        this.PFI8sketchviewUserControl.LabelWidth = 250F;
        this.PFI8sketchviewUserControl.LinkedParameterName = "PFI8";
        this.PFI8sketchviewUserControl.MaxValue = null;
        this.PFI8sketchviewUserControl.MinValue = null;
        this.PFI8sketchviewUserControl.Name = "PFI8sketchviewUserControl";
        this.PFI8sketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PFI8sketchviewUserControl.Value = "";
        this.PFI8sketchviewUserControl.ValueControlEnabled = true;
        this.PFI8sketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PFI8sketchviewUserControl.ValueControlWidth = 85F;
        this.PFI8sketchviewUserControl.WTooltipText = "";
        // 
        // PIL8sketchviewUserControl
        // 
        this.PIL8sketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PIL8sketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PIL8sketchviewUserControl, "PIL8sketchviewUserControl");
        this.PIL8sketchviewUserControl.GroupName = null;
        this.PIL8sketchviewUserControl.HideLongLabel = true;
        this.PIL8sketchviewUserControl.HideModifySymbol = false;
        this.PIL8sketchviewUserControl.IsAcceptDiscard = false;
        this.PIL8sketchviewUserControl.LabelText = "PIL8   DI8 PulseInput Low Frequency :";
        this.PIL8sketchviewUserControl.LabelWidth = 250F;
        this.PIL8sketchviewUserControl.LinkedParameterName = "PIL8";
        this.PIL8sketchviewUserControl.MaxValue = null;
        this.PIL8sketchviewUserControl.MinValue = null;
        this.PIL8sketchviewUserControl.Name = "PIL8sketchviewUserControl";
        this.PIL8sketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PIL8sketchviewUserControl.Value = "";
        this.PIL8sketchviewUserControl.ValueControlEnabled = true;
        this.PIL8sketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PIL8sketchviewUserControl.ValueControlWidth = 85F;
        this.PIL8sketchviewUserControl.WTooltipText = "";
        // 
        // PIH8sketchviewUserControl
        // 
        this.PIH8sketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PIH8sketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PIH8sketchviewUserControl, "PIH8sketchviewUserControl");
        this.PIH8sketchviewUserControl.GroupName = null;
        this.PIH8sketchviewUserControl.HideLongLabel = true;
        this.PIH8sketchviewUserControl.HideModifySymbol = false;
        this.PIH8sketchviewUserControl.IsAcceptDiscard = false;
        this.PIH8sketchviewUserControl.LabelText = "PIH8   DI8 PulseInput High Frequency :";
        this.PIH8sketchviewUserControl.LabelWidth = 250F;
        this.PIH8sketchviewUserControl.LinkedParameterName = "PIH8";
        this.PIH8sketchviewUserControl.MaxValue = null;
        this.PIH8sketchviewUserControl.MinValue = null;
        this.PIH8sketchviewUserControl.Name = "PIH8sketchviewUserControl";
        this.PIH8sketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PIH8sketchviewUserControl.Value = "";
        this.PIH8sketchviewUserControl.ValueControlEnabled = true;
        this.PIH8sketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PIH8sketchviewUserControl.ValueControlWidth = 85F;
        this.PIH8sketchviewUserControl.WTooltipText = "";
        // 
        // PTITsketchviewUserControl
        // 
        this.PTITsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PTITsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PTITsketchviewUserControl, "PTITsketchviewUserControl");
        this.PTITsketchviewUserControl.GroupName = null;
        this.PTITsketchviewUserControl.HideLongLabel = true;
        this.PTITsketchviewUserControl.HideModifySymbol = false;
        this.PTITsketchviewUserControl.IsAcceptDiscard = false;
        this.PTITsketchviewUserControl.LabelText = "PTIT   Pulse Train Input Filter time :";
        this.PTITsketchviewUserControl.LabelWidth = 250F;
        this.PTITsketchviewUserControl.LinkedParameterName = "PTIT";
        this.PTITsketchviewUserControl.MaxValue = null;
        this.PTITsketchviewUserControl.MinValue = null;
        this.PTITsketchviewUserControl.Name = "PTITsketchviewUserControl";
        this.PTITsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PTITsketchviewUserControl.Value = "";
        this.PTITsketchviewUserControl.ValueControlEnabled = true;
        this.PTITsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PTITsketchviewUserControl.ValueControlWidth = 85F;
        this.PTITsketchviewUserControl.WTooltipText = "";
        // 
        // PTILsketchviewUserControl
        // 
        this.PTILsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PTILsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PTILsketchviewUserControl, "PTILsketchviewUserControl");
        this.PTILsketchviewUserControl.GroupName = null;
        this.PTILsketchviewUserControl.HideLongLabel = true;
        this.PTILsketchviewUserControl.HideModifySymbol = false;
        this.PTILsketchviewUserControl.IsAcceptDiscard = false;
        this.PTILsketchviewUserControl.LabelText = "PTIL   Pulse Train Input Low Frequency :";
        this.PTILsketchviewUserControl.LabelWidth = 250F;
        this.PTILsketchviewUserControl.LinkedParameterName = "PTIL";
        this.PTILsketchviewUserControl.MaxValue = null;
        this.PTILsketchviewUserControl.MinValue = null;
        this.PTILsketchviewUserControl.Name = "PTILsketchviewUserControl";
        this.PTILsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PTILsketchviewUserControl.Value = "";
        this.PTILsketchviewUserControl.ValueControlEnabled = true;
        this.PTILsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PTILsketchviewUserControl.ValueControlWidth = 85F;
        this.PTILsketchviewUserControl.WTooltipText = "";
        // 
        // PTIHsketchviewUserControl
        // 
        this.PTIHsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PTIHsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PTIHsketchviewUserControl, "PTIHsketchviewUserControl");
        this.PTIHsketchviewUserControl.GroupName = null;
        this.PTIHsketchviewUserControl.HideLongLabel = true;
        this.PTIHsketchviewUserControl.HideModifySymbol = false;
        this.PTIHsketchviewUserControl.IsAcceptDiscard = false;
        this.PTIHsketchviewUserControl.LabelText = "PTIH   Pulse Train Input High Frequency :";
        this.PTIHsketchviewUserControl.LabelWidth = 250F;
        this.PTIHsketchviewUserControl.LinkedParameterName = "PTIH";
        this.PTIHsketchviewUserControl.MaxValue = null;
        this.PTIHsketchviewUserControl.MinValue = null;
        this.PTIHsketchviewUserControl.Name = "PTIHsketchviewUserControl";
        this.PTIHsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.PTIHsketchviewUserControl.Value = "";
        this.PTIHsketchviewUserControl.ValueControlEnabled = true;
        this.PTIHsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.PTIHsketchviewUserControl.ValueControlWidth = 85F;
        this.PTIHsketchviewUserControl.WTooltipText = "";
        // 
        // logicalInputgroupBox
        // 
        this.logicalInputgroupBox.Controls.Add(this.flowLayoutPanel3);
        this.logicalInputgroupBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(149)))), ((int)(((byte)(48)))));
        resources.ApplyResources(this.logicalInputgroupBox, "logicalInputgroupBox");
        this.logicalInputgroupBox.Name = "logicalInputgroupBox";
        this.logicalInputgroupBox.TabStop = false;

        // 
        // flowLayoutPanel3
        // 
        this.flowLayoutPanel3.Controls.Add(this.L1DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L2DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L3DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L4DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L5DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L6DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L7DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L8DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L11DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L12DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L13DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L14DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L15DsketchviewUserControl);
        this.flowLayoutPanel3.Controls.Add(this.L16DsketchviewUserControl);
        resources.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
        this.flowLayoutPanel3.Name = "flowLayoutPanel3";
        // 
        // L1DsketchviewUserControl
        // 
        this.L1DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L1DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L1DsketchviewUserControl, "L1DsketchviewUserControl");
        this.L1DsketchviewUserControl.GroupName = null;
        this.L1DsketchviewUserControl.HideLongLabel = true;
        this.L1DsketchviewUserControl.HideModifySymbol = false;
        this.L1DsketchviewUserControl.IsAcceptDiscard = false;
        this.L1DsketchviewUserControl.LabelText = "       L1D   DI1 Delay :";
        this.L1DsketchviewUserControl.LabelWidth = 200F;
        this.L1DsketchviewUserControl.LinkedParameterName = "L1D";
        this.L1DsketchviewUserControl.MaxValue = null;
        this.L1DsketchviewUserControl.MinValue = null;
        this.L1DsketchviewUserControl.Name = "L1DsketchviewUserControl";
        this.L1DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L1DsketchviewUserControl.Value = "";
        this.L1DsketchviewUserControl.ValueControlEnabled = true;
        this.L1DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L1DsketchviewUserControl.ValueControlWidth = 85F;
        this.L1DsketchviewUserControl.WTooltipText = "";
        // 
        // L2DsketchviewUserControl
        // 
        this.L2DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L2DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L2DsketchviewUserControl, "L2DsketchviewUserControl");
        this.L2DsketchviewUserControl.GroupName = null;
        this.L2DsketchviewUserControl.HideLongLabel = true;
        this.L2DsketchviewUserControl.HideModifySymbol = false;
        this.L2DsketchviewUserControl.IsAcceptDiscard = false;
        this.L2DsketchviewUserControl.LabelText = "       L2D   DI2 Delay :";
        this.L2DsketchviewUserControl.LabelWidth = 200F;
        this.L2DsketchviewUserControl.LinkedParameterName = "L2D";
        this.L2DsketchviewUserControl.MaxValue = null;
        this.L2DsketchviewUserControl.MinValue = null;
        this.L2DsketchviewUserControl.Name = "L2DsketchviewUserControl";
        this.L2DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L2DsketchviewUserControl.Value = "";
        this.L2DsketchviewUserControl.ValueControlEnabled = true;
        this.L2DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L2DsketchviewUserControl.ValueControlWidth = 85F;
        this.L2DsketchviewUserControl.WTooltipText = "";
        // 
        // L3DsketchviewUserControl
        // 
        this.L3DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L3DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L3DsketchviewUserControl, "L3DsketchviewUserControl");
        this.L3DsketchviewUserControl.GroupName = null;
        this.L3DsketchviewUserControl.HideLongLabel = true;
        this.L3DsketchviewUserControl.HideModifySymbol = false;
        this.L3DsketchviewUserControl.IsAcceptDiscard = false;
        this.L3DsketchviewUserControl.LabelText = "       L3D   DI3 Delay :";
        this.L3DsketchviewUserControl.LabelWidth = 200F;
        this.L3DsketchviewUserControl.LinkedParameterName = "L3D";
        this.L3DsketchviewUserControl.MaxValue = null;
        this.L3DsketchviewUserControl.MinValue = null;
        this.L3DsketchviewUserControl.Name = "L3DsketchviewUserControl";
        this.L3DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L3DsketchviewUserControl.Value = "";
        this.L3DsketchviewUserControl.ValueControlEnabled = true;
        this.L3DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L3DsketchviewUserControl.ValueControlWidth = 85F;
        this.L3DsketchviewUserControl.WTooltipText = "";
        // 
        // L4DsketchviewUserControl
        // 
        this.L4DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L4DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L4DsketchviewUserControl, "L4DsketchviewUserControl");
        this.L4DsketchviewUserControl.GroupName = null;
        this.L4DsketchviewUserControl.HideLongLabel = true;
        this.L4DsketchviewUserControl.HideModifySymbol = false;
        this.L4DsketchviewUserControl.IsAcceptDiscard = false;
        this.L4DsketchviewUserControl.LabelText = "       L4D   DI4 Delay :";
        this.L4DsketchviewUserControl.LabelWidth = 200F;
        this.L4DsketchviewUserControl.LinkedParameterName = "L4D";
        this.L4DsketchviewUserControl.MaxValue = null;
        this.L4DsketchviewUserControl.MinValue = null;
        this.L4DsketchviewUserControl.Name = "L4DsketchviewUserControl";
        this.L4DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L4DsketchviewUserControl.Value = "";
        this.L4DsketchviewUserControl.ValueControlEnabled = true;
        this.L4DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L4DsketchviewUserControl.ValueControlWidth = 85F;
        this.L4DsketchviewUserControl.WTooltipText = "";
        // 
        // L5DsketchviewUserControl
        // 
        this.L5DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L5DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L5DsketchviewUserControl, "L5DsketchviewUserControl");
        this.L5DsketchviewUserControl.GroupName = null;
        this.L5DsketchviewUserControl.HideLongLabel = true;
        this.L5DsketchviewUserControl.HideModifySymbol = false;
        this.L5DsketchviewUserControl.IsAcceptDiscard = false;
        this.L5DsketchviewUserControl.LabelText = "       L5D   DI5 Delay :";
        this.L5DsketchviewUserControl.LabelWidth = 200F;
        this.L5DsketchviewUserControl.LinkedParameterName = "L5D";
        this.L5DsketchviewUserControl.MaxValue = null;
        this.L5DsketchviewUserControl.MinValue = null;
        this.L5DsketchviewUserControl.Name = "L5DsketchviewUserControl";
        this.L5DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L5DsketchviewUserControl.Value = "";
        this.L5DsketchviewUserControl.ValueControlEnabled = true;
        this.L5DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L5DsketchviewUserControl.ValueControlWidth = 85F;
        this.L5DsketchviewUserControl.WTooltipText = "";
        // 
        // L6DsketchviewUserControl
        // 
        this.L6DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L6DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L6DsketchviewUserControl, "L6DsketchviewUserControl");
        this.L6DsketchviewUserControl.GroupName = null;
        this.L6DsketchviewUserControl.HideLongLabel = true;
        this.L6DsketchviewUserControl.HideModifySymbol = false;
        this.L6DsketchviewUserControl.IsAcceptDiscard = false;
        this.L6DsketchviewUserControl.LabelText = "       L6D   DI6 Delay :";
        this.L6DsketchviewUserControl.LabelWidth = 200F;
        this.L6DsketchviewUserControl.LinkedParameterName = "L6D";
        this.L6DsketchviewUserControl.MaxValue = null;
        this.L6DsketchviewUserControl.MinValue = null;
        this.L6DsketchviewUserControl.Name = "L6DsketchviewUserControl";
        this.L6DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L6DsketchviewUserControl.Value = "";
        this.L6DsketchviewUserControl.ValueControlEnabled = true;
        this.L6DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L6DsketchviewUserControl.ValueControlWidth = 85F;
        this.L6DsketchviewUserControl.WTooltipText = "";
        // 
        // L7DsketchviewUserControl
        // 
        this.L7DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L7DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L7DsketchviewUserControl, "L7DsketchviewUserControl");
        this.L7DsketchviewUserControl.GroupName = null;
        this.L7DsketchviewUserControl.HideLongLabel = true;
        this.L7DsketchviewUserControl.HideModifySymbol = false;
        this.L7DsketchviewUserControl.IsAcceptDiscard = false;
        this.L7DsketchviewUserControl.LabelText = "       L7D   DI7 Delay :";
        this.L7DsketchviewUserControl.LabelWidth = 200F;
        this.L7DsketchviewUserControl.LinkedParameterName = "L7D";
        this.L7DsketchviewUserControl.MaxValue = null;
        this.L7DsketchviewUserControl.MinValue = null;
        this.L7DsketchviewUserControl.Name = "L7DsketchviewUserControl";
        this.L7DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L7DsketchviewUserControl.Value = "";
        this.L7DsketchviewUserControl.ValueControlEnabled = true;
        this.L7DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L7DsketchviewUserControl.ValueControlWidth = 85F;
        this.L7DsketchviewUserControl.WTooltipText = "";
        // 
        // L8DsketchviewUserControl
        // 
        this.L8DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L8DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L8DsketchviewUserControl, "L8DsketchviewUserControl");
        this.L8DsketchviewUserControl.GroupName = null;
        this.L8DsketchviewUserControl.HideLongLabel = true;
        this.L8DsketchviewUserControl.HideModifySymbol = false;
        this.L8DsketchviewUserControl.IsAcceptDiscard = false;
        this.L8DsketchviewUserControl.LabelText = "       L8D   DI8 Delay :";
        this.L8DsketchviewUserControl.LabelWidth = 200F;
        this.L8DsketchviewUserControl.LinkedParameterName = "L8D";
        this.L8DsketchviewUserControl.MaxValue = null;
        this.L8DsketchviewUserControl.MinValue = null;
        this.L8DsketchviewUserControl.Name = "L8DsketchviewUserControl";
        this.L8DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L8DsketchviewUserControl.Value = "";
        this.L8DsketchviewUserControl.ValueControlEnabled = true;
        this.L8DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L8DsketchviewUserControl.ValueControlWidth = 85F;
        this.L8DsketchviewUserControl.WTooltipText = "";
        // 
        // L11DsketchviewUserControl
        // 
        this.L11DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L11DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L11DsketchviewUserControl, "L11DsketchviewUserControl");
        this.L11DsketchviewUserControl.GroupName = null;
        this.L11DsketchviewUserControl.HideLongLabel = true;
        this.L11DsketchviewUserControl.HideModifySymbol = false;
        this.L11DsketchviewUserControl.IsAcceptDiscard = false;
        this.L11DsketchviewUserControl.LabelText = "       L11D   DI11 Delay :";
        this.L11DsketchviewUserControl.LabelWidth = 200F;
        this.L11DsketchviewUserControl.LinkedParameterName = "L11D";
        this.L11DsketchviewUserControl.MaxValue = null;
        this.L11DsketchviewUserControl.MinValue = null;
        this.L11DsketchviewUserControl.Name = "L11DsketchviewUserControl";
        this.L11DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L11DsketchviewUserControl.Value = "";
        this.L11DsketchviewUserControl.ValueControlEnabled = true;
        this.L11DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L11DsketchviewUserControl.ValueControlWidth = 85F;
        this.L11DsketchviewUserControl.WTooltipText = "";
        // 
        // L12DsketchviewUserControl
        // 
        this.L12DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L12DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L12DsketchviewUserControl, "L12DsketchviewUserControl");
        this.L12DsketchviewUserControl.GroupName = null;
        this.L12DsketchviewUserControl.HideLongLabel = true;
        this.L12DsketchviewUserControl.HideModifySymbol = false;
        this.L12DsketchviewUserControl.IsAcceptDiscard = false;
        this.L12DsketchviewUserControl.LabelText = "       L12D   DI12 Delay :";
        this.L12DsketchviewUserControl.LabelWidth = 200F;
        this.L12DsketchviewUserControl.LinkedParameterName = "L12D";
        this.L12DsketchviewUserControl.MaxValue = null;
        this.L12DsketchviewUserControl.MinValue = null;
        this.L12DsketchviewUserControl.Name = "L12DsketchviewUserControl";
        this.L12DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L12DsketchviewUserControl.Value = "";
        this.L12DsketchviewUserControl.ValueControlEnabled = true;
        this.L12DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L12DsketchviewUserControl.ValueControlWidth = 85F;
        this.L12DsketchviewUserControl.WTooltipText = "";
        // 
        // L13DsketchviewUserControl
        // 
        this.L13DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L13DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L13DsketchviewUserControl, "L13DsketchviewUserControl");
        this.L13DsketchviewUserControl.GroupName = null;
        this.L13DsketchviewUserControl.HideLongLabel = true;
        this.L13DsketchviewUserControl.HideModifySymbol = false;
        this.L13DsketchviewUserControl.IsAcceptDiscard = false;
        this.L13DsketchviewUserControl.LabelText = "       L13D   DI13 Delay :";
        this.L13DsketchviewUserControl.LabelWidth = 200F;
        this.L13DsketchviewUserControl.LinkedParameterName = "L13D";
        this.L13DsketchviewUserControl.MaxValue = null;
        this.L13DsketchviewUserControl.MinValue = null;
        this.L13DsketchviewUserControl.Name = "L13DsketchviewUserControl";
        this.L13DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L13DsketchviewUserControl.Value = "";
        this.L13DsketchviewUserControl.ValueControlEnabled = true;
        this.L13DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L13DsketchviewUserControl.ValueControlWidth = 85F;
        this.L13DsketchviewUserControl.WTooltipText = "";
        // 
        // L14DsketchviewUserControl
        // 
        this.L14DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L14DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L14DsketchviewUserControl, "L14DsketchviewUserControl");
        this.L14DsketchviewUserControl.GroupName = null;
        this.L14DsketchviewUserControl.HideLongLabel = true;
        this.L14DsketchviewUserControl.HideModifySymbol = false;
        this.L14DsketchviewUserControl.IsAcceptDiscard = false;
        this.L14DsketchviewUserControl.LabelText = "       L14D   DI14 Delay :";
        this.L14DsketchviewUserControl.LabelWidth = 200F;
        this.L14DsketchviewUserControl.LinkedParameterName = "L14D";
        this.L14DsketchviewUserControl.MaxValue = null;
        this.L14DsketchviewUserControl.MinValue = null;
        this.L14DsketchviewUserControl.Name = "L14DsketchviewUserControl";
        this.L14DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L14DsketchviewUserControl.Value = "";
        this.L14DsketchviewUserControl.ValueControlEnabled = true;
        this.L14DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L14DsketchviewUserControl.ValueControlWidth = 85F;
        this.L14DsketchviewUserControl.WTooltipText = "";
        // 
        // L15DsketchviewUserControl
        // 
        this.L15DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L15DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L15DsketchviewUserControl, "L15DsketchviewUserControl");
        this.L15DsketchviewUserControl.GroupName = null;
        this.L15DsketchviewUserControl.HideLongLabel = true;
        this.L15DsketchviewUserControl.HideModifySymbol = false;
        this.L15DsketchviewUserControl.IsAcceptDiscard = false;
        this.L15DsketchviewUserControl.LabelText = "       L15D   DI15 Delay :";
        this.L15DsketchviewUserControl.LabelWidth = 200F;
        this.L15DsketchviewUserControl.LinkedParameterName = "L15D";
        this.L15DsketchviewUserControl.MaxValue = null;
        this.L15DsketchviewUserControl.MinValue = null;
        this.L15DsketchviewUserControl.Name = "L15DsketchviewUserControl";
        this.L15DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L15DsketchviewUserControl.Value = "";
        this.L15DsketchviewUserControl.ValueControlEnabled = true;
        this.L15DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L15DsketchviewUserControl.ValueControlWidth = 85F;
        this.L15DsketchviewUserControl.WTooltipText = "";
        // 
        // L16DsketchviewUserControl
        // 
        this.L16DsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L16DsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L16DsketchviewUserControl, "L16DsketchviewUserControl");
        this.L16DsketchviewUserControl.GroupName = null;
        this.L16DsketchviewUserControl.HideLongLabel = true;
        this.L16DsketchviewUserControl.HideModifySymbol = false;
        this.L16DsketchviewUserControl.IsAcceptDiscard = false;
        this.L16DsketchviewUserControl.LabelText = "       L16D   DI16 Delay :";
        this.L16DsketchviewUserControl.LabelWidth = 200F;
        this.L16DsketchviewUserControl.LinkedParameterName = "L16D";
        this.L16DsketchviewUserControl.MaxValue = null;
        this.L16DsketchviewUserControl.MinValue = null;
        this.L16DsketchviewUserControl.Name = "L16DsketchviewUserControl";
        this.L16DsketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Generic;
        this.L16DsketchviewUserControl.Value = "";
        this.L16DsketchviewUserControl.ValueControlEnabled = true;
        this.L16DsketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.TextBox;
        this.L16DsketchviewUserControl.ValueControlWidth = 85F;
        this.L16DsketchviewUserControl.WTooltipText = "";
        // 
        // customFlowLayoutPanel1
        // 
        this.customFlowLayoutPanel1.Controls.Add(this.L1LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L1HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L2LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L2HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L3LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L3HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L4LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L4HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L5LAsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L5HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L6LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L6HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L7LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L7HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L8LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L8HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L11LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L11HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L12LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L12HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L13LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L13HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L14LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L14HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L15LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L15HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L16LsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.L16HsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.PIAsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.PI7AsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.PI8AsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.AI1AsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.AI2AsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.AI3AsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.AI4AsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.AI5AsketchviewUserControl);
        this.customFlowLayoutPanel1.Controls.Add(this.AV1AsketchviewUserControl);
        resources.ApplyResources(this.customFlowLayoutPanel1, "customFlowLayoutPanel1");
        this.customFlowLayoutPanel1.Name = "customFlowLayoutPanel1";
        // 
        // L1LsketchviewUserControl
        // 
        this.L1LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L1LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L1LsketchviewUserControl, "L1LsketchviewUserControl");
        this.L1LsketchviewUserControl.GroupName = null;
        this.L1LsketchviewUserControl.HideLongLabel = true;
        this.L1LsketchviewUserControl.HideModifySymbol = false;
        this.L1LsketchviewUserControl.IsAcceptDiscard = false;
        this.L1LsketchviewUserControl.LabelText = "L1L    DI1 Low Assignment :";
        this.L1LsketchviewUserControl.LabelWidth = 270F;
        this.L1LsketchviewUserControl.LinkedParameterName = "L1L";
        this.L1LsketchviewUserControl.MaxValue = "";
        this.L1LsketchviewUserControl.MinValue = "";
        this.L1LsketchviewUserControl.Name = "L1LsketchviewUserControl";
        this.L1LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L1LsketchviewUserControl.Value = "";
        this.L1LsketchviewUserControl.ValueControlEnabled = true;
        this.L1LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L1LsketchviewUserControl.ValueControlWidth = 150F;
        this.L1LsketchviewUserControl.WTooltipText = "";
        // 
        // L1HsketchviewUserControl
        // 
        this.L1HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L1HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L1HsketchviewUserControl, "L1HsketchviewUserControl");
        this.L1HsketchviewUserControl.GroupName = null;
        this.L1HsketchviewUserControl.HideLongLabel = true;
        this.L1HsketchviewUserControl.HideModifySymbol = false;
        this.L1HsketchviewUserControl.IsAcceptDiscard = false;
        this.L1HsketchviewUserControl.LabelText = "L1H   DI1 High Assignment :";
        this.L1HsketchviewUserControl.LabelWidth = 270F;
        this.L1HsketchviewUserControl.LinkedParameterName = "L1H";
        this.L1HsketchviewUserControl.MaxValue = "";
        this.L1HsketchviewUserControl.MinValue = "";
        this.L1HsketchviewUserControl.Name = "L1HsketchviewUserControl";
        this.L1HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L1HsketchviewUserControl.Value = "";
        this.L1HsketchviewUserControl.ValueControlEnabled = true;
        this.L1HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L1HsketchviewUserControl.ValueControlWidth = 150F;
        this.L1HsketchviewUserControl.WTooltipText = "";
        // 
        // L2LsketchviewUserControl
        // 
        this.L2LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L2LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L2LsketchviewUserControl, "L2LsketchviewUserControl");
        this.L2LsketchviewUserControl.GroupName = null;
        this.L2LsketchviewUserControl.HideLongLabel = true;
        this.L2LsketchviewUserControl.HideModifySymbol = false;
        this.L2LsketchviewUserControl.IsAcceptDiscard = false;
        this.L2LsketchviewUserControl.LabelText = "L2L    DI2 Low Assignment :";
        this.L2LsketchviewUserControl.LabelWidth = 270F;
        this.L2LsketchviewUserControl.LinkedParameterName = "L2L";
        this.L2LsketchviewUserControl.MaxValue = "";
        this.L2LsketchviewUserControl.MinValue = "";
        this.L2LsketchviewUserControl.Name = "L2LsketchviewUserControl";
        this.L2LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L2LsketchviewUserControl.Value = "";
        this.L2LsketchviewUserControl.ValueControlEnabled = true;
        this.L2LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L2LsketchviewUserControl.ValueControlWidth = 150F;
        this.L2LsketchviewUserControl.WTooltipText = "";
        // 
        // L2HsketchviewUserControl
        // 
        this.L2HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L2HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L2HsketchviewUserControl, "L2HsketchviewUserControl");
        this.L2HsketchviewUserControl.GroupName = null;
        this.L2HsketchviewUserControl.HideLongLabel = true;
        this.L2HsketchviewUserControl.HideModifySymbol = false;
        this.L2HsketchviewUserControl.IsAcceptDiscard = false;
        this.L2HsketchviewUserControl.LabelText = "L2H   DI2 High Assignment :";
        this.L2HsketchviewUserControl.LabelWidth = 270F;
        this.L2HsketchviewUserControl.LinkedParameterName = "L2H";
        this.L2HsketchviewUserControl.MaxValue = "";
        this.L2HsketchviewUserControl.MinValue = "";
        this.L2HsketchviewUserControl.Name = "L2HsketchviewUserControl";
        this.L2HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L2HsketchviewUserControl.Value = "";
        this.L2HsketchviewUserControl.ValueControlEnabled = true;
        this.L2HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L2HsketchviewUserControl.ValueControlWidth = 150F;
        this.L2HsketchviewUserControl.WTooltipText = "";
        // 
        // L3LsketchviewUserControl
        // 
        this.L3LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L3LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L3LsketchviewUserControl, "L3LsketchviewUserControl");
        this.L3LsketchviewUserControl.GroupName = null;
        this.L3LsketchviewUserControl.HideLongLabel = true;
        this.L3LsketchviewUserControl.HideModifySymbol = false;
        this.L3LsketchviewUserControl.IsAcceptDiscard = false;
        this.L3LsketchviewUserControl.LabelText = "L3L    DI3 Low Assignment :";
        this.L3LsketchviewUserControl.LabelWidth = 270F;
        this.L3LsketchviewUserControl.LinkedParameterName = "L3L";
        this.L3LsketchviewUserControl.MaxValue = "";
        this.L3LsketchviewUserControl.MinValue = "";
        this.L3LsketchviewUserControl.Name = "L3LsketchviewUserControl";
        this.L3LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L3LsketchviewUserControl.Value = "";
        this.L3LsketchviewUserControl.ValueControlEnabled = true;
        this.L3LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L3LsketchviewUserControl.ValueControlWidth = 150F;
        this.L3LsketchviewUserControl.WTooltipText = "";
        // 
        // L3HsketchviewUserControl
        // 
        this.L3HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L3HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L3HsketchviewUserControl, "L3HsketchviewUserControl");
        this.L3HsketchviewUserControl.GroupName = null;
        this.L3HsketchviewUserControl.HideLongLabel = true;
        this.L3HsketchviewUserControl.HideModifySymbol = false;
        this.L3HsketchviewUserControl.IsAcceptDiscard = false;
        this.L3HsketchviewUserControl.LabelText = "L3H   DI3 High Assignment :";
        this.L3HsketchviewUserControl.LabelWidth = 270F;
        this.L3HsketchviewUserControl.LinkedParameterName = "L3H";
        this.L3HsketchviewUserControl.MaxValue = "";
        this.L3HsketchviewUserControl.MinValue = "";
        this.L3HsketchviewUserControl.Name = "L3HsketchviewUserControl";
        this.L3HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L3HsketchviewUserControl.Value = "";
        this.L3HsketchviewUserControl.ValueControlEnabled = true;
        this.L3HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L3HsketchviewUserControl.ValueControlWidth = 150F;
        this.L3HsketchviewUserControl.WTooltipText = "";
        // 
        // L4LsketchviewUserControl
        // 
        this.L4LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L4LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L4LsketchviewUserControl, "L4LsketchviewUserControl");
        this.L4LsketchviewUserControl.GroupName = null;
        this.L4LsketchviewUserControl.HideLongLabel = true;
        this.L4LsketchviewUserControl.HideModifySymbol = false;
        this.L4LsketchviewUserControl.IsAcceptDiscard = false;
        this.L4LsketchviewUserControl.LabelText = "L4L    DI4 Low Assignment :";
        this.L4LsketchviewUserControl.LabelWidth = 270F;
        this.L4LsketchviewUserControl.LinkedParameterName = "L4L";
        this.L4LsketchviewUserControl.MaxValue = "";
        this.L4LsketchviewUserControl.MinValue = "";
        this.L4LsketchviewUserControl.Name = "L4LsketchviewUserControl";
        this.L4LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L4LsketchviewUserControl.Value = "";
        this.L4LsketchviewUserControl.ValueControlEnabled = true;
        this.L4LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L4LsketchviewUserControl.ValueControlWidth = 150F;
        this.L4LsketchviewUserControl.WTooltipText = "";
        // 
        // L4HsketchviewUserControl
        // 
        this.L4HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L4HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L4HsketchviewUserControl, "L4HsketchviewUserControl");
        this.L4HsketchviewUserControl.GroupName = null;
        this.L4HsketchviewUserControl.HideLongLabel = true;
        this.L4HsketchviewUserControl.HideModifySymbol = false;
        this.L4HsketchviewUserControl.IsAcceptDiscard = false;
        this.L4HsketchviewUserControl.LabelText = "L4H   DI4 High Assignment :";
        this.L4HsketchviewUserControl.LabelWidth = 270F;
        this.L4HsketchviewUserControl.LinkedParameterName = "L4H";
        this.L4HsketchviewUserControl.MaxValue = "";
        this.L4HsketchviewUserControl.MinValue = "";
        this.L4HsketchviewUserControl.Name = "L4HsketchviewUserControl";
        this.L4HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L4HsketchviewUserControl.Value = "";
        this.L4HsketchviewUserControl.ValueControlEnabled = true;
        this.L4HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L4HsketchviewUserControl.ValueControlWidth = 150F;
        this.L4HsketchviewUserControl.WTooltipText = "";
        // 
        // L5LAsketchviewUserControl
        // 
        this.L5LAsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L5LAsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L5LAsketchviewUserControl, "L5LAsketchviewUserControl");
        this.L5LAsketchviewUserControl.GroupName = null;
        this.L5LAsketchviewUserControl.HideLongLabel = true;
        this.L5LAsketchviewUserControl.HideModifySymbol = false;
        this.L5LAsketchviewUserControl.IsAcceptDiscard = false;
        this.L5LAsketchviewUserControl.LabelText = "L5L    DI5 Low Assignment :";
        this.L5LAsketchviewUserControl.LabelWidth = 270F;
        this.L5LAsketchviewUserControl.LinkedParameterName = "L5L";
        this.L5LAsketchviewUserControl.MaxValue = "";
        this.L5LAsketchviewUserControl.MinValue = "";
        this.L5LAsketchviewUserControl.Name = "L5LAsketchviewUserControl";
        this.L5LAsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L5LAsketchviewUserControl.Value = "";
        this.L5LAsketchviewUserControl.ValueControlEnabled = true;
        this.L5LAsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L5LAsketchviewUserControl.ValueControlWidth = 150F;
        this.L5LAsketchviewUserControl.WTooltipText = "";
        // 
        // L5HsketchviewUserControl
        // 
        this.L5HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L5HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L5HsketchviewUserControl, "L5HsketchviewUserControl");
        this.L5HsketchviewUserControl.GroupName = null;
        this.L5HsketchviewUserControl.HideLongLabel = true;
        this.L5HsketchviewUserControl.HideModifySymbol = false;
        this.L5HsketchviewUserControl.IsAcceptDiscard = false;
        this.L5HsketchviewUserControl.LabelText = "L5H   DI5 High Assignment :";
        this.L5HsketchviewUserControl.LabelWidth = 270F;
        this.L5HsketchviewUserControl.LinkedParameterName = "L5H";
        this.L5HsketchviewUserControl.MaxValue = "";
        this.L5HsketchviewUserControl.MinValue = "";
        this.L5HsketchviewUserControl.Name = "L5HsketchviewUserControl";
        this.L5HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L5HsketchviewUserControl.Value = "";
        this.L5HsketchviewUserControl.ValueControlEnabled = true;
        this.L5HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L5HsketchviewUserControl.ValueControlWidth = 150F;
        this.L5HsketchviewUserControl.WTooltipText = "";
        // 
        // L6LsketchviewUserControl
        // 
        this.L6LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L6LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L6LsketchviewUserControl, "L6LsketchviewUserControl");
        this.L6LsketchviewUserControl.GroupName = null;
        this.L6LsketchviewUserControl.HideLongLabel = true;
        this.L6LsketchviewUserControl.HideModifySymbol = false;
        this.L6LsketchviewUserControl.IsAcceptDiscard = false;
        this.L6LsketchviewUserControl.LabelText = "L6L    DI6 Low Assignment :";
        this.L6LsketchviewUserControl.LabelWidth = 270F;
        this.L6LsketchviewUserControl.LinkedParameterName = "L6L";
        this.L6LsketchviewUserControl.MaxValue = "";
        this.L6LsketchviewUserControl.MinValue = "";
        this.L6LsketchviewUserControl.Name = "L6LsketchviewUserControl";
        this.L6LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L6LsketchviewUserControl.Value = "";
        this.L6LsketchviewUserControl.ValueControlEnabled = true;
        this.L6LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L6LsketchviewUserControl.ValueControlWidth = 150F;
        this.L6LsketchviewUserControl.WTooltipText = "";
        // 
        // L6HsketchviewUserControl
        // 
        this.L6HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L6HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L6HsketchviewUserControl, "L6HsketchviewUserControl");
        this.L6HsketchviewUserControl.GroupName = null;
        this.L6HsketchviewUserControl.HideLongLabel = true;
        this.L6HsketchviewUserControl.HideModifySymbol = false;
        this.L6HsketchviewUserControl.IsAcceptDiscard = false;
        this.L6HsketchviewUserControl.LabelText = "L6H   DI6 High Assignment :";
        this.L6HsketchviewUserControl.LabelWidth = 270F;
        this.L6HsketchviewUserControl.LinkedParameterName = "L6H";
        this.L6HsketchviewUserControl.MaxValue = "";
        this.L6HsketchviewUserControl.MinValue = "";
        this.L6HsketchviewUserControl.Name = "L6HsketchviewUserControl";
        this.L6HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L6HsketchviewUserControl.Value = "";
        this.L6HsketchviewUserControl.ValueControlEnabled = true;
        this.L6HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L6HsketchviewUserControl.ValueControlWidth = 150F;
        this.L6HsketchviewUserControl.WTooltipText = "";
        // 
        // L7LsketchviewUserControl
        // 
        this.L7LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L7LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L7LsketchviewUserControl, "L7LsketchviewUserControl");
        this.L7LsketchviewUserControl.GroupName = null;
        this.L7LsketchviewUserControl.HideLongLabel = true;
        this.L7LsketchviewUserControl.HideModifySymbol = false;
        this.L7LsketchviewUserControl.IsAcceptDiscard = false;
        this.L7LsketchviewUserControl.LabelText = "L7L    DI7 Low Assignment :";
        this.L7LsketchviewUserControl.LabelWidth = 270F;
        this.L7LsketchviewUserControl.LinkedParameterName = "L7L";
        this.L7LsketchviewUserControl.MaxValue = "";
        this.L7LsketchviewUserControl.MinValue = "";
        this.L7LsketchviewUserControl.Name = "L7LsketchviewUserControl";
        this.L7LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L7LsketchviewUserControl.Value = "";
        this.L7LsketchviewUserControl.ValueControlEnabled = true;
        this.L7LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L7LsketchviewUserControl.ValueControlWidth = 150F;
        this.L7LsketchviewUserControl.WTooltipText = "";
        // 
        // L7HsketchviewUserControl
        // 
        this.L7HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L7HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L7HsketchviewUserControl, "L7HsketchviewUserControl");
        this.L7HsketchviewUserControl.GroupName = null;
        this.L7HsketchviewUserControl.HideLongLabel = true;
        this.L7HsketchviewUserControl.HideModifySymbol = false;
        this.L7HsketchviewUserControl.IsAcceptDiscard = false;
        this.L7HsketchviewUserControl.LabelText = "L7H    DI7 High Assignment :";
        this.L7HsketchviewUserControl.LabelWidth = 270F;
        this.L7HsketchviewUserControl.LinkedParameterName = "L7H";
        this.L7HsketchviewUserControl.MaxValue = "";
        this.L7HsketchviewUserControl.MinValue = "";
        this.L7HsketchviewUserControl.Name = "L7HsketchviewUserControl";
        this.L7HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L7HsketchviewUserControl.Value = "";
        this.L7HsketchviewUserControl.ValueControlEnabled = true;
        this.L7HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L7HsketchviewUserControl.ValueControlWidth = 150F;
        this.L7HsketchviewUserControl.WTooltipText = "";
        // 
        // L8LsketchviewUserControl
        // 
        this.L8LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L8LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L8LsketchviewUserControl, "L8LsketchviewUserControl");
        this.L8LsketchviewUserControl.GroupName = null;
        this.L8LsketchviewUserControl.HideLongLabel = true;
        this.L8LsketchviewUserControl.HideModifySymbol = false;
        this.L8LsketchviewUserControl.IsAcceptDiscard = false;
        this.L8LsketchviewUserControl.LabelText = "L8L    DI8 Low Assignment :";
        this.L8LsketchviewUserControl.LabelWidth = 270F;
        this.L8LsketchviewUserControl.LinkedParameterName = "L8L";
        this.L8LsketchviewUserControl.MaxValue = "";
        this.L8LsketchviewUserControl.MinValue = "";
        this.L8LsketchviewUserControl.Name = "L8LsketchviewUserControl";
        this.L8LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L8LsketchviewUserControl.Value = "";
        this.L8LsketchviewUserControl.ValueControlEnabled = true;
        this.L8LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L8LsketchviewUserControl.ValueControlWidth = 150F;
        this.L8LsketchviewUserControl.WTooltipText = "";
        // 
        // L8HsketchviewUserControl
        // 
        this.L8HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L8HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L8HsketchviewUserControl, "L8HsketchviewUserControl");
        this.L8HsketchviewUserControl.GroupName = null;
        this.L8HsketchviewUserControl.HideLongLabel = true;
        this.L8HsketchviewUserControl.HideModifySymbol = false;
        this.L8HsketchviewUserControl.IsAcceptDiscard = false;
        this.L8HsketchviewUserControl.LabelText = "L8H    DI8 High Assignment :";
        this.L8HsketchviewUserControl.LabelWidth = 270F;
        this.L8HsketchviewUserControl.LinkedParameterName = "L8H";
        this.L8HsketchviewUserControl.MaxValue = "";
        this.L8HsketchviewUserControl.MinValue = "";
        this.L8HsketchviewUserControl.Name = "L8HsketchviewUserControl";
        this.L8HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L8HsketchviewUserControl.Value = "";
        this.L8HsketchviewUserControl.ValueControlEnabled = true;
        this.L8HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L8HsketchviewUserControl.ValueControlWidth = 150F;
        this.L8HsketchviewUserControl.WTooltipText = "";
        // 
        // L11LsketchviewUserControl
        // 
        this.L11LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L11LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L11LsketchviewUserControl, "L11LsketchviewUserControl");
        this.L11LsketchviewUserControl.GroupName = null;
        this.L11LsketchviewUserControl.HideLongLabel = true;
        this.L11LsketchviewUserControl.HideModifySymbol = false;
        this.L11LsketchviewUserControl.IsAcceptDiscard = false;
        this.L11LsketchviewUserControl.LabelText = "L11L   DI11 Low Assignment :";
        this.L11LsketchviewUserControl.LabelWidth = 270F;
        this.L11LsketchviewUserControl.LinkedParameterName = "L11L";
        this.L11LsketchviewUserControl.MaxValue = "";
        this.L11LsketchviewUserControl.MinValue = "";
        this.L11LsketchviewUserControl.Name = "L11LsketchviewUserControl";
        this.L11LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L11LsketchviewUserControl.Value = "";
        this.L11LsketchviewUserControl.ValueControlEnabled = true;
        this.L11LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L11LsketchviewUserControl.ValueControlWidth = 150F;
        this.L11LsketchviewUserControl.WTooltipText = "";
        // 
        // L11HsketchviewUserControl
        // 
        this.L11HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L11HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L11HsketchviewUserControl, "L11HsketchviewUserControl");
        this.L11HsketchviewUserControl.GroupName = null;
        this.L11HsketchviewUserControl.HideLongLabel = true;
        this.L11HsketchviewUserControl.HideModifySymbol = false;
        this.L11HsketchviewUserControl.IsAcceptDiscard = false;
        this.L11HsketchviewUserControl.LabelText = "L11H  DI11 High Assignment :";
        this.L11HsketchviewUserControl.LabelWidth = 270F;
        this.L11HsketchviewUserControl.LinkedParameterName = "L11H";
        this.L11HsketchviewUserControl.MaxValue = "";
        this.L11HsketchviewUserControl.MinValue = "";
        this.L11HsketchviewUserControl.Name = "L11HsketchviewUserControl";
        this.L11HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L11HsketchviewUserControl.Value = "";
        this.L11HsketchviewUserControl.ValueControlEnabled = true;
        this.L11HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L11HsketchviewUserControl.ValueControlWidth = 150F;
        this.L11HsketchviewUserControl.WTooltipText = "";
        // 
        // L12LsketchviewUserControl
        // 
        this.L12LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L12LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L12LsketchviewUserControl, "L12LsketchviewUserControl");
        this.L12LsketchviewUserControl.GroupName = null;
        this.L12LsketchviewUserControl.HideLongLabel = true;
        this.L12LsketchviewUserControl.HideModifySymbol = false;
        this.L12LsketchviewUserControl.IsAcceptDiscard = false;
        this.L12LsketchviewUserControl.LabelText = "L12L   DI12 Low Assignment :";
        this.L12LsketchviewUserControl.LabelWidth = 270F;
        this.L12LsketchviewUserControl.LinkedParameterName = "L12L";
        this.L12LsketchviewUserControl.MaxValue = "";
        this.L12LsketchviewUserControl.MinValue = "";
        this.L12LsketchviewUserControl.Name = "L12LsketchviewUserControl";
        this.L12LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L12LsketchviewUserControl.Value = "";
        this.L12LsketchviewUserControl.ValueControlEnabled = true;
        this.L12LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L12LsketchviewUserControl.ValueControlWidth = 150F;
        this.L12LsketchviewUserControl.WTooltipText = "";
        // 
        // L12HsketchviewUserControl
        // 
        this.L12HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L12HsketchviewUserControl.EnumItems")));
        this.customFlowLayoutPanel1.SetFlowBreak(this.L12HsketchviewUserControl, true);
        resources.ApplyResources(this.L12HsketchviewUserControl, "L12HsketchviewUserControl");
        this.L12HsketchviewUserControl.GroupName = null;
        this.L12HsketchviewUserControl.HideLongLabel = true;
        this.L12HsketchviewUserControl.HideModifySymbol = false;
        this.L12HsketchviewUserControl.IsAcceptDiscard = false;
        this.L12HsketchviewUserControl.LabelText = "L12H  DI12 High Assignment :";
        this.L12HsketchviewUserControl.LabelWidth = 270F;
        this.L12HsketchviewUserControl.LinkedParameterName = "L12H";
        this.L12HsketchviewUserControl.MaxValue = "";
        this.L12HsketchviewUserControl.MinValue = "";
        this.L12HsketchviewUserControl.Name = "L12HsketchviewUserControl";
        this.L12HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L12HsketchviewUserControl.Value = "";
        this.L12HsketchviewUserControl.ValueControlEnabled = true;
        this.L12HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L12HsketchviewUserControl.ValueControlWidth = 150F;
        this.L12HsketchviewUserControl.WTooltipText = "";
        // 
        // L13LsketchviewUserControl
        // 
        this.L13LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L13LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L13LsketchviewUserControl, "L13LsketchviewUserControl");
        this.L13LsketchviewUserControl.GroupName = null;
        this.L13LsketchviewUserControl.HideLongLabel = true;
        this.L13LsketchviewUserControl.HideModifySymbol = false;
        this.L13LsketchviewUserControl.IsAcceptDiscard = false;
        this.L13LsketchviewUserControl.LabelText = "L13L    DI13 Low Assignment :";
        this.L13LsketchviewUserControl.LabelWidth = 270F;
        this.L13LsketchviewUserControl.LinkedParameterName = "L13L";
        this.L13LsketchviewUserControl.MaxValue = "";
        this.L13LsketchviewUserControl.MinValue = "";
        this.L13LsketchviewUserControl.Name = "L13LsketchviewUserControl";
        this.L13LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L13LsketchviewUserControl.Value = "";
        this.L13LsketchviewUserControl.ValueControlEnabled = true;
        this.L13LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L13LsketchviewUserControl.ValueControlWidth = 150F;
        this.L13LsketchviewUserControl.WTooltipText = "";
        // 
        // L13HsketchviewUserControl
        // 
        this.L13HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L13HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L13HsketchviewUserControl, "L13HsketchviewUserControl");
        this.L13HsketchviewUserControl.GroupName = null;
        this.L13HsketchviewUserControl.HideLongLabel = true;
        this.L13HsketchviewUserControl.HideModifySymbol = false;
        this.L13HsketchviewUserControl.IsAcceptDiscard = false;
        this.L13HsketchviewUserControl.LabelText = "L13H   DI13 High Assignment :";
        this.L13HsketchviewUserControl.LabelWidth = 270F;
        this.L13HsketchviewUserControl.LinkedParameterName = "L13H";
        this.L13HsketchviewUserControl.MaxValue = "";
        this.L13HsketchviewUserControl.MinValue = "";
        this.L13HsketchviewUserControl.Name = "L13HsketchviewUserControl";
        this.L13HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L13HsketchviewUserControl.Value = "";
        this.L13HsketchviewUserControl.ValueControlEnabled = true;
        this.L13HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L13HsketchviewUserControl.ValueControlWidth = 150F;
        this.L13HsketchviewUserControl.WTooltipText = "";
        // 
        // L14LsketchviewUserControl
        // 
        this.L14LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L14LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L14LsketchviewUserControl, "L14LsketchviewUserControl");
        this.L14LsketchviewUserControl.GroupName = null;
        this.L14LsketchviewUserControl.HideLongLabel = true;
        this.L14LsketchviewUserControl.HideModifySymbol = false;
        this.L14LsketchviewUserControl.IsAcceptDiscard = false;
        this.L14LsketchviewUserControl.LabelText = "L14L    DI14 Low Assignment :";
        this.L14LsketchviewUserControl.LabelWidth = 270F;
        this.L14LsketchviewUserControl.LinkedParameterName = "L14L";
        this.L14LsketchviewUserControl.MaxValue = "";
        this.L14LsketchviewUserControl.MinValue = "";
        this.L14LsketchviewUserControl.Name = "L14LsketchviewUserControl";
        this.L14LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L14LsketchviewUserControl.Value = "";
        this.L14LsketchviewUserControl.ValueControlEnabled = true;
        this.L14LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L14LsketchviewUserControl.ValueControlWidth = 150F;
        this.L14LsketchviewUserControl.WTooltipText = "";
        // 
        // L14HsketchviewUserControl
        // 
        this.L14HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L14HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L14HsketchviewUserControl, "L14HsketchviewUserControl");
        this.L14HsketchviewUserControl.GroupName = null;
        this.L14HsketchviewUserControl.HideLongLabel = true;
        this.L14HsketchviewUserControl.HideModifySymbol = false;
        this.L14HsketchviewUserControl.IsAcceptDiscard = false;
        this.L14HsketchviewUserControl.LabelText = "L14H   DI14 High Assignment :";
        this.L14HsketchviewUserControl.LabelWidth = 270F;
        this.L14HsketchviewUserControl.LinkedParameterName = "L14H";
        this.L14HsketchviewUserControl.MaxValue = "";
        this.L14HsketchviewUserControl.MinValue = "";
        this.L14HsketchviewUserControl.Name = "L14HsketchviewUserControl";
        this.L14HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L14HsketchviewUserControl.Value = "";
        this.L14HsketchviewUserControl.ValueControlEnabled = true;
        this.L14HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L14HsketchviewUserControl.ValueControlWidth = 150F;
        this.L14HsketchviewUserControl.WTooltipText = "";
        // 
        // L15LsketchviewUserControl
        // 
        this.L15LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L15LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L15LsketchviewUserControl, "L15LsketchviewUserControl");
        this.L15LsketchviewUserControl.GroupName = null;
        this.L15LsketchviewUserControl.HideLongLabel = true;
        this.L15LsketchviewUserControl.HideModifySymbol = false;
        this.L15LsketchviewUserControl.IsAcceptDiscard = false;
        this.L15LsketchviewUserControl.LabelText = "L15L    DI15 Low Assignment :";
        this.L15LsketchviewUserControl.LabelWidth = 270F;
        this.L15LsketchviewUserControl.LinkedParameterName = "L15L";
        this.L15LsketchviewUserControl.MaxValue = "";
        this.L15LsketchviewUserControl.MinValue = "";
        this.L15LsketchviewUserControl.Name = "L15LsketchviewUserControl";
        this.L15LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L15LsketchviewUserControl.Value = "";
        this.L15LsketchviewUserControl.ValueControlEnabled = true;
        this.L15LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L15LsketchviewUserControl.ValueControlWidth = 150F;
        this.L15LsketchviewUserControl.WTooltipText = "";
        // 
        // L15HsketchviewUserControl
        // 
        this.L15HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L15HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L15HsketchviewUserControl, "L15HsketchviewUserControl");
        this.L15HsketchviewUserControl.GroupName = null;
        this.L15HsketchviewUserControl.HideLongLabel = true;
        this.L15HsketchviewUserControl.HideModifySymbol = false;
        this.L15HsketchviewUserControl.IsAcceptDiscard = false;
        this.L15HsketchviewUserControl.LabelText = "L15H   DI15 High Assignment :";
        this.L15HsketchviewUserControl.LabelWidth = 270F;
        this.L15HsketchviewUserControl.LinkedParameterName = "L15H";
        this.L15HsketchviewUserControl.MaxValue = "";
        this.L15HsketchviewUserControl.MinValue = "";
        this.L15HsketchviewUserControl.Name = "L15HsketchviewUserControl";
        this.L15HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L15HsketchviewUserControl.Value = "";
        this.L15HsketchviewUserControl.ValueControlEnabled = true;
        this.L15HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L15HsketchviewUserControl.ValueControlWidth = 150F;
        this.L15HsketchviewUserControl.WTooltipText = "";
        // 
        // L16LsketchviewUserControl
        // 
        this.L16LsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L16LsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L16LsketchviewUserControl, "L16LsketchviewUserControl");
        this.L16LsketchviewUserControl.GroupName = null;
        this.L16LsketchviewUserControl.HideLongLabel = true;
        this.L16LsketchviewUserControl.HideModifySymbol = false;
        this.L16LsketchviewUserControl.IsAcceptDiscard = false;
        this.L16LsketchviewUserControl.LabelText = "L16L    DI16 Low Assignment :";
        this.L16LsketchviewUserControl.LabelWidth = 270F;
        this.L16LsketchviewUserControl.LinkedParameterName = "L16L";
        this.L16LsketchviewUserControl.MaxValue = "";
        this.L16LsketchviewUserControl.MinValue = "";
        this.L16LsketchviewUserControl.Name = "L16LsketchviewUserControl";
        this.L16LsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L16LsketchviewUserControl.Value = "";
        this.L16LsketchviewUserControl.ValueControlEnabled = true;
        this.L16LsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L16LsketchviewUserControl.ValueControlWidth = 150F;
        this.L16LsketchviewUserControl.WTooltipText = "";
        // 
        // L16HsketchviewUserControl
        // 
        this.L16HsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("L16HsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.L16HsketchviewUserControl, "L16HsketchviewUserControl");
        this.L16HsketchviewUserControl.GroupName = null;
        this.L16HsketchviewUserControl.HideLongLabel = true;
        this.L16HsketchviewUserControl.HideModifySymbol = false;
        this.L16HsketchviewUserControl.IsAcceptDiscard = false;
        this.L16HsketchviewUserControl.LabelText = "L16H   DI16 High Assignment :";
        this.L16HsketchviewUserControl.LabelWidth = 270F;
        this.L16HsketchviewUserControl.LinkedParameterName = "L16H";
        this.L16HsketchviewUserControl.MaxValue = "";
        this.L16HsketchviewUserControl.MinValue = "";
        this.L16HsketchviewUserControl.Name = "L16HsketchviewUserControl";
        this.L16HsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.L16HsketchviewUserControl.Value = "";
        this.L16HsketchviewUserControl.ValueControlEnabled = true;
        this.L16HsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.L16HsketchviewUserControl.ValueControlWidth = 150F;
        this.L16HsketchviewUserControl.WTooltipText = "";
        // 
        // PIAsketchviewUserControl
        // 
        this.PIAsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PIAsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PIAsketchviewUserControl, "PIAsketchviewUserControl");
        this.PIAsketchviewUserControl.GroupName = null;
        this.PIAsketchviewUserControl.HideLongLabel = true;
        this.PIAsketchviewUserControl.HideModifySymbol = false;
        this.PIAsketchviewUserControl.IsAcceptDiscard = false;
        this.PIAsketchviewUserControl.LabelText = "PIA      Pulse Input PTI Assignment :";
        this.PIAsketchviewUserControl.LabelWidth = 270F;
        this.PIAsketchviewUserControl.LinkedParameterName = "PIA";
        this.PIAsketchviewUserControl.MaxValue = "";
        this.PIAsketchviewUserControl.MinValue = "";
        this.PIAsketchviewUserControl.Name = "PIAsketchviewUserControl";
        this.PIAsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.PIAsketchviewUserControl.Value = "";
        this.PIAsketchviewUserControl.ValueControlEnabled = true;
        this.PIAsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.PIAsketchviewUserControl.ValueControlWidth = 150F;
        this.PIAsketchviewUserControl.WTooltipText = "";
        // 
        // PI7AsketchviewUserControl
        // 
        this.PI7AsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PI7AsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PI7AsketchviewUserControl, "PI7AsketchviewUserControl");
        this.PI7AsketchviewUserControl.GroupName = null;
        this.PI7AsketchviewUserControl.HideLongLabel = true;
        this.PI7AsketchviewUserControl.HideModifySymbol = false;
        this.PI7AsketchviewUserControl.IsAcceptDiscard = false;
        this.PI7AsketchviewUserControl.LabelText = "PI7A    Pulse Input DI7 Assignment :";
        this.PI7AsketchviewUserControl.LabelWidth = 270F;
        this.PI7AsketchviewUserControl.LinkedParameterName = "PI7A";
        this.PI7AsketchviewUserControl.MaxValue = "";
        this.PI7AsketchviewUserControl.MinValue = "";
        this.PI7AsketchviewUserControl.Name = "PI7AsketchviewUserControl";
        this.PI7AsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.PI7AsketchviewUserControl.Value = "";
        this.PI7AsketchviewUserControl.ValueControlEnabled = true;
        this.PI7AsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.PI7AsketchviewUserControl.ValueControlWidth = 150F;
        this.PI7AsketchviewUserControl.WTooltipText = "";
        // 
        // PI8AsketchviewUserControl
        // 
        this.PI8AsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("PI8AsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.PI8AsketchviewUserControl, "PI8AsketchviewUserControl");
        this.PI8AsketchviewUserControl.GroupName = null;
        this.PI8AsketchviewUserControl.HideLongLabel = true;
        this.PI8AsketchviewUserControl.HideModifySymbol = false;
        this.PI8AsketchviewUserControl.IsAcceptDiscard = false;
        this.PI8AsketchviewUserControl.LabelText = "PI8A    Pulse Input DI8 Assignment :";
        this.PI8AsketchviewUserControl.LabelWidth = 270F;
        this.PI8AsketchviewUserControl.LinkedParameterName = "PI8A";
        this.PI8AsketchviewUserControl.MaxValue = "";
        this.PI8AsketchviewUserControl.MinValue = "";
        this.PI8AsketchviewUserControl.Name = "PI8AsketchviewUserControl";
        this.PI8AsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.PI8AsketchviewUserControl.Value = "";
        this.PI8AsketchviewUserControl.ValueControlEnabled = true;
        this.PI8AsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.PI8AsketchviewUserControl.ValueControlWidth = 150F;
        this.PI8AsketchviewUserControl.WTooltipText = "";
        // 
        // AI1AsketchviewUserControl
        // 
        this.AI1AsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("AI1AsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.AI1AsketchviewUserControl, "AI1AsketchviewUserControl");
        this.AI1AsketchviewUserControl.GroupName = null;
        this.AI1AsketchviewUserControl.HideLongLabel = true;
        this.AI1AsketchviewUserControl.HideModifySymbol = false;
        this.AI1AsketchviewUserControl.IsAcceptDiscard = false;
        this.AI1AsketchviewUserControl.LabelText = "AI1A     AI1 Assignment :";
        this.AI1AsketchviewUserControl.LabelWidth = 270F;
        this.AI1AsketchviewUserControl.LinkedParameterName = "AI1A";
        this.AI1AsketchviewUserControl.MaxValue = "";
        this.AI1AsketchviewUserControl.MinValue = "";
        this.AI1AsketchviewUserControl.Name = "AI1AsketchviewUserControl";
        this.AI1AsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.AI1AsketchviewUserControl.Value = "";
        this.AI1AsketchviewUserControl.ValueControlEnabled = true;
        this.AI1AsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.AI1AsketchviewUserControl.ValueControlWidth = 150F;
        this.AI1AsketchviewUserControl.WTooltipText = "";
        // 
        // AI2AsketchviewUserControl
        // 
        this.AI2AsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("AI2AsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.AI2AsketchviewUserControl, "AI2AsketchviewUserControl");
        this.AI2AsketchviewUserControl.GroupName = null;
        this.AI2AsketchviewUserControl.HideLongLabel = true;
        this.AI2AsketchviewUserControl.HideModifySymbol = false;
        this.AI2AsketchviewUserControl.IsAcceptDiscard = false;
        this.AI2AsketchviewUserControl.LabelText = "AI2A     AI2 Assignment :";
        this.AI2AsketchviewUserControl.LabelWidth = 270F;
        this.AI2AsketchviewUserControl.LinkedParameterName = "AI2A";
        this.AI2AsketchviewUserControl.MaxValue = "";
        this.AI2AsketchviewUserControl.MinValue = "";
        this.AI2AsketchviewUserControl.Name = "AI2AsketchviewUserControl";
        this.AI2AsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.AI2AsketchviewUserControl.Value = "";
        this.AI2AsketchviewUserControl.ValueControlEnabled = true;
        this.AI2AsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.AI2AsketchviewUserControl.ValueControlWidth = 150F;
        this.AI2AsketchviewUserControl.WTooltipText = "";
        // 
        // AI3AsketchviewUserControl
        // 
        this.AI3AsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("AI3AsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.AI3AsketchviewUserControl, "AI3AsketchviewUserControl");
        this.AI3AsketchviewUserControl.GroupName = null;
        this.AI3AsketchviewUserControl.HideLongLabel = true;
        this.AI3AsketchviewUserControl.HideModifySymbol = false;
        this.AI3AsketchviewUserControl.IsAcceptDiscard = false;
        this.AI3AsketchviewUserControl.LabelText = "AI3A     AI3 Assignment :";
        this.AI3AsketchviewUserControl.LabelWidth = 270F;
        this.AI3AsketchviewUserControl.LinkedParameterName = "AI3A";
        this.AI3AsketchviewUserControl.MaxValue = "";
        this.AI3AsketchviewUserControl.MinValue = "";
        this.AI3AsketchviewUserControl.Name = "AI3AsketchviewUserControl";
        this.AI3AsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.AI3AsketchviewUserControl.Value = "";
        this.AI3AsketchviewUserControl.ValueControlEnabled = true;
        this.AI3AsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.AI3AsketchviewUserControl.ValueControlWidth = 150F;
        this.AI3AsketchviewUserControl.WTooltipText = "";
        // 
        // AI4AsketchviewUserControl
        // 
        this.AI4AsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("AI4AsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.AI4AsketchviewUserControl, "AI4AsketchviewUserControl");
        this.AI4AsketchviewUserControl.GroupName = null;
        this.AI4AsketchviewUserControl.HideLongLabel = true;
        this.AI4AsketchviewUserControl.HideModifySymbol = false;
        this.AI4AsketchviewUserControl.IsAcceptDiscard = false;
        this.AI4AsketchviewUserControl.LabelText = "AI4A     AI4 Assignment :";
        this.AI4AsketchviewUserControl.LabelWidth = 270F;
        this.AI4AsketchviewUserControl.LinkedParameterName = "AI4A";
        this.AI4AsketchviewUserControl.MaxValue = "";
        this.AI4AsketchviewUserControl.MinValue = "";
        this.AI4AsketchviewUserControl.Name = "AI4AsketchviewUserControl";
        this.AI4AsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.AI4AsketchviewUserControl.Value = "";
        this.AI4AsketchviewUserControl.ValueControlEnabled = true;
        this.AI4AsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.AI4AsketchviewUserControl.ValueControlWidth = 150F;
        this.AI4AsketchviewUserControl.WTooltipText = "";
        // 
        // AI5AsketchviewUserControl
        // 
        this.AI5AsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("AI5AsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.AI5AsketchviewUserControl, "AI5AsketchviewUserControl");
        this.AI5AsketchviewUserControl.GroupName = null;
        this.AI5AsketchviewUserControl.HideLongLabel = true;
        this.AI5AsketchviewUserControl.HideModifySymbol = false;
        this.AI5AsketchviewUserControl.IsAcceptDiscard = false;
        this.AI5AsketchviewUserControl.LabelText = "AI5A     AI5 Assignment :";
        this.AI5AsketchviewUserControl.LabelWidth = 270F;
        this.AI5AsketchviewUserControl.LinkedParameterName = "AI5A";
        this.AI5AsketchviewUserControl.MaxValue = "";
        this.AI5AsketchviewUserControl.MinValue = "";
        this.AI5AsketchviewUserControl.Name = "AI5AsketchviewUserControl";
        this.AI5AsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.AI5AsketchviewUserControl.Value = "";
        this.AI5AsketchviewUserControl.ValueControlEnabled = true;
        this.AI5AsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.AI5AsketchviewUserControl.ValueControlWidth = 150F;
        this.AI5AsketchviewUserControl.WTooltipText = "";
        // 
        // AV1AsketchviewUserControl
        // 
        this.AV1AsketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("AV1AsketchviewUserControl.EnumItems")));
        resources.ApplyResources(this.AV1AsketchviewUserControl, "AV1AsketchviewUserControl");
        this.AV1AsketchviewUserControl.GroupName = null;
        this.AV1AsketchviewUserControl.HideLongLabel = true;
        this.AV1AsketchviewUserControl.HideModifySymbol = false;
        this.AV1AsketchviewUserControl.IsAcceptDiscard = false;
        this.AV1AsketchviewUserControl.LabelText = "AV1A     AV1 Assignment :";
        this.AV1AsketchviewUserControl.LabelWidth = 270F;
        this.AV1AsketchviewUserControl.LinkedParameterName = "AV1A";
        this.AV1AsketchviewUserControl.MaxValue = "";
        this.AV1AsketchviewUserControl.MinValue = "";
        this.AV1AsketchviewUserControl.Name = "AV1AsketchviewUserControl";
        this.AV1AsketchviewUserControl.SketchviewUserControlType = SketchviewUserControlType.Generic;
        this.AV1AsketchviewUserControl.Value = "";
        this.AV1AsketchviewUserControl.ValueControlEnabled = true;
        this.AV1AsketchviewUserControl.ValueControlType = ValueControlType.SimpleCommand;
        this.AV1AsketchviewUserControl.ValueControlWidth = 150F;
        this.AV1AsketchviewUserControl.WTooltipText = "";
        // 
        // this
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this.diGroupBox);
        this.Name = "InputOutputPage1";
        this.PSBackColor.AttributeName = "";
        this.PSBackColor.AttributeType = "";
        this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Constant;
        this.PSVisible.AttributeName = "";
        this.PSVisible.AttributeType = "";
        this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Constant;
        this.PSWidgetIdentifer.AttributeName = "";
        this.PSWidgetIdentifer.AttributeType = "";
        this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Constant;
        this.diGroupBox.ResumeLayout(false);
        this.groupBox1.ResumeLayout(false);
        this.groupBoxPulseOutput.ResumeLayout(false);
        this.flowLayoutPanel4.ResumeLayout(false);
        this.groupBox2.ResumeLayout(false);
        this.flowLayoutPanel2.ResumeLayout(false);
        this.pulseInputgroupBox.ResumeLayout(false);
        this.flowLayoutPanel1.ResumeLayout(false);
        this.logicalInputgroupBox.ResumeLayout(false);
        this.flowLayoutPanel3.ResumeLayout(false);
        this.customFlowLayoutPanel1.ResumeLayout(false);
        this.ResumeLayout(false);
    }
    #endregion
    #region widget fields
    /// <summary>
    /// The only control added directly to the page. It holds groupBox1, with the output, digital
    /// output, pulse input and delay groups, and customFlowLayoutPanel1 with the assignment rows.
    /// </summary>
    protected System.Windows.Forms.GroupBox diGroupBox;
    protected System.Windows.Forms.GroupBox groupBox1;
    /// <summary>
    /// Assignment rows use SimpleCommand editors and are among the rows SetControlValue disables.
    /// </summary>
    protected  SketchviewUserControl L1LsketchviewUserControl;
    protected  SketchviewUserControl L2HsketchviewUserControl;
    protected  SketchviewUserControl L2LsketchviewUserControl;
    protected  SketchviewUserControl L1HsketchviewUserControl;
    protected  SketchviewUserControl L5HsketchviewUserControl;
    protected  SketchviewUserControl L6HsketchviewUserControl;
    protected  SketchviewUserControl L6LsketchviewUserControl;
    protected  SketchviewUserControl L5LAsketchviewUserControl;
    protected  SketchviewUserControl L4HsketchviewUserControl;
    protected  SketchviewUserControl L4LsketchviewUserControl;
    protected  SketchviewUserControl L3HsketchviewUserControl;
    protected  SketchviewUserControl L3LsketchviewUserControl;
        protected SketchviewUserControl AI5AsketchviewUserControl;
        protected SketchviewUserControl AI4AsketchviewUserControl;
        protected SketchviewUserControl AI3AsketchviewUserControl;
    protected  SketchviewUserControl AI2AsketchviewUserControl;
    protected  SketchviewUserControl AI1AsketchviewUserControl;
    protected  SketchviewUserControl PI7AsketchviewUserControl;
    protected  SketchviewUserControl PI8AsketchviewUserControl;
        protected System.Windows.Forms.GroupBox logicalInputgroupBox;
    protected  SketchviewUserControl L11HsketchviewUserControl;
    protected  SketchviewUserControl L11LsketchviewUserControl;
    /// <summary>
    /// L12H has a flow break in customFlowLayoutPanel1, so the row after it starts a new flow line.
    /// </summary>
    protected  SketchviewUserControl L12HsketchviewUserControl;
    protected  SketchviewUserControl L12LsketchviewUserControl;
    protected  SketchviewUserControl L16HsketchviewUserControl;
    protected  SketchviewUserControl L16LsketchviewUserControl;
    protected  SketchviewUserControl L15HsketchviewUserControl;
    protected  SketchviewUserControl L15LsketchviewUserControl;
    protected  SketchviewUserControl L14HsketchviewUserControl;
    protected  SketchviewUserControl L14LsketchviewUserControl;
    protected  SketchviewUserControl L13HsketchviewUserControl;
    protected  SketchviewUserControl L13LsketchviewUserControl;
    protected  SketchviewUserControl PIL7sketchviewUserControl;
    protected  SketchviewUserControl PFI7sketchviewUserControl;
    protected  SketchviewUserControl PIL8sketchviewUserControl;
    protected  SketchviewUserControl PFI8sketchviewUserControl;
    protected  SketchviewUserControl PIH8sketchviewUserControl;
    protected  SketchviewUserControl PIH7sketchviewUserControl;
        protected GroupBox pulseInputgroupBox;
    protected System.Windows.Forms.GroupBox groupBox2;
      protected SketchviewUserControl D11HsketchviewUserControl;
      protected SketchviewUserControl D11SsketchviewUserControl;
      protected SketchviewUserControl D11DsketchviewUserControl;
      protected SketchviewUserControl DO11sketchviewUserControl;
      protected SketchviewUserControl D12HsketchviewUserControl;
      protected SketchviewUserControl D12SsketchviewUserControl;
      protected SketchviewUserControl D12DsketchviewUserControl;
      protected SketchviewUserControl DO12sketchviewUserControl;
        /// <summary>
        /// Holds the 28 logic assignment rows followed by the pulse, analog and AV1A assignment
        /// rows in that order.
        /// </summary>
        protected FlowLayoutPanel customFlowLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
      protected   SketchviewUserControl PTILsketchviewUserControl;
      protected   SketchviewUserControl PTIHsketchviewUserControl;
      protected   SketchviewUserControl PTITsketchviewUserControl;
      protected GroupBox groupBoxPulseOutput;
      protected SketchviewUserControl PTOHsketchviewUserControl;
      protected SketchviewUserControl PTOLsketchviewUserControl;
      private FlowLayoutPanel flowLayoutPanel2;
      protected SketchviewUserControl DO1sketchviewUserControl;
      protected SketchviewUserControl DO2SsketchviewUserControl;
      protected SketchviewUserControl DO2DsketchviewUserControl;
      protected SketchviewUserControl DO2sketchviewUserControl;
      protected SketchviewUserControl DO1HsketchviewUserControl;
      protected SketchviewUserControl DO1SsketchviewUserControl;
      protected SketchviewUserControl DO1DsketchviewUserControl;
      protected SketchviewUserControl DO2HsketchviewUserControl;
      private FlowLayoutPanel flowLayoutPanel3;
      protected SketchviewUserControl L1DsketchviewUserControl;
      protected SketchviewUserControl L2DsketchviewUserControl;
      protected SketchviewUserControl L3DsketchviewUserControl;
      protected SketchviewUserControl L4DsketchviewUserControl;
      protected SketchviewUserControl L5DsketchviewUserControl;
      protected SketchviewUserControl L6DsketchviewUserControl;
      /// <summary>
      /// L7D, L8D and the L7 and L8 assignment rows are private, unlike the neighbouring protected
      /// rows, so derived pages cannot reach them.
      /// </summary>
      private SketchviewUserControl L7DsketchviewUserControl;
      private SketchviewUserControl L8DsketchviewUserControl;
      protected SketchviewUserControl L11DsketchviewUserControl;
      protected SketchviewUserControl L12DsketchviewUserControl;
      protected SketchviewUserControl L13DsketchviewUserControl;
      protected SketchviewUserControl L14DsketchviewUserControl;
      protected SketchviewUserControl L15DsketchviewUserControl;
      protected SketchviewUserControl L16DsketchviewUserControl;
      private SketchviewUserControl L7HsketchviewUserControl;
      private SketchviewUserControl L7LsketchviewUserControl;
      private SketchviewUserControl L8LsketchviewUserControl;
      private SketchviewUserControl L8HsketchviewUserControl;
      protected SketchviewUserControl PIAsketchviewUserControl;
      protected SketchviewUserControl PTOsketchviewUserControl;
      private FlowLayoutPanel flowLayoutPanel4;
      /// <summary>
      /// PTOE, PTOB and PTOU show only for the standard family, while PTO, PTOL and PTOH in the
      /// same panel show only for the other family.
      /// </summary>
      protected SketchviewUserControl PTOEsketchviewUserControl;
      protected SketchviewUserControl PTOBsketchviewUserControl;
      protected SketchviewUserControl PTOUsketchviewUserControl;
      /// <summary>
      /// Added last to customFlowLayoutPanel1 and kept visible and enabled by this page's own logic
      /// for both families.
      /// </summary>
      protected SketchviewUserControl AV1AsketchviewUserControl;
    #endregion
    }
    #endregion
}
#endregion OpalSketchViewHMI.InputOutputPage namespace
