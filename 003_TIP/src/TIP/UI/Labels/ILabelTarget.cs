using System.Windows.Forms;
using Caldelin.Types;
using Label = Caldelin.Types.Label;

namespace TIP.UI.Labels
{
	/// <summary>
	/// A control showing the labels chosen for an entry.
	/// </summary>
	public interface ILabelTarget
	{
		LabelSet Labels { get; set; }
		Label[] Selected { get; }
		Keys[] RemoveTriggers { get; set; }
		void RemoveSelected();
	}
}
