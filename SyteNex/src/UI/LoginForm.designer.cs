using SyteNex.Resources;

namespace SyteNex.UI
{
    partial class LoginForm
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblMail;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox picShowPass;
        private System.Windows.Forms.ImageList imageListPassword;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            txtPassword = new System.Windows.Forms.TextBox();
            lblPassword = new System.Windows.Forms.Label();
            btnLogin = new System.Windows.Forms.Button();
            txtUser = new System.Windows.Forms.TextBox();
            lblMail = new System.Windows.Forms.Label();
            btnReset = new System.Windows.Forms.Button();
            lblError = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            picShowPass = new System.Windows.Forms.PictureBox();
            imageListPassword = new System.Windows.Forms.ImageList(components);
            panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picShowPass).BeginInit();
            SuspendLayout();
            // 
            // txtPassword
            // 
            txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(txtPassword, "txtPassword");
            txtPassword.Name = "txtPassword";
            txtPassword.UseSystemPasswordChar = true;
            // 
            // lblPassword
            // 
            resources.ApplyResources(lblPassword, "lblPassword");
            lblPassword.ForeColor = System.Drawing.Color.Gray;
            lblPassword.Name = "lblPassword";
            // 
            // btnLogin
            // 
            btnLogin.BackColor = System.Drawing.Color.FromArgb(22, 82, 161);
            btnLogin.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(22, 82, 161);
            resources.ApplyResources(btnLogin, "btnLogin");
            btnLogin.ForeColor = System.Drawing.Color.White;
            btnLogin.Name = "btnLogin";
            btnLogin.UseVisualStyleBackColor = false;
            btnLogin.Click += btnLogin_Click;
            // 
            // txtUser
            // 
            txtUser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(txtUser, "txtUser");
            txtUser.Name = "txtUser";
            // 
            // lblMail
            // 
            resources.ApplyResources(lblMail, "lblMail");
            lblMail.ForeColor = System.Drawing.Color.Gray;
            lblMail.Name = "lblMail";
            // 
            // btnReset
            // 
            btnReset.BackColor = System.Drawing.Color.Transparent;
            btnReset.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(22, 82, 161);
            resources.ApplyResources(btnReset, "btnReset");
            btnReset.ForeColor = System.Drawing.Color.FromArgb(22, 82, 161);
            btnReset.Name = "btnReset";
            btnReset.UseVisualStyleBackColor = false;
            btnReset.Click += btnReset_Click;
            // 
            // lblError
            // 
            lblError.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(lblError, "lblError");
            lblError.Name = "lblError";
            // 
            // panel2
            // 
            panel2.Controls.Add(picShowPass);
            panel2.Controls.Add(lblMail);
            panel2.Controls.Add(btnLogin);
            panel2.Controls.Add(btnReset);
            panel2.Controls.Add(txtPassword);
            panel2.Controls.Add(txtUser);
            panel2.Controls.Add(lblPassword);
            panel2.Controls.Add(lblError);
            resources.ApplyResources(panel2, "panel2");
            panel2.Name = "panel2";
            // 
            // picShowPass
            // 
            picShowPass.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(picShowPass, "picShowPass");
            picShowPass.Name = "picShowPass";
            picShowPass.TabStop = false;
            picShowPass.Click += picShowPass_Click;
            // 
            // imageListPassword
            // 
            imageListPassword.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            imageListPassword.ImageStream = ((System.Windows.Forms.ImageListStreamer)resources.GetObject("imageListPassword.ImageStream"));
            imageListPassword.TransparentColor = System.Drawing.Color.Transparent;
            imageListPassword.Images.SetKeyName(0, "hide.png");
            imageListPassword.Images.SetKeyName(1, "eye.png");
            // 
            // LoginForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            Controls.Add(panel2);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LoginForm";
            ShowIcon = false;
            TopMost = true;
            FormClosing += LoginForm_FormClosing;
            Shown += LoginForm_Shown;
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picShowPass).EndInit();
            ResumeLayout(false);
        }

        #endregion

    }
}
