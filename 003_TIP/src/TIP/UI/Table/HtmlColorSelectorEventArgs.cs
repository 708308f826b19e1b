using System;
using System.Drawing;

namespace TIP.UI.Table
{
	/// <summary>
	/// The colour chosen in a colour selector.
	/// </summary>
	public class HtmlColorSelectorEventArgs : EventArgs
	{
		private Color color;

		public HtmlColorSelectorEventArgs(Color color)
		{
			this.color = color;
		}

		public Color Color
		{
			get { return color; }
		}
	}
}
