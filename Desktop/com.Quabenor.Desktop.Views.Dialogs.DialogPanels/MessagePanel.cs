/*
 * Shows one message in a label inside a dialog panel and resizes the panel to fit the text.
 * CalculateMessage normalizes line breaks, sets the text and alignment, and changes the panel
 * height by the gap between the label's height and its preferred height. It runs when the panel is
 * shown and whenever Parent is assigned through this type.
 */
using System;
using System.ComponentModel;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Common.Controls.Dialogs;
using System.Windows.Forms;
using System.Drawing;

namespace com.Quabenor.Desktop.Views.Dialogs.DialogPanels
{
    public class MessagePanel : BaseDialogPanel
    {
        private Label lblMessage;
        private readonly string _message;
        private readonly ContentAlignment _textAlignment;

        public void CalculateMessage(string message, ContentAlignment textAlignment)
        {
            string newText;
            // replace \r, with \r\n 
            if (!String.IsNullOrEmpty(message))
            {
                // "\r\n" becomes "\n" and then Environment.NewLine; a lone "\r" is dropped.
                newText = message.Replace("\r", "");
                newText = newText.Replace("\n", Environment.NewLine);
            }
            else
            {
                newText = message;
            }
            // Reads Parent.Padding, so Parent must already be set. The padding terms cancel out: a
            // label 100 high with a preferred height of 40 shrinks the panel by 60.
            int newHeight = lblMessage.Height - Parent.Padding.Vertical; ;

            lblMessage.Text = newText;
            newHeight -= lblMessage.PreferredHeight - Parent.Padding.Vertical;
            Height -= newHeight;
            lblMessage.TextAlign = textAlignment;
        }

        public override void Show(BaseWizard parent)
        {
            base.Show(parent);
            CalculateMessage(_message, _textAlignment);
        }

        public new Control Parent
        {
            get
            {
                return base.Parent;
            }
            set
            {
                base.Parent = value;
                CalculateMessage(_message, _textAlignment);
            }
        }

        public MessagePanel(string message, ContentAlignment textAlignment)
        {
            InitializeComponent();
            _message = message;
            _textAlignment = textAlignment;
            CanFinish = false;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessagePanel));
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(49)))), ((int)(((byte)(61)))));
            this.lblMessage.Name = "lblMessage";
            // 
            // MessagePanel
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblMessage);
            this.MinimumSize = new System.Drawing.Size(200, 50);
            this.Name = "MessagePanel";
            this.ResumeLayout(false);

        }
    }
}
