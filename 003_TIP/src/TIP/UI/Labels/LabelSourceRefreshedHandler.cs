/*
 * Callback that receives a label source after it is refreshed.
 */
namespace TIP.UI.Labels
{
	public delegate void LabelSourceRefreshedHandler(LabelSource source);
}
