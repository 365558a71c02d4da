/*
 * Read-only bundle of one export's settings, set once by the constructor and read by
 * CMakeFAIAFile.OnDoWork.
 */
using FAIAObjects.SqlData;

namespace FAIAObjects
{
    /// <summary>
    /// What the Valider button hands to CMakeFAIAFile: the periods, the dossier connection and
    /// the files of one export.
    /// </summary>
    public class CFAIAParams
    {
        public CAccessPeriodeItem PeriodeDebut { get; private set; }
        /// <summary>
        /// Its period number is the upper bound on the entries read. Its year is only written to
        /// the header.
        /// </summary>
        public CAccessPeriodeItem PeriodeFinal { get; private set; }
        /// <summary>
        /// Matched against the ANNEE column of the entries and written as each transaction's
        /// PeriodYear.
        /// </summary>
        public int Exercice { get; private set; }
        public DataBaseIGE TypeOfDb { get; private set; }
        public InfosConnectIGE InfosData { get; private set; }
        public string FichierDestination { get; private set; }
        /// <summary>
        /// Written first and deleted if the export does not finish. It is moved to
        /// FichierDestination when the two paths differ.
        /// </summary>
        public string FichierTemporaire { get; private set; }
        /// <summary>
        /// True keeps the journals flagged as consolidation, together with their entries.
        /// </summary>
        public bool Consolidation { get; private set; }

        public CFAIAParams(CAccessPeriodeItem _periodedebut, CAccessPeriodeItem _periodefinal, int _exercice, DataBaseIGE _dbitypedb,
                           InfosConnectIGE _iciinfosdata, string _fichierdestination, string _fichiertemporaire, bool _consolidation)
        {
            PeriodeDebut = _periodedebut;
            PeriodeFinal = _periodefinal;
            Exercice = _exercice;
            TypeOfDb = _dbitypedb;
            InfosData = _iciinfosdata;
            FichierDestination = _fichierdestination;
            FichierTemporaire = _fichiertemporaire;
            Consolidation = _consolidation;
        }
    }
}
