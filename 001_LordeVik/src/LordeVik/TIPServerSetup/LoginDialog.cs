/*
 * A fixed, centred dialog with a message line and a caption naming the user and URL. It has a
 * masked password box and OK and Cancel buttons that close it with their DialogResult. Message can
 * only be written, and Password is read back after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LordeVik.TIPServerSetup
{
    /// <summary>
    /// Asks again for the password of a stored server.
    /// </summary>
    public class LoginDialog : Form
    {
        private Label messageLabel;
        private TextBox passwordBox;

        public LoginDialog(string username, string url, string name)
        {
            Text = "Log in to " + name;
            ClientSize = new Size(300, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;

            // This label stays blank until Message is set, and it is twice as tall as the caption.
            messageLabel = new Label();
            messageLabel.Location = new Point(10, 10);
            messageLabel.Size = new Size(280, 30);

            Label userLabel = new Label();
            userLabel.Text = "Password for " + username + " at " + url;
            userLabel.Location = new Point(10, 45);
            userLabel.Size = new Size(280, 15);

            passwordBox = new TextBox();
            passwordBox.PasswordChar = '*';
            passwordBox.Location = new Point(10, 65);
            passwordBox.Width = 280;

            Button ok = new Button();
            ok.Text = "OK";
            // With ShowDialog, pressing this button closes the form and returns OK.
            ok.DialogResult = DialogResult.OK;
            ok.Location = new Point(130, 97);

            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = new Point(215, 97);

            Controls.AddRange(new Control[] { messageLabel, userLabel, passwordBox, ok, cancel });
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Message
        {
            set { messageLabel.Text = value; }
        }

        public string Password
        {
            get { return passwordBox.Text; }
        }
    }
}
