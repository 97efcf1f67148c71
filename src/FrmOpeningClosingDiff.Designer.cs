namespace SBPReporting
{
    partial class FrmOpeningClosingDiff
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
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
            this.grdData = new System.Windows.Forms.DataGridView();
            this.btnPostDifference = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdData)).BeginInit();
            this.SuspendLayout();
            // 
            // grdData
            // 
            this.grdData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdData.Dock = System.Windows.Forms.DockStyle.Top;
            this.grdData.Location = new System.Drawing.Point(0, 0);
            this.grdData.Name = "grdData";
            this.grdData.Size = new System.Drawing.Size(800, 150);
            this.grdData.TabIndex = 2;
            // 
            // btnPostDifference
            // 
            this.btnPostDifference.Location = new System.Drawing.Point(651, 391);
            this.btnPostDifference.Name = "btnPostDifference";
            this.btnPostDifference.Size = new System.Drawing.Size(98, 23);
            this.btnPostDifference.TabIndex = 3;
            this.btnPostDifference.Text = "Post Difference";
            this.btnPostDifference.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnPostDifference.UseVisualStyleBackColor = true;
            this.btnPostDifference.Click += new System.EventHandler(this.btnPostDifference_Click);
            // 
            // FrmOpeningClosingDiff
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.btnPostDifference);
            this.Controls.Add(this.grdData);
            this.Name = "FrmOpeningClosingDiff";
            this.Text = "FrmOpeningClosingDiff";
            ((System.ComponentModel.ISupportInitialize)(this.grdData)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
