/*
 * Static helpers that refill Windows Forms list controls from an object array while keeping the
 * user's choice. The update methods save the current selection, clear and repopulate the items,
 * then reselect what is still present. The select-or-create methods pick an item by its text,
 * insert it at the top when it is absent, and report the outcome as a ListAction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Caldelin;

namespace TIP
{
	public class UIutil
	{

		public UIutil() { }

		public static void TreeViewUpdateKeepSelection(TreeView list, object[] options)
		{
			// The old selection is matched by Equals, so an options entry equal to the previous
			// node's Tag gets reselected even if it is a new object.
			object oldSelect = (list.SelectedNode != null ? list.SelectedNode.Tag : null);
			TreeNode selectedNode = null;
			// Brackets the rebuild so the tree redraws once; all nodes are added at the root.
			list.BeginUpdate();
			list.Nodes.Clear();
			TreeNode n;
			foreach (object s in options)
			{
				n = new TreeNode(s.ToString());
				n.Tag = s;
				if (s.Equals(oldSelect))
				{
					selectedNode = n;
				}
				list.Nodes.Add(n);
			}
			if (selectedNode != null)
			{
				list.SelectedNode = selectedNode;
			}
			list.EndUpdate();
		}

		public static void ComboBoxUpdateKeepSelection(ComboBox list, Object[] options)
		{
			Object selectedBeforeUpdate = list.SelectedItem;
			list.Items.Clear();
			list.Items.AddRange(options);
			try
			{
				// An equal item in options is reselected; otherwise nothing is selected, and the
				// check below falls back to the first item.
				list.SelectedItem = selectedBeforeUpdate;
			}
			catch (Exception ex)
			{
				DebugLog.Write("Exception thrown: " + ex.ToString() +
						" Message is: " + ex.Message + " StackTrace is: " +
						ex.StackTrace);
			}
			if (list.SelectedItem == null && list.Items.Count > 0)
			{
				list.SelectedIndex = 0;
			}
		}

		public static void ListBoxUpdateKeepSelection(ListBox list, Object[] options)
		{
			// Copied before Clear, since clearing the items also empties SelectedItems.
			Object[] selectedBeforeUpdate = new Object[list.SelectedItems.Count];
			list.SelectedItems.CopyTo(selectedBeforeUpdate, 0);
			list.Items.Clear();
			list.Items.AddRange(options);
			try
			{
				for (int i = 0; i < selectedBeforeUpdate.Length; i++)
				{
					// IndexOf compares with Equals, so each earlier selection still in options is
					// selected again.
					int newIndex = list.Items.IndexOf(selectedBeforeUpdate[i]);
					if (newIndex != -1)
					{
						list.SetSelected(newIndex, true);
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.Write("Exception thrown: " + ex.ToString() +
						" Message is: " + ex.Message + " StackTrace is: " +
						ex.StackTrace);
			}
		}

		public static ListAction ComboBoxSelectOrCreate(ComboBox list, object select)
		{
			ListAction ret = ListAction.NONE;
			if (select != null)
			{
				// FindStringExact matches the whole text, ignoring case, so "Hea" does not find
				// "Heading 1"; a new entry is only inserted when no item has that text.
				int i = list.FindStringExact(select.ToString());
				if (i != -1)
				{
					if (list.Items.Count > i)
					{
						list.SelectedIndex = i;
						ret = ListAction.SELECT;
					}
				}
				else
				{
					// For example, selecting "Custom" in a two-item list gives three items, with
					// "Custom" selected at index 0.
					list.Items.Insert(0, select);
					list.SelectedIndex = 0;
					ret = ListAction.CREATE;
				}
			}
			else if (list.Items.Count > 0)
			{
				// With a null select the first item is chosen; an empty list gives NONE.
				list.SelectedIndex = 0;
				ret = ListAction.DEFAULT;
			}
			return ret;
		}

		public static ListAction ListBoxSelectOrCreate(ListBox list, object select)
		{
			ListAction ret = ListAction.NONE;
			if (select != null)
			{
				// Same steps as ComboBoxSelectOrCreate, applied to a ListBox.
				int i = list.FindStringExact(select.ToString());
				if (i != -1)
				{
					if (list.Items.Count > i)
					{
						list.SelectedIndex = i;
						ret = ListAction.SELECT;
					}
				}
				else
				{
					list.Items.Insert(0, select);
					list.SelectedIndex = 0;
					ret = ListAction.CREATE;
				}
			}
			else if (list.Items.Count > 0)
			{
				list.SelectedIndex = 0;
				ret = ListAction.DEFAULT;
			}
			return ret;
		}
	}
}
