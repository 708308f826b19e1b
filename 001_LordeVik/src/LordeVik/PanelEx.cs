/*
 * One server's entry is built as a fixed-height panel: three labelled text boxes in rows at tops
 * 25, 50 and 75, a blue Delete label at the top right, and a hidden red error label at the top
 * left. URL, Username and Password read and write the boxes' text directly. Delete is handed out
 * as the label itself, and the panel attaches no click handler to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LordeVik
{
    /// <summary>
    /// One server's entry in AddMoreServers: URL, user name, password, a Delete link, and a mark
    /// for a login the server refused.
    /// </summary>
    public class PanelEx : Panel
    {
        private TextBox _url;
        private TextBox _username;
        private TextBox _password;
        private Label _error;
        private Label _delete;
        /// <summary>
        /// Set once by the constructor; PanelNum only reads it.
        /// </summary>
        private int _panelNum;
        private bool _isError;

        public PanelEx(int width, int panelNum)
        {
            // Width is set before the fields are added because AddField reads it to size each text
            // box.
            Width = width;
            Height = 110;
            _panelNum = panelNum;

            _url = AddField("Server URL:", 25);
            _username = AddField("Username:", 50);
            _password = AddField("Password:", 75);
            _password.PasswordChar = '*';

            _delete = new Label();
            _delete.Text = "Delete";
            _delete.ForeColor = Color.Blue;
            _delete.Cursor = Cursors.Hand;
            _delete.AutoSize = true;
            // Delete sits 70 px from the right edge, so a width of 400 places it at x 330.
            _delete.Location = new Point(width - 70, 5);
            Controls.Add(_delete);

            _error = new Label();
            _error.Text = "Login failed";
            _error.ForeColor = Color.Red;
            _error.AutoSize = true;
            // Shares the top row with Delete at y 5, above the URL row at 25.
            _error.Location = new Point(10, 5);
            _error.Visible = false;
            Controls.Add(_error);
        }

        /// <summary>
        /// The caption starts at x 10 and is 75 px wide, so the box starts at x 90. The caption
        /// sits 3 px lower to line up with the box text. With width 400 the box is 285 px wide,
        /// ending at 375.
        /// </summary>
        private TextBox AddField(string caption, int top)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, top + 3);
            label.Size = new Size(75, 15);
            TextBox box = new TextBox();
            box.Location = new Point(90, top);
            box.Width = Width - 115;
            Controls.Add(label);
            Controls.Add(box);
            return box;
        }

        public string URL
        {
            get { return _url.Text; }
            set { _url.Text = value; }
        }

        public string Username
        {
            get { return _username.Text; }
            set { _username.Text = value; }
        }

        public string Password
        {
            get { return _password.Text; }
            set { _password.Text = value; }
        }

        /// <summary>
        /// Shows the panel as refused: the message and a tinted background.
        /// </summary>
        public bool Error
        {
            get { return _isError; }
            // Clearing the mark always sets SystemColors.Control, not whatever background was
            // there before.
            set
            {
                _isError = value;
                _error.Visible = value;
                BackColor = value ? Color.MistyRose : SystemColors.Control;
            }
        }

        public int PanelNum
        {
            get { return _panelNum; }
        }

        public Label Delete
        {
            get { return _delete; }
        }
    }
}
