namespace SBPReporting
{
    partial class Form1
    {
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            this.dateTimePicker3 = new System.Windows.Forms.DateTimePicker();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.button10 = new System.Windows.Forms.Button();
            this.button11 = new System.Windows.Forms.Button();
            this.button12 = new System.Windows.Forms.Button();
            this.button13 = new System.Windows.Forms.Button();
            this.button14 = new System.Windows.Forms.Button();
            this.button17 = new System.Windows.Forms.Button();
            this.btnUpdateCurrency = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button15 = new System.Windows.Forms.Button();
            this.button16 = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.WUIBBackGroundWorker = new System.ComponentModel.BackgroundWorker();
            this.WUIBCommBackGroundWorker = new System.ComponentModel.BackgroundWorker();
            this.WUOBBackGroundWorker = new System.ComponentModel.BackgroundWorker();
            this.WUOBCommBackGroundWorker = new System.ComponentModel.BackgroundWorker();
            this.FCBackGroundWorker = new System.ComponentModel.BackgroundWorker();
            this.MGIBBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.MGIBCommBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.MGOBBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.MGOBCommBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.BankOpeningBalance = new System.ComponentModel.BackgroundWorker();
            this.BankClosingBalance = new System.ComponentModel.BackgroundWorker();
            this.MemoItems = new System.ComponentModel.BackgroundWorker();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "From";
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new System.Drawing.Point(80, 14);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(200, 20);
            this.dateTimePicker1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "To";
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.Location = new System.Drawing.Point(80, 44);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new System.Drawing.Size(200, 20);
            this.dateTimePicker2.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 78);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Period";
            // 
            // dateTimePicker3
            // 
            this.dateTimePicker3.Location = new System.Drawing.Point(80, 74);
            this.dateTimePicker3.Name = "dateTimePicker3";
            this.dateTimePicker3.Size = new System.Drawing.Size(200, 20);
            this.dateTimePicker3.TabIndex = 5;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(12, 110);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(190, 26);
            this.button1.TabIndex = 6;
            this.button1.Text = "Opening FC Balances";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(212, 110);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(190, 26);
            this.button2.TabIndex = 7;
            this.button2.Text = "Closing FC Balances";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(12, 142);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(190, 26);
            this.button3.TabIndex = 8;
            this.button3.Text = "FC Deals";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(212, 142);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(190, 26);
            this.button4.TabIndex = 9;
            this.button4.Text = "Zero Openings";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(12, 174);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(190, 26);
            this.button5.TabIndex = 10;
            this.button5.Text = "WU Inbound";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(212, 174);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(190, 26);
            this.button6.TabIndex = 11;
            this.button6.Text = "WU Inbound Commission";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // button7
            // 
            this.button7.Location = new System.Drawing.Point(12, 206);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(190, 26);
            this.button7.TabIndex = 12;
            this.button7.Text = "WU Outbound";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new System.EventHandler(this.button7_Click);
            // 
            // button8
            // 
            this.button8.Location = new System.Drawing.Point(212, 206);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(190, 26);
            this.button8.TabIndex = 13;
            this.button8.Text = "WU Outbound Commission";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Click += new System.EventHandler(this.button8_Click);
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(12, 238);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(190, 26);
            this.button9.TabIndex = 14;
            this.button9.Text = "Check Openings";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // button10
            // 
            this.button10.Location = new System.Drawing.Point(212, 238);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(190, 26);
            this.button10.TabIndex = 15;
            this.button10.Text = "MG Inbound";
            this.button10.UseVisualStyleBackColor = true;
            this.button10.Click += new System.EventHandler(this.button10_Click);
            // 
            // button11
            // 
            this.button11.Location = new System.Drawing.Point(12, 270);
            this.button11.Name = "button11";
            this.button11.Size = new System.Drawing.Size(190, 26);
            this.button11.TabIndex = 16;
            this.button11.Text = "MG Inbound Commission";
            this.button11.UseVisualStyleBackColor = true;
            this.button11.Click += new System.EventHandler(this.button11_Click);
            // 
            // button12
            // 
            this.button12.Location = new System.Drawing.Point(212, 270);
            this.button12.Name = "button12";
            this.button12.Size = new System.Drawing.Size(190, 26);
            this.button12.TabIndex = 17;
            this.button12.Text = "MG Outbound";
            this.button12.UseVisualStyleBackColor = true;
            this.button12.Click += new System.EventHandler(this.button12_Click);
            // 
            // button13
            // 
            this.button13.Location = new System.Drawing.Point(12, 302);
            this.button13.Name = "button13";
            this.button13.Size = new System.Drawing.Size(190, 26);
            this.button13.TabIndex = 18;
            this.button13.Text = "MG Outbound Commission";
            this.button13.UseVisualStyleBackColor = true;
            this.button13.Click += new System.EventHandler(this.button13_Click);
            // 
            // button14
            // 
            this.button14.Location = new System.Drawing.Point(212, 302);
            this.button14.Name = "button14";
            this.button14.Size = new System.Drawing.Size(190, 26);
            this.button14.TabIndex = 19;
            this.button14.Text = "Reconciliation";
            this.button14.UseVisualStyleBackColor = true;
            this.button14.Click += new System.EventHandler(this.button14_Click);
            // 
            // button17
            // 
            this.button17.Location = new System.Drawing.Point(12, 334);
            this.button17.Name = "button17";
            this.button17.Size = new System.Drawing.Size(190, 26);
            this.button17.TabIndex = 20;
            this.button17.Text = "Memo Items";
            this.button17.UseVisualStyleBackColor = true;
            this.button17.Click += new System.EventHandler(this.button17_Click);
            // 
            // btnUpdateCurrency
            // 
            this.btnUpdateCurrency.Location = new System.Drawing.Point(212, 334);
            this.btnUpdateCurrency.Name = "btnUpdateCurrency";
            this.btnUpdateCurrency.Size = new System.Drawing.Size(190, 26);
            this.btnUpdateCurrency.TabIndex = 21;
            this.btnUpdateCurrency.Text = "Update Currencies";
            this.btnUpdateCurrency.UseVisualStyleBackColor = true;
            this.btnUpdateCurrency.Click += new System.EventHandler(this.btnUpdateCurrency_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button15);
            this.groupBox1.Controls.Add(this.button16);
            this.groupBox1.Location = new System.Drawing.Point(12, 372);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(390, 60);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Bank Balances";
            // 
            // button15
            // 
            this.button15.Location = new System.Drawing.Point(8, 22);
            this.button15.Name = "button15";
            this.button15.Size = new System.Drawing.Size(180, 26);
            this.button15.TabIndex = 0;
            this.button15.Text = "Bank Opening Balances";
            this.button15.UseVisualStyleBackColor = true;
            this.button15.Click += new System.EventHandler(this.button15_Click);
            // 
            // button16
            // 
            this.button16.Location = new System.Drawing.Point(198, 22);
            this.button16.Name = "button16";
            this.button16.Size = new System.Drawing.Size(180, 26);
            this.button16.TabIndex = 1;
            this.button16.Text = "Bank Closing Balances";
            this.button16.UseVisualStyleBackColor = true;
            this.button16.Click += new System.EventHandler(this.button16_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(300, 14);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 80);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 23;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            this.pictureBox1.VisibleChanged += new System.EventHandler(this.pictureBox1_VisibleChanged);
            // 
            // WUIBBackGroundWorker
            // 
            this.WUIBBackGroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.WUIBBackGroundWorker_DoWork);
            this.WUIBBackGroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.WUIBBackGroundWorker_RunWorkerCompleted);
            // 
            // WUIBCommBackGroundWorker
            // 
            this.WUIBCommBackGroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.WUIBCommBackGroundWorker_DoWork);
            this.WUIBCommBackGroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.WUIBCommBackGroundWorker_RunWorkerCompleted);
            // 
            // WUOBBackGroundWorker
            // 
            this.WUOBBackGroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.WUOBBackGroundWorker_DoWork);
            this.WUOBBackGroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.WUOBBackGroundWorker_RunWorkerCompleted);
            // 
            // WUOBCommBackGroundWorker
            // 
            this.WUOBCommBackGroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.WUOBCommBackGroundWorker_DoWork);
            this.WUOBCommBackGroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.WUOBCommBackGroundWorker_RunWorkerCompleted);
            // 
            // FCBackGroundWorker
            // 
            this.FCBackGroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.FCBackGroundWorker_DoWork);
            this.FCBackGroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.FCBackGroundWorker_RunWorkerCompleted);
            // 
            // MGIBBackgroundWorker
            // 
            this.MGIBBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.MGIBBackgroundWorker_DoWork);
            this.MGIBBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.MGIBBackgroundWorker_RunWorkerCompleted);
            // 
            // MGIBCommBackgroundWorker
            // 
            this.MGIBCommBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.MGIBCommBackgroundWorker_DoWork);
            this.MGIBCommBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.MGIBCommBackgroundWorker_RunWorkerCompleted);
            // 
            // MGOBBackgroundWorker
            // 
            this.MGOBBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.MGOBBackgroundWorker_DoWork);
            this.MGOBBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.MGOBBackgroundWorker_RunWorkerCompleted);
            // 
            // MGOBCommBackgroundWorker
            // 
            this.MGOBCommBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.MGOBCommBackgroundWorker_DoWork);
            this.MGOBCommBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.MGOBCommBackgroundWorker_RunWorkerCompleted);
            // 
            // BankOpeningBalance
            // 
            this.BankOpeningBalance.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BankOpeningBalance_DoWork);
            this.BankOpeningBalance.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BankOpeningBalance_RunWorkerCompleted);
            // 
            // BankClosingBalance
            // 
            this.BankClosingBalance.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BankClosingBalance_DoWork);
            this.BankClosingBalance.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BankClosingBalance_RunWorkerCompleted);
            // 
            // MemoItems
            // 
            this.MemoItems.DoWork += new System.ComponentModel.DoWorkEventHandler(this.MemoItems_DoWork);
            this.MemoItems.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.MemoItems_RunWorkerCompleted);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(414, 444);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnUpdateCurrency);
            this.Controls.Add(this.button17);
            this.Controls.Add(this.button14);
            this.Controls.Add(this.button13);
            this.Controls.Add(this.button12);
            this.Controls.Add(this.button11);
            this.Controls.Add(this.button10);
            this.Controls.Add(this.button9);
            this.Controls.Add(this.button8);
            this.Controls.Add(this.button7);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.dateTimePicker3);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.dateTimePicker2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.label1);
            this.Name = "Form1";
            this.Text = "SBP Reporting";
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
