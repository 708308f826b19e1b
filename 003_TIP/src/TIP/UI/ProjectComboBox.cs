using System.Windows.Forms;

using TIP.Caldelin;
using TIP.Caldelin.Types;

namespace TIP.UI
{
	public class ProjectComboBox : ComboBox
	{
		public override string ToString()
		{
			// Throws if nothing is selected or the selected item is not a Project.
			return ( SelectedItem as Project ).nameF.displayName;
		}

	}
}
