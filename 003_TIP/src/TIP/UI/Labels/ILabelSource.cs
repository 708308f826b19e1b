using System.Windows.Forms;
using Caldelin.Types;
using Label = Caldelin.Types.Label;

namespace TIP.UI.Labels
{
	/// <summary>
	/// A control offering labels to choose from: the chosen ones are added to Labels.
	/// </summary>
	public interface ILabelSource
	{
		LabelSet Labels { get; set; }
		Label[] Selected { get; }
		Keys[] AddTriggers { get; set; }
		void AddSelected();
	}
}
