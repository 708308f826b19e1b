/*
 * A Windows Forms user control showing a progress bar with action and details labels above it and
 * a right-aligned status label below. Each public member may be called from any thread: it checks
 * InvokeRequired and, if true, re-runs on the control's thread through Invoke, which waits for the
 * result, before touching child controls. Minimum, Maximum and Value reach the bar through private
 * helpers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TIP.UI
{
    public class ProgressMeter : UserControl
    {
        private System.Windows.Forms.Label statusText;
        private System.Windows.Forms.Label actionText;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label detailsText;
        private System.ComponentModel.Container components = null;

        public ProgressMeter()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusText = new System.Windows.Forms.Label();
            this.actionText = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.detailsText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // statusText
            // 
            this.statusText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.statusText.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.statusText.Location = new System.Drawing.Point(0, 32);
            this.statusText.Name = "statusText";
            this.statusText.Size = new System.Drawing.Size(304, 16);
            this.statusText.TabIndex = 6;
            this.statusText.Text = "3 KB of 8 KB";
            this.statusText.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // actionText
            // 
            this.actionText.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.actionText.Location = new System.Drawing.Point(0, 0);
            this.actionText.Name = "actionText";
            this.actionText.Size = new System.Drawing.Size(120, 16);
            this.actionText.TabIndex = 5;
            this.actionText.Text = "Downloading:";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(0, 16);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(304, 16);
            this.progressBar.TabIndex = 3;
            // 
            // detailsText
            // 
            this.detailsText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.detailsText.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.detailsText.Location = new System.Drawing.Point(120, 0);
            this.detailsText.Name = "detailsText";
            this.detailsText.Size = new System.Drawing.Size(184, 16);
            this.detailsText.TabIndex = 4;
            this.detailsText.Text = "http://yahoo.com/banner.gif";
            // 
            // ProgressMeter
            // 
            this.Controls.Add(this.statusText);
            this.Controls.Add(this.actionText);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.detailsText);
            this.Name = "ProgressMeter";
            this.Size = new System.Drawing.Size(304, 48);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// These helpers touch the bar directly and so must run on the control's thread; the public
        /// properties route them there.
        /// </summary>
        private int getMinimum() {
			return this.progressBar.Minimum;
		}

		private void setMinimum(int min) {
			this.progressBar.Minimum = min;
		}


		private int getMaximum() {
			return this.progressBar.Maximum;
		}

		private void setMaximum(int max) {
			this.progressBar.Maximum = max;
		}

		private int getValue() {
			return this.progressBar.Value;
		}

		/// <summary>
		/// ProgressBar rejects a value outside Minimum to Maximum with an exception, so setting 75
		/// needs a Maximum of at least 75.
		/// </summary>
		private void setValue(int val) {
			this.progressBar.Value = val;
		}
        
		/// <summary>
		/// Invoke calls Increment again on the control's thread, where InvokeRequired is false; the
		/// return keeps this call off the bar.
		/// </summary>
		public void Increment(int val) {
			if(this.InvokeRequired) {
				SetIntDelegate e = new SetIntDelegate(Increment);
				object[] objs = new object[1];
				objs[0] = val;
				this.Invoke(e, objs);
				return;
			}
			this.progressBar.Increment(val);
		}

		public int Minimum {
			get {
				// Invoke hands back the helper's result as an object, so it is unboxed to int.
				if(InvokeRequired) return (int)this.Invoke(new GetIntDelegate(this.getMinimum));
				return getMinimum();
			}
			set {
				if(InvokeRequired) {
					object[] objs = new object[1];
					objs[0] = value;
					this.Invoke(new SetIntDelegate(setMinimum), objs);
					return;
				}
				setMinimum(value);
			}
		}

		public int Maximum {
			get { 
				if(InvokeRequired) return (int)this.Invoke(new GetIntDelegate(this.getMaximum));
				return getMaximum();
			}
			set {
				if(InvokeRequired) {
					object[] objs = new object[1];
					objs[0] = value;
					this.Invoke(new SetIntDelegate(setMaximum), objs);
					return;
				}
				setMaximum(value);
			}
		}

		public int Value {
			get { 
				if(InvokeRequired) return (int)this.Invoke(new GetIntDelegate(this.getValue));
				return getValue();
			}
			set {
				if(InvokeRequired) {
					object[] objs = new object[1];
					objs[0] = value;
					this.Invoke(new SetIntDelegate(setValue), objs);
					return;
				}
				setValue(value);
			}
		}

		private delegate void SetTextDelegate(string action, string details, string status);
		/// <summary>
		/// A null leaves that label as it is, so SetText(null, null, "5 KB") changes only the
		/// status.
		/// </summary>
		public void SetText(string action, string details, string status) {
			if (this.InvokeRequired) {
				SetTextDelegate d = new SetTextDelegate(SetText);
				System.Object[] objs = new System.Object[3];
				objs[0] = action;
				objs[1] = details;
				objs[2] = status;
				this.Invoke(d, objs);
				return;
			}
			if (action != null) this.actionText.Text = action;
			if (details != null) this.detailsText.Text = details;
			if (status != null) this.statusText.Text = status;
		}

		/// <summary>
		/// Empty strings, unlike nulls, blank all three labels; Value is reset through the property
		/// so it is marshalled too.
		/// </summary>
		public void Clear() {
			SetText("", "", "");
			this.Value = 0;
		}
    }
}
