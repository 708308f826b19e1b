/*
 * A progress window with a title, two progress meters and optional cancellation; it is shown over
 * a parent control and can be hidden, cleared or disposed.
 */
using System;
using System.Windows.Forms;

namespace TIP.UI
{
	public interface IProgressDisplay
	{
		string Title { get; set; }
		void ShowProgress(Control parent);
		void HideProgress();
		bool Ready { get; }
		void Dispose();
		bool IsDisposed { get; }
		void Clear();
		ProgressMeter Progress1 { get; }
		ProgressMeter Progress2 { get; }
		event CancelHandler Cancel;
		bool AllowCancel { get; set; }
		bool Cancelled { get; }
		event EventHandler VisibleChanged;
	}
}
