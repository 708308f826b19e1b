/*
 * Shows one dropdown entry per server configuration under a parent menu item, replacing the
 * previous set on each UpdateServers call. UpdateState re-marks which entry is checked, and a
 * click on any entry is re-raised through this class's own ServerClicked event.
 */
using System.Windows.Forms;
using Caldelin.Config;
using Caldelin.Types;
using System.Collections;

namespace TIP.MenuItem
{
    public class NewServerMenu
    {
        /// <summary>
        /// Holds only the entries this class inserted, so RemoveServers takes those out and leaves
        /// the parent's other dropdown items in place.
        /// </summary>
        ArrayList menuitems = new ArrayList();

        ToolStripMenuItem parentitem;
        int index;

        public NewServerMenu(ToolStripMenuItem parentitem, int index)
        {
            this.parentitem = parentitem;
            this.index = index;
        }


        public void RemoveServers()
        {
            foreach (NewServerMenuItem menuitem in menuitems)
            {
                parentitem.DropDownItems.Remove(menuitem);
            }
            menuitems.Clear();
        }

        public void UpdateServers(IList serverconfigs, Server cur, string type)
        {
            RemoveServers();
            foreach (IServerConfig config in serverconfigs)
            {
                NewServerMenuItem newserveritem =new NewServerMenuItem(config.Server, cur);
                newserveritem.ServerClicked += new NewServerClickedHandler(Clicked);
                menuitems.Add(newserveritem);
                // Each new entry goes into the same slot, so the entries end up in reverse order:
                // configs A, B show as B above A. For any type other than "compose" or "splash",
                // or "compose" with an empty dropdown, the entry is tracked and wired but never
                // shown.
                if ((type == "compose")&&(parentitem.DropDownItems.Count != 0))
                {
                    parentitem.DropDownItems.Insert(2, newserveritem);
                }
                else if (type == "splash")
                {
                    parentitem.DropDownItems.Insert(0, newserveritem);
                }
                
            }
        }

        public void UpdateState(Server cur)
        {
            foreach (NewServerMenuItem menuitem in menuitems)
            {
                menuitem.UpdateState(cur);
            }
        }


        void Clicked(Server server)
        {
            if (ServerClicked != null)
            {
                ServerClicked(server);
            }
        }


        public event NewServerClickedHandler ServerClicked;
    }
}
