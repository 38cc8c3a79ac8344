/*
 * Shows an error dialog for one ExceptionInfo: the constructor sets the system error icon,
 * SetException fills the title, reason and details, and the copy button uses that same stored
 * instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Utilities.Windows.Exception {
    public partial class ExceptionForm : Form {
        private ExceptionInfo m_exceptionInfo;

        public ExceptionForm() {
            InitializeComponent();
            m_errorIconPictureBox.Image = SystemIcons.Error.ToBitmap();
        }

        public void SetException(ExceptionInfo exceptionInfo) {
            exceptionInfo.Initialise();
            m_exceptionInfo = exceptionInfo;
            this.Text = exceptionInfo.ApplicationName;
            m_reasonTextLabel.Text = exceptionInfo.Message;
            m_exceptionTextBox.Text = exceptionInfo.FullExceptionDetails;
        }

        private void OnClickCopyToClipboard(object sender, EventArgs e) {
            // Does nothing until SetException has stored an instance, because the field starts as
            // null.
            m_exceptionInfo?.CopyToClipboard();
        }
    }
}
