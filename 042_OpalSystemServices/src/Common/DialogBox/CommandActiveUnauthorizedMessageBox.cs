/*
 * A modal warning box built on the library's standard dialog base. SetUserData fills its title,
 * button style and two message labels, and BuildLayout resets the stored result. A click on any
 * command bar button records that button's result in Result[0] and then closes the box. Callers
 * read Result[0] after the dialog closes, so the click handler must store it before CloseDialogBox
 * runs.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// Resources 
using OpalSystemServices.Properties;

using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.DialogBox;

namespace OpalSystemServices.Common.DialogBox
{
    public class CommandActiveUnauthorizedMessageBox : PSDialogBoxStandard
    {
        private IContainer components = null;
        private System.Windows.Forms.Label question;
        private System.Windows.Forms.PictureBox resultPictureBox;
        private System.Windows.Forms.Label confirmationLabel;

        public CommandActiveUnauthorizedMessageBox()
        {
            InitializeComponent();
            // Without this subscription no click would be recorded and the box would never close
            // itself.
            this.CommandBar.ButtonClickedEvent += new CommandBar.CommandBarActionHandler(this.CommandBar_ButtonClickedEvent);
        }

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            // Clears any result left from an earlier showing, so a box closed without a button
            // click reports None.
            this.Result[0] = (DialogBoxResult)DialogBoxResult.None;
        }

        [Description("Predefined DialogResult Box")]
        public DialogBoxStyle DialogBoxStyle
        {
            get
            {
                return this.CommandBar.DialogBoxStyle;
            }

            set
            {
                this.CommandBar.DialogBoxStyle = value;
            }
        }

        private void CommandBar_ButtonClickedEvent(object sender, int result)
        {
            // The raw int is stored for every button; OK is then stored again as the enum value
            // through ValidateDialog.
            this.Result[0] = result;
            if (result == (int)DialogBoxResult.OK)
            {
                ValidateDialog(DialogBoxResult.OK);
            }
            // Runs for every button, not only OK.
            this.CloseDialogBox();
        }

        protected void ValidateDialog(DialogBoxResult result)
        {
            this.Result[0] = result;
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);

            // Expected layout of userData: [0] a list of at least two strings, [1] a
            // DialogBoxStyle, [2] the title. A missing or one-item list leaves both labels at
            // their designer text.
            IList<string> message = userData[0] as IList<string>;

            this.DialogBoxStyle = (DialogBoxStyle)userData[1];
            this.Title = userData[2].ToString();

            if (message != null && message.Count >= 2)
            {
                // The first string goes to a label that InitializeComponent creates with Visible
                // set to false.
                this.confirmationLabel.Text = message[0];
                this.question.Text = message[1];
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.question = new System.Windows.Forms.Label();
            this.resultPictureBox = new System.Windows.Forms.PictureBox();
            this.confirmationLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.resultPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // question
            // 
            this.question.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.question.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.question.Location = new System.Drawing.Point(86, 15);
            this.question.Name = "question";
            this.question.Size = new System.Drawing.Size(314, 50);
            this.question.TabIndex = 17;
            this.question.Text = "DT_???";
            this.question.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // resultPictureBox
            // 
            this.resultPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.resultPictureBox.ErrorImage = null;
            this.resultPictureBox.Image = global::OpalSystemServices.Properties.Resources.Warning;
            this.resultPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.resultPictureBox.InitialImage = null;
            this.resultPictureBox.Location = new System.Drawing.Point(19, 15);
            this.resultPictureBox.Name = "resultPictureBox";
            this.resultPictureBox.Size = new System.Drawing.Size(55, 50);
            this.resultPictureBox.TabIndex = 18;
            this.resultPictureBox.TabStop = false;
            // 
            // confirmationLabel
            // 
            this.confirmationLabel.AutoSize = true;
            this.confirmationLabel.Location = new System.Drawing.Point(80, 15);
            this.confirmationLabel.Name = "confirmationLabel";
            this.confirmationLabel.Size = new System.Drawing.Size(0, 13);
            this.confirmationLabel.TabIndex = 19;
            this.confirmationLabel.Visible = false;
            // 
            // CommandActiveUnauthorizedMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.confirmationLabel);
            this.Controls.Add(this.resultPictureBox);
            this.Controls.Add(this.question);
            this.Name = "CommandActiveUnauthorizedMessageBox";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.No;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.No;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.No;
            this.Size = new System.Drawing.Size(414, 138);
            this.Controls.SetChildIndex(this.question, 0);
            this.Controls.SetChildIndex(this.resultPictureBox, 0);
            this.Controls.SetChildIndex(this.confirmationLabel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.resultPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
