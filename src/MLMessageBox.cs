/*
 * A modal, skinned replacement for the standard message box, with up to three buttons, an optional
 * icon, and plain or RTF text. Show builds the dialog, runs it with ShowDialog, disposes it and
 * returns the DialogResult of the button pressed. The constructor maps the standard button and
 * default-button values onto three fixed buttons. A resize handler grows the text box to fit its
 * content and moves the buttons below it.
 */
using System;
using System.Windows.Forms;

namespace VelreLia
{
    public partial class MLMessageBox : DevExpress.XtraEditors.XtraForm
    {
				/// <summary>
				/// These controls are created by InitializeComponent; the three buttons sit left to
				/// right in this order.
				/// </summary>
				private DevExpress.XtraEditors.SimpleButton btnOne;
				private DevExpress.XtraEditors.SimpleButton btnTwo;
				private DevExpress.XtraEditors.SimpleButton btnThree;
        private System.Windows.Forms.RichTextBox rtbMessage;
        private DevExpress.XtraEditors.PictureEdit peIcon;
		
        public static DialogResult Show(string sMessage, string sCaption, MessageBoxButtons buttons, MLMessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            using (MLMessageBox form = new MLMessageBox(sMessage, sCaption, buttons, icon, defaultButton))
            {
                return form.ShowDialog();
            }
        }

        private readonly string _sCaption;
        private readonly string _sMessage;

        private MLMessageBox(string sMessage, string sCaption, MessageBoxButtons buttons, MLMessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            this.InitializeComponent();

            _sMessage = sMessage;
            _sCaption = sCaption;

            #region Set fields using parameters

            // Two-button layouts hide btnOne and use btnTwo and btnThree, and OK uses only
            // btnThree, so the visible buttons stay at the right edge. Each button's DialogResult
            // closes the modal form and becomes Show's return value, and the ampersand marks the
            // access-key letter.
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    btnOne.Text = "&Abort";
                    btnOne.DialogResult = DialogResult.Abort;
                    btnTwo.Text = "&Retry";
                    btnTwo.DialogResult = DialogResult.Retry;
                    btnThree.Text = "&Ignore";
                    btnThree.DialogResult = DialogResult.Ignore;
                    break;
                case MessageBoxButtons.OK:
                    btnOne.Visible = false;
                    btnTwo.Visible = false;
                    btnThree.Text = "&Ok";
                    btnThree.DialogResult = DialogResult.OK;
                    break;
                case MessageBoxButtons.OKCancel:
                    btnOne.Visible = false;
                    btnTwo.Text = "&Ok";
                    btnTwo.DialogResult = DialogResult.OK;
                    btnThree.Text = "&Cancel";
                    btnThree.DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.RetryCancel:
                    btnOne.Visible = false;
                    btnTwo.Text = "&Retry";
                    btnTwo.DialogResult = DialogResult.Retry;
                    btnThree.Text = "&Cancel";
                    btnThree.DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.YesNo:
                    btnOne.Visible = false;
                    btnTwo.Text = "&Yes";
                    btnTwo.DialogResult = DialogResult.Yes;
                    btnThree.Text = "&No";
                    btnThree.DialogResult = DialogResult.No;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    btnOne.Text = "&Yes";
                    btnOne.DialogResult = DialogResult.Yes;
                    btnTwo.Text = "&No";
                    btnTwo.DialogResult = DialogResult.No;
                    btnThree.Text = "&Cancel";
                    btnThree.DialogResult = DialogResult.Cancel;
                    break;
            }

            // The default is chosen by position: Button1 makes btnOne the AcceptButton pressed by
            // Enter, Button2 btnTwo and Button3 btnThree.
            switch (defaultButton)
            {
                case MessageBoxDefaultButton.Button1:
                    this.AcceptButton = btnOne;
                    break;
                case MessageBoxDefaultButton.Button2:
                    this.AcceptButton = btnTwo;
                    break;
                case MessageBoxDefaultButton.Button3:
                    this.AcceptButton = btnThree;
                    break;
            }

            // Any other icon value clears the picture, and the designer's NullText of a single
            // space keeps the empty box blank.
            switch (icon)
            {
                case MLMessageBoxIcon.Error:
                    peIcon.EditValue = MLMessageBoxIcons.error;
                    break;
                case MLMessageBoxIcon.Information:
                    peIcon.EditValue = MLMessageBoxIcons.info;
                    break;
                case MLMessageBoxIcon.Question:
                    peIcon.EditValue = MLMessageBoxIcons.question;
                    break;
                case MLMessageBoxIcon.Warning:
                    peIcon.EditValue = MLMessageBoxIcons.warning;
                    break;
                case MLMessageBoxIcon.Update:
                    peIcon.EditValue = MLMessageBoxIcons.update;
                    break;
                default:
                    peIcon.EditValue = null;
                    break;
            }

            #endregion

            // Text starting with the RTF header is loaded as rich text. Anything else is shown as
            // plain text, backslashes included.
            if (_sMessage.StartsWith("{\\rtf"))
            {
                rtbMessage.Rtf = _sMessage;
            }
            else
            {
                rtbMessage.Text = _sMessage;
            }
        }

        /// <summary>
        /// Keeps the gap between the message and the buttons. In the designer layout the box spans
        /// 12 to 79 and btnOne sits at 92, so the gap is 13. If the content needs 120 pixels, the
        /// box becomes 120 high, all three buttons move to 12 + 120 + 13 = 145, and the auto-sizing
        /// form grows to fit. The gap is measured before the height changes, which is why that line
        /// comes first.
        /// </summary>
        private void rtbMessage_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            var buttonDifference = btnOne.Top - (rtbMessage.Top + rtbMessage.Height);

            rtbMessage.Height = e.NewRectangle.Height;

            int top = rtbMessage.Top + rtbMessage.Height + buttonDifference;

            btnOne.Top = top;
            btnTwo.Top = top;
            btnThree.Top = top;
        }

        /// <summary>
        /// Sets the title when the form loads, replacing the designer's placeholder text.
        /// </summary>
        private void MLMessageBox_Load(object sender, EventArgs e)
        {
            this.Text = _sCaption;
        }
    }
}
