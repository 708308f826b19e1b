/*
 * Kinds of item that can be selected, with None for no selection.
 */
namespace TIP.Enums
{
	public enum SelectedItem { Table, Image, Widget, None };
}
