using System;
using System.Globalization;

namespace FAIAObjects.SqlData
{
    /// <summary>
    /// One period of a fiscal year with one of its dates, as the period combo boxes list it.
    /// </summary>
    public class CAccessPeriodeItem
    {
        public int Annee { get; private set; }
        public int Periode { get; private set; }
        public DateTime DateValeurCivl { get; private set; }

        public CAccessPeriodeItem(int _annee, int _periode, DateTime _datevaleur)
        {
            Annee = _annee;
            Periode = _periode;
            DateValeurCivl = _datevaleur;
        }

        public override string ToString()
        {
            return DateValeurCivl.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }
    }
}
