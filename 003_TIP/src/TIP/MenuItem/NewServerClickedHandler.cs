/*
 * Callback that receives the Caldelin.Types.Server that was clicked.
 */
namespace TIP.MenuItem
{
	public delegate void NewServerClickedHandler(Caldelin.Types.Server server);
}
