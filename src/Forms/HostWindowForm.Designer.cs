namespace Informer.Online.Forms
{
    partial class HostWindowForm
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlTools = new System.Windows.Forms.Panel();
            this.lblCaptions = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.pnlHost = new System.Windows.Forms.Panel();
            this.changeSizePanel = new System.Windows.Forms.Panel();
            this.pnlTools.SuspendLayout();
            this.pnlHost.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTools
            // 
            this.pnlTools.Controls.Add(this.lblCaptions);
            this.pnlTools.Controls.Add(this.btnClose);
            this.pnlTools.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTools.Location = new System.Drawing.Point(0, 0);
            this.pnlTools.Name = "pnlTools";
            this.pnlTools.Size = new System.Drawing.Size(39, 22);
            this.pnlTools.TabIndex = 0;
            this.pnlTools.Paint += new System.Windows.Forms.PaintEventHandler(this.SkinPaintEvent);
            this.pnlTools.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlTools_MouseDown);
            this.pnlTools.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlTools_MouseMove);
            this.pnlTools.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlTools_MouseUp);
            // 
            // lblCaptions
            // 
            this.lblCaptions.AutoEllipsis = true;
            this.lblCaptions.AutoSize = true;
            this.lblCaptions.BackColor = System.Drawing.Color.Transparent;
            this.lblCaptions.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.lblCaptions.Location = new System.Drawing.Point(30, 1);
            this.lblCaptions.Name = "lblCaptions";
            this.lblCaptions.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.lblCaptions.Size = new System.Drawing.Size(10, 17);
            this.lblCaptions.TabIndex = 1;
            this.lblCaptions.Text = "-";
            this.lblCaptions.Click += new System.EventHandler(this.lblCaptions_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.Location = new System.Drawing.Point(13, 2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(20, 20);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "X";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pnlHost
            // 
            this.pnlHost.AutoScroll = true;
            this.pnlHost.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlHost.BackColor = System.Drawing.Color.Black;
            this.pnlHost.Controls.Add(this.changeSizePanel);
            this.pnlHost.Location = new System.Drawing.Point(0, 22);
            this.pnlHost.MinimumSize = new System.Drawing.Size(32, 32);
            this.pnlHost.Name = "pnlHost";
            this.pnlHost.Size = new System.Drawing.Size(39, 33);
            this.pnlHost.TabIndex = 1;
            // 
            // changeSizePanel
            // 
            this.changeSizePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.changeSizePanel.BackColor = System.Drawing.Color.Transparent;
            this.changeSizePanel.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.changeSizePanel.Location = new System.Drawing.Point(22, 15);
            this.changeSizePanel.Name = "changeSizePanel";
            this.changeSizePanel.Size = new System.Drawing.Size(16, 16);
            this.changeSizePanel.TabIndex = 0;
            this.changeSizePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.changeSizePanel_MouseDown);
            this.changeSizePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.changeSizePanel_MouseMove);
            this.changeSizePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.changeSizePanel_MouseUp);
            // 
            // HostWindowForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(39, 55);
            this.ControlBox = false;
            this.Controls.Add(this.pnlHost);
            this.Controls.Add(this.pnlTools);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HostWindowForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "HostWindowForm";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HostWindowForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.HostWindowForm_FormClosed);
            this.Shown += new System.EventHandler(this.HostWindowForm_Shown);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.HostWindowForm_Paint);
            this.Move += new System.EventHandler(this.HostWindowForm_Move);
            this.Resize += new System.EventHandler(this.HostWindowForm_Resize);
            this.pnlTools.ResumeLayout(false);
            this.pnlTools.PerformLayout();
            this.pnlHost.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.Panel pnlTools;
        protected System.Windows.Forms.Button btnClose;
        protected System.Windows.Forms.Panel pnlHost;
        protected System.Windows.Forms.Panel changeSizePanel;
        protected System.Windows.Forms.Label lblCaptions;
    }
}
