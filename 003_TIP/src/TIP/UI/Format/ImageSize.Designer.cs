using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace TIP.UI.Format
{
	public partial class ImageSize : Form
    {
        private IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.okayButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.heightLabel = new System.Windows.Forms.Label();
            this.widthLabel = new System.Windows.Forms.Label();
            this.HeightBox = new System.Windows.Forms.TextBox();
            this.widthBox = new System.Windows.Forms.TextBox();
            this.HPxLabel = new System.Windows.Forms.Label();
            this.WPxLabel = new System.Windows.Forms.Label();
            this.labelSize = new System.Windows.Forms.Label();
            this.sizeCombo = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // okayButton
            // 
            this.okayButton.Location = new System.Drawing.Point(27, 153);
            this.okayButton.Name = "okayButton";
            this.okayButton.Size = new System.Drawing.Size(75, 23);
            this.okayButton.TabIndex = 5;
            this.okayButton.Text = "Ok";
            this.okayButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(121, 153);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(18, 125);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(126, 17);
            this.checkBox1.TabIndex = 4;
            this.checkBox1.Text = "Constrain Proportions";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // heightLabel
            // 
            this.heightLabel.AutoSize = true;
            this.heightLabel.Location = new System.Drawing.Point(12, 52);
            this.heightLabel.Name = "heightLabel";
            this.heightLabel.Size = new System.Drawing.Size(38, 13);
            this.heightLabel.TabIndex = 3;
            this.heightLabel.Text = "Height";
            // 
            // widthLabel
            // 
            this.widthLabel.AutoSize = true;
            this.widthLabel.Location = new System.Drawing.Point(12, 89);
            this.widthLabel.Name = "widthLabel";
            this.widthLabel.Size = new System.Drawing.Size(35, 13);
            this.widthLabel.TabIndex = 4;
            this.widthLabel.Text = "Width";
            // 
            // HeightBox
            // 
            this.HeightBox.Location = new System.Drawing.Point(85, 52);
            this.HeightBox.Name = "HeightBox";
            this.HeightBox.Size = new System.Drawing.Size(100, 20);
            this.HeightBox.TabIndex = 2;
            // 
            // widthBox
            // 
            this.widthBox.Location = new System.Drawing.Point(85, 86);
            this.widthBox.Name = "widthBox";
            this.widthBox.Size = new System.Drawing.Size(100, 20);
            this.widthBox.TabIndex = 3;
            // 
            // HPxLabel
            // 
            this.HPxLabel.AutoSize = true;
            this.HPxLabel.Location = new System.Drawing.Point(189, 59);
            this.HPxLabel.Name = "HPxLabel";
            this.HPxLabel.Size = new System.Drawing.Size(18, 13);
            this.HPxLabel.TabIndex = 7;
            this.HPxLabel.Text = "px";
            // 
            // WPxLabel
            // 
            this.WPxLabel.AutoSize = true;
            this.WPxLabel.Location = new System.Drawing.Point(189, 89);
            this.WPxLabel.Name = "WPxLabel";
            this.WPxLabel.Size = new System.Drawing.Size(18, 13);
            this.WPxLabel.TabIndex = 8;
            this.WPxLabel.Text = "px";
            // 
            // labelSize
            // 
            this.labelSize.AutoSize = true;
            this.labelSize.Location = new System.Drawing.Point(15, 23);
            this.labelSize.Name = "labelSize";
            this.labelSize.Size = new System.Drawing.Size(27, 13);
            this.labelSize.TabIndex = 9;
            this.labelSize.Text = "Size";
            // 
            // sizeCombo
            // 
            this.sizeCombo.FormattingEnabled = true;
            this.sizeCombo.Location = new System.Drawing.Point(85, 20);
            this.sizeCombo.Name = "sizeCombo";
            this.sizeCombo.Size = new System.Drawing.Size(121, 21);
            this.sizeCombo.TabIndex = 1;
            // 
            // ImageSize
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(219, 184);
            this.Controls.Add(this.sizeCombo);
            this.Controls.Add(this.labelSize);
            this.Controls.Add(this.WPxLabel);
            this.Controls.Add(this.HPxLabel);
            this.Controls.Add(this.widthBox);
            this.Controls.Add(this.HeightBox);
            this.Controls.Add(this.widthLabel);
            this.Controls.Add(this.heightLabel);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okayButton);
            this.Name = "ImageSize";
            this.Text = "ImageSize";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button okayButton;
        private Button cancelButton;
        private CheckBox checkBox1;
        private Label heightLabel;
        private Label widthLabel;
        private TextBox HeightBox;
        private TextBox widthBox;
        private Label HPxLabel;
        private Label WPxLabel;
        private Label labelSize;
        private ComboBox sizeCombo;
    }
}
