using System;
using System.Windows.Forms;


namespace Caldelin.UI {
  public enum ListAction {
    NONE,
    DEFAULT,
    CREATE,
    SELECT
  }


        public class UIutil
        {

            ///  <summary>
            ///  Specialized updater methods which clear 
            ///  the given list and replace the elements while attempting
            ///  to keep the current selection as found in the object
            ///  comparison (#equals).
            ///  </summary>
            /// 
            ///  <param name="list">the list (user interface element) to update</param>
            ///  <param name="options">
            ///  an array of new options to superceed and replace the current options
            ///  in the list
            ///  </param>
            public static void TreeViewUpdateKeepSelection(TreeView list, object[] options)
            {
                Object selection = ((list.SelectedNode != null) ? list.SelectedNode.Tag : null);
                TreeNode newSelection = null;

                // BeginUpdate and EndUpdate suppress redraws while the nodes are rebuilt.
                list.BeginUpdate();
                list.Nodes.Clear();
                foreach (Object e in options)
                {
                    TreeNode node = new TreeNode(e.ToString());
                    node.Tag = e;
                    if (e.Equals(selection))
                    {
                        newSelection = node;
                    }
                    list.Nodes.Add(node);
                }
                if (newSelection != null)
                {
                    list.SelectedNode = newSelection;
                }
                list.EndUpdate();
            }

            ///  <summary>
            ///  specialized updater methods 
            ///  which clear 
            ///  the given list and replace the elements while attempting
            ///  to keep the current selection as found in the object
            ///  comparison (#equals).
            ///  </summary>
            ///  
            ///  
            ///  <param name="list">the list (user interface element) to update</param>
            ///  <param name="options">
            ///  an array of new options to superceed and replace the current options
            ///  in the list</param>
            public static void ComboBoxUpdateKeepSelection(ComboBox list, Object[] options)
            {
                Object oldSelection = list.SelectedItem;
                list.Items.Clear();

                // Selection is restored by the list's own item matching. If nothing ends up
                // selected and the list has items, the first one is picked.
                list.Items.AddRange(options);
                try
                {
                    list.SelectedItem = oldSelection;
                }
                catch (Exception ex) {
                    DebugLog.Write("Exception thrown: " + ex.ToString() + " Message is: " + ex.Message + " StackTrace is: " + ex.StackTrace);
                }
                /// Some implementations of ComboBox will fall back
                /// to the first element in the list.  But Windows/Microsoft
                /// will not.  We handle both cases here.
                if (list.SelectedItem == null && list.Items.Count > 0)
                {
                    list.SelectedIndex = 0;
                }

            }


            /// <summary>
            /// specialized updater methods 
            /// which clear 
            /// the given list and replace the elements while attempting
            /// to keep the current selection as found in the object
            /// comparison (#equals).
            /// </summary>
            /// <param name="list">the list (user interface element) to update</param>
            /// <param name="options">an array of new options to superceed and replace the current options
            ///in the list</param>
            ///
            public static void ListBoxUpdateKeepSelection(ListBox list, Object[] options)
            {
                // The selection is copied before Clear, because clearing the items empties
                // SelectedItems.
                Object[] oldSelection = new Object[list.SelectedItems.Count];
                list.SelectedItems.CopyTo(oldSelection, 0);

                list.Items.Clear();
                list.Items.AddRange(options);
                try
                {
                    // Old items no longer in the options are silently dropped from the selection.
                    for (int i = 0; i < oldSelection.Length; i++)
                    {
                        int sel = list.Items.IndexOf(oldSelection[i]);
                        if (sel != -1)
                        {
                            list.SetSelected(sel, true);
                        }
                    }
                }
                catch (Exception ex) {
                    DebugLog.Write("Exception thrown: " + ex.ToString() + " Message is: " + ex.Message + " StackTrace is: " + ex.StackTrace);
                }
            }


            ///  <summary>
            ///  specialized updater methods 
            ///  Will add the given item to the list even if it's not already in there
            ///  and is effected by the sort order
            ///  </summary>  
            ///  
            /// <param name="list">the list (user interface element) to 
            /// attempt to select the item in and
            /// Creates an item in the list.</param>
            /// 
            /// <param name="select">the item to attempt to create in the list 
            /// and then select</param>
            public static ListAction ComboBoxSelectOrCreate(ComboBox list, Object select)
            {
                ListAction result = ListAction.NONE;
                if (select != null)
                {
                    int i = list.FindStringExact(select.ToString());
                    if (i != -1)
                    {
                        if (list.Items.Count > i)
                        {
                            list.SelectedIndex = i;
                            result = ListAction.SELECT;
                        }
                    }
                    else
                    {
                        list.Items.Insert(0, select);
                        list.SelectedIndex = 0;
                        result = ListAction.CREATE;
                    }
                }
                else
                {
                    if (list.Items.Count > 0)
                    {
                        list.SelectedIndex = 0;
                        result = ListAction.DEFAULT;
                    }
                }
                return result;
            }


            /// <summary>
            /// Specialized ListBox updater method which will select the given item
            /// If the list is sorted and the item is not already in the list it will
            /// select and show the inserted item at the proper sorted location.
            /// </summary>
            /// <param name="list">The list box to relect and or create the item</param>
            /// <param name="select">The item which is selected or crated</param>
            /// <returns>An integer representing an action who's meaning is defined by the enum ListAction</returns>
            public static ListAction ListBoxSelectOrCreate(ListBox list, Object select)
            {
                ListAction result = ListAction.NONE;
                if (select != null)
                {
                    int i = list.FindStringExact(select.ToString());
                    if (i != -1)
                    {
                        if (list.Items.Count > i)
                        {
                            list.SelectedIndex = i;
                            result = ListAction.SELECT;
                        }
                    }
                    else
                    {
                        // We can use sorted with both ListBox and ComboBox but
                        // we can't set the selection if the list is sorted because the
                        // list will not update and then return properly
                        list.Items.Insert(0, select);
                        list.SelectedIndex = 0;
                        result = ListAction.CREATE;
                    }
                }
                else
                {
                    if (list.Items.Count > 0)
                    {
                        list.SelectedIndex = 0;
                        result = ListAction.DEFAULT;
                    }
                }
                return result;
            }

        }
    
}
