/*
 * Shows and changes the licence state held in the shared LicenseManager.ApplicationModel: whether
 * the user is logged in, the main software entry and its modules. Every action (login, disconnect,
 * acquire, release, token check) first changes that shared model through LicenseManager or
 * LoginForm and then calls UpdateUI, which rebuilds the entries and toggles controls from the
 * model, so the model alone decides what is displayed. On Shown the form draws the stored state
 * and then checks the saved token; every close goes through CloseForm, so the status is no longer
 * Undefined once the form is gone.
 */
using SyteNex.Dto;
using SyteNex.Model;
using SyteNex.UI;
using SyteNex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SyteNex
{
    internal partial class LicenseManagerForm : Form
    {
        /// <summary>
        /// Set by CloseForm just before Close(); the FormClosing handler checks it so that a close
        /// started by CloseForm does not enter CloseForm again, while a close from the title bar
        /// still passes through CloseForm once.
        /// </summary>
        private bool isClosing = false;

        /// <summary>
        /// Captions set here replace the texts the designer resources applied, so visible wording
        /// comes from ResourceLicenseManagerForm.
        /// </summary>
        internal LicenseManagerForm()
        {
            InitializeComponent();
            lblStatusMessage.Text = Resources.ResourceLicenseManagerForm.Accedi_per_gestire;
            lblStatusMessageLogged.Text = Resources.ResourceLicenseManagerForm.Accesso_effettuato; ;
            btnDisconnect.Text = Resources.ResourceLicenseManagerForm.Disconnetti; ;
            btnLogin.Text = Resources.ResourceLicenseManagerForm.Login; ;
            btnOk.Text = Resources.ResourceLicenseManagerForm.Ok; ;
            groupBoxSoftware.Text = Resources.ResourceLicenseManagerForm.Software; ;
            groupBoxModuli.Text = Resources.ResourceLicenseManagerForm.Moduli; ;
            Text = Resources.ResourceLicenseManagerForm.License_manager; ;
        }

        /// <summary>
        /// Asks LicenseManager to take a licence for the named item; on failure the messages it
        /// collected are shown one per line. The panel is redrawn either way, so the display always
        /// follows the model after the attempt.
        /// </summary>
        public void Acquire(string nome, bool mainSoftware)
        {
            var errorMessages = new List<string>();

            if (!LicenseManager.Acquire(nome, mainSoftware, ref errorMessages))
            {
                var message = string.Join(Environment.NewLine, errorMessages);
                MessageBox.Show(this, message, Resources.ResourceLoginForm.Errore, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            UpdateUI(LicenseManager.ApplicationModel);
        }

        /// <summary>
        /// Mirror of Acquire: returns the licence identified by id, reports collected errors one
        /// per line and always redraws from the model.
        /// </summary>
        public void Release(string id, string nome, bool mainSoftware)
        {
            var errorMessages = new List<string>();

            if (!LicenseManager.Release(id, nome, mainSoftware, ref errorMessages))
            {
                var message = string.Join(Environment.NewLine, errorMessages);
                MessageBox.Show(this, message, Resources.ResourceLoginForm.Errore, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            UpdateUI(LicenseManager.ApplicationModel);
        }

        private void PerformTokenLogin()
        {
            try
            {
                // A missing mail or token marks the model Unauthorized without contacting
                // LicenseManager.
                if (string.IsNullOrEmpty(LicenseManager.ApplicationModel.Mail))
                {
                    LicenseManager.ApplicationModel.Status = Status.Unauthorized;
                }
                else if (string.IsNullOrEmpty(LicenseManager.ApplicationModel.Token))
                {
                    LicenseManager.ApplicationModel.Status = Status.Unauthorized;
                }
                else if (string.IsNullOrEmpty(LicenseManager.ApplicationModel.Token))
                {
                    LicenseManager.ApplicationModel.Status = Status.Unauthorized;
                }
                else
                {
                    // Only a token that passes CheckToken is refreshed and shown at once;
                    // LogicUtils then decides separately whether the full automatic token login
                    // runs.
                    if (LicenseManager.CheckToken(LicenseManager.ApplicationModel.Token))
                    {
                        LicenseManager.CheckRefresh(LicenseManager.ApplicationModel.Token);
                        UpdateUI(LicenseManager.ApplicationModel);
                    }

                    if (LogicUtils.CanProceedWithAutomaticLicenceCheck(LicenseManager.ApplicationModel))
                    {
                        LicenseManager.PerformTokenLogin();
                    }
                }


            }
            catch (Model.AppException ex)
            {
                // For these two codes the status becomes TemporaryAuthorized only while the
                // offline limit has not expired; otherwise the status stays as it was and nothing
                // is shown. Any other AppException is shown to the user, and exceptions of other
                // types are not caught here.
                if (ex.Code == -2001 || ex.Code == -2002)
                {
                    var expired = LogicUtils.CheckTemporaryOfflineLimitExpiration(LicenseManager.ApplicationModel);
                    if (!expired)
                        LicenseManager.ApplicationModel.Status = Status.TemporaryAuthorized;
                }
                else
                {
                    Console.WriteLine(ex.Message);
                    var message = ex.Message;
                    MessageBox.Show(this, message, Resources.ResourceLicenseManagerForm.Errore, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }

            // Runs after success and after a handled error alike, so the form reflects whatever
            // status the check left.
            UpdateUI(LicenseManager.ApplicationModel);
        }

        /// <summary>
        /// The Logged flag picks between the logged-in and logged-out layouts; the
        /// TemporaryAuthorized block below must stay after that choice because it overrides it.
        /// </summary>
        private void UpdateUI(ApplicationModel applicationModel)
        {
            BuildLicenseUI();

            if (applicationModel.Logged)
            {
                groupBoxSoftware.Enabled = true;
                groupBoxModuli.Enabled = true;
                lblStatusMessage.Visible = false;
                lblStatusMessageLogged.Visible = true;
                lblStatus.Text = string.Empty;
                lblMail.Text = applicationModel.Mail;
                lblMail.Visible = true;

                btnLogin.Visible = false;
                btnDisconnect.Visible = true;
            }
            else
            {
                groupBoxSoftware.Enabled = false;
                groupBoxModuli.Enabled = false;
                lblStatusMessage.Visible = true;
                lblStatusMessageLogged.Visible = false;
                lblStatus.Text = string.Empty;
                lblMail.Text = string.Empty;
                lblMail.Visible = false;
                btnLogin.Visible = true;
                btnDisconnect.Visible = false;
            }

            // Example: Logged true with Status TemporaryAuthorized shows the mail and the
            // disconnect button, but both group boxes stay disabled and lblStatus carries the
            // offline notice.
            if (applicationModel.Status == Status.TemporaryAuthorized)
            {
                groupBoxSoftware.Enabled = false;
                groupBoxModuli.Enabled = false;
                lblStatus.Text = string.Format(Resources.ResourceLicenseManagerForm.No_accesso_temporaneamente_attivo, Environment.NewLine);
                btnLogin.Text = Resources.ResourceLicenseManagerForm.Login;
                lblMail.Text = applicationModel.Mail;
            }
        }

        /// <summary>
        /// Clears and recreates every entry on each call, so repeated UpdateUI calls never pile up
        /// controls; both Authorized and TemporaryAuthorized count as authorized.
        /// </summary>
        private void BuildLicenseUI()
        {

            tableApplication.Controls.Clear();
            flowLayout.Controls.Clear();

            var isAuthorized = LicenseManager.ApplicationModel.Status == Status.Authorized || LicenseManager.ApplicationModel.Status == Status.TemporaryAuthorized;

            var licenceEntry = new LicenceEntry(this);
            licenceEntry.SetEntryForSoftware(LicenseManager.ApplicationModel.LicenseId, LicenseManager.ApplicationModel.Software.Name, isAuthorized, LicenseManager.ApplicationModel.Available, LicenseManager.ApplicationModel.Total);
            licenceEntry.Anchor = AnchorStyles.Left;
            tableApplication.Controls.Add(licenceEntry);

            List<ModuleData> list = new List<ModuleData>(LicenseManager.ApplicationModel.Moduli);
            // Puts modules with a non-empty Id first: [A without Id, B with Id] becomes [B, A].
            // The comparer returns 0 inside each group and List.Sort is not stable, so order
            // within a group may change.
            list.Sort((ModuleData t1, ModuleData t2) =>
            {
                bool flag = !string.IsNullOrEmpty(t1.Id);
                bool flag2 = !string.IsNullOrEmpty(t2.Id);
                return (!flag && flag2) ? 1 : ((flag && !flag2) ? (-1) : 0);
            }
            );

            foreach (ModuleData moduleData in list)
            {
                // A module shows as licensed only when it has an Id and the application is
                // authorized, so under Unauthorized every module shows as unlicensed.
                var isLicensed = !string.IsNullOrEmpty(moduleData.Id) && isAuthorized;

                var licenceEntry2 = new LicenceEntry(this);
                licenceEntry2.SetEntryForModule(moduleData.Id, moduleData.Name, isLicensed, isAuthorized, moduleData.Available, moduleData.Total);
                flowLayout.Controls.Add(licenceEntry2);
                licenceEntry2.Anchor = AnchorStyles.None;
            }
        }

        private void CloseForm()
        {
            // An Undefined status is turned into Unauthorized so the form never closes while the
            // status is still Undefined.
            if (LicenseManager.ApplicationModel.Status == Status.Undefined)
            {
                // chiusura forzata
                LicenseManager.ApplicationModel.Status = Status.Unauthorized;
            }
            isClosing = true;
            Close();
        }

        private void Login()
        {
            UpdateUI(LicenseManager.ApplicationModel);

            // The dialog is modal; the model is changed only when it returns OK.
            var form = new LoginForm();
            var diologResult = form.ShowDialog();

            if (diologResult == DialogResult.OK)
            {
                var token = form.GetToken();
                var mail = form.GetMail();
                var isLogged = form.IsLoggedIn();

                LicenseManager.ApplicationModel.Token = token;
                LicenseManager.ApplicationModel.Mail = mail;
                LicenseManager.ApplicationModel.Logged = isLogged;

                // Credentials are written to the registry before the token check, so they are kept
                // even if PerformTokenLogin then fails.
                RegistryManager.Instance.UpdateRegistry(LicenseManager.ApplicationModel);

                UpdateUI(LicenseManager.ApplicationModel);

                PerformTokenLogin();
            }

            // Also runs when the dialog is cancelled, redrawing the form from the unchanged model.
            UpdateUI(LicenseManager.ApplicationModel);
        }

        private void Disconnect()
        {
            var message = string.Format(Resources.ResourceLicenseManagerForm.Disconnessione_conferma, Environment.NewLine);
            // Logout happens only on an explicit Yes; No leaves the model and the form as they
            // are.
            var response = MessageBox.Show(this, message, Resources.ResourceLicenseManagerForm.Disconnessione, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
            if (response == DialogResult.Yes)
            {
                LicenseManager.Logout();
                UpdateUI(LicenseManager.ApplicationModel);
            }
        }



        #region Events

        private void btnLogin_Click(object sender, EventArgs e)
        {
            Login();

        }

        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            // When CheckDisconnect refuses, an error is shown and the confirmation dialog is never
            // reached.
            if (!LicenseManager.CheckDisconnect())
            {
                var message = Resources.ResourceLicenseManagerForm.Disconnessione_bloccata;
                MessageBox.Show(this, message, Resources.ResourceLicenseManagerForm.Errore, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                Disconnect();
            }
        }

        private void LicenseManagerForm_Shown(object sender, EventArgs e)
        {
            // The stored state is drawn before the token check, so the form shows content while
            // the check runs.
            UpdateUI(LicenseManager.ApplicationModel);
            PerformTokenLogin();

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            CloseForm();
        }


        private void LicenseManagerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!isClosing)
                CloseForm();
        }

        #endregion

    }
}
