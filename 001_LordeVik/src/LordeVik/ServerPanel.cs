/*
 * Shows one server as a 25-pixel row: a check box followed by the server's name in a read-only,
 * borderless text box that cannot be tabbed to. A click on the panel's own surface flips the check
 * box. The owner reads the choice through IsChecked and the server through server.
 */
using System;
using System.Windows.Forms;
using LordeVik.TIPServerSetup;
using System.Drawing;

namespace LordeVik
{
    class ServerPanel:Panel
    {
        private Server _server;
        private CheckBox _checkBox;
        private TextBox _textBox;
        public ServerPanel(Server server,int width)
        {
            Width = width;
            Height = 25;
            _server = server;

            _checkBox = new CheckBox();
            _textBox = new TextBox();

            // Height / 2 is 12 with integer division, so the check box sits at y 2 and the text
            // box at y 5.
            _checkBox.Location = new Point(15, (Height / 2) - 10);

            _textBox.Text = _server.Name;
            _textBox.Location = new Point(40, (Height / 2) - 7);
            _textBox.ReadOnly = true;
            _textBox.TabStop = false;
            _textBox.BorderStyle = BorderStyle.None;
            _textBox.Cursor = null;
            Controls.Add(_textBox);
            Controls.Add(_checkBox);

            Click += new EventHandler(ServerPanel_Click);
        }

       /// <summary>
       /// Fires only for clicks on the panel itself, not on the text box or check box, which handle
       /// their own clicks.
       /// </summary>
       void ServerPanel_Click(object sender, EventArgs e)
        {
           if (_checkBox.Checked)
               _checkBox.Checked = false;
           else
               _checkBox.Checked = true;
        }

        public Server server
        {
            get { return _server; }
        }
        public bool IsChecked
        {
            get { return _checkBox.Checked; }
        }
    }
}
