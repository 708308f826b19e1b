/*
 * Combo box whose ToString gives the selected project's display name.
 */
using System.Windows.Forms;

using Caldelin;
using Caldelin.Types;

namespace TIP.UI
{
	public class ProjectComboBox : ComboBox
	{
		public override string ToString()
		{
			return ( SelectedItem as Project ).ProjectName.displayName;
		}

	}
}
