/*
 * Shows one licence row, for the main software or one of its modules, with a name, a status label
 * and Acquire/Release buttons. The owning LicenseManagerForm fills the row through
 * SetEntryForSoftware or SetEntryForModule. Those calls store the id, the name and the row kind in
 * fields. The click handlers later pass these back to the form's Acquire or Release, after a
 * Yes/No confirmation. Whether the status and buttons show follows
 * LicenseManager.ApplicationModel.Logged, which is read again each time a row is set.
 */
using SyteNex.Resources;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SyteNex.UI
{
    public partial class LicenceEntry : UserControl
    {
        /// <summary>
        /// Set by SetEntryGeneric and read by the click handlers; id is passed only on release,
        /// name on both acquire and release.
        /// </summary>
        private string id;
        private string name;
        private bool isActive;
        private bool isMainSoftware = true;
        private LicenseManagerForm parent;

        string textAttivo = "Attivo";
        string textNonAttivo = "Non attivo";
        string textBtnAttiva = "Attiva";
        string textBtnRilascia = "Rilascia";
        string textBtnNonDisponibile = "Non disponibile";

        Color btnEnabledBackColor = Color.FromArgb(255, 22, 82, 161); 
        Color btnDisabledBackColor = Color.FromArgb(255, 204, 204, 204); 

        Color enabledForeColor = Color.Yellow;
        Color disabledForeColor = Color.Yellow;

        Color activeForeColor = Color.FromArgb(255, 0, 170, 99);
        Color inActiveForeColor = Color.FromArgb(255, 204, 204, 204);

        /// <summary>
        /// InitializeComponent must run before the Visible lines because it creates the buttons;
        /// until a Set method runs, both buttons show whenever the user is logged in.
        /// </summary>
        internal LicenceEntry(LicenseManagerForm parent)
        {
            this.parent = parent;
            InitializeComponent();
            this.textAttivo = ResourceLicenceEntry.Attivo;
            this.textNonAttivo = ResourceLicenceEntry.Non_attivo;
            this.textBtnAttiva = ResourceLicenceEntry.Attiva;
            this.textBtnRilascia = ResourceLicenceEntry.Rilascia;
            this.textBtnNonDisponibile = ResourceLicenceEntry.Non_disponibile;

            this.btnAcquire.Visible = LicenseManager.ApplicationModel.Logged;
            this.btnRelease.Visible = LicenseManager.ApplicationModel.Logged;
        }

        public void SetEntryForSoftware(string id, string name, bool active, int available, int total)
        {
            // The second active fills the isMainActive slot, which has no effect here because the
            // module guard in SetEntryGeneric applies only when isMainSoftware is false.
            SetEntryGeneric(true, id, name, active, active, available, total);
        }

        public void SetEntryForModule(string id, string name, bool active, bool isMainActive, int available, int total)
        {
            SetEntryGeneric(false, id, name, active, isMainActive, available, total);
        }

        private void SetEntryGeneric(bool isMainSoftware, string id, string name, bool active, bool isMainActive, int available, int total)
        {
            this.id = id;
            this.name = name;
            this.isActive = active;
            this.isMainSoftware = isMainSoftware;

            lblNameValue.Text = name;
            lblStatusValue.Text = active ? "(" + textAttivo + ")" : "(" + textNonAttivo + ")";
            lblStatusValue.ForeColor = active ? activeForeColor : inActiveForeColor;
            lblStatusValue.Visible = LicenseManager.ApplicationModel.Logged;

            // With total 5 and available 2 the button reads "Attiva (2/5)"; with total 0 it reads
            // "Non disponibile (0/0)", and it is still enabled unless available is 0 and the user
            // is logged in.
            btnAcquire.Text = total > 0 ? $"{textBtnAttiva} ({available}/{total})" : $"{textBtnNonDisponibile} ({available}/{total})";
            btnRelease.Text = $"{textBtnRilascia} ({available}/{total})";

            // A module whose main software is not active gets no buttons; the early return also
            // skips the font and Enabled updates below, so those keep whatever an earlier call
            // set.
            if (!isMainActive && !isMainSoftware)
            {
                btnRelease.Visible = false;
                btnAcquire.Visible = false;
                return;
            }

            if (active)
            {
                btnAcquire.Visible = false;
                btnRelease.Visible = LicenseManager.ApplicationModel.Logged;
                return;
            }

            btnAcquire.Visible = LicenseManager.ApplicationModel.Logged;
            btnRelease.Visible = false;
            // Fonts are rebuilt from the current font on every call, so a strikeout set here is
            // cleared by the Regular branch when the same row is refreshed with stock available.
            if (available == 0 && LicenseManager.ApplicationModel.Logged)
            {
                lblNameValue.Font = new Font(lblNameValue.Font, FontStyle.Strikeout);
                lblStatusValue.Font = new Font(lblStatusValue.Font, FontStyle.Strikeout);
                btnAcquire.Enabled = false;
                btnAcquire.BackColor = btnDisabledBackColor;
            }
            else
            {
                lblNameValue.Font = new Font(lblNameValue.Font, FontStyle.Regular);
                lblStatusValue.Font = new Font(lblStatusValue.Font, FontStyle.Regular);
                btnAcquire.Enabled = true;
                btnAcquire.BackColor = btnEnabledBackColor;
            }
        }

        private void btnAcquire_Click(object sender, EventArgs e)
        {
            var txt = string.Format(ResourceLicenceEntry.Vuoi_attivare, name);
            if (MessageBox.Show(this, txt, ResourceLicenceEntry.Acquisisci_licenza, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                parent.Acquire(name, isMainSoftware);
            }
        }

        private void btnRelease_Click(object sender, EventArgs e)
        {
            var txt = string.Format(ResourceLicenceEntry.Confermi_disattivazione, name);
            if (isMainSoftware)
            {
                // Only a main-software release appends the Confermi_avviso warning on a new line.
                txt += Environment.NewLine + ResourceLicenceEntry.Confermi_avviso;
            }
            if (MessageBox.Show(this, txt, ResourceLicenceEntry.Disattiva_licenza, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                parent.Release(id, name, isMainSoftware);
            }
        }
    }
}
