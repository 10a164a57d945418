namespace SyteNex.UI
{
    partial class LicenceEntry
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenceEntry));
            lblNameValue = new System.Windows.Forms.Label();
            btnAcquire = new System.Windows.Forms.Button();
            btnRelease = new System.Windows.Forms.Button();
            lblStatusValue = new System.Windows.Forms.Label();
            imageListIcon = new System.Windows.Forms.ImageList(components);
            tablePanelMain = new System.Windows.Forms.TableLayoutPanel();
            flowPanelLeft = new System.Windows.Forms.FlowLayoutPanel();
            flowPanelRight = new System.Windows.Forms.FlowLayoutPanel();
            tablePanelMain.SuspendLayout();
            flowPanelLeft.SuspendLayout();
            flowPanelRight.SuspendLayout();
            SuspendLayout();
            // 
            // lblNameValue
            // 
            resources.ApplyResources(lblNameValue, "lblNameValue");
            lblNameValue.ForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
            lblNameValue.Name = "lblNameValue";
            // 
            // btnAcquire
            // 
            resources.ApplyResources(btnAcquire, "btnAcquire");
            btnAcquire.BackColor = System.Drawing.Color.FromArgb(22, 82, 161);
            btnAcquire.ForeColor = System.Drawing.Color.White;
            btnAcquire.Name = "btnAcquire";
            btnAcquire.UseVisualStyleBackColor = false;
            btnAcquire.Click += btnAcquire_Click;
            // 
            // btnRelease
            // 
            resources.ApplyResources(btnRelease, "btnRelease");
            btnRelease.BackColor = System.Drawing.Color.White;
            btnRelease.ForeColor = System.Drawing.Color.FromArgb(22, 82, 161);
            btnRelease.Name = "btnRelease";
            btnRelease.UseVisualStyleBackColor = false;
            btnRelease.Click += btnRelease_Click;
            // 
            // lblStatusValue
            // 
            resources.ApplyResources(lblStatusValue, "lblStatusValue");
            lblStatusValue.Name = "lblStatusValue";
            // 
            // imageListIcon
            // 
            imageListIcon.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            imageListIcon.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageListIcon.ImageStream");
            imageListIcon.TransparentColor = System.Drawing.Color.Transparent;
            imageListIcon.Images.SetKeyName(0, "not-active.png");
            imageListIcon.Images.SetKeyName(1, "active.png");
            // 
            // tablePanelMain
            // 
            resources.ApplyResources(tablePanelMain, "tablePanelMain");
            tablePanelMain.Controls.Add(flowPanelLeft, 0, 0);
            tablePanelMain.Controls.Add(flowPanelRight, 1, 0);
            tablePanelMain.Name = "tablePanelMain";
            // 
            // flowPanelLeft
            // 
            resources.ApplyResources(flowPanelLeft, "flowPanelLeft");
            flowPanelLeft.Controls.Add(lblNameValue);
            flowPanelLeft.Controls.Add(lblStatusValue);
            flowPanelLeft.Name = "flowPanelLeft";
            // 
            // flowPanelRight
            // 
            flowPanelRight.Controls.Add(btnAcquire);
            flowPanelRight.Controls.Add(btnRelease);
            resources.ApplyResources(flowPanelRight, "flowPanelRight");
            flowPanelRight.Name = "flowPanelRight";
            // 
            // LicenceEntry
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            Controls.Add(tablePanelMain);
            Name = "LicenceEntry";
            tablePanelMain.ResumeLayout(false);
            tablePanelMain.PerformLayout();
            flowPanelLeft.ResumeLayout(false);
            flowPanelLeft.PerformLayout();
            flowPanelRight.ResumeLayout(false);
            ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblNameValue;
        private System.Windows.Forms.Button btnAcquire;
        private System.Windows.Forms.Button btnRelease;
        private System.Windows.Forms.Label lblStatusValue;
        private System.Windows.Forms.ImageList imageListIcon;
        private System.Windows.Forms.TableLayoutPanel tablePanelMain;
        private System.Windows.Forms.FlowLayoutPanel flowPanelLeft;
        private System.Windows.Forms.FlowLayoutPanel flowPanelRight;
    }
}
