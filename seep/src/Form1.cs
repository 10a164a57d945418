using System;
using System.Drawing;
using System.Windows.Forms;

namespace seep
{
    /// <summary>
    /// Progress window shown while Mesh.seepage runs; Label1 shows the current phase.
    /// </summary>
    public class Form1 : Form
    {
        public Label Label1;

        public Form1()
        {
            InitializeComponent();
        }

        // Where Windows Forms can't load USER32 (as on Linux), the form is left half built and its finalizer must not end
        // the process.
        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
            }
            catch (TypeInitializationException) when (!disposing)
            {
            }
        }

        private void InitializeComponent()
        {
            this.Label1 = new Label();
            this.SuspendLayout();
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(12, 20);
            this.Label1.Name = "Label1";
            this.ClientSize = new Size(320, 60);
            this.Controls.Add(this.Label1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "Form1";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Seepage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
