using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

namespace FAIAObjects.SqlData
{
    /// <summary>
    /// The company dossiers recorded in the common database (table DOSSIERS).
    /// </summary>
    public class CAccessDossier
    {
        private readonly DataBaseIGE dbiTypeOfDb;
        private readonly InfosConnectIGE iciInfosCommun;
        private readonly List<string> lstEmplacements = new List<string>();

        /// <summary>
        /// The dossier codes, in code order.
        /// </summary>
        public string[] DossierList { get; private set; }

        public CAccessDossier(DataBaseIGE _dbitypedb, InfosConnectIGE _iciinfoscommun)
        {
            dbiTypeOfDb = _dbitypedb;
            iciInfosCommun = _iciinfoscommun;
            List<string> codes = new List<string>();
            using (DbConnection connection = CConnectIGE.Open(_dbitypedb, _iciinfoscommun))
            {
                foreach (object[] row in CConnectIGE.Read(connection, _dbitypedb, "SELECT CODE_DOSSIER, EMPLACEMENT FROM DOSSIERS ORDER BY CODE_DOSSIER"))
                {
                    codes.Add(Convert.ToString(row[0]));
                    lstEmplacements.Add(Convert.ToString(row[1]));
                }
            }
            DossierList = codes.ToArray();
        }

        /// <summary>
        /// The dossier's data folder (OLE DB), taken under the common folder when not rooted, or
        /// its database name (SQL Server); "" for an unknown code.
        /// </summary>
        public string GetDbDossier(string _codedossier)
        {
            int index = Array.IndexOf(DossierList, _codedossier);
            if (index < 0)
            {
                return "";
            }
            string emplacement = lstEmplacements[index];
            if (dbiTypeOfDb == DataBaseIGE.AccessOleDB && !Path.IsPathRooted(emplacement))
            {
                emplacement = Path.Combine(iciInfosCommun.ChemnDossier, emplacement);
            }
            return emplacement;
        }
    }
}
