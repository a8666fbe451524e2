/*
 * Small always-on-top window with a marquee bar, shown while a document is uploaded. Its Close can
 * be called from any thread and switches to the window's own thread when needed.
 */
using System;
using System.Windows.Forms;

namespace Calvenix {
	/// <summary>
	/// Okno, ktore bezi na vlastnom vlakne pocas pridavania dokumentu na server.
	/// </summary>
	public class Progress : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ProgressBar progressBar1;

		public Progress(int pocet) {
			InitializeComponent();
			// ProgressBar rejects a negative Maximum, so a count of 0 or less is raised to 1; for
			// example, pocet 0 gives 1.
			this.progressBar1.Maximum = Math.Max(pocet, 1);
		}

		/// <summary>
		/// Zatvori okno na jeho vlastnom vlakne, aj ked ho zatvara ine vlakno.
		/// </summary>
		public new void Close() {
			if (this.InvokeRequired)
				this.Invoke(new MethodInvoker(base.Close));
			else
				base.Close();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(190, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Prebieha pridávanie dokumentu na server...";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(15, 40);
            this.progressBar1.MarqueeAnimationSpeed = 30;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(300, 20);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 1;
            // 
            // Progress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 75);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Progress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Pridávanie dokumentu";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
