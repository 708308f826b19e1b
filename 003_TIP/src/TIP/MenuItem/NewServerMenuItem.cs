/*
 * A dropdown entry labelled with a server's name. It is checked while that server equals the
 * current one, and after normal click handling it raises ServerClicked with its own server.
 */
using System;
using System.Windows.Forms;
using Caldelin.Config;
using Caldelin.Types;

namespace TIP.MenuItem
{
    public class NewServerMenuItem : ToolStripMenuItem
    {

        Server server;

        public NewServerMenuItem(Server server, Server cur) : 
            base(server.Name)
        {
            this.server = server;
            UpdateState(cur);
        }


        public void UpdateState(Server cur)
        {
            this.Checked = (server.Equals(cur));
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            if (ServerClicked != null)
            {
                ServerClicked(server);
            }
        }


        public event NewServerClickedHandler ServerClicked;
    }

}
