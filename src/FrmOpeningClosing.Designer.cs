namespace SBPReporting
{
    partial class FrmOpeningClosing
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
            this.btnPostOpening = new System.Windows.Forms.Button();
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
            this.grdData.TabIndex = 1;
            // 
            // btnPostOpening
            // 
            this.btnPostOpening.Location = new System.Drawing.Point(643, 398);
            this.btnPostOpening.Name = "btnPostOpening";
            this.btnPostOpening.Size = new System.Drawing.Size(124, 23);
            this.btnPostOpening.TabIndex = 2;
            this.btnPostOpening.Text = "Post Opening Balance";
            this.btnPostOpening.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnPostOpening.UseVisualStyleBackColor = true;
            this.btnPostOpening.Click += new System.EventHandler(this.btnPostOpening_Click);
            // 
            // FrmOpeningClosing
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.btnPostOpening);
            this.Controls.Add(this.grdData);
            this.Name = "FrmOpeningClosing";
            this.Text = "FrmOpeningClosing";
            ((System.ComponentModel.ISupportInitialize)(this.grdData)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
