/*
 * Dialog that shows the proxy's current URL. On confirm it writes the trimmed text to the
 * program's config file and to the live proxy passed in, so both current and later proxies use it.
 * Cancel or Escape closes it without changes.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace Calvenix {
	/// <summary>
	/// Okno na nastavenie URL servera; nova URL sa ulozi do Administracia.exe.config.
	/// </summary>
	public class NastavenieServera : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbxUrl;
		private System.Windows.Forms.Button btnPotvrd;
		private System.Windows.Forms.Button btnZrus;

		/// <summary>
		/// Proxy owned by the caller. Setting its Url makes the new address take effect without
		/// building a new proxy.
		/// </summary>
		CalvenixServis.CalvenixServis servis;

		public NastavenieServera(CalvenixServis.CalvenixServis servis) {
			InitializeComponent();
			this.servis = servis;
			tbxUrl.Text = servis.Url;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.tbxUrl = new System.Windows.Forms.TextBox();
            this.btnPotvrd = new System.Windows.Forms.Button();
            this.btnZrus = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "URL servera";
            // 
            // tbxUrl
            // 
            this.tbxUrl.Location = new System.Drawing.Point(88, 12);
            this.tbxUrl.Name = "tbxUrl";
            this.tbxUrl.Size = new System.Drawing.Size(330, 20);
            this.tbxUrl.TabIndex = 1;
            // 
            // btnPotvrd
            // 
            this.btnPotvrd.Location = new System.Drawing.Point(180, 45);
            this.btnPotvrd.Name = "btnPotvrd";
            this.btnPotvrd.Size = new System.Drawing.Size(116, 23);
            this.btnPotvrd.TabIndex = 2;
            this.btnPotvrd.Text = "Potvrdiť";
            this.btnPotvrd.UseVisualStyleBackColor = true;
            this.btnPotvrd.Click += new System.EventHandler(this.btnPotvrdClick);
            // 
            // btnZrus
            // 
            this.btnZrus.Location = new System.Drawing.Point(302, 45);
            this.btnZrus.Name = "btnZrus";
            this.btnZrus.Size = new System.Drawing.Size(116, 23);
            this.btnZrus.TabIndex = 3;
            this.btnZrus.Text = "Zrušiť";
            this.btnZrus.UseVisualStyleBackColor = true;
            this.btnZrus.Click += new System.EventHandler(this.btnZrusClick);
            // 
            // NastavenieServera
            // 
            this.AcceptButton = this.btnPotvrd;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnZrus;
            this.ClientSize = new System.Drawing.Size(430, 80);
            this.Controls.Add(this.btnZrus);
            this.Controls.Add(this.btnPotvrd);
            this.Controls.Add(this.tbxUrl);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NastavenieServera";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Nastavenie URL servera";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		void btnPotvrdClick(object sender, EventArgs e) {
			string url = tbxUrl.Text.Trim();
			// The config is opened afresh and only modified sections are saved. The key must
			// already exist, because the indexer result is used directly.
			Configuration konfiguracia = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			konfiguracia.AppSettings.Settings[CalvenixServis.CalvenixServis.KlucUrl].Value = url;
			konfiguracia.Save(ConfigurationSaveMode.Modified);
			servis.Url = url;
			MessageBox.Show(this, "URL servera bola zmenená.", "Nastavenie URL servera", MessageBoxButtons.OK);
			this.Close();
		}

		void btnZrusClick(object sender, EventArgs e) {
			this.Close();
		}
	}
}
