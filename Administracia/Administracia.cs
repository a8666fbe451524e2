/*
 * Runs an administration window that calls a remote archive service through the CalvenixServis
 * proxy to add and remove users, upload documents, and search for and delete stored documents.
 * Each button handler except the menu one first replaces the shared servis field with a new proxy,
 * makes one service call, and turns connection exceptions and result codes into message boxes. An
 * upload reads the file into memory, hashes it with MD5, and shows a Progress window on a second
 * thread during the blocking call. The AutoResetEvent makes the upload wait until that window is
 * created. A search stores its results in pole and rebuilds the grid through ZapisDoTabulky, and
 * deletion reads document ids back from the hidden column in the selected rows.
 */
using Calvenix.CalvenixServis;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Web.Services;
using System.Threading;
using System.Security.Cryptography;
namespace Calvenix {
	/// <summary>
	/// Main administration window: manages user accounts, uploads documents with an MD5 checksum,
	/// and searches and deletes stored documents on the archive server.
	/// </summary>
	public class Administracia : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;
		
		private System.Windows.Forms.Label label1;
		
		private System.Windows.Forms.TextBox tbxSubor;
		
		private System.Windows.Forms.Button btnVyhladajSubor;
		private System.Windows.Forms.TextBox tbxNazov;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbxOdstranPodlaKlucoveSlova;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button btnVyhladajKlucoveSlova;
		private System.Windows.Forms.Button btnOdstranDokumenty;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox tbxAutor;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox cbxKategoria;
		private System.Windows.Forms.DataGridView tabDokumentov;
		private System.Windows.Forms.ToolTip tt;
		private GroupBox groupBox3;
		private Label label4;
		private TextBox txb_login;
		private Label Heslo;
		private MaskedTextBox txb_passwd;
		private Label label8;
		private MaskedTextBox txb_passwd2;
		private Button btn_pouz;
		private Button btnPridaj;
		private Button button1;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem nastavenieURLServeraToolStripMenuItem;

