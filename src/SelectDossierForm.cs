/*
 * Modal dialog that lets the user pick one accounting-folder code from the strings the caller
 * passes in, and hands it back through CodeDossier. The constructor builds the controls, then
 * translates the labels by language id: 2 gives German, 3 gives English, and any other value gives
 * French. Finally it fills the combo box. Choosing an item copies its text into _codedossier. Load
 * refuses to close while nothing is chosen, and otherwise sets DialogResult to OK. Cancel empties
 * the code and sets Cancel, so the caller should read CodeDossier only after an OK result.
 */
namespace FAIAExtractor {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    
    /// <summary>
    /// Boîte de dialogue de sélection d'un dossier comptable FAIA.
    /// </summary>
    public class SelectDossierForm : System.Windows.Forms.Form { 
        
        //Déclarations
        private string _codedossier;
        /// <summary>
        /// Kept so that the Load handler can choose the language of its warning long after
        /// construction; it is set once in the constructor.
        /// </summary>
        private readonly int ngIDLangue;
        
        /// <summary>
        /// Renseigne le code du dossier retourné par la boîte de dialogue.
        /// </summary>
        public string CodeDossier { 
            get {
                // Empty until an item is chosen, and emptied again by Cancel or by a Load attempt
                // with no selection.
                return _codedossier;
            }
        }
        
        /// <summary>
        /// Construit l'IHM.
        /// </summary>
        public SelectDossierForm(int _idlangue, string[] SocieteList) {
			
			// Must come first, because the switch below writes to btnAnnuler and btnChargement,
			// which stay null until InitializeComponent creates them.
			InitializeComponent();
            
            //Gestion des libellés en différentes langues.
            switch (_idlangue) {
                //Allemand.
                case 2:
                    btnAnnuler.Text = "Abbrechen";
                    btnChargement.Text = "Ladung...";
                    // These assignments replace the French texts set in InitializeComponent,
                    // including the window title, whose wording differs from the one the designer
                    // sets.
                    this.Text = "Die Auswahl eines Accounting-Datei...";
                    break;
                //Anglais.
                case 3:
                    btnAnnuler.Text = "Cancel";
                    btnChargement.Text = "Loading...";
                    this.Text = "Selecting an accounting file"; 
                    break;
                //Français.
                default :
                    btnAnnuler.Text = "Annuler";
                    btnChargement.Text = "Chargement...";
                    this.Text = "Sélection d'un dossier comptable...";                    
                    break;
            }
           
            //Initialisation.
            ngIDLangue = _idlangue;
            _codedossier = "";
            
            //Récupération de la liste des codes de dossiers.
            foreach (string societe in SocieteList) {
                // Codes appear in array order, with no sorting or duplicate check; an empty array
                // leaves nothing to pick, so Load can never succeed.
                cmbCodeDossier.Items.Add(societe);
            }
            
            //Définition du focus initial.
            this.ActiveControl = btnAnnuler;

        }

