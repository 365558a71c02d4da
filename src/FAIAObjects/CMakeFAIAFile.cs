/*
 * Reads the dossier's accounts, journals and entries of one fiscal year up to the end period over
 * a single connection, then sorts the entries in memory. Entries before the start period add to
 * the opening balances, the rest become exported lines, and all of them add to the closing
 * balances. WriteAuditFile then streams the header, the accounts with both balances and the lines
 * grouped by journal and piece through the shared xwWriter, which exists only inside OnDoWork's
 * using block. Progress runs 0, 10, 20, then up to 50 over accounts, up to 99 over lines, and 100
 * after the move.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using FAIAObjects.SqlData;

namespace FAIAObjects
{
    /// <summary>
    /// Writes the FAIA audit file (SAF-T 2.0, Luxembourg) of a dossier in the background: the
    /// header, the general ledger accounts with their balances and the journal entries of the
    /// chosen periods. The file is written to the temporary path, then moved to the destination.
    /// </summary>
    public class CMakeFAIAFile : BackgroundWorker
    {
        /// <summary>
        /// Namespace URI given to every element that Start and Element write.
        /// </summary>
        private const string FaiaNamespace = "urn:OECD:StandardAuditFile-Taxation/2.00";
        /// <summary>
        /// Assigned by the using block in OnDoWork. WriteAuditFile and the helpers Start, Element
        /// and Solde write into it, so they must run only while that block is open.
        /// </summary>
        private XmlWriter xwWriter;
        /// <summary>
        /// Last percentage reported. Progression compares against it, so each value is sent once
        /// even when many accounts or lines map to it.
        /// </summary>
        private int ngProgression;

        public CMakeFAIAFile()
        {
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Runs on the worker thread with a CFAIAParams as argument. An exception thrown here
        /// reaches RunWorkerCompleted as its Error, while a cancellation ends with e.Cancel set.
        /// </summary>
        protected override void OnDoWork(DoWorkEventArgs e)
        {
            CFAIAParams param = (CFAIAParams)e.Argument;
            // -1 matches no percentage, so the Progression(0) that follows is always reported.
            ngProgression = -1;
            Progression(0);
            // Company details for the header come through CAccessPeriode, which opens and closes
            // its own connection.
            CAccessPeriode societe = new CAccessPeriode(param.TypeOfDb, param.InfosData);
            List<object[]> comptes, journaux, ecritures;
            // The connection closes once the three lists are read, and everything after works on
            // memory.
            using (DbConnection connection = CConnectIGE.Open(param.TypeOfDb, param.InfosData))
            {
                comptes = CConnectIGE.Read(connection, param.TypeOfDb, "SELECT NUMERO_COMPTE, LIBELLE, TYPE_COMPTE FROM COMPTES ORDER BY NUMERO_COMPTE");
                journaux = CConnectIGE.Read(connection, param.TypeOfDb, "SELECT CODE_JOURNAL, LIBELLE, TYPE_JOURNAL, CONSOLIDATION FROM JOURNAUX ORDER BY CODE_JOURNAL");
                // {0} and {1} become parameters through CConnectIGE. Periods after the end period
                // are never read, so they count in neither balance. Sorting by journal then piece
                // keeps each piece's lines together, which the piece count below and the
                // Transaction grouping in WriteAuditFile rely on.
                ecritures = CConnectIGE.Read(connection, param.TypeOfDb,
                    "SELECT CODE_JOURNAL, NUMERO_PIECE, PERIODE, DATE_ECRITURE, NUMERO_COMPTE, LIBELLE, DEBIT, CREDIT FROM ECRITURES " +
                    "WHERE ANNEE = {0} AND PERIODE <= {1} ORDER BY CODE_JOURNAL, NUMERO_PIECE",
                    param.Exercice, param.PeriodeFinal.Periode);
            }
            Progression(10);

            // Consolidation journals and their entries are left out unless asked for. The entries
            // before the start period make the opening balances; the others are exported.
            journaux.RemoveAll(journal => !param.Consolidation && Convert.ToString(journal[3]) == "1");
            // Codes of the journals kept. Entries of any other journal are skipped, whether it was
            // removed above or does not appear in JOURNAUX at all.
            HashSet<string> codesJournaux = new HashSet<string>();
            journaux.ForEach(journal => codesJournaux.Add(Convert.ToString(journal[0])));
            Dictionary<string, decimal> ouvertures = new Dictionary<string, decimal>();
            Dictionary<string, decimal> clotures = new Dictionary<string, decimal>();
            List<object[]> lignes = new List<object[]>();
            decimal totalDebit = 0, totalCredit = 0;
            int nbPieces = 0;
            // Journal and piece joined by a newline, so piece 12 in two different journals counts
            // as two pieces.
            string pieceCourante = null;
            foreach (object[] ecriture in ecritures)
            {
                if (!codesJournaux.Contains(Convert.ToString(ecriture[0])))
                {
                    continue;
                }
                string compte = Convert.ToString(ecriture[4]);
                // Debit minus credit, with NULL taken as 0. Debit 100 and credit 0 gives 100;
                // debit 0 and credit 40 gives -40.
                decimal solde = Montant(ecriture[6]) - Montant(ecriture[7]);
                // With start period 4, entries of periods 1 to 3 only feed the opening balance,
                // while those from 4 to the end period are exported.
                if (Convert.ToInt32(ecriture[2]) < param.PeriodeDebut.Periode)
                {
                    Cumul(ouvertures, compte, solde);
                }
                else
                {
                    lignes.Add(ecriture);
                    totalDebit += Montant(ecriture[6]);
                    totalCredit += Montant(ecriture[7]);
                    if (ecriture[0] + "\n" + ecriture[1] != pieceCourante)
                    {
                        pieceCourante = ecriture[0] + "\n" + ecriture[1];
                        nbPieces++;
                    }
                }
                // Runs for every kept entry, so the closing balance equals the opening balance
                // plus the net amount of the exported lines.
                Cumul(clotures, compte, solde);
            }

            // Stays false on cancellation or on an exception, and the finally block then deletes
            // the partial temporary file.
            bool termine = false;
            try
            {
                // UTF-8 without a byte order mark, indented.
                XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
                using (xwWriter = XmlWriter.Create(param.FichierTemporaire, settings))
                {
                    termine = WriteAuditFile(param, societe, comptes, journaux, lignes, ouvertures, clotures, nbPieces, totalDebit, totalCredit);
                }
            }
            finally
            {
                if (!termine && File.Exists(param.FichierTemporaire))
                {
                    File.Delete(param.FichierTemporaire);
                }
            }
            if (!termine)
            {
                // Reports the run as cancelled to RunWorkerCompleted. No file reaches the
                // destination.
                e.Cancel = true;
                return;
            }
            // When both paths are the same, the temporary file already is the result.
            if (param.FichierTemporaire != param.FichierDestination)
            {
                File.Move(param.FichierTemporaire, param.FichierDestination);
            }
            Progression(100);
        }

        /// <summary>
        /// Writes the whole file; false when the export was cancelled on the way.
        /// </summary>
        private bool WriteAuditFile(CFAIAParams _param, CAccessPeriode _societe, List<object[]> _comptes, List<object[]> _journaux,
                                    List<object[]> _lignes, Dictionary<string, decimal> _ouvertures, Dictionary<string, decimal> _clotures,
                                    int _nbpieces, decimal _totaldebit, decimal _totalcredit)
        {
            xwWriter.WriteStartDocument();
            Start("AuditFile");
            Start("Header");
            Element("AuditFileVersion", "2.01");
            Element("AuditFileCountry", "LU");
            Element("AuditFileDateCreated", Date(DateTime.Now));
            Element("SoftwareCompanyName", "FAIA Maker");
            Element("SoftwareID", "FAIA Maker");
            Element("SoftwareVersion", typeof(CMakeFAIAFile).Assembly.GetName().Version.ToString());
            Start("Company");
            Element("RegistrationNumber", _societe.RegistreCom);
            Element("Name", _societe.NomSociete);
            Start("Address");
            Element("StreetName", _societe.Adr1Societe);
            Element("AdditionalAddressDetail", _societe.Adr2Societe);
            xwWriter.WriteEndElement();
            Start("TaxRegistration");
            Element("TaxRegistrationNumber", _societe.NumeroTVA);
            Element("TaxNumber", _societe.Matricule);
            xwWriter.WriteEndElement();
            // Closes Company, so DefaultCurrencyCode and SelectionCriteria fall directly under
            // Header.
            xwWriter.WriteEndElement();
            Element("DefaultCurrencyCode", _societe.CodeDevise);
            Start("SelectionCriteria");
            // Both chosen periods give their numbers and years here, though the entries were
            // filtered on Exercice alone.
            Element("PeriodStart", _param.PeriodeDebut.Periode.ToString());
            Element("PeriodStartYear", _param.PeriodeDebut.Annee.ToString());
            Element("PeriodEnd", _param.PeriodeFinal.Periode.ToString());
            Element("PeriodEndYear", _param.PeriodeFinal.Annee.ToString());
            xwWriter.WriteEndElement();
            // Closes Header.
            xwWriter.WriteEndElement();
            Progression(20);

            Start("MasterFiles");
            Start("GeneralLedgerAccounts");
            for (int i = 0; i < _comptes.Count; i++)
            {
                // Checked once per account. Returning false leaves elements open, and OnDoWork
                // then deletes the file.
                if (CancellationPending)
                {
                    return false;
                }
                string compte = Convert.ToString(_comptes[i][0]);
                Start("Account");
                Element("AccountID", compte);
                Element("AccountDescription", Convert.ToString(_comptes[i][1]));
                Element("AccountType", Convert.ToString(_comptes[i][2]));
                decimal ouverture, cloture;
                // An account with no entry stays at 0 and gets 0.00 opening and closing debit
                // balances.
                _ouvertures.TryGetValue(compte, out ouverture);
                _clotures.TryGetValue(compte, out cloture);
                Solde("Opening", ouverture);
                Solde("Closing", cloture);
                xwWriter.WriteEndElement();
                // Integer arithmetic: with 3 accounts the first gives 20 + 30/3 = 30 and the last
                // gives 50.
                Progression(20 + 30 * (i + 1) / _comptes.Count);
            }
            // Closes GeneralLedgerAccounts, then MasterFiles.
            xwWriter.WriteEndElement();
            xwWriter.WriteEndElement();

            // NumberOfEntries counts pieces, not lines. The totals cover exported lines only, so
            // entries before the start period are excluded.
            Start("GeneralLedgerEntries");
            Element("NumberOfEntries", _nbpieces.ToString());
            Element("TotalDebit", Amount(_totaldebit));
            Element("TotalCredit", Amount(_totalcredit));
            // RecordID runs across all journals, so the second journal's first line continues from
            // the first journal's last line.
            int nbLignes = 0;
            // Journals are written in code order, including those with no exported line, which get
            // a Journal element with only ID, description and type.
            foreach (object[] journal in _journaux)
            {
                Start("Journal");
                Element("JournalID", Convert.ToString(journal[0]));
                Element("Description", Convert.ToString(journal[1]));
                Element("Type", Convert.ToString(journal[2]));
                string piece = null;
                foreach (object[] ligne in _lignes)
                {
                    if (Convert.ToString(ligne[0]) != Convert.ToString(journal[0]))
                    {
                        continue;
                    }
                    if (CancellationPending)
                    {
                        return false;
                    }
                    DateTime dateEcriture = Convert.ToDateTime(ligne[3], CultureInfo.InvariantCulture);
                    // A new Transaction opens whenever the piece number changes within the
                    // journal, after the previous one is closed.
                    if (Convert.ToString(ligne[1]) != piece)
                    {
                        if (piece != null)
                        {
                            xwWriter.WriteEndElement();
                        }
                        piece = Convert.ToString(ligne[1]);
                        Start("Transaction");
                        Element("TransactionID", piece);
                        Element("Period", Convert.ToString(ligne[2]));
                        Element("PeriodYear", _param.Exercice.ToString());
                        Element("TransactionDate", Date(dateEcriture));
                        // The transaction's description and its three dates all come from its
                        // first line.
                        Element("Description", Convert.ToString(ligne[5]));
                        Element("SystemEntryDate", Date(dateEcriture));
                        Element("GLPostingDate", Date(dateEcriture));
                    }
                    nbLignes++;
                    Start("Line");
                    Element("RecordID", nbLignes.ToString());
                    Element("AccountID", Convert.ToString(ligne[4]));
                    Element("Description", Convert.ToString(ligne[5]));
                    // Only one amount is written per line: the debit when it is non-zero,
                    // otherwise the credit. Debit 0 and credit 150 gives CreditAmount 150.00.
                    bool debit = Montant(ligne[6]) != 0;
                    Start(debit ? "DebitAmount" : "CreditAmount");
                    Element("Amount", Amount(Montant(ligne[debit ? 6 : 7])));
                    xwWriter.WriteEndElement();
                    xwWriter.WriteEndElement();
                    // With 200 lines the 100th gives 50 + 4900/200 = 74 in integer arithmetic. The
                    // last gives 99, leaving 100 for after the move.
                    Progression(50 + 49 * nbLignes / _lignes.Count);
                }
                // Closes the journal's last Transaction when at least one line was written.
                if (piece != null)
                {
                    xwWriter.WriteEndElement();
                }
                xwWriter.WriteEndElement();
            }
            // WriteEndDocument closes GeneralLedgerEntries and AuditFile, which are still open
            // here.
            xwWriter.WriteEndDocument();
            return true;
        }

        private void Progression(int _pourcentage)
        {
            if (_pourcentage != ngProgression)
            {
                ngProgression = _pourcentage;
                ReportProgress(_pourcentage);
            }
        }

        /// <summary>
        /// An account not yet present starts from 0 through TryGetValue, then the amount is added.
        /// </summary>
        private static void Cumul(Dictionary<string, decimal> _soldes, string _compte, decimal _montant)
        {
            decimal solde;
            _soldes.TryGetValue(_compte, out solde);
            _soldes[_compte] = solde + _montant;
        }

        /// <summary>
        /// Zero counts as a debit balance. -250 gives a CreditBalance of 250.00.
        /// </summary>
        private void Solde(string _prefixe, decimal _solde)
        {
            if (_solde >= 0)
            {
                Element(_prefixe + "DebitBalance", Amount(_solde));
            }
            else
            {
                Element(_prefixe + "CreditBalance", Amount(-_solde));
            }
        }

        private void Start(string _name)
        {
            xwWriter.WriteStartElement(_name, FaiaNamespace);
        }

        private void Element(string _name, string _value)
        {
            xwWriter.WriteElementString(_name, FaiaNamespace, _value);
        }

        /// <summary>
        /// NULL amounts count as 0. Other values convert with the invariant culture.
        /// </summary>
        private static decimal Montant(object _value)
        {
            return _value is DBNull ? 0 : Convert.ToDecimal(_value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Two decimals with a point, whatever the machine's culture: 1234.5 gives 1234.50.
        /// </summary>
        private static string Amount(decimal _value)
        {
            return _value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Year-month-day form, for example 2025-06-30.
        /// </summary>
        private static string Date(DateTime _value)
        {
            return _value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
