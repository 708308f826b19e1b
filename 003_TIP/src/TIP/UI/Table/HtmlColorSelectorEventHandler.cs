/*
 * Handler for color selector events, in sender-and-arguments form.
 */
namespace TIP.UI.Table
{
	public delegate void HtmlColorSelectorEventHandler
		(object sender, HtmlColorSelectorEventArgs e);
}
