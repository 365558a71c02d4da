/*
 * Runs a Windows Forms dialog where the user picks a fiscal year and a start and end period, then
 * starts a background job that writes an XML file named "FAIA_<folder code>_<timestamp>.xml". The
 * constructor sets the UI culture from a language id, then loads the company details and the
 * period lists. Picking a year fills the two date combos from the cached period arrays. The
 * validate button checks the choices, builds a CFAIAParams, starts the worker and locks the
 * inputs. The worker's progress and completion handlers update the bar, the elapsed-time label and
 * the messages, then unlock the inputs and restore the cursor. The form cannot close while the
 * worker is busy, and closing it exits the application.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;
using System.Resources;    // for resource manager
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Data;
using System.IO;


namespace FAIAExtractor
{
	public class MainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Created in the constructor and disposed in FormClosed. Its IsBusy flag decides both
        /// whether a new run may start and whether the form may close.
        /// </summary>
        private FAIAObjects.CMakeFAIAFile fileworker;
        /// <summary>
        /// Kept from the constructor argument. Only 1, 2 and 3 map to a culture; any other value
        /// leaves the thread's UI culture as it was.
        /// </summary>
        private readonly int ngIDLangue = -1;
        /// <summary>
        /// Has two roles: in the constructor it is a combo index (-1 or 0); later it is the last
        /// year whose periods were loaded. cmbExercice_SelectedIndexChanged compares it with the
        /// chosen year to skip reloading the same year.
        /// </summary>
        private int ngExerciceSelection = -1;
        /// <summary>
        /// The folder code is upper-cased into the output file name, and both directories are
        /// combined with that same file name.
        /// </summary>
        private readonly string sgCodeDossier = null, sgTempDirectory = null, sgDestDirectory = null;
        private readonly FAIAObjects.SqlData.DataBaseIGE MydbiTypeOfDb;
        private readonly bool bgConsolidation = false;
        private readonly FAIAObjects.SqlData.InfosConnectIGE MyiciInfoOfData;
        /// <summary>
        /// Holds the start and end periods of every year. They are filtered per year each time the
        /// chosen year changes.
        /// </summary>
        private readonly FAIAObjects.SqlData.CAccessPeriodeItem [] MyDateDebutList = null;
        private readonly FAIAObjects.SqlData.CAccessPeriodeItem [] MyDateFinalList = null;
        /// <summary>
        /// Start time of the current run; GetTempsTraitement measures elapsed time from it.
        /// </summary>
        private DateTime dtDerniereDateEnreg = DateTime.MinValue;

        /// <summary>
        /// Resolves message strings against the thread's current UI culture, so it only yields the
        /// right language after the culture switch in the constructor.
        /// </summary>
        System.Resources.ResourceManager FAIAMainFormResources; // for resources management

        #region Composantes du formulaire
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnValider;
        private System.Windows.Forms.GroupBox gbDossierSelectionne;
        private System.Windows.Forms.Label lblNomSociete;
        private System.Windows.Forms.GroupBox gbTypeDeDonnees;
        private System.Windows.Forms.CheckBox cbSourceDocuments;
        private System.Windows.Forms.CheckBox cbGeneralLedgerEntries;
        private System.Windows.Forms.CheckBox cbMasterFiles;
        private System.Windows.Forms.CheckBox cbHeader;
        private System.Windows.Forms.TextBox txtNomSociete;
        private System.Windows.Forms.TextBox txtCodeDevise;
        private System.Windows.Forms.Label lblCodeDevise;
        private System.Windows.Forms.Label lblNumeroTVA;
        private System.Windows.Forms.TextBox txtNumeroTVA;
        private System.Windows.Forms.TextBox txtAdresse2;
        private System.Windows.Forms.TextBox txtAdresse1;
        private System.Windows.Forms.Label lblAdresse;
        private System.Windows.Forms.ProgressBar pbFAIAExport;
        private System.Windows.Forms.GroupBox gbDefinitionDatePeriode;
        private System.Windows.Forms.Label lblDateDebut;
        private System.Windows.Forms.ComboBox cmbDateDebut;
        private System.Windows.Forms.ComboBox cmbDateFinal;
        private System.Windows.Forms.Label lblDateFinal;
        private System.Windows.Forms.Button btnAnnuler;
        private System.Windows.Forms.ImageList imglMainForm;
        private System.Windows.Forms.Label lblResultat;
        private System.Windows.Forms.Label lblTempsMis;
        private System.Windows.Forms.Label lblMatricule;
        private System.Windows.Forms.Label lblRegistreCommerce;
        private System.Windows.Forms.TextBox txtMatricule;
        private System.Windows.Forms.TextBox txtRegistreCommerce;
        private System.Windows.Forms.Label lblExercice;
        private System.Windows.Forms.ComboBox cmbExercice;
        #endregion

        public MainForm(string _strcodedos, int _idlangue, string _strtempdir, string _strdestdir, FAIAObjects.SqlData.DataBaseIGE _dbitypedb,
                                                                                                   FAIAObjects.SqlData.InfosConnectIGE _iciinfosdata, bool _consolidation)
		{
            // Create the specific culture info - depending on language (added 09/02/2011)
            CultureInfo culturePerso = null;

            // For example, _idlangue 2 gives culture "de", and 0 gives no culture at all.
            switch (_idlangue)
            {
                case 1:
                    culturePerso = new CultureInfo("fr");
                    break;
                case 2:
                    culturePerso = new CultureInfo("de");
                    break;
                case 3:
                    culturePerso = new CultureInfo("en");
                    break;
            }

            // If correct culture info - set the current UI culture - impact of language during launching MainForm (added 09/02/2011)
            if (culturePerso != null)
            {
                // This must happen before InitializeComponent, whose ApplyResources calls read
                // layout and texts for the current UI culture.
                System.Threading.Thread.CurrentThread.CurrentUICulture = culturePerso;
            }

            FAIAMainFormResources = new System.Resources.ResourceManager("FAIAExtractor.MainForm", typeof(MainForm).Assembly);

            //
            // Required for Windows Form Designer support
            // Permet d'instancier les composantes du formulaire si le Designer se trouve dans le groupe des outils
            InitializeComponent();

            // Lancement de l'instanciation de l'objet proprement dit
            fileworker = new FAIAObjects.CMakeFAIAFile();
            // The handlers write to controls directly, so they rely on the worker raising these
            // events on the UI thread.
            fileworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FAIAFileWorker_RunWorkerCompleted);
            fileworker.ProgressChanged += new ProgressChangedEventHandler(FAIAFileWorker_ProgressChanged);

            // Labels empty
            lblResultat.Text = "";
            // Both labels stay blank until the first run reports progress.
            lblTempsMis.Text = "";

            // Variables
            ngIDLangue = _idlangue;
            MydbiTypeOfDb = _dbitypedb;
            sgCodeDossier = _strcodedos;
            sgTempDirectory = _strtempdir;
            sgDestDirectory = _strdestdir;
            MyiciInfoOfData = _iciinfosdata;
            // These fields are readonly, so they can only be assigned here in the constructor.
            bgConsolidation = _consolidation;

            // Impact sur le titre de la form
            this.Text = this.Text + ": " + _strcodedos;

            // Contenu des composantes en provenance de la table SANY_EPO_INF = 1 ligne
            FAIAObjects.SqlData.CAccessPeriode MyapAccPer = new FAIAObjects.SqlData.CAccessPeriode(MydbiTypeOfDb, MyiciInfoOfData);
            // The text boxes are read-only, so these values are shown to the user and never
            // edited.
            txtMatricule.Text = MyapAccPer.Matricule;
            txtNumeroTVA.Text = MyapAccPer.NumeroTVA;
            txtAdresse1.Text = MyapAccPer.Adr1Societe;
            txtAdresse2.Text = MyapAccPer.Adr2Societe;
            txtNomSociete.Text = MyapAccPer.NomSociete;
            txtCodeDevise.Text = MyapAccPer.CodeDevise;
            txtRegistreCommerce.Text = MyapAccPer.RegistreCom;

            // Contenu de la composante exercice de taxation
            ngExerciceSelection = -1;
            // With a null list the year combo stays empty and ngExerciceSelection stays -1.
            // SelectedIndex = -1 then selects nothing, and btnValider_Click refuses to run with
            // MsgExerFiscal.
            if(MyapAccPer.ExerciceList != null)
            {
                foreach (int exer in MyapAccPer.ExerciceList)
                {
                    // Items are boxed ints; both handlers cast them back with (int).
                    cmbExercice.Items.Add(exer);
                }
                // Default index selection in combo box
                ngExerciceSelection = 0;
            }

            // Contenu des composantes en provenance de la table SANY_EPO_LDT = 3 lignes
            // Initialisation d'abord, transfert des dates dans l'objet, toutes les valeurs ici
            cmbDateDebut.Items.Clear();
            cmbDateFinal.Items.Clear();
            // The arrays must be stored before the year is selected, because the selection handler
            // iterates them.
            MyDateDebutList = MyapAccPer.DateDebutList;
            MyDateFinalList = MyapAccPer.DateFinalList;
            // Selects the default year once its periods are known, which fills the date combos.
            cmbExercice.SelectedIndex = ngExerciceSelection;
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the ImageList created in InitializeComponent, so disposing it
            // releases the images.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Header, MasterFiles and GeneralLedgerEntries start checked and SourceDocuments starts
        /// unchecked. Their CheckedChanged handlers keep those states fixed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.gbDossierSelectionne = new System.Windows.Forms.GroupBox();
            this.lblMatricule = new System.Windows.Forms.Label();
            this.lblRegistreCommerce = new System.Windows.Forms.Label();
            this.txtMatricule = new System.Windows.Forms.TextBox();
            this.txtRegistreCommerce = new System.Windows.Forms.TextBox();
            this.txtAdresse2 = new System.Windows.Forms.TextBox();
            this.txtAdresse1 = new System.Windows.Forms.TextBox();
            this.lblAdresse = new System.Windows.Forms.Label();
            this.txtCodeDevise = new System.Windows.Forms.TextBox();
            this.lblCodeDevise = new System.Windows.Forms.Label();
            this.lblNumeroTVA = new System.Windows.Forms.Label();
            this.txtNumeroTVA = new System.Windows.Forms.TextBox();
            this.txtNomSociete = new System.Windows.Forms.TextBox();
            this.lblNomSociete = new System.Windows.Forms.Label();
            this.gbTypeDeDonnees = new System.Windows.Forms.GroupBox();
            this.cbSourceDocuments = new System.Windows.Forms.CheckBox();
            this.cbGeneralLedgerEntries = new System.Windows.Forms.CheckBox();
            this.cbMasterFiles = new System.Windows.Forms.CheckBox();
            this.cbHeader = new System.Windows.Forms.CheckBox();
            this.pbFAIAExport = new System.Windows.Forms.ProgressBar();
            this.gbDefinitionDatePeriode = new System.Windows.Forms.GroupBox();
            this.lblExercice = new System.Windows.Forms.Label();
            this.cmbExercice = new System.Windows.Forms.ComboBox();
            this.cmbDateFinal = new System.Windows.Forms.ComboBox();
            this.lblDateFinal = new System.Windows.Forms.Label();
            this.cmbDateDebut = new System.Windows.Forms.ComboBox();
            this.lblDateDebut = new System.Windows.Forms.Label();
            this.imglMainForm = new System.Windows.Forms.ImageList(this.components);
            this.btnAnnuler = new System.Windows.Forms.Button();
            this.btnValider = new System.Windows.Forms.Button();
            this.lblResultat = new System.Windows.Forms.Label();
            this.lblTempsMis = new System.Windows.Forms.Label();
            this.gbDossierSelectionne.SuspendLayout();
            this.gbTypeDeDonnees.SuspendLayout();
            this.gbDefinitionDatePeriode.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbDossierSelectionne
            // 
            this.gbDossierSelectionne.Controls.Add(this.lblMatricule);
            this.gbDossierSelectionne.Controls.Add(this.lblRegistreCommerce);
            this.gbDossierSelectionne.Controls.Add(this.txtMatricule);
            this.gbDossierSelectionne.Controls.Add(this.txtRegistreCommerce);
            this.gbDossierSelectionne.Controls.Add(this.txtAdresse2);
            this.gbDossierSelectionne.Controls.Add(this.txtAdresse1);
            this.gbDossierSelectionne.Controls.Add(this.lblAdresse);
            this.gbDossierSelectionne.Controls.Add(this.txtCodeDevise);
            this.gbDossierSelectionne.Controls.Add(this.lblCodeDevise);
            this.gbDossierSelectionne.Controls.Add(this.lblNumeroTVA);
            this.gbDossierSelectionne.Controls.Add(this.txtNumeroTVA);
            this.gbDossierSelectionne.Controls.Add(this.txtNomSociete);
            this.gbDossierSelectionne.Controls.Add(this.lblNomSociete);
            resources.ApplyResources(this.gbDossierSelectionne, "gbDossierSelectionne");
            this.gbDossierSelectionne.Name = "gbDossierSelectionne";
            this.gbDossierSelectionne.TabStop = false;
            // 
            // lblMatricule
            // 
            resources.ApplyResources(this.lblMatricule, "lblMatricule");
            this.lblMatricule.Name = "lblMatricule";
            // 
            // lblRegistreCommerce
            // 
            resources.ApplyResources(this.lblRegistreCommerce, "lblRegistreCommerce");
            this.lblRegistreCommerce.Name = "lblRegistreCommerce";
            // 
            // txtMatricule
            // 
            this.txtMatricule.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtMatricule, "txtMatricule");
            this.txtMatricule.Name = "txtMatricule";
            this.txtMatricule.ReadOnly = true;
            // 
            // txtRegistreCommerce
            // 
            this.txtRegistreCommerce.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtRegistreCommerce, "txtRegistreCommerce");
            this.txtRegistreCommerce.Name = "txtRegistreCommerce";
            this.txtRegistreCommerce.ReadOnly = true;
            // 
            // txtAdresse2
            // 
            this.txtAdresse2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtAdresse2, "txtAdresse2");
            this.txtAdresse2.Name = "txtAdresse2";
            this.txtAdresse2.ReadOnly = true;
            // 
            // txtAdresse1
            // 
            this.txtAdresse1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtAdresse1, "txtAdresse1");
            this.txtAdresse1.Name = "txtAdresse1";
            this.txtAdresse1.ReadOnly = true;
            // 
            // lblAdresse
            // 
            resources.ApplyResources(this.lblAdresse, "lblAdresse");
            this.lblAdresse.Name = "lblAdresse";
            // 
            // txtCodeDevise
            // 
            this.txtCodeDevise.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtCodeDevise, "txtCodeDevise");
            this.txtCodeDevise.Name = "txtCodeDevise";
            this.txtCodeDevise.ReadOnly = true;
            // 
            // lblCodeDevise
            // 
            resources.ApplyResources(this.lblCodeDevise, "lblCodeDevise");
            this.lblCodeDevise.Name = "lblCodeDevise";
            // 
            // lblNumeroTVA
            // 
            resources.ApplyResources(this.lblNumeroTVA, "lblNumeroTVA");
            this.lblNumeroTVA.Name = "lblNumeroTVA";
            // 
            // txtNumeroTVA
            // 
            this.txtNumeroTVA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtNumeroTVA, "txtNumeroTVA");
            this.txtNumeroTVA.Name = "txtNumeroTVA";
            this.txtNumeroTVA.ReadOnly = true;
            // 
            // txtNomSociete
            // 
            this.txtNomSociete.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtNomSociete, "txtNomSociete");
            this.txtNomSociete.Name = "txtNomSociete";
            this.txtNomSociete.ReadOnly = true;
            // 
            // lblNomSociete
            // 
            resources.ApplyResources(this.lblNomSociete, "lblNomSociete");
            this.lblNomSociete.Name = "lblNomSociete";
            // 
            // gbTypeDeDonnees
            // 
            this.gbTypeDeDonnees.Controls.Add(this.cbSourceDocuments);
            this.gbTypeDeDonnees.Controls.Add(this.cbGeneralLedgerEntries);
            this.gbTypeDeDonnees.Controls.Add(this.cbMasterFiles);
            this.gbTypeDeDonnees.Controls.Add(this.cbHeader);
            resources.ApplyResources(this.gbTypeDeDonnees, "gbTypeDeDonnees");
            this.gbTypeDeDonnees.Name = "gbTypeDeDonnees";
            this.gbTypeDeDonnees.TabStop = false;
            // 
            // cbSourceDocuments
            // 
            resources.ApplyResources(this.cbSourceDocuments, "cbSourceDocuments");
            this.cbSourceDocuments.Name = "cbSourceDocuments";
            this.cbSourceDocuments.UseVisualStyleBackColor = true;
            this.cbSourceDocuments.CheckedChanged += new System.EventHandler(this.cbSourceDocuments_CheckedChanged);
            // 
            // cbGeneralLedgerEntries
            // 
            resources.ApplyResources(this.cbGeneralLedgerEntries, "cbGeneralLedgerEntries");
            this.cbGeneralLedgerEntries.Checked = true;
            this.cbGeneralLedgerEntries.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbGeneralLedgerEntries.Name = "cbGeneralLedgerEntries";
            this.cbGeneralLedgerEntries.UseVisualStyleBackColor = true;
            this.cbGeneralLedgerEntries.CheckedChanged += new System.EventHandler(this.cbGeneralLedgerEntries_CheckedChanged);
            // 
            // cbMasterFiles
            // 
            resources.ApplyResources(this.cbMasterFiles, "cbMasterFiles");
            this.cbMasterFiles.Checked = true;
            this.cbMasterFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMasterFiles.Name = "cbMasterFiles";
            this.cbMasterFiles.UseVisualStyleBackColor = true;
            this.cbMasterFiles.CheckedChanged += new System.EventHandler(this.cbMasterFiles_CheckedChanged);
            // 
            // cbHeader
            // 
            resources.ApplyResources(this.cbHeader, "cbHeader");
            this.cbHeader.Checked = true;
            this.cbHeader.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHeader.Name = "cbHeader";
            this.cbHeader.UseVisualStyleBackColor = true;
            this.cbHeader.CheckedChanged += new System.EventHandler(this.cbHeader_CheckedChanged);
            // 
            // pbFAIAExport
            // 
            this.pbFAIAExport.ForeColor = System.Drawing.Color.DarkGreen;
            resources.ApplyResources(this.pbFAIAExport, "pbFAIAExport");
            this.pbFAIAExport.Name = "pbFAIAExport";
            // 
            // gbDefinitionDatePeriode
            // 
            this.gbDefinitionDatePeriode.Controls.Add(this.lblExercice);
            this.gbDefinitionDatePeriode.Controls.Add(this.cmbExercice);
            this.gbDefinitionDatePeriode.Controls.Add(this.cmbDateFinal);
            this.gbDefinitionDatePeriode.Controls.Add(this.lblDateFinal);
            this.gbDefinitionDatePeriode.Controls.Add(this.cmbDateDebut);
            this.gbDefinitionDatePeriode.Controls.Add(this.lblDateDebut);
            resources.ApplyResources(this.gbDefinitionDatePeriode, "gbDefinitionDatePeriode");
            this.gbDefinitionDatePeriode.Name = "gbDefinitionDatePeriode";
            this.gbDefinitionDatePeriode.TabStop = false;
            // 
            // lblExercice
            // 
            resources.ApplyResources(this.lblExercice, "lblExercice");
            this.lblExercice.Name = "lblExercice";
            // 
            // cmbExercice
            // 
            this.cmbExercice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExercice.FormattingEnabled = true;
            resources.ApplyResources(this.cmbExercice, "cmbExercice");
            this.cmbExercice.Name = "cmbExercice";
            this.cmbExercice.SelectedIndexChanged += new System.EventHandler(this.cmbExercice_SelectedIndexChanged);
            // 
            // cmbDateFinal
            // 
            this.cmbDateFinal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDateFinal.FormattingEnabled = true;
            resources.ApplyResources(this.cmbDateFinal, "cmbDateFinal");
            this.cmbDateFinal.Name = "cmbDateFinal";
            // 
            // lblDateFinal
            // 
            resources.ApplyResources(this.lblDateFinal, "lblDateFinal");
            this.lblDateFinal.Name = "lblDateFinal";
            // 
            // cmbDateDebut
            // 
            this.cmbDateDebut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDateDebut.FormattingEnabled = true;
            resources.ApplyResources(this.cmbDateDebut, "cmbDateDebut");
            this.cmbDateDebut.Name = "cmbDateDebut";
            // 
            // lblDateDebut
            // 
            resources.ApplyResources(this.lblDateDebut, "lblDateDebut");
            this.lblDateDebut.Name = "lblDateDebut";
            // 
            // imglMainForm
            // 
            this.imglMainForm.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglMainForm.ImageStream")));
            this.imglMainForm.TransparentColor = System.Drawing.Color.Magenta;
            this.imglMainForm.Images.SetKeyName(0, "IMG_VALIDER2.bmp");
            this.imglMainForm.Images.SetKeyName(1, "IMG_ANNULER2.bmp");
            // 
            // btnAnnuler
            // 
            this.btnAnnuler.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.btnAnnuler, "btnAnnuler");
            this.btnAnnuler.ImageList = this.imglMainForm;
            this.btnAnnuler.Name = "btnAnnuler";
            this.btnAnnuler.UseVisualStyleBackColor = true;
            this.btnAnnuler.Click += new System.EventHandler(this.btnAnnuler_Click);
            // 
            // btnValider
            // 
            resources.ApplyResources(this.btnValider, "btnValider");
            this.btnValider.ImageList = this.imglMainForm;
            this.btnValider.Name = "btnValider";
            this.btnValider.UseVisualStyleBackColor = true;
            this.btnValider.Click += new System.EventHandler(this.btnValider_Click);
            // 
            // lblResultat
            // 
            resources.ApplyResources(this.lblResultat, "lblResultat");
            this.lblResultat.ForeColor = System.Drawing.Color.Blue;
            this.lblResultat.Name = "lblResultat";
            // 
            // lblTempsMis
            // 
            resources.ApplyResources(this.lblTempsMis, "lblTempsMis");
            this.lblTempsMis.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblTempsMis.ForeColor = System.Drawing.Color.Blue;
            this.lblTempsMis.Name = "lblTempsMis";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.lblTempsMis);
            this.Controls.Add(this.lblResultat);
            this.Controls.Add(this.btnAnnuler);
            this.Controls.Add(this.gbDefinitionDatePeriode);
            this.Controls.Add(this.pbFAIAExport);
            this.Controls.Add(this.gbTypeDeDonnees);
            this.Controls.Add(this.gbDossierSelectionne);
            this.Controls.Add(this.btnValider);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.gbDossierSelectionne.ResumeLayout(false);
            this.gbDossierSelectionne.PerformLayout();
            this.gbTypeDeDonnees.ResumeLayout(false);
            this.gbTypeDeDonnees.PerformLayout();
            this.gbDefinitionDatePeriode.ResumeLayout(false);
            this.gbDefinitionDatePeriode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Fills the date combos with the periods of the chosen year. The first call comes from the
        /// constructor, while ngExerciceSelection still holds index 0, so that call always loads.
        /// </summary>
        private void cmbExercice_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Détermination de l'année Exercice fiscal, donc vérif au premier load (construction par le constructeur)
            int yearchosen = 0;
            bool yearFind = false;
            bool yearFindFinal = false;

            if (cmbExercice.SelectedIndex >= 0)
            {
                try
                {
                    yearchosen = (int)cmbExercice.Items[cmbExercice.SelectedIndex];
                    // For example, if 2010 is already loaded and 2010 is chosen again, neither
                    // test holds and the combos keep their current selection. Choosing 2011
                    // reloads them.
                    if ((ngExerciceSelection <= 0) | (ngExerciceSelection != yearchosen))
                    {
                        // Clearing resets each combo's SelectedIndex to -1, which is why the later
                        // "< 0" tests pick the first item.
                        cmbDateDebut.Items.Clear();
                        cmbDateFinal.Items.Clear();

                        // Contenu des composantes en provenance de la table SANY_EPO_LDT = 3 lignes
                        foreach (FAIAObjects.SqlData.CAccessPeriodeItem objdd in MyDateDebutList)
                        {
                            // Only periods whose Annee equals the chosen year are offered; the
                            // other years stay in the cached array.
                            if (objdd.Annee == yearchosen)
                            {
                                cmbDateDebut.Items.Add(objdd);
                                yearFind = true;
                            }
                        }

                        foreach (FAIAObjects.SqlData.CAccessPeriodeItem objdf in MyDateFinalList)
                        {
                            if (objdf.Annee == yearchosen)
                            {
                                cmbDateFinal.Items.Add(objdf);
                                yearFindFinal = true;
                            }
                        }
                        // Records the loaded year so that reselecting it does not clear the user's
                        // date choices.
                        ngExerciceSelection = yearchosen;

                        // Position au premier élément après chargement dans le combo box
                        if ((cmbDateDebut.SelectedIndex < 0) & yearFind)
                        {
                            cmbDateDebut.SelectedIndex = 0;
                        }

                        if ((cmbDateFinal.SelectedIndex < 0) & yearFindFinal)
                        {
                            cmbDateFinal.SelectedIndex = 0;
                        }
                    }
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Setting Checked back to true raises CheckedChanged once more; the value is then
        /// unchanged, so no further event follows. The box cannot be unchecked.
        /// </summary>
        private void cbHeader_CheckedChanged(object sender, EventArgs e)
        {
            cbHeader.Checked = true;        // toujours vrai
        }

        /// <summary>
        /// Same fixed-state rule as cbHeader; this section is always requested.
        /// </summary>
        private void cbMasterFiles_CheckedChanged(object sender, EventArgs e)
        {
            cbMasterFiles.Checked = true;   // toujours vrai
        }

        /// <summary>
        /// Keeps the general ledger section checked whatever the user clicks.
        /// </summary>
        private void cbGeneralLedgerEntries_CheckedChanged(object sender, EventArgs e)
        {
            cbGeneralLedgerEntries.Checked = true;
        }

        /// <summary>
        /// Keeps the source documents section unchecked; clicking it only fires this handler again
        /// once.
        /// </summary>
        private void cbSourceDocuments_CheckedChanged(object sender, EventArgs e)
        {
            cbSourceDocuments.Checked = false;  // toujours faux
        }

        // Activation-Désactivation des boutons et controls associés
        private void ActivateButtonsFAIA(bool _value)
        {
            // When idle, validation and the input groups are enabled and cancel is disabled;
            // during a run it is the reverse.
            btnValider.Enabled = _value;
            btnAnnuler.Enabled = !_value;
            gbTypeDeDonnees.Enabled = _value;
            gbDefinitionDatePeriode.Enabled = _value;
        }

        // Valider les informations - par le bouton proprement dit
        private void btnValider_Click(object sender, EventArgs e)
        {
            // The checks run in a fixed order: year, start period, end period, then date order.
            // Each failure shows its localized message and returns before anything is started.
            int yearchosen = 0;
            FAIAObjects.CFAIAParams FAIAparams;

            // Détermination de l'année Exercice fiscal, donc vérif au premier load (construction par le constructeur)
            if (cmbExercice.SelectedIndex >= 0)
            {
                try
                {
                    // A failed cast leaves yearchosen at 0, which the check below treats as no
                    // year chosen.
                    yearchosen = (int)cmbExercice.Items[cmbExercice.SelectedIndex];
                }
                catch
                {
                    yearchosen = 0;
                }
            }

            if (yearchosen <= 0)
            {
                // The title text is fixed; only the message body is localized.
                MessageBox.Show(this, FAIAMainFormResources.GetString("MsgExerFiscal"), "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            FAIAObjects.SqlData.CAccessPeriodeItem elementannee = null;

            if (cmbDateDebut.SelectedIndex >= 0)
            {
                try
                {
                    // Combo items are the CAccessPeriodeItem objects themselves, so the chosen
                    // period is read back directly.
                    elementannee = (FAIAObjects.SqlData.CAccessPeriodeItem)cmbDateDebut.Items[cmbDateDebut.SelectedIndex];
                }
                catch
                {
                    elementannee = null;
                }
            }
            if(elementannee == null)
            {
                MessageBox.Show(this, FAIAMainFormResources.GetString("MsgDateDebut"), "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            FAIAObjects.SqlData.CAccessPeriodeItem elementannef = null;
            if (cmbDateFinal.SelectedIndex >= 0)
            {
                try
                {
                    // Same lookup as for the start period, applied to the end-period combo.
                    elementannef = (FAIAObjects.SqlData.CAccessPeriodeItem)cmbDateFinal.Items[cmbDateFinal.SelectedIndex];
                }
                catch
                {
                    elementannef = null;
                }
            }
            if (elementannef == null)
            {
                MessageBox.Show(this, FAIAMainFormResources.GetString("MsgDateFinal"), "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // An end date equal to the start date is accepted; only an end date strictly before
            // the start date is rejected.
            if (elementannef.DateValeurCivl < elementannee.DateValeurCivl)
            {
                MessageBox.Show(this, FAIAMainFormResources.GetString("MsgCompareDates"), "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Guards against starting a second run while one is still in progress.
            if (fileworker.IsBusy != true)
            {
                pbFAIAExport.Value = 0;
                // The two formats together give a 14-digit yyyyMMddHHmmss stamp, which makes each
                // run's file name distinct down to the second.
                string sdatejulienne = String.Format("{0:yyyyMMdd}", DateTime.Now) + String.Format("{0:HHmmss}", DateTime.Now);

                // For example, folder code "abc" gives "FAIA_ABC_" followed by the 14-digit stamp
                // and ".xml".
                string sdestfilename = "FAIA_" + sgCodeDossier.ToUpper() + "_" + sdatejulienne + ".xml";
                // The final path and the temporary path share the same file name and differ only
                // by directory.
                string sfullpathdestfilename = Path.Combine(sgDestDirectory, sdestfilename);
                string sfullpathfiletemp = Path.Combine(sgTempDirectory, sdestfilename);

                // Insertion Backbrushfix (2/2/2011)
                try
                {
                    // Loads the animated cursor from the application folder. If the file is
                    // missing or cannot be loaded, Create throws and the standard wait cursor is
                    // used instead.
                    this.Cursor = AdvancedCursors.Create(System.IO.Path.Combine(Application.StartupPath, "FAIACursor.ani"));
                }
                catch
                {
                    this.Cursor = Cursors.WaitCursor;
                }                // Fin insertion Backbrushfix
                
                // Carries everything the worker needs: both periods, the year, the database type
                // and connection info, both target paths and the consolidation flag.
                FAIAparams = new FAIAObjects.CFAIAParams(
                                                        elementannee,
                                                        elementannef,
                                                        yearchosen,
                                                        MydbiTypeOfDb,
                                                        MyiciInfoOfData,
                                                        sfullpathdestfilename,
                                                        sfullpathfiletemp,
                                                        bgConsolidation);

                // The worker takes the params as its argument. The inputs are locked right after,
                // and only RunWorkerCompleted unlocks them.
                fileworker.RunWorkerAsync(FAIAparams);
                ActivateButtonsFAIA(false);     // désactive les boutons et composantes

                lblTempsMis.Text = "";
                // The clock starts here, so the elapsed time shown includes everything from launch
                // onward.
                dtDerniereDateEnreg = DateTime.Now; // initialisation première valeur date
                lblResultat.Text =  FAIAMainFormResources.GetString("MsgTraitCours") + "...";
            }
        }

        /// <summary>
        /// Formats the elapsed time since dtDerniereDateEnreg, leaving out zero parts. It uses the
        /// Hours, Minutes and Seconds components, so whole days are not counted.
        /// </summary>
        private string GetTempsTraitement()
        {
            string sTemps = "";
            string s1 = "";
            TimeSpan timediff = DateTime.Now.Subtract(dtDerniereDateEnreg).Duration();
            int nbHour = timediff.Hours;
            int nbMinute = timediff.Minutes;
            int nbSecond = timediff.Seconds;

            sTemps = FAIAMainFormResources.GetString("MsgTempsMis");

            // This branch applies only when all three parts are non-zero, giving "h mn s". Each
            // part is padded to two digits by {n:00}.
            if ((nbHour != 0) && (nbMinute != 0) && (nbSecond != 0))
            {
                s1 = String.Format("{0} : {1:00} h {2:00} mn {3:00} s", sTemps, nbHour, nbMinute, nbSecond);
            }
            else if (nbHour == 0)
            {
                // Under one hour with both minutes and seconds non-zero: for example, 3 min 7 s
                // gives "03 mn 07 s".
                if ((nbMinute != 0) && (nbSecond != 0))
                {
                    s1 = String.Format("{0} : {1:00} mn {2:00} s", sTemps, nbMinute, nbSecond);
                }
                else
                {
                    // With 0 min 7 s the result is "07 s". When both parts are 0, this line sets
                    // "00 s" and the next test then replaces it with "00 mn".
                    if (nbMinute == 0)
                    {
                        s1 = String.Format("{0} : {1:00} s", sTemps, nbSecond);
                    }
                    if (nbSecond == 0)
                    {
                        s1 = String.Format("{0} : {1:00} mn", sTemps, nbMinute);
                    }
                }
            }
            else
            {
                // One hour or more with at least one zero part. For example, 1 h 0 min 5 s gives
                // "01 h 05 s", and 2 h 0 min 0 s gives "02 h".
                if ((nbMinute == 0) && (nbSecond == 0))
                {
                    s1 = String.Format("{0} : {1:00} h", sTemps, nbHour);
                }
                else
                {
                    if (nbMinute == 0)
                    {
                        s1 = String.Format("{0} : {1:00} h {2:00} s", sTemps, nbHour, nbSecond);
                    }
                    if (nbSecond == 0)
                    {
                        s1 = String.Format("{0} : {1:00} h {2:00} mn", sTemps, nbHour, nbMinute);
                    }
                }
            }

            return s1;
        }

        // BackgroundWorker FAIA => progression
        private void FAIAFileWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressBar uses its default range of 0 to 100 here, so the worker must report
            // percentages inside that range or this assignment throws.
            pbFAIAExport.Value = e.ProgressPercentage;
            // The elapsed-time label only changes when the worker reports progress.
            lblTempsMis.Text = GetTempsTraitement();
            string sLib = FAIAMainFormResources.GetString("MsgTraitCours");
            lblResultat.Text = String.Format("{0} ({1} %) ...", sLib, e.ProgressPercentage);
        }

        // BackgroundWorker FAIA => Résultat de l'exécution du traitement dans le thread à part (19/01/2010)
        private void FAIAFileWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Verifie erreur dans threading
            if (e.Error != null)
            {
                // MsgExportErreur is a format string whose {0} receives the exception message from
                // the worker.
                MessageBox.Show(this, string.Format(FAIAMainFormResources.GetString("MsgExportErreur"), e.Error.Message), "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                lblTempsMis.Text = "";
                pbFAIAExport.Value = 0;
            }
            // verifie annulation dans thread
            else if (e.Cancelled)
            {
                MessageBox.Show(this, FAIAMainFormResources.GetString("MsgExportAnnule"), "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                lblTempsMis.Text = "";
                pbFAIAExport.Value = 0;
            }
            // Réussite
            else
            {
                // The bar is forced to full on success, whatever the last reported percentage was.
                pbFAIAExport.Value = 100;
                MessageBox.Show(this, FAIAMainFormResources.GetString("MsgExportSucces"), "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // Réactive les boutons et composantes
            ActivateButtonsFAIA(true);
            // Efface cours traitement résultat
            lblResultat.Text = "";
            // Backbrushfix (2/2/2011): a cursor loaded from the file does not own its handle, so
            // the handle is destroyed once the default cursor is back.
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.Default;
            // WaitCursor is a shared stock cursor and is left alone; any other cursor here was
            // loaded by AdvancedCursors.Create and is freed.
            if (oldCursor != Cursors.WaitCursor)
            {
                AdvancedCursors.DestroyCursor(oldCursor.Handle);
            }
        }


        /// Annuler la demande en cours
        private void btnAnnuler_Click(object sender, EventArgs e)
        {
            // CancelAsync only raises a request. The worker must notice it, after which
            // RunWorkerCompleted reports Cancelled and shows MsgExportAnnule.
            if (fileworker.WorkerSupportsCancellation)
            {
                // Confirmation demande d'annulation
                DialogResult rc = MessageBox.Show(this, FAIAMainFormResources.GetString("MsgDemandAnnule"), "FAIA Maker",
                       MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (rc == DialogResult.Yes)
                {
                    fileworker.CancelAsync();
                }
            }
        }

        // Interception de l'événement Closing sur l'objet en cours
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // verifie si objet instancié ou pas
            if (fileworker != null)
            {
                // Interception demande de fermeture du contrôle pendant le traitement
                if (fileworker.IsBusy == true)
                {
                    // Closing is refused while a run is active; the user must wait or cancel
                    // first.
                    MessageBox.Show(this, FAIAMainFormResources.GetString("MsgFermerForm"), "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    e.Cancel = true;
                    return;
                }
            }
        }

        // Interception de l'événement Closed sur l'objet en cours
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // verifie si objet instancié ou pas
            if (fileworker != null)
            {
                // Libère ressources de l'objet fileworker de type BackgroundWorker
                fileworker.Dispose();
            }

            // Quitte application
            Application.Exit();
        }
	}

    /// <summary>
    /// Added 17/11/2010 to manipulate animated cursor and avoid backbrush paint effect on mouse cursor
    /// </summary>
    public class AdvancedCursors
    {
        //<summary>
        // LoadCursorFromFile() - defined in user32.dll - creates a cursor from a file
        //</summary>
        [DllImport("User32.dll", EntryPoint = "LoadCursorFromFile")]
        private static extern IntPtr LoadCursorFromFile(String str);

        // DestroyCursor() - defined in user32.dll - frees a cursor loaded by LoadCursorFromFile()
        [DllImport("User32.dll", EntryPoint = "DestroyCursor")]
        public static extern bool DestroyCursor(IntPtr hCursor);

        //<summary>
        // Create() - creates an instance of cursor class from a *.ani file
        //</summary>
        //<return>cursor</return>
        //<exception>Throws an applicaiton exception on error</exception>
        public static Cursor Create(string _filename)
        {
            // LoadCursorFromFile returns a zero handle when the file cannot be loaded as a cursor.
            IntPtr curs = LoadCursorFromFile(_filename);
            if (!IntPtr.Zero.Equals(curs))
            {
                // The Cursor built from this handle does not own it, which is why
                // RunWorkerCompleted destroys the handle explicitly.
                return new Cursor(curs);
            }
            else
            {
                // Callers catch this exception; btnValider_Click falls back to Cursors.WaitCursor.
                throw new ApplicationException("Could not create cursor from file " + _filename);
            }
        }
    }
}
