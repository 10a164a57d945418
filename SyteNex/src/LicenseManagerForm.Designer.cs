namespace SyteNex
{
    partial class LicenseManagerForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseManagerForm));
            this.btnLogin = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.groupBoxSoftware = new System.Windows.Forms.GroupBox();
            this.tableApplication = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxModuli = new System.Windows.Forms.GroupBox();
            this.panelTable = new System.Windows.Forms.Panel();
            this.flowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.lblStatusMessage = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.panelMain = new System.Windows.Forms.Panel();
            this.btnDisconnect = new System.Windows.Forms.Button();
            this.lblMail = new System.Windows.Forms.Label();
            this.lblStatusMessageLogged = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.groupBoxSoftware.SuspendLayout();
            this.groupBoxModuli.SuspendLayout();
            this.panelTable.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnLogin
            // 
            this.btnLogin.BackColor = System.Drawing.Color.FromArgb(22, 82, 161);
            this.btnLogin.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(22, 82, 161);
            resources.ApplyResources(this.btnLogin, "btnLogin");
            this.btnLogin.ForeColor = System.Drawing.Color.White;
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.UseVisualStyleBackColor = false;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.BackColor = System.Drawing.Color.White;
            this.btnOk.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(22, 82, 161);
            this.btnOk.ForeColor = System.Drawing.Color.FromArgb(22, 82, 161);
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBoxSoftware
            // 
            this.groupBoxSoftware.Controls.Add(this.tableApplication);
            resources.ApplyResources(this.groupBoxSoftware, "groupBoxSoftware");
            this.groupBoxSoftware.Name = "groupBoxSoftware";
            this.groupBoxSoftware.TabStop = false;
            // 
            // tableApplication
            // 
            resources.ApplyResources(this.tableApplication, "tableApplication");
            this.tableApplication.Name = "tableApplication";
            // 
            // groupBoxModuli
            // 
            this.groupBoxModuli.Controls.Add(this.panelTable);
            resources.ApplyResources(this.groupBoxModuli, "groupBoxModuli");
            this.groupBoxModuli.Name = "groupBoxModuli";
            this.groupBoxModuli.TabStop = false;
            // 
            // panelTable
            // 
            resources.ApplyResources(this.panelTable, "panelTable");
            this.panelTable.Controls.Add(this.flowLayout);
            this.panelTable.Name = "panelTable";
            // 
            // flowLayout
            // 
            resources.ApplyResources(this.flowLayout, "flowLayout");
            this.flowLayout.Name = "flowLayout";
            // 
            // lblStatusMessage
            // 
            resources.ApplyResources(this.lblStatusMessage, "lblStatusMessage");
            this.lblStatusMessage.ForeColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.lblStatusMessage.Name = "lblStatusMessage";
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.ForeColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.lblStatus.Name = "lblStatus";
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.btnDisconnect);
            this.panelMain.Controls.Add(this.lblMail);
            this.panelMain.Controls.Add(this.btnOk);
            this.panelMain.Controls.Add(this.lblStatus);
            this.panelMain.Controls.Add(this.btnLogin);
            this.panelMain.Controls.Add(this.groupBoxSoftware);
            this.panelMain.Controls.Add(this.groupBoxModuli);
            this.panelMain.Controls.Add(this.lblStatusMessageLogged);
            this.panelMain.Controls.Add(this.lblStatusMessage);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.BackColor = System.Drawing.Color.White;
            this.btnDisconnect.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(22, 82, 161);
            resources.ApplyResources(this.btnDisconnect, "btnDisconnect");
            this.btnDisconnect.ForeColor = System.Drawing.Color.FromArgb(22, 82, 161);
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.UseVisualStyleBackColor = false;
            this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
            // 
            // lblMail
            // 
            resources.ApplyResources(this.lblMail, "lblMail");
            this.lblMail.ForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
            this.lblMail.Name = "lblMail";
            // 
            // lblStatusMessageLogged
            // 
            resources.ApplyResources(this.lblStatusMessageLogged, "lblStatusMessageLogged");
            this.lblStatusMessageLogged.ForeColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.lblStatusMessageLogged.Name = "lblStatusMessageLogged";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panelMain, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.progressBar, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // LicenseManagerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel1);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "LicenseManagerForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LicenseManagerForm_FormClosing);
            this.Shown += new System.EventHandler(this.LicenseManagerForm_Shown);
            this.groupBoxSoftware.ResumeLayout(false);
            this.groupBoxModuli.ResumeLayout(false);
            this.panelTable.ResumeLayout(false);
            this.panelTable.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.GroupBox groupBoxSoftware;
        private System.Windows.Forms.GroupBox groupBoxModuli;
        private System.Windows.Forms.TableLayoutPanel tableApplication;
        private System.Windows.Forms.Panel panelTable;
        private System.Windows.Forms.Label lblStatusMessage;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.FlowLayoutPanel flowLayout;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label lblMail;
        private System.Windows.Forms.Button btnDisconnect;
        private System.Windows.Forms.Label lblStatusMessageLogged;
    }
}
