/*
 * Reads a dossier's company details and its fiscal periods over one connection. It then turns the
 * period rows into the distinct years and into two parallel lists holding each period's start item
 * and end item.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

namespace FAIAObjects.SqlData
{
    /// <summary>
    /// The company of a dossier (table SANY_EPO_INF, one row) and its fiscal periods (table
    /// SANY_EPO_LDT, one row a period).
    /// </summary>
    public class CAccessPeriode
    {
        public string NomSociete { get; private set; }
        public string Adr1Societe { get; private set; }
        public string Adr2Societe { get; private set; }
        public string NumeroTVA { get; private set; }
        public string Matricule { get; private set; }
        public string RegistreCom { get; private set; }
        public string CodeDevise { get; private set; }

        /// <summary>
        /// The distinct fiscal years, or null when the dossier has no period.
        /// </summary>
        public int[] ExerciceList { get; private set; }
        /// <summary>
        /// Start dates of every period of every year, in year-then-period order. The item at the
        /// same index in DateFinalList is the same period with its end date.
        /// </summary>
        public CAccessPeriodeItem[] DateDebutList { get; private set; }
        public CAccessPeriodeItem[] DateFinalList { get; private set; }

        public CAccessPeriode(DataBaseIGE _dbitypedb, InfosConnectIGE _iciinfosdata)
        {
            // Holds the seven company columns in the order of the SELECT, which the assignments
            // below read back by index.
            string[] societe = new string[7];
            List<int> exercices = new List<int>();
            List<CAccessPeriodeItem> debuts = new List<CAccessPeriodeItem>();
            List<CAccessPeriodeItem> finals = new List<CAccessPeriodeItem>();
            List<object[]> societes, periodes;
            using (DbConnection connection = CConnectIGE.Open(_dbitypedb, _iciinfosdata))
            {
                societes = CConnectIGE.Read(connection, _dbitypedb,
                    "SELECT NOM_SOCIETE, ADRESSE1, ADRESSE2, NUMERO_TVA, MATRICULE, REGISTRE_COMMERCE, CODE_DEVISE FROM SANY_EPO_INF");
                periodes = CConnectIGE.Read(connection, _dbitypedb, "SELECT ANNEE, PERIODE, DATE_DEBUT, DATE_FIN FROM SANY_EPO_LDT ORDER BY ANNEE, PERIODE");
            }
            for (int i = 0; i < societe.Length; i++)
            {
                // Only the first row counts. With no row, every company field is an empty string
                // rather than null.
                societe[i] = societes.Count > 0 ? Convert.ToString(societes[0][i]) : "";
            }
            foreach (object[] row in periodes)
            {
                int annee = Convert.ToInt32(row[0]);
                int periode = Convert.ToInt32(row[1]);
                // Rows arrive sorted by year, so the years are added in ascending order, each
                // once.
                if (!exercices.Contains(annee))
                {
                    exercices.Add(annee);
                }
                debuts.Add(new CAccessPeriodeItem(annee, periode, Convert.ToDateTime(row[2], CultureInfo.InvariantCulture)));
                finals.Add(new CAccessPeriodeItem(annee, periode, Convert.ToDateTime(row[3], CultureInfo.InvariantCulture)));
            }
            NomSociete = societe[0];
            Adr1Societe = societe[1];
            Adr2Societe = societe[2];
            NumeroTVA = societe[3];
            Matricule = societe[4];
            RegistreCom = societe[5];
            CodeDevise = societe[6];
            // Null rather than an empty array when there is no period, while the two date lists
            // become empty arrays.
            ExerciceList = exercices.Count > 0 ? exercices.ToArray() : null;
            DateDebutList = debuts.ToArray();
            DateFinalList = finals.ToArray();
        }
    }
}
