/*
 * Collects mail and password in a dialog, logs in through ServiceLocator's remote service, and
 * keeps the token and mail for the caller. A successful login stores the token and mail, sets
 * isLoggedIn and closes with DialogResult.OK; callers read the results through the getters after
 * the dialog returns. An AppException leaves the dialog open and shows a localized message chosen
 * by its code. Reset password checks the typed mail and hands the request to LicenseManager.
 * Closing through CloseForm sets isClosing first, so the FormClosing handler keeps the chosen
 * DialogResult instead of forcing Cancel.
 */
using SyteNex.Model;
using SyteNex.Remote.Response;
using SyteNex.Service;
using SyteNex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SyteNex.UI
{
    public partial class LoginForm : Form
    {
        /// <summary>
        /// Set by CloseForm so LoginForm_FormClosing can tell a close it started from one started
        /// by the user.
        /// </summary>
        private bool isClosing = false;
        private string token = string.Empty;
        private string mail = string.Empty;
        private bool isLoggedIn = false;
        private string secret = string.Empty;

        public LoginForm()
        {
            InitializeComponent();
            // Image 0 goes with the masked password, since the designer starts txtPassword with
            // UseSystemPasswordChar true. picShowPass_Click keeps this pairing.
            picShowPass.Image = imageListPassword.Images[0];
            lblMail.Text = Resources.ResourceLoginForm.Mail;
            lblPassword.Text = Resources.ResourceLoginForm.Password;
            btnReset.Text = Resources.ResourceLoginForm.Reset_password;
            btnLogin.Text = Resources.ResourceLoginForm.Login;
        }

        public string GetToken()
        {
            return token;
        }

        public string GetMail()
        {
            return mail;
        }

        public bool IsLoggedIn()
        {
            return isLoggedIn;
        }

        public string GetSecret()
        {
            return secret;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            var u = txtUser.Text;
            var p = txtPassword.Text;

            // Empty fields stop the attempt before any server call.
            if(string.IsNullOrEmpty(u) || string.IsNullOrEmpty(p))
            {
                MessageBox.Show(this, Resources.ResourceLoginForm.Inserire_mail_e_password, Resources.ResourceLoginForm.Attenzione, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var remoteService = ServiceLocator.Instance.RemoteService;
            // Cleared before the call so a failed attempt leaves the form reporting not logged in.
            this.isLoggedIn = false;
            var errorMessage = string.Empty;
            lblError.Text = errorMessage;
            lblError.Visible = false;

            try
            {
                LoginResponse loginResponse = remoteService.Login(u, p);
                if (loginResponse.Success)
                {
                    this.token = loginResponse.Token;
                    this.mail = u;
                    this.isLoggedIn = true;
                }
                else
                {
                    // If ManageResponseError returns without throwing, control reaches the OK
                    // result below while isLoggedIn stays false. Callers must therefore check
                    // IsLoggedIn, not only the dialog result.
                    LicenseManager.ManageResponseError(loginResponse.Code, loginResponse.Message);
                }
            }
            catch (AppException ex)
            {
                Console.WriteLine(ex.Message);
                errorMessage = ex.Message;
                // Known codes replace the exception text with a localized message; for example,
                // -1007 shows the wrong-credentials text. Any other code shows ex.Message as it
                // is.
                switch (ex.Code)
                {
                    case -2001: errorMessage = Resources.ResourceLoginForm.Errore_di_comunicazione_col_server; break;
                    case -1007: errorMessage = Resources.ResourceLoginForm.Credenziali_errate; break;
                    case -1003: errorMessage = Resources.ResourceLoginForm.Utente_non_valido; break;
                    default:
                        break;
                }
                lblError.Visible = true;
                lblError.Text = errorMessage;
                MessageBox.Show(this, errorMessage, Resources.ResourceLoginForm.Errore, MessageBoxButtons.OK, MessageBoxIcon.Error); ;
                // Returning keeps the dialog open so the user can retry.
                return;
            }
            // The result is set before CloseForm so FormClosing sees isClosing and keeps OK.
            this.DialogResult = DialogResult.OK;
            CloseForm();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            var mail = txtUser.Text;
            // The empty check comes first, so IsValidEmail only sees non-empty text.
            if (string.IsNullOrEmpty(mail) || !GenericUtils.IsValidEmail(mail))
            {
                var text = Resources.ResourceLoginForm.Inserire_un_indirizzo_mail_valido;
                MessageBox.Show(this, text, Resources.ResourceLoginForm.Errore, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var errorMessages = new List<string>();
            // LicenseManager adds its messages to errorMessages; on failure they are shown one per
            // line.
            var b = LicenseManager.ResetPassword(mail, ref errorMessages);
            if (b)
            {
                var text = Resources.ResourceLoginForm.Richiesta_inoltrata;
                MessageBox.Show(this, text, Resources.ResourceLoginForm.Reset_password, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var e2 = string.Join(Environment.NewLine, errorMessages);
            MessageBox.Show(this, e2, Resources.ResourceLoginForm.Errore, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            CloseForm();
        }

        /// <summary>
        /// A close not started by CloseForm, such as the window's close box, is turned into a
        /// Cancel result.
        /// </summary>
        private void LoginForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.isClosing)
            {
                this.DialogResult = DialogResult.Cancel;
                CloseForm();
            }
        }

        private void CloseForm()
        {
            this.isClosing = true;
            Close();
        }

        private void LoginForm_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles between masked and visible text, switching to image 1 when unmasked and back to
        /// image 0 when masked.
        /// </summary>
        private void picShowPass_Click(object sender, EventArgs e)
        {
            if (txtPassword.UseSystemPasswordChar == true)
            {
                picShowPass.Image = imageListPassword.Images[1];
                txtPassword.UseSystemPasswordChar = false;
            }
            else
            {
                picShowPass.Image = imageListPassword.Images[0];
                txtPassword.UseSystemPasswordChar = true;
            }
        }
    }
}
