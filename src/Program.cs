/*
 * Starts the extractor. It reads keyed command-line arguments and an INI file named by INIPATH to
 * pick the database type and fill two connection descriptors, one for the shared accounting data
 * and one for a company's data. A second INI file beside the executable fills in a destination
 * folder or analysis file that is still missing. The settings are checked in two rounds; each
 * round gathers its problems into one localized message, shows it, and exits with code 1. Between
 * the rounds, the company code is matched against the list from CAccessDossier or picked in a
 * dialog, and GetDbDossier turns it into the company's data location before MainForm runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FAIAObjects.SqlData;
using System.IO;

namespace FAIAExtractor
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The language code starts at 0, meaning unset, and becomes 1 after parsing. Values 2
            // and 3 select the German and English texts; any other value falls to the French
            // default branch.
            int IntLanguage = 0;
            string LeCodeDos = "";
            bool isConso = false;
            string LeDepartValue = "";
            string LaDirValue = "";
            InfosConnectIGE InfosConnectCommun = new InfosConnectIGE();
            InfosConnectIGE InfosConnectData = new InfosConnectIGE();
            DataBaseIGE TypeDataBase = DataBaseIGE.None;

            // Every field is set to "" because the checks below test for "" and call File.Exists
            // or Directory.Exists. Keys that are never supplied then fail those checks in the same
            // way as keys given empty.
            InfosConnectCommun.LoginSurLaBD = "";
            InfosConnectData.LoginSurLaBD = "";
            InfosConnectCommun.PasseSurLaBD = "";
            InfosConnectData.PasseSurLaBD = "";
            InfosConnectCommun.NomBDDossier = "";
            InfosConnectData.NomBDDossier = "";
            InfosConnectCommun.ChemnDossier = "";
            InfosConnectData.ChemnDossier = "";
            InfosConnectCommun.NomServeurBD = "";
            InfosConnectData.NomServeurBD = "";
            InfosConnectCommun.NumeroPortBD = "";
            InfosConnectData.NumeroPortBD = "";
            InfosConnectCommun.LeFichAnaWDD = "";
            InfosConnectData.LeFichAnaWDD = "";
            string IniPath = "";

            // Keys are found by substring, and IndexOf(key) > 0 needs at least one character
            // before the key. So "/DESTDIR=D:\out " matches and yields "D:\out", while
            // "DESTDIR=D:\out" at index 0 does not. The value is everything after the first '=';
            // with no '=', IndexOf gives -1 and the whole argument is kept. When a key is
            // repeated, the last argument wins.
            foreach (string StrArg in args)
            {
                if (StrArg.IndexOf("TEMPDIR") > 0)
                {
                    LeDepartValue = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                }
                if (StrArg.IndexOf("DESTDIR") > 0)
                {
                    LaDirValue = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                }
                // Only a value that parses to exactly 1 turns consolidation on. Any other number,
                // or text that Convert.ToInt32 rejects, leaves it off.
                if (StrArg.IndexOf("ISCONSO") > 0)
                {
                    int conso;
                    string consovalue = StrArg.Substring(StrArg.IndexOf("=") + 1);
                    try
                    {
                        conso = Convert.ToInt32(consovalue);
                    }
                    catch
                    {
                        conso = 0;
                    }
                    if (conso == 1)
                    {
                        isConso = true;
                    }
                }
                if (StrArg.IndexOf("COMMWDD") > 0)
                {
                    InfosConnectCommun.LeFichAnaWDD = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                }
                if (StrArg.IndexOf("DATAWDD") > 0)
                {
                    InfosConnectData.LeFichAnaWDD = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                }

                if (StrArg.IndexOf("INIPATH") > 0)
                {
                    IniPath = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                }
                if (StrArg.IndexOf("CODEDOS") > 0)
                {
                    LeCodeDos = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                }
                // An unparseable language becomes 0, which is later mapped to 1 (French).
                if (StrArg.IndexOf("OPTLANG") > 0)
                {
                    string LangToUse = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                    try
                    {
                        IntLanguage = Convert.ToInt32(LangToUse);
                    }
                    catch
                    {
                        IntLanguage = 0;
                    }
                }
                // Logins and passwords come only from the command line; neither INI file supplies
                // them.
                if (StrArg.IndexOf("COMMUSR") > 0)
                {
                    InfosConnectCommun.LoginSurLaBD = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                }
                if (StrArg.IndexOf("DATAUSR") > 0)
                {
                    InfosConnectData.LoginSurLaBD = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                }
                if(StrArg.IndexOf("COMMPWD") > 0)
                {
                    InfosConnectCommun.PasseSurLaBD = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                }
                if (StrArg.IndexOf("DATAPWD") > 0)
                {
                    InfosConnectData.PasseSurLaBD = StrArg.Substring(StrArg.IndexOf("=") + 1).Trim();
                }
            }
            //call init function to get date from Ini File
            if (File.Exists(IniPath))
            {
                // The database type counts only when the Data and Commun sections give the same
                // TypeBD value: "1" means Access, "2" means SQL Server. A mismatch or any other
                // value leaves None, which the next step turns into Access. An empty or missing
                // INIPATH fails File.Exists and reaches the error branch.
                CIniFile IniFile = new CIniFile(IniPath);
                string TypeBD = IniFile.Read("Data", "TypeBD");
                string CommTypeBD = IniFile.Read("Commun", "TypeBD");
                if (TypeBD == CommTypeBD)
                {
                    switch (TypeBD)
                    {
                        case "1":
                            TypeDataBase = DataBaseIGE.AccessOleDB;
                            break;
                        case "2":
                            TypeDataBase = DataBaseIGE.SqlServer2005;
                            break;
                    }
                }
                if (TypeDataBase == DataBaseIGE.None)
                {
                    TypeDataBase = DataBaseIGE.AccessOleDB;
                }

                // Access needs only the common folder here; the company folder comes later from
                // GetDbDossier. SQL Server reads the server and port for both connections but the
                // database name only for Commun. The Data database name is likewise resolved from
                // the chosen company code.
                switch (TypeDataBase)
                {
                    case DataBaseIGE.AccessOleDB:
                        InfosConnectCommun.ChemnDossier = IniFile.Read("Commun", "Chemin");
                        break;
                    case DataBaseIGE.SqlServer2005:
                        InfosConnectData.NumeroPortBD = IniFile.Read("Data", "Port");
                        InfosConnectCommun.NumeroPortBD = IniFile.Read("Commun", "Port");
                        InfosConnectData.NomServeurBD = IniFile.Read("Data", "Serveur");
                        InfosConnectCommun.NomServeurBD = IniFile.Read("Commun", "Serveur");
                        InfosConnectCommun.NomBDDossier = IniFile.Read("Commun", "CommBD");
                        break;
                }
            }
            else
            {
                // Environment.Exit ends the process, so nothing after this point runs without a
                // readable INI file.
                MessageBox.Show("Le fichier d'initialisation est introuvable.", "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Environment.Exit(1);
            }
            // The file beside the executable fills only values that are still empty, so
            // command-line values take precedence. If that file is absent, the gaps stay empty and
            // are reported by the first validation.
            if (LaDirValue == "" || InfosConnectCommun.LeFichAnaWDD == "" || InfosConnectData.LeFichAnaWDD == "")
            {
                string LocalPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "FAIAExtractor.ini");
                if (File.Exists(LocalPath))
                {
                    CIniFile ThisIni = new CIniFile(LocalPath);
                    if (LaDirValue == "")
                    {
                        LaDirValue = ThisIni.Read("DIRPARAMS", "Destination");
                    }
                    if (InfosConnectCommun.LeFichAnaWDD == "")
                    {
                        InfosConnectCommun.LeFichAnaWDD = ThisIni.Read("IGECOMPTA", "AnalysisCOMM");
                    }
                    if (InfosConnectData.LeFichAnaWDD == "")
                    {
                        InfosConnectData.LeFichAnaWDD = ThisIni.Read("IGECOMPTA", "AnalysisDATA");
                    }
                }
            }
            if (IntLanguage == 0)
            {
                IntLanguage = 1;
            }
            bool Found = false;
            string MessageInfo = "";
            // The message starts with a header, so it is never "" and each reported item below
            // gets a leading newline. For example, in English: "Errors encountered when connecting
            // the module (1): \n - The file data analysis was not specified!".
            switch (IntLanguage)
            {
                case 2:
                    MessageInfo = "Fehler auftreten, wenn eine Verbindung des Moduls (1): ";
                    break;
                case 3:
                    MessageInfo = "Errors encountered when connecting the module (1): ";
                    break;
                default:
                    MessageInfo = "Erreurs rencontrées lors de la connection dans le module (1): ";
                    break;
            }
            // Both analysis files must be named and must exist. A single message covers any of the
            // four failures.
            if (InfosConnectCommun.LeFichAnaWDD == "" ||
                !File.Exists(InfosConnectCommun.LeFichAnaWDD) || InfosConnectData.LeFichAnaWDD == "" ||
                !File.Exists(InfosConnectData.LeFichAnaWDD))
            {
                Found = true;
                if (MessageInfo != "")
                {
                    MessageInfo += "\n";
                }
                switch (IntLanguage)
                {
                    case 2:
                        MessageInfo += " - Die Datei Datenanalyse wurde nicht angegeben!";
                        break;
                    case 3:
                        MessageInfo += " - The file data analysis was not specified!";
                        break;
                    default:
                        MessageInfo += " - Le fichier d'analyse des données n'a pas été spécifié!";
                        break;
                }
            }
            // Access requires the common folder to exist on disk. SQL Server requires non-empty
            // logins, servers and ports for both connections and a common database name. Passwords
            // are not checked, and the server is not contacted at this stage.
            switch(TypeDataBase)
            {
                case DataBaseIGE.AccessOleDB:
                    if (InfosConnectCommun.ChemnDossier == "" || !Directory.Exists(InfosConnectCommun.ChemnDossier))
                    {
                        Found = true;
                        if (MessageInfo != "")
                        {
                            MessageInfo += "\n";
                        }
                        switch (IntLanguage)
                        {
                            case 2:
                                MessageInfo += " - Die Bilanzierungs gemeinsamen Datenordner wurde nicht angegeben!";
                                break;
                            case 3:
                                MessageInfo += " - The accounting common data folder was not specified!";
                                break;
                            default:
                                MessageInfo += " - Le dossier des données communes comptables n'a pas été spécifié!";
                                break;
                        }
                    }
                    break;
                case DataBaseIGE.SqlServer2005:
                    if (InfosConnectCommun.LoginSurLaBD == "" || InfosConnectData.LoginSurLaBD == ""|| InfosConnectCommun.NomServeurBD == "" || 
					  InfosConnectData.NomServeurBD == "" || InfosConnectCommun.NumeroPortBD == "" || InfosConnectData.NumeroPortBD == "" ||
					   InfosConnectCommun.NomBDDossier == "")
                     {
                        Found = true;
                        if (MessageInfo != "")
                        {
                            MessageInfo += "\n";
                        }
                         switch (IntLanguage)
                         {
                            case 2:
                                MessageInfo += " - Die Serverzugriffseinstellungen wurden nicht angegeben!";
                                break;
                            case 3:
                                MessageInfo += " - The server access settings have not been specified!";
                                break;
                            default:
                                MessageInfo += " - Les paramètres d'accès au serveur n'ont pas été spécifiés!";
                                break;
                         }
					}
                     break;
            }


            // All problems found in this round are shown together in one box before exiting.
            if (Found)
            {
                MessageBox.Show(MessageInfo, "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Environment.Exit(1);
            }
            // When no TEMPDIR was given, the start folder defaults to the destination folder.
            if (LeDepartValue == "" && LaDirValue != "")
            {
                LeDepartValue = LaDirValue;
            }
            //Recupérer l'ensemble des dossiers enregistrés

            bool SelectBoolean = false;
            // One CAccessDossier instance, built from the Commun connection, serves the code
            // lookup, the selection dialog and GetDbDossier.
            CAccessDossier RepAllDossier = null;
            // The dialog is needed when no code was given or when the given code is not in the
            // list; an empty list also leads to the dialog. Matching ignores case and surrounding
            // spaces, and on a match the stored spelling replaces the argument, e.g. " abc "
            // matches "ABC" and becomes "ABC".
            if (LeCodeDos == "")
            {
                SelectBoolean = true;
            }
            else
            {

                SelectBoolean = true;
                //On recupére la liaste des dossiers
                try
                {
                    RepAllDossier = new CAccessDossier(TypeDataBase, InfosConnectCommun);
                    foreach (string TestDoss in RepAllDossier.DossierList)
                    {
                        if (LeCodeDos.Trim().ToLower() == TestDoss.Trim().ToLower())
                        {
                            SelectBoolean = false;
                            LeCodeDos = TestDoss;
                            break;
                        }
                    }
                }
                catch (Exception Pbm)
                {
                    // A failure to read the company list ends the program, because without it
                    // neither a lookup nor a selection is possible.
                    MessageBox.Show(Pbm.Message, "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Environment.Exit(1);
                }
            }

            // These calls must come before the first form is created, since
            // SetCompatibleTextRenderingDefault throws once a window exists. Every message box
            // shown earlier is followed by an exit.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (SelectBoolean)
            {
                // Reuses the list already loaded while matching the code. It is only built here
                // when no code was given or the lookup found no match. A failure while loading it
                // shows its message and exits too.
                try
                {
                    if (RepAllDossier == null)
                    {
                        RepAllDossier = new CAccessDossier(TypeDataBase, InfosConnectCommun);
                    }
                    // The dialog receives the language and the full list. Only an OK result
                    // supplies a code; cancelling or closing the dialog shows a message and exits.
                    SelectDossierForm TheSelectionDossier = new SelectDossierForm(IntLanguage, RepAllDossier.DossierList);
                    if (TheSelectionDossier.ShowDialog() == DialogResult.OK)
                    {
                        LeCodeDos = TheSelectionDossier.CodeDossier;
                    }
                    else
                    {
                        string TextToDisplay = "";
                        switch (IntLanguage)
                        {
                            case 2:
                                TextToDisplay = "Keine Datei ausgewählt. Kann die Verarbeitung fortzusetzen!";
                                break;
                            case 3:
                                TextToDisplay = "No file selected. Unable to continue processing!";
                                break;
                            default:
                                TextToDisplay = "Aucun dossier sélectionné. Impossible de poursuivre le traitement!";
                                break;
                        }
                        MessageBox.Show(TextToDisplay, "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Environment.Exit(1);
                    }
                }
                catch (Exception Pbm)
                {
                    MessageBox.Show(Pbm.Message, "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Environment.Exit(1);
                }
            }
            if (RepAllDossier == null)
            {
                RepAllDossier = new CAccessDossier(TypeDataBase, InfosConnectCommun);
            }
            // GetDbDossier maps the chosen code to the company's data location through the Commun
            // connection. For Access this is the folder path, and for SQL Server the database
            // name, so only the field that the type uses is filled.
            try
            {
                switch (TypeDataBase)
                {
                    case DataBaseIGE.AccessOleDB:
                        InfosConnectData.ChemnDossier = RepAllDossier.GetDbDossier(LeCodeDos);
                        break;
                    case DataBaseIGE.SqlServer2005:
                        InfosConnectData.NomBDDossier = RepAllDossier.GetDbDossier(LeCodeDos);
                        break;
                }
            }
            catch (Exception Pbm)
            {
                MessageBox.Show(Pbm.Message, "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(1);
            }

            Found = false;
            string RetourSaisi = "";
            //check all path
            switch (IntLanguage)
            {
                case 2:
                    MessageInfo = "Fehler auftreten, wenn eine Verbindung des Moduls (2): ";
                    break;
                case 3:
                    MessageInfo = "Errors encountered when connecting the module (2): ";
                    break;
                default:
                    MessageInfo = "Erreurs rencontrées lors de la connection dans le module (2): ";
                    break;
            }
            // The destination folder must be set and must already exist; it is not created here.
            if (LaDirValue == "" || !Directory.Exists(LaDirValue))
            {
                Found = true;
                if (RetourSaisi != "")
                {
                    RetourSaisi += "\n";
                }
                switch (IntLanguage)
                {
                    case 2:
                        RetourSaisi += " - Der Zielordner Datei FAIA ist undefiniert!";
                        break;
                    case 3:
                        RetourSaisi += " - The destination folder file FAIA is undefined!";
                        break;
                    default:
                        RetourSaisi += " - Le dossier de destination du fichier FAIA n'est pas défini!";
                        break;
                }
            }
            // For Access, the resolved company folder must exist on disk. For SQL Server, only a
            // non-empty database name is required, and no connection is attempted.
            bool FailConnect = false;
            switch (TypeDataBase)
            {
                case DataBaseIGE.AccessOleDB:
                    FailConnect = (InfosConnectData.ChemnDossier == "" || !Directory.Exists(InfosConnectData.ChemnDossier));
                    break;
                case DataBaseIGE.SqlServer2005:
                    FailConnect = (InfosConnectData.NomBDDossier == "");
                    break;
            }
            if (FailConnect)
            {
                Found = true;
                if (RetourSaisi != "")
                {
                    RetourSaisi += "\n";
                }
                switch (IntLanguage)
                {
                    case 2:
                        RetourSaisi += " - Die Accounting-Daten-Datei wurde nicht angegeben!";
                        break;
                    case 3:
                        RetourSaisi += " - The accounting data file was not specified!";
                        break;
                    default:
                        RetourSaisi += " - Le dossier de données comptables n'a pas été spécifié!";
                        break;
                }
            }
            //now that all path are found we go to work
            if (Found)
            {
                // As in the first round, all problems are listed in one box and the process exits
                // with code 1.
                MessageBox.Show(RetourSaisi, "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Environment.Exit(1);
            }
            // Only the Data connection is passed on; the Commun settings serve just to list
            // companies and resolve the chosen one. A company whose data cannot be read shows
            // its message and exits.
            try
            {
                // Application.Run blocks until the main form closes, after which Main returns. The
                // form receives the resolved company code, language, start and destination
                // folders, database type, data connection and consolidation flag.
                Application.Run(new MainForm(LeCodeDos, IntLanguage, LeDepartValue, LaDirValue,
                                    TypeDataBase, InfosConnectData, isConso));
            }
            catch (Exception Pbm)
            {
                MessageBox.Show(Pbm.Message, "FAIA Maker", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(1);
            }
        }
    }
}
