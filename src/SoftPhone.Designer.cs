namespace SoftPhone
{
    partial class SoftPhone
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftPhone));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.axNXCAPI3XEvt1 = new AxNXCAPI3XLib.AxNXCAPI3XEvt();
            this.axNXCAPI3X1 = new AxNXCAPI3XLib.AxNXCAPI3X();
            ((System.ComponentModel.ISupportInitialize)(this.axNXCAPI3XEvt1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axNXCAPI3X1)).BeginInit();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // axNXCAPI3XEvt1
            // 
            this.axNXCAPI3XEvt1.Enabled = true;
            this.axNXCAPI3XEvt1.Location = new System.Drawing.Point(46, 12);
            this.axNXCAPI3XEvt1.Margin = new System.Windows.Forms.Padding(4);
            this.axNXCAPI3XEvt1.Name = "axNXCAPI3XEvt1";
            this.axNXCAPI3XEvt1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axNXCAPI3XEvt1.OcxState")));
            this.axNXCAPI3XEvt1.Size = new System.Drawing.Size(43, 43);
            this.axNXCAPI3XEvt1.TabIndex = 2;
            this.axNXCAPI3XEvt1.nxcapieventget += new AxNXCAPI3XLib._DNXCAPI3XEvtEvents_nxcapieventgetEventHandler(this.axNXCAPI3XEvt1_nxcapieventget);
            // 
            // axNXCAPI3X1
            // 
            this.axNXCAPI3X1.Enabled = true;
            this.axNXCAPI3X1.Location = new System.Drawing.Point(12, 12);
            this.axNXCAPI3X1.Margin = new System.Windows.Forms.Padding(4);
            this.axNXCAPI3X1.Name = "axNXCAPI3X1";
            this.axNXCAPI3X1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axNXCAPI3X1.OcxState")));
            this.axNXCAPI3X1.Size = new System.Drawing.Size(43, 43);
            this.axNXCAPI3X1.TabIndex = 1;
            this.axNXCAPI3X1.nxcapiagentStatusGetvalue += new AxNXCAPI3XLib._DNXCAPI3XEvents_nxcapiagentStatusGetvalueEventHandler(this.axNXCAPI3X1_nxcapiagentStatusGetvalue);
            this.axNXCAPI3X1.nxcapimultiagentgetvalue += new AxNXCAPI3XLib._DNXCAPI3XEvents_nxcapimultiagentgetvalueEventHandler(this.axNXCAPI3X1_nxcapimultiagentgetvalue);
            this.axNXCAPI3X1.NxcapiagentStatusGetXvalue += new AxNXCAPI3XLib._DNXCAPI3XEvents_NxcapiagentStatusGetXvalueEventHandler(this.axNXCAPI3X1_NxcapiagentStatusGetXvalue);
            // 
            // SoftPhone
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(209, 82);
            this.Controls.Add(this.axNXCAPI3XEvt1);
            this.Controls.Add(this.axNXCAPI3X1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SoftPhone";
            this.Text = "SoftPhone";
            ((System.ComponentModel.ISupportInitialize)(this.axNXCAPI3XEvt1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axNXCAPI3X1)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        public System.Windows.Forms.NotifyIcon notifyIcon1;
        public AxNXCAPI3XLib.AxNXCAPI3X axNXCAPI3X1;
        public AxNXCAPI3XLib.AxNXCAPI3XEvt axNXCAPI3XEvt1;
    }
}
