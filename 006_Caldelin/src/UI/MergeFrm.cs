/*
 * A small dialog that asks for a column and a row, each in a NumericUpDown that starts at 1 and
 * has a maximum set by the caller. The caller sets colMax and rowMax, shows the form, and reads
 * Okay, colNum and rowNum after it hides. The buttons only record the choice and hide the form, so
 * the controls stay readable afterwards.
 */
using System;
using System.Windows.Forms;

namespace Caldelin.UI
{
	public class MergeFrm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Stays Cancel unless the Okay button is clicked, so closing the window any other way
        /// counts as a cancel.
        /// </summary>
        public DialogResult Okay = DialogResult.Cancel;

		#region forms/localization stuff
		private System.Windows.Forms.Label colLabel;
        private System.Windows.Forms.Label rowLabel;
        private System.Windows.Forms.NumericUpDown colUpdown;
        private System.Windows.Forms.NumericUpDown rowUpdown;
        private System.Windows.Forms.Button OkayButton;
        private System.Windows.Forms.Button CancelButton;

        private System.ComponentModel.IContainer components = null;
		#endregion
	
		
		public MergeFrm() 
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        public int colMax
        {
          // Set the maxima before assigning rowNum or colNum, because NumericUpDown rejects a
          // Value outside Minimum..Maximum with an ArgumentOutOfRangeException.
          set { colUpdown.Maximum = value; } 
        }

        public int rowMax
        {
            set { rowUpdown.Maximum = value; }
        }

        public int rowNum
        {
            // The decimal value is truncated to int; the controls' Minimum is 1, so callers get
            // 1-based numbers.
            get { return (int) rowUpdown.Value; }
            set { rowUpdown.Value = value; } 
        }

        public int colNum
        {
            get { return (int) colUpdown.Value; }
            set { colUpdown.Value = value; }
        }

		#region form events and cleanup
		private void OkayButton_Click(object sender, System.EventArgs e)
        {
            Okay = DialogResult.OK;
            // Hide is used instead of Close, which keeps the form and its values alive for the
            // caller.
            Hide();
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            Okay = DialogResult.Cancel;
            Hide();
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
		#endregion


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.colLabel = new System.Windows.Forms.Label();
            this.rowLabel = new System.Windows.Forms.Label();
            this.colUpdown = new System.Windows.Forms.NumericUpDown();
            this.rowUpdown = new System.Windows.Forms.NumericUpDown();
            this.OkayButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.colUpdown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rowUpdown)).BeginInit();
            this.SuspendLayout();
            // 
            // colLabel
            // 
            this.colLabel.AutoSize = true;
            this.colLabel.Location = new System.Drawing.Point(26, 32);
            this.colLabel.Name = "colLabel";
            this.colLabel.Size = new System.Drawing.Size(42, 13);
            this.colLabel.TabIndex = 0;
            this.colLabel.Text = "Column";
            // 
            // rowLabel
            // 
            this.rowLabel.AutoSize = true;
            this.rowLabel.Location = new System.Drawing.Point(26, 75);
            this.rowLabel.Name = "rowLabel";
            this.rowLabel.Size = new System.Drawing.Size(29, 13);
            this.rowLabel.TabIndex = 1;
            this.rowLabel.Text = "Row";
            // 
            // colUpdown
            // 
            this.colUpdown.Location = new System.Drawing.Point(98, 30);
            this.colUpdown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.colUpdown.Name = "colUpdown";
            this.colUpdown.Size = new System.Drawing.Size(120, 20);
            this.colUpdown.TabIndex = 2;
            this.colUpdown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // rowUpdown
            // 
            this.rowUpdown.Location = new System.Drawing.Point(98, 68);
            this.rowUpdown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.rowUpdown.Name = "rowUpdown";
            this.rowUpdown.Size = new System.Drawing.Size(120, 20);
            this.rowUpdown.TabIndex = 3;
            this.rowUpdown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // OkayButton
            // 
            this.OkayButton.Location = new System.Drawing.Point(29, 115);
            this.OkayButton.Name = "OkayButton";
            this.OkayButton.Size = new System.Drawing.Size(75, 23);
            this.OkayButton.TabIndex = 4;
            this.OkayButton.Text = "Okay";
            this.OkayButton.UseVisualStyleBackColor = true;
            this.OkayButton.Click += new System.EventHandler(this.OkayButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Location = new System.Drawing.Point(116, 115);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 23);
            this.CancelButton.TabIndex = 5;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // MergeFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(223, 151);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OkayButton);
            this.Controls.Add(this.rowUpdown);
            this.Controls.Add(this.colUpdown);
            this.Controls.Add(this.rowLabel);
            this.Controls.Add(this.colLabel);
            this.Name = "MergeFrm";
            this.Text = "MergeFrm";
            ((System.ComponentModel.ISupportInitialize)(this.colUpdown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rowUpdown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}

}
