using System;
using System.Windows.Forms;

namespace TIP.UI
{
    /// <summary>
    /// The progress display as a window of its own, holding a ProgressPanel. Show and hide may
    /// be called from a worker thread; they are passed to the UI thread with BeginInvoke.
    /// </summary>
    public class ProgressDialog : Form, IProgressDisplay
    {
        private ProgressPanel panel;

        public ProgressDialog()
        {
            this.panel = new ProgressPanel();
            this.panel.BorderStyle = BorderStyle.None;
            this.panel.Dock = DockStyle.Fill;
            this.ClientSize = this.panel.Size;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            // The window belongs to the thread that creates the dialog, so that a worker
            // thread's first ShowProgress is passed to it and does not create the window itself.
            this.CreateHandle();
        }

        public event CancelHandler Cancel
        {
            add { panel.Cancel += value; }
            remove { panel.Cancel -= value; }
        }

        public string Title
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        public void ShowProgress(Control parent)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new VoidDelegate(delegate { ShowProgress(parent); }));
                return;
            }
            if (parent == null)
                Show();
            else
                Show(parent);
        }

        public void HideProgress()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new VoidDelegate(HideProgress));
                return;
            }
            Hide();
        }

        public bool Ready
        {
            get { return IsHandleCreated && !IsDisposed; }
        }

        public void Clear()
        {
            panel.Clear();
        }

        public ProgressMeter Progress1
        {
            get { return panel.Progress1; }
        }

        public ProgressMeter Progress2
        {
            get { return panel.Progress2; }
        }

        public bool AllowCancel
        {
            get { return panel.AllowCancel; }
            set { panel.AllowCancel = value; }
        }

        public bool Cancelled
        {
            get { return panel.Cancelled; }
        }
    }
}