        /// <summary>
        /// Clic sur le bouton Chargement.
        /// </summary>
        private void btnChargement_Click(object sender, System.EventArgs e) {
            
            //On vérifie qu'un code de dossier a été saisi.
            if (cmbCodeDossier.SelectedIndex < 0) {
                // SelectedIndex is -1 when no item is chosen; clearing the code keeps CodeDossier
                // empty for this outcome.
                _codedossier = "";
                string strMsg = "";
                
                switch (ngIDLangue) {
                //Allemand.
                case 2:
                    strMsg = "Bitte wählen Sie ein Accounting-Datei!";
                    break;
                //Anglais.
                case 3:
                    strMsg = "Please select an accounting file!";
                    break;
                //Français.
                default :
                    strMsg = "Veuillez choisir un dossier comptable!";
                    break;
                }
                
                // Passing this as owner ties the message box to the dialog; the return below
                // leaves DialogResult unset, so the dialog stays open for another try.
                MessageBox.Show(this, 
                                strMsg, 
                                "FAIA Maker", 
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);  
                return;                              
            }
            
            //Fermeture de la boîte de dialogue.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Clic sur le bouton Annuler.
        /// </summary>
        private void btnAnnuler_Click(object sender, System.EventArgs e) {
            //Initialisations.
            _codedossier = "";
            
            //Fermeture de la boîte de dialogue.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Mise à jour suite à la sélection d'un dossier comptable.
        /// </summary>
        private void cmbCodeDossier_SelectedIndexChanged(object sender, System.EventArgs e) {
            // SelectedItem is one of the strings added by the constructor, so ToString yields that
            // code unchanged.
            _codedossier = cmbCodeDossier.SelectedItem.ToString();
        }
        
        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose (bool disposing) {
            // components may be null, because InitializeComponent never creates it.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        
        //Variables.
        private IContainer components;        
        private ComboBox cmbCodeDossier;
        private Button btnChargement;
        private Button btnAnnuler;        
        
        /// <summary>
        /// Initialisation du composant.
        /// </summary>
        private void InitializeComponent () {
            cmbCodeDossier = new System.Windows.Forms.ComboBox();
            btnChargement = new System.Windows.Forms.Button();
            btnAnnuler = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cmbCodeDossier
            // 
            cmbCodeDossier.BackColor = System.Drawing.Color.Khaki;
            // With IntegralHeight off, the drop-down list keeps exactly 125 pixels and scrolls
            // when there are more codes than fit.
            cmbCodeDossier.DropDownHeight = 125;
            // DropDownList forbids typing, so a non-negative SelectedIndex always means one of the
            // supplied codes.
            cmbCodeDossier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbCodeDossier.FormattingEnabled = true;
            cmbCodeDossier.IntegralHeight = false;
            cmbCodeDossier.Location = new System.Drawing.Point(20, 23);
            cmbCodeDossier.Name = "cmbCodeDossier";
            cmbCodeDossier.Size = new System.Drawing.Size(245, 21);
            cmbCodeDossier.TabIndex = 0;
            cmbCodeDossier.SelectedIndexChanged += new System.EventHandler(this.cmbCodeDossier_SelectedIndexChanged);
            // 
            // btnChargement
            // 
            btnChargement.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btnChargement.Location = new System.Drawing.Point(20, 68);
            btnChargement.Name = "btnChargement";
            btnChargement.Size = new System.Drawing.Size(100, 30);
            btnChargement.TabIndex = 1;
            // Placeholder text, overwritten by the constructor's language switch.
            btnChargement.Text = "Chargement...";
            btnChargement.UseVisualStyleBackColor = true;
            btnChargement.Click += new System.EventHandler(this.btnChargement_Click);
            // 
            // btnAnnuler
            // 
            btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnAnnuler.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btnAnnuler.Location = new System.Drawing.Point(165, 68);
            btnAnnuler.Name = "btnAnnuler";
            btnAnnuler.Size = new System.Drawing.Size(100, 30);
            btnAnnuler.TabIndex = 2;
            btnAnnuler.Text = "Annuler";
            btnAnnuler.UseVisualStyleBackColor = true;
            // Besides this handler, the button's own DialogResult of Cancel closes the dialog.
            // Because the form's CancelButton is this button, Escape clicks it too, which also
            // empties the code.
            btnAnnuler.Click += new System.EventHandler(this.btnAnnuler_Click);
            // 
            // SelectDossierForm
            // 
            this.AcceptButton = this.btnChargement;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // Also makes closing by Escape report DialogResult.Cancel.
            this.CancelButton = this.btnAnnuler;
            this.ClientSize = new System.Drawing.Size(284, 111);
            this.Controls.Add(btnAnnuler);
            this.Controls.Add(btnChargement);
            this.Controls.Add(cmbCodeDossier);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectDossierForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            // Replaced in the constructor by the title in the chosen language.
            this.Text = "Sélection d\'un code de dossier...";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
