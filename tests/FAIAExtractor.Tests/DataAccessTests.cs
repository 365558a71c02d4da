/*
 * Checks, for both database types, how dossier codes and locations, company details and periods
 * are read from the sample data. It also checks that a database read that fails surfaces as an
 * exception, and that the dossier selection form gives back the chosen code.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FAIAObjects.SqlData;
using Xunit;

namespace FAIAExtractor.Tests
{
    public class DataAccessTests
    {
        [Theory]
        [InlineData(DataBaseIGE.AccessOleDB)]
        [InlineData(DataBaseIGE.SqlServer2005)]
        public void DossierList_And_CodeResolution(DataBaseIGE _typedb)
        {
            Sample sample = new Sample();
            CAccessDossier dossiers = new CAccessDossier(_typedb, sample.Infos(_typedb));
            Assert.Equal(new[] { "DEMO1", "DEMO2" }, dossiers.DossierList);
            // An unknown code yields an empty string, not an exception.
            Assert.Equal("", dossiers.GetDbDossier("UNKNOWN"));
            if (_typedb == DataBaseIGE.AccessOleDB)
            {
                // A relative folder lies under the common folder; a rooted one stays as it is.
                Assert.Equal(Path.Combine(sample.Folder, "commun", "DEMO1"), dossiers.GetDbDossier("DEMO1"));
                Assert.Equal(Path.Combine(sample.Folder, "DEMO2"), dossiers.GetDbDossier("DEMO2"));
            }
            else
            {
                // For SQL Server the recorded location is a database name, returned unchanged with
                // no folder joined.
                Assert.Equal("FAIA_DEMO1", dossiers.GetDbDossier("DEMO1"));
            }
        }

        [Theory]
        [InlineData(DataBaseIGE.AccessOleDB)]
        [InlineData(DataBaseIGE.SqlServer2005)]
        public void Company_And_PeriodsOfTheYear(DataBaseIGE _typedb)
        {
            CAccessPeriode periode = new CAccessPeriode(_typedb, new Sample().Infos(_typedb, "DEMO1"));
            Assert.Equal("Demo Fiduciaire SA", periode.NomSociete);
            Assert.Equal("L-1611 Luxembourg", periode.Adr2Societe);
            Assert.Equal("B123456", periode.RegistreCom);
            Assert.Equal("EUR", periode.CodeDevise);
            // All four periods lie in 2025, so the distinct years reduce to one.
            Assert.Equal(new[] { 2025 }, periode.ExerciceList);
            Assert.Equal(4, periode.DateDebutList.Length);
            // Index 1 is the second period in year-then-period order, and ToString formats its
            // date as dd/MM/yyyy.
            Assert.Equal("01/04/2025", periode.DateDebutList[1].ToString());
            Assert.Equal("30/06/2025", periode.DateFinalList[1].ToString());
            Assert.Equal(2, periode.DateFinalList[1].Periode);
        }

        [Fact]
        public void DossierWithoutPeriods_HasNoYears_And_MissingDatabase_Throws()
        {
            Sample sample = new Sample();
            sample.MakeDb("empty/donnees.db", "");
            InfosConnectIGE infos = sample.Infos(DataBaseIGE.AccessOleDB);
            infos.ChemnDossier = Path.Combine(sample.Folder, "empty");
            // This dossier yields no period row, so ExerciceList is null rather than an empty
            // array.
            Assert.Null(new CAccessPeriode(DataBaseIGE.AccessOleDB, infos).ExerciceList);

            // The test only checks that some exception leaves the constructor, not which type it
            // is.
            Assert.ThrowsAny<Exception>(() => new CAccessPeriode(DataBaseIGE.AccessOleDB, sample.Infos(DataBaseIGE.AccessOleDB, "DEMO2")));
            infos.NomBDDossier = "MISSING";
            // For SQL Server the catalog is built from NomBDDossier alone, so the folder set above
            // plays no part, and a name with no database behind it makes the constructor throw.
            Assert.ThrowsAny<Exception>(() => new CAccessDossier(DataBaseIGE.SqlServer2005, infos));
        }

        [Fact]
        public void SelectDossierForm_GivesBackTheChosenCode()
        {
            using (SelectDossierForm form = new SelectDossierForm(1, new[] { "DEMO1", "DEMO2" }))
            {
                Sample.Field<ComboBox>(form, "cmbCodeDossier").SelectedIndex = 1;
                // The click handler is non-public, so it is invoked through reflection the way the
                // button would call it.
                typeof(SelectDossierForm).GetMethod("btnChargement_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { form, EventArgs.Empty });
                Assert.Equal(DialogResult.OK, form.DialogResult);
                // The code comes from the combo box's selected index, 1, in the list given to the
                // constructor.
                Assert.Equal("DEMO2", form.CodeDossier);
            }
        }
    }
}