		FileInfo vstupSubor;
		/// <summary>
		/// Each handler overwrites this proxy, so the settings window opened from the menu gets
		/// whichever instance was created most recently.
		/// </summary>
		CalvenixServis.CalvenixServis servis = null;
		/// <summary>
		/// Assigned on the progress thread inside vlakno. The upload handler reads it only after
		/// prVytvoreny has been signalled.
		/// </summary>
		Progress pr;
		/// <summary>
		/// Auto-reset, so each Set releases exactly one WaitOne and the next upload waits again for
		/// its own window's Load event.
		/// </summary>
		AutoResetEvent prVytvoreny = new AutoResetEvent(false);
		/// <summary>
		/// Holds the last search result. It stays null until the first search and is also null
		/// after a query the server rejects.
		/// </summary>
		CalvenixServis.Vysledok[] pole = null;

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
        /// <summary>
        /// Builds three stacked group boxes (users, add document, search and delete) and wires
        /// their click handlers. The grid is read-only with full-row selection, so SelectedRows
        /// always yields whole rows for deletion.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxSubor = new System.Windows.Forms.TextBox();
            this.btnVyhladajSubor = new System.Windows.Forms.Button();
            this.tbxNazov = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnPridaj = new System.Windows.Forms.Button();
            this.cbxKategoria = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbxAutor = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tabDokumentov = new System.Windows.Forms.DataGridView();
            this.btnOdstranDokumenty = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.btnVyhladajKlucoveSlova = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.tbxOdstranPodlaKlucoveSlova = new System.Windows.Forms.TextBox();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.btn_pouz = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.txb_passwd2 = new System.Windows.Forms.MaskedTextBox();
            this.txb_passwd = new System.Windows.Forms.MaskedTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txb_login = new System.Windows.Forms.TextBox();
            this.Heslo = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.nastavenieURLServeraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabDokumentov)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Súbor";
            // 
            // tbxSubor
            // 
            this.tbxSubor.Location = new System.Drawing.Point(88, 31);
            this.tbxSubor.Name = "tbxSubor";
            this.tbxSubor.Size = new System.Drawing.Size(300, 20);
            this.tbxSubor.TabIndex = 1;
            // 
            // btnVyhladajSubor
            // 
            this.btnVyhladajSubor.Location = new System.Drawing.Point(395, 29);
            this.btnVyhladajSubor.Name = "btnVyhladajSubor";
            this.btnVyhladajSubor.Size = new System.Drawing.Size(116, 23);
            this.btnVyhladajSubor.TabIndex = 2;
            this.btnVyhladajSubor.Text = "Vyhľadať";
            this.btnVyhladajSubor.UseVisualStyleBackColor = true;
            this.btnVyhladajSubor.Click += new System.EventHandler(this.btnVyhladajSuborClick);
            // 
            // tbxNazov
            // 
            this.tbxNazov.Location = new System.Drawing.Point(88, 61);
            this.tbxNazov.Name = "tbxNazov";
            this.tbxNazov.Size = new System.Drawing.Size(300, 20);
            this.tbxNazov.TabIndex = 4;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnPridaj);
            this.groupBox1.Controls.Add(this.cbxKategoria);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.tbxSubor);
            this.groupBox1.Controls.Add(this.tbxAutor);
            this.groupBox1.Controls.Add(this.btnVyhladajSubor);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.tbxNazov);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(8, 148);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(519, 151);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Pridanie dokumentu";
            // 
            // btnPridaj
            // 
            this.btnPridaj.Location = new System.Drawing.Point(394, 120);
            this.btnPridaj.Name = "btnPridaj";
            this.btnPridaj.Size = new System.Drawing.Size(116, 23);
            this.btnPridaj.TabIndex = 15;
            this.btnPridaj.Text = "Pridať";
            this.btnPridaj.UseVisualStyleBackColor = true;
            this.btnPridaj.Click += new System.EventHandler(this.btnPridajClick);
            // 
            // cbxKategoria
            // 
            this.cbxKategoria.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxKategoria.FormattingEnabled = true;
            this.cbxKategoria.Location = new System.Drawing.Point(88, 120);
            this.cbxKategoria.Name = "cbxKategoria";
            this.cbxKategoria.Size = new System.Drawing.Size(204, 21);
            this.cbxKategoria.TabIndex = 14;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 120);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(52, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "Kategória";
            // 
            // tbxAutor
            // 
            this.tbxAutor.Location = new System.Drawing.Point(88, 90);
            this.tbxAutor.Name = "tbxAutor";
            this.tbxAutor.Size = new System.Drawing.Size(300, 20);
            this.tbxAutor.TabIndex = 11;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 90);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(32, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Autor";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Názov";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tabDokumentov);
            this.groupBox2.Controls.Add(this.btnOdstranDokumenty);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.btnVyhladajKlucoveSlova);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.tbxOdstranPodlaKlucoveSlova);
            this.groupBox2.Location = new System.Drawing.Point(8, 305);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(519, 327);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Odstránenie dokumentov";
            // 
            // tabDokumentov
            // 
            this.tabDokumentov.AllowUserToAddRows = false;
            this.tabDokumentov.AllowUserToDeleteRows = false;
            this.tabDokumentov.AllowUserToResizeRows = false;
            this.tabDokumentov.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.tabDokumentov.CausesValidation = false;
            this.tabDokumentov.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tabDokumentov.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.tabDokumentov.Location = new System.Drawing.Point(9, 74);
            this.tabDokumentov.Name = "tabDokumentov";
            this.tabDokumentov.ReadOnly = true;
            this.tabDokumentov.RowHeadersVisible = false;
            this.tabDokumentov.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.tabDokumentov.Size = new System.Drawing.Size(502, 214);
            this.tabDokumentov.TabIndex = 9;
            this.tabDokumentov.TabStop = false;
            // 
            // btnOdstranDokumenty
            // 
            this.btnOdstranDokumenty.Location = new System.Drawing.Point(395, 294);
            this.btnOdstranDokumenty.Name = "btnOdstranDokumenty";
            this.btnOdstranDokumenty.Size = new System.Drawing.Size(116, 23);
            this.btnOdstranDokumenty.TabIndex = 8;
            this.btnOdstranDokumenty.Text = "Odstrániť";
            this.btnOdstranDokumenty.UseVisualStyleBackColor = true;
            this.btnOdstranDokumenty.Click += new System.EventHandler(this.btnOdstranDokumentyClick);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 58);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(141, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Zoznam nájdených súborov:";
            // 
            // btnVyhladajKlucoveSlova
            // 
            this.btnVyhladajKlucoveSlova.Location = new System.Drawing.Point(394, 23);
            this.btnVyhladajKlucoveSlova.Name = "btnVyhladajKlucoveSlova";
            this.btnVyhladajKlucoveSlova.Size = new System.Drawing.Size(116, 23);
            this.btnVyhladajKlucoveSlova.TabIndex = 2;
            this.btnVyhladajKlucoveSlova.Text = "Vyhľadať";
            this.btnVyhladajKlucoveSlova.UseVisualStyleBackColor = true;
            this.btnVyhladajKlucoveSlova.Click += new System.EventHandler(this.btnVyhladajKlucoveSlovaClick);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(76, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Kľúčové slová";
            // 
            // tbxOdstranPodlaKlucoveSlova
            // 
            this.tbxOdstranPodlaKlucoveSlova.AcceptsTab = true;
            this.tbxOdstranPodlaKlucoveSlova.Location = new System.Drawing.Point(88, 26);
            this.tbxOdstranPodlaKlucoveSlova.Name = "tbxOdstranPodlaKlucoveSlova";
            this.tbxOdstranPodlaKlucoveSlova.Size = new System.Drawing.Size(300, 20);
            this.tbxOdstranPodlaKlucoveSlova.TabIndex = 0;
            this.tt.SetToolTip(this.tbxOdstranPodlaKlucoveSlova, "autor: [autor], nazov: [nazov dokumentu], kategoria: [kategoria], subor: [nazov s" +
        "uboru]");
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.button1);
            this.groupBox3.Controls.Add(this.btn_pouz);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.txb_passwd2);
            this.groupBox3.Controls.Add(this.txb_passwd);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.txb_login);
            this.groupBox3.Controls.Add(this.Heslo);
            this.groupBox3.Location = new System.Drawing.Point(8, 27);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(519, 115);
            this.groupBox3.TabIndex = 15;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Používatelia";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(395, 84);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(116, 23);
            this.button1.TabIndex = 15;
            this.button1.Text = "Ostrániť";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btn_pouz
            // 
            this.btn_pouz.Location = new System.Drawing.Point(394, 56);
            this.btn_pouz.Name = "btn_pouz";
            this.btn_pouz.Size = new System.Drawing.Size(116, 23);
            this.btn_pouz.TabIndex = 14;
            this.btn_pouz.Text = "Pridať";
            this.btn_pouz.UseVisualStyleBackColor = true;
            this.btn_pouz.Click += new System.EventHandler(this.btn_pouz_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 90);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(70, 13);
            this.label8.TabIndex = 13;
            this.label8.Text = "Heslo potvrd.";
            // 
            // txb_passwd2
            // 
            this.txb_passwd2.Location = new System.Drawing.Point(88, 87);
            this.txb_passwd2.Name = "txb_passwd2";
            this.txb_passwd2.PasswordChar = '*';
            this.txb_passwd2.Size = new System.Drawing.Size(300, 20);
            this.txb_passwd2.TabIndex = 12;
            // 
            // txb_passwd
            // 
            this.txb_passwd.Location = new System.Drawing.Point(88, 58);
            this.txb_passwd.Name = "txb_passwd";
            this.txb_passwd.PasswordChar = '*';
            this.txb_passwd.Size = new System.Drawing.Size(300, 20);
            this.txb_passwd.TabIndex = 10;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 31);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(33, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Login";
            // 
            // txb_login
            // 
            this.txb_login.Location = new System.Drawing.Point(88, 28);
            this.txb_login.Name = "txb_login";
            this.txb_login.Size = new System.Drawing.Size(300, 20);
            this.txb_login.TabIndex = 1;
            // 
            // Heslo
            // 
            this.Heslo.AutoSize = true;
            this.Heslo.Location = new System.Drawing.Point(6, 61);
            this.Heslo.Name = "Heslo";
            this.Heslo.Size = new System.Drawing.Size(34, 13);
            this.Heslo.TabIndex = 9;
            this.Heslo.Text = "Heslo";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nastavenieURLServeraToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(533, 24);
            this.menuStrip1.TabIndex = 16;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // nastavenieURLServeraToolStripMenuItem
            // 
            this.nastavenieURLServeraToolStripMenuItem.Name = "nastavenieURLServeraToolStripMenuItem";
            this.nastavenieURLServeraToolStripMenuItem.Size = new System.Drawing.Size(135, 20);
            this.nastavenieURLServeraToolStripMenuItem.Text = "Nastavenie URL servera";
            this.nastavenieURLServeraToolStripMenuItem.Click += new System.EventHandler(this.nastavenieURLServeraToolStripMenuItem_Click);
            // 
            // Administracia
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(533, 639);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Administracia";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Administrácia";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabDokumentov)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		/// <summary>
		/// InitializeComponent must run first, because VyplnComboBox fills cbxKategoria, which is
		/// created there.
		/// </summary>
		public Administracia() {
			InitializeComponent();
			VyplnComboBox();
			servis = new CalvenixServis.CalvenixServis();
		}

		/// <summary>
		/// Validates the three user fields locally before making any network call, so a mismatch or
		/// a blank field never reaches the server.
		/// </summary>
		void btn_pouz_Click(object sender, EventArgs e) {
			string log = txb_login.Text;
			string pas1 = txb_passwd.Text;
			string pas2 = txb_passwd2.Text;
			servis = new CalvenixServis.CalvenixServis();

			// Equality is checked first. Two empty passwords pass this check and are then caught
			// by the empty-field test below.
			if (!pas1.Equals(pas2)) {
				MessageBox.Show(this, "Nerovnosť hesiel.", "Chyba!", MessageBoxButtons.OK);
				return;
			}
			if (log.Equals("") || pas1.Equals("") || pas2.Equals("")) {
				MessageBox.Show(this, "Musia byť vyplnené všetky polia!", "Chyba!", MessageBoxButtons.OK);
				return;
			}
			// A false result is reported as an existing login, because the service returns no
			// other failure reason.
			bool pridany;
			try {
				// Only WebException is handled here. Any other exception from the call propagates
				// out of the click handler.
				pridany = servis.pridajPouzivatela(log, pas1);
			}
			catch (System.Net.WebException) {
				MessageBox.Show(this, "Nepodarilo sa nadviazať spojenie so serverom.", "Chyba!", MessageBoxButtons.OK);
				return;
			}
			// The fields are cleared only on success, so after a failure the user can correct the
			// entries without retyping them.
			if (pridany) {
				MessageBox.Show(this, "Používateľ bol úspešne pridaný.", "Pridanie používateľa", MessageBoxButtons.OK);
				txb_login.Text = "";
				txb_passwd.Text = "";
				txb_passwd2.Text = "";
			}
			else {
				MessageBox.Show(this, "Používateľ už existuje.", "Chyba!", MessageBoxButtons.OK);
			}

		}

		/// <summary>
		/// Removes a user by login alone. The password fields are not read, although they are
		/// cleared when the removal succeeds.
		/// </summary>
		void button1_Click(object sender, EventArgs e) {
			string log = txb_login.Text;
			servis = new CalvenixServis.CalvenixServis();

			if (log.Equals("")) {
				MessageBox.Show(this, "Nebolo zadané používateľské meno!", "Chyba!", MessageBoxButtons.OK);
				return;
			}
			// A false result is shown as "not found".
			bool odstraneny;
			try {
				odstraneny = servis.odstranPouzivatela(log);
			}
			catch (System.Net.WebException) {
				MessageBox.Show(this, "Nepodarilo sa nadviazať spojenie so serverom.", "Chyba!", MessageBoxButtons.OK);
				return;
			}
			if (odstraneny) {
				txb_login.Text = "";
				txb_passwd.Text = "";
				txb_passwd2.Text = "";
				MessageBox.Show(this, "Používateľ " + log + " bol úspešne odstránený.", "Odstránenie používateľa.", MessageBoxButtons.OK);
			}
			else {
				MessageBox.Show(this, "Používateľ " + log + " sa nenašiel!", "Chyba!", MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Appends to the existing items without clearing them, so a second call would add each
		/// category again.
		/// </summary>
		public void VyplnComboBox() {
			Calvenix.ZozKategorii zoz = new Calvenix.ZozKategorii();
			string[] kategorie = zoz.vratZoznam();
			servis = new CalvenixServis.CalvenixServis();
			for (int i = 0; i < kategorie.Length; i++) {
				cbxKategoria.Items.Add(kategorie[i]);
			}
			// This needs at least one category. On an empty list, setting index 0 throws
			// ArgumentOutOfRangeException.
			cbxKategoria.SelectedIndex = 0;
		}
		/// <summary>
		/// Reads the form fields, checks the path, then sends the file bytes, its MD5 hash and its
		/// metadata in one service call, and maps the integer result to a message.
		/// </summary>
		void btnPridajClick(object sender, System.EventArgs e) {
			string nazov = tbxNazov.Text;
			string autor = tbxAutor.Text;
			string kategoria;
			string vstupSub = tbxSubor.Text;
			servis = new CalvenixServis.CalvenixServis();
			FileStream vstupnyProud;

			// A blank category is sent as "Nespecifikovana" rather than as an empty string.
			if (cbxKategoria.Text.Trim().Equals(""))
				kategoria = "Nespecifikovana";
			else
				kategoria = cbxKategoria.Text;
			// An empty or mistyped path fails this check and shows the invalid-path message
			// without opening anything.
			if (File.Exists(vstupSub)) {
				try {
					vstupnyProud = new System.IO.FileStream(vstupSub, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				} catch (IOException) {
					MessageBox.Show(this, "Zvolený súbor je neprístupný, pretože ho používa iná aplikácia.", "Chyba!", MessageBoxButtons.OK);
					return;
				}
				// The whole file is held in memory and sent in one call. The length is cast to
				// int, so the read assumes the file fits in an int-sized array.
				byte[] subor = new byte[vstupnyProud.Length];
				vstupnyProud.Read(subor, 0, (int)vstupnyProud.Length);
				vstupnyProud.Close();
				MD5 md5 = MD5.Create();
				// The hash goes with the file so the server can check what it received. A mismatch
				// comes back as -2.
				byte[] hash =  md5.ComputeHash(subor);
				// Clear releases the hash object's resources. The computed hash array stays usable
				// afterwards.
				md5.Clear();

				// The progress window runs on its own thread with its own message loop, because
				// the service call below blocks this thread until the server answers.
				Thread vlaknoProgress = new Thread(new ThreadStart(vlakno));
				vlaknoProgress.Start();
				// pr is assigned inside vlakno on the progress thread, so this waits until that
				// thread has created this upload's Progress window.
				prVytvoreny.WaitOne();
				// The form stays disabled for the whole upload so no second request can start
				// while the call is pending.
				this.Enabled = false;
				// A failure inside the service keeps -1; the progress window is closed and the form
				// enabled again whatever the call ends with.
				int vys = -1;
				string chyba = null;
				try {
					// Only the file name is sent, for example "C:\docs\a.pdf" becomes "a.pdf". The
					// success message further down shows the full local path.
					vys = servis.pridajDokument(nazov, autor, Path.GetFileName(vstupSub), kategoria, subor, hash);
				}
				catch (System.Net.WebException) {
					chyba = "Nepodarilo sa nadviazať spojenie so serverom.";
				}
				catch (InvalidOperationException) {
					chyba = "Servis nepristupny.";
				}
				catch (System.Web.Services.Protocols.SoapException) {
				}
				finally {
					pr.Close();
					// The progress thread is blocked inside Application.Run in vlakno, so this
					// ends it once its window has been closed.
					vlaknoProgress.Abort();
					this.Enabled = true;
				}
				if (chyba != null) {
					MessageBox.Show(this, chyba, "Chyba!", MessageBoxButtons.OK);
					return;
				}
				// The server reports the upload result as a code: 0 means success, and -1 to -4
				// each mean a different failure. Any other value shows no message.
				if (vys == 0) {
					string vysledok = "Dokument bol úspešne pridaný.\n\nNázov:\t  "
													+ nazov + "\nAutor:\t  " + autor
													+ "\nKategória: " + kategoria + "\nSúbor:\t  "
													+vstupSub;

					MessageBox.Show(this, vysledok, "Pridanie dokumentu", MessageBoxButtons.OK);

					tbxAutor.Text = "";
					tbxNazov.Text = "";
					tbxSubor.Text = "";
					// Resets to the first category, which VyplnComboBox guarantees exists.
					cbxKategoria.SelectedIndex = 0;
				}
				else if (vys == -1) {
					MessageBox.Show(this, "Pri pridávaní súboru na server nastala chyba. Ak sa problém opakuje, kontaktujte správcu systému.", "Chyba!", MessageBoxButtons.OK);
				}
				else if (vys == -2) {
					MessageBox.Show(this, "Pri pridávaní súboru na server nastala chyba - prenesený súbor nie je identický s posielaným. Ak sa problém opakuje, kontaktujte správcu systému.", "Chyba!", MessageBoxButtons.OK);
				}
				else if (vys == -3) {
					MessageBox.Show(this, "Pri pridávaní súboru na server nastala chyba - súbor sa nepodarilo zaindexovať. Ak sa problém opakuje, kontaktujte správcu systému.", "Chyba!", MessageBoxButtons.OK);
				}
				else if (vys == -4) {
					MessageBox.Show(this, "Pri pridávaní súboru do databázy nastala chyba. Ak sa problém opakuje, kontaktujte správcu systému.", "Chyba!", MessageBoxButtons.OK);
				}
			}
			else {
				MessageBox.Show(this, "Neplatná cesta k súboru.", "Chyba!", MessageBoxButtons.OK);

			}
		}
		/// <summary>
		/// Body of the progress thread. Load fires just before the window first appears, and Set
		/// then releases the upload handler. Application.Run keeps this thread pumping messages
		/// until the window closes or the thread is aborted.
		/// </summary>
		public void vlakno() {
			pr = new Progress(1);
			pr.Load += delegate { prVytvoreny.Set(); };
			Application.Run(pr);
		}
		/// <summary>
		/// Only fills tbxSubor and vstupSubor. The upload reads the text box, so a path typed by
		/// hand works the same way.
		/// </summary>
		void btnVyhladajSuborClick(object sender, EventArgs e) {
			OpenFileDialog dlg = new OpenFileDialog();
			servis = new CalvenixServis.CalvenixServis();
			dlg.InitialDirectory = "C:\\";
			dlg.Filter = "Dokumenty (*.txt, *.doc, *.docx, *.xls, *.xlsx, *.ppt*, *.rtf, *.pdf, *.htm, *.html)|*.txt;*.doc;*.docx;*.xls;*.xlsx;*.ppt*;*.rtf;*.pdf;*.htm;*.html";
			dlg.FilterIndex = 1;
			dlg.RestoreDirectory = true;
			dlg.Multiselect = false;
			// With this set to false, choosing a shortcut returns the shortcut file's own path
			// rather than the path of its target.
			dlg.DereferenceLinks = false;
			dlg.Title = "Vybrať dokument";
			if (dlg.ShowDialog() == DialogResult.OK) {
				tbxSubor.Text = dlg.FileName;
				vstupSubor = new FileInfo(dlg.FileName);
			}
		}

		/// <summary>
		/// Sends one delete call per selected row and removes each row from the grid after its call
		/// returns. On a connection or SOAP error the loop stops, so rows already deleted are gone
		/// from the grid and the rest stay.
		/// </summary>
		void btnOdstranDokumentyClick(object sender, EventArgs e) {

        
			DataGridViewSelectedRowCollection zoznam = tabDokumentov.SelectedRows;
			servis = new CalvenixServis.CalvenixServis();
			for (int i = 0; i < zoznam.Count; i++) {
				DataGridViewRow d = zoznam[i];
				// Cell 4 is the hidden id column filled in ZapisDoTabulky. The index here must
				// follow the column order set there.
				try {
					// The cell holds Vysledok.id as written by ZapisDoTabulky, so the ToString and
					// Parse round trip yields the same integer.
					servis.odstranDokId(int.Parse(d.Cells[4].Value.ToString()));
				}
				catch (System.Net.WebException) {
					MessageBox.Show(this, "Nepodarilo sa nadviazať spojenie so serverom.", "Chyba!", MessageBoxButtons.OK);
					return;
				}
				catch (System.Web.Services.Protocols.SoapException) {
					MessageBox.Show(this, "Servis nepristupny.", "Chyba!", MessageBoxButtons.OK);
					return;
				}
				tabDokumentov.Rows.Remove(d);
			}
		
		}
		/// <summary>
		/// Sends the raw text as a query. The field's tooltip shows the accepted prefixes, such as
		/// "autor:" and "kategoria:".
		/// </summary>
		void btnVyhladajKlucoveSlovaClick(object sender, EventArgs e) {
			
			servis = new CalvenixServis.CalvenixServis();
			string retazec = tbxOdstranPodlaKlucoveSlova.Text;
			// A blank or whitespace-only query sends nothing and leaves the current table as it
			// is.
			if (retazec.Trim().Length == 0) {
				return;
			}

			try {
				pole = servis.vyhladajDokPodlaDotazu(retazec);

				
			}
			catch (System.Net.WebException) {
				MessageBox.Show(this, "Nepodarilo sa nadviazať spojenie so serverom.", "Chyba!", MessageBoxButtons.OK);
				return;
			}
				
			catch (InvalidOperationException) {
				MessageBox.Show(this, "Servis nepristupny.", "Chyba!", MessageBoxButtons.OK);
				return;
			}
				// A null result means the server rejected the query text. An empty array still
				// refills the table with no rows.
				if (pole == null) {
					MessageBox.Show(this, "Nekorektný dotaz.", "Chyba!", MessageBoxButtons.OK);
				return;
				}
			 
			ZapisDoTabulky(pole);
		}
		
		/// <summary>
		/// Rebuilds the result grid from scratch: five columns, with the last one holding the
		/// document id used for deletion.
		/// </summary>
		public void ZapisDoTabulky(Calvenix.CalvenixServis.Vysledok[] pole) {
            
			// The data source is detached first, because a bound DataGridView does not allow its
			// rows to be cleared directly.
			tabDokumentov.DataSource = null;
			tabDokumentov.Rows.Clear();
			tabDokumentov.Columns.Clear();
		
			tabDokumentov.Columns.Add("st0", "Názov dokumentu");
			tabDokumentov.Columns.Add("st1", "Autor");
			tabDokumentov.Columns.Add("st2", "Kategória");
			tabDokumentov.Columns.Add("st3", "Súbor");
			// The column order set here is what the delete handler relies on, because it reads the
			// id as Cells[4].
			tabDokumentov.Columns.Add("st4", "id");
			tabDokumentov.Columns[0].Width = 180;
			tabDokumentov.Columns[1].Width = 100;
			tabDokumentov.Columns[2].Width = 100;
			tabDokumentov.Columns[3].Width = 100;
			tabDokumentov.Columns[4].Width = 20;
			// The id is hidden from the user but must stay in the grid, because deletion reads it
			// back from here.
			tabDokumentov.Columns[4].Visible = false;


			// Every row was cleared above, so the row added in pass i sits at index i and can be
			// addressed directly. For three results, rows 0 to 2 are created in order.
			for (int i = 0; i < pole.Length; i++) {
				tabDokumentov.Rows.Add();
				tabDokumentov.Rows[i].Cells[0].Value = pole[i].nazov;
				tabDokumentov.Rows[i].Cells[1].Value = pole[i].autor;
				tabDokumentov.Rows[i].Cells[2].Value = pole[i].kategoria;
				tabDokumentov.Rows[i].Cells[3].Value = pole[i].subor;
				tabDokumentov.Rows[i].Cells[4].Value = pole[i].id;

			}
          
		}
		
		/// <summary>
		/// Entry point: runs the administration form on the main message loop.
		/// </summary>
		static void Main() {
			// Blocks until the administration window closes, and the process then exits.
			Application.Run(new Calvenix.Administracia());
		}

        /// <summary>
        /// The settings window gets the proxy that is current at the moment of the click. The next
        /// button handler replaces the field with a fresh proxy.
        /// </summary>
        private void nastavenieURLServeraToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The settings window receives the current service instance and is shown modeless.
            NastavenieServera nastav = new NastavenieServera(servis);
            nastav.Visible = true;
        }
		
	}
}
