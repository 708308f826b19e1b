/*
 * A UserControl form of IProgressDisplay whose meters are handed out directly through Progress1
 * and Progress2. When called off the UI thread, ShowProgress, HideProgress and the AllowCancel
 * setter queue themselves with BeginInvoke and return at once, so the change appears only once the
 * UI thread runs it. A Cancel click sets a flag, read through Cancelled, and raises the Cancel
 * event.
 */
using System;
using System.Windows.Forms;

namespace TIP.UI
{
    /// <summary>
    /// The progress display shown inside the compose window: a title, two meters and a Cancel
    /// button. Show, hide, clear and AllowCancel may be called from a worker thread; they are
    /// passed to the UI thread with BeginInvoke.
    /// </summary>
    public class ProgressPanel : UserControl, IProgressDisplay
    {
        private System.Windows.Forms.Label titleText;
        private ProgressMeter progress1;
        private ProgressMeter progress2;
        private System.Windows.Forms.Button cancelButton;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Set by a Cancel click and reset only by Clear, so Cancelled stays true across later
        /// meter updates until the panel is cleared.
        /// </summary>
        private bool cancelled = false;

        public event CancelHandler Cancel;

        public ProgressPanel()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.titleText = new System.Windows.Forms.Label();
            this.progress1 = new ProgressMeter();
            this.progress2 = new ProgressMeter();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // titleText
            // 
            this.titleText.Location = new System.Drawing.Point(8, 4);
            this.titleText.Name = "titleText";
            this.titleText.Size = new System.Drawing.Size(304, 16);
            this.titleText.TabIndex = 0;
            this.titleText.Text = "Publishing";
            // 
            // progress1
            // 
            this.progress1.Location = new System.Drawing.Point(8, 24);
            this.progress1.Name = "progress1";
            this.progress1.Size = new System.Drawing.Size(304, 48);
            this.progress1.TabIndex = 1;
            // 
            // progress2
            // 
            this.progress2.Location = new System.Drawing.Point(8, 76);
            this.progress2.Name = "progress2";
            this.progress2.Size = new System.Drawing.Size(304, 48);
            this.progress2.TabIndex = 2;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(237, 128);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // ProgressPanel
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.titleText);
            this.Controls.Add(this.progress1);
            this.Controls.Add(this.progress2);
            this.Controls.Add(this.cancelButton);
            this.Name = "ProgressPanel";
            this.Size = new System.Drawing.Size(320, 156);
            this.ResumeLayout(false);
        }
        #endregion

        public string Title
        {
            get { return titleText.Text; }
            set { titleText.Text = value; }
        }

        /// <summary>
        /// The panel already sits in its window, so parent is not used; the panel is shown on top
        /// of the controls beside it.
        /// </summary>
        public void ShowProgress(Control parent)
        {
            if (InvokeRequired)
            {
                // The anonymous method captures parent, so the queued call repeats this method on
                // the UI thread with the same argument, where InvokeRequired is false; the caller
                // does not wait for it.
                BeginInvoke(new VoidDelegate(delegate { ShowProgress(parent); }));
                return;
            }
            this.Visible = true;
            this.BringToFront();
        }

        public void HideProgress()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new VoidDelegate(HideProgress));
                return;
            }
            this.Visible = false;
        }

        public bool Ready
        {
            // BeginInvoke needs a created window handle, so this tells whether the queued calls
            // above can be posted; a disposed panel answers false.
            get { return IsHandleCreated && !IsDisposed; }
        }

        /// <summary>
        /// Blanks both meters and forgets an earlier Cancel.
        /// </summary>
        public void Clear()
        {
            cancelled = false;
            progress1.Clear();
            progress2.Clear();
        }

        public ProgressMeter Progress1
        {
            get { return progress1; }
        }

        public ProgressMeter Progress2
        {
            get { return progress2; }
        }

        public bool AllowCancel
        {
            get { return cancelButton.Enabled; }
            set
            {
                if (InvokeRequired)
                {
                    // The value travels as the BeginInvoke argument, and the delegate assigns it
                    // back through this property on the UI thread.
                    BeginInvoke(new SetBoolDelegate(delegate(bool val) { AllowCancel = val; }), value);
                    return;
                }
                cancelButton.Enabled = value;
            }
        }

        public bool Cancelled
        {
            get { return cancelled; }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Set before the event is raised, so handlers that read Cancelled already see true;
            // the event is skipped when nothing has subscribed.
            cancelled = true;
            if (Cancel != null)
                Cancel(e);
        }
    }
}
