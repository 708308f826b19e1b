namespace Caldelin.Util
{
	/// <summary>
	/// Called when a hot key registered with GlobalHotKeys is pressed.
	/// </summary>
	public delegate void GlobalHotKeyHandler();
}
