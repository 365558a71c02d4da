/*
 * Checks that MainForm, opened on DEMO1 in each of three languages, shows the caption, the company
 * name, the year label and the year message in that language, reading its private controls and
 * resources through Sample.Field. Choosing the first year must then fill the start and end period
 * lists.
 */
using System.Resources;
using System.Windows.Forms;
using FAIAObjects.SqlData;
using Xunit;

namespace FAIAExtractor.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// The expected texts show that 1 selects French, 2 German and 3 English.
        /// </summary>
        [Theory]
        [InlineData(1, "Exercice fiscal :", "Veuillez choisir un exercice fiscal!")]
        [InlineData(2, "Geschäftsjahr:", "Bitte wählen Sie ein Geschäftsjahr!")]
        [InlineData(3, "Fiscal year:", "Please select a fiscal year!")]
        public void MainForm_ShowsTheCompany_InTheChosenLanguage(int _langue, string _exercice, string _message)
        {
            InfosConnectIGE infos = new Sample().Infos(DataBaseIGE.AccessOleDB, "DEMO1");
            using (MainForm form = new MainForm("DEMO1", _langue, "", "", DataBaseIGE.AccessOleDB, infos, false))
            {
                Assert.Equal("FAIA Maker: DEMO1", form.Text);
                Assert.Equal("Demo Fiduciaire SA", Sample.Field<TextBox>(form, "txtNomSociete").Text);
                Assert.Equal(_exercice, Sample.Field<Label>(form, "lblExercice").Text);
                Assert.Equal(_message, Sample.Field<ResourceManager>(form, "FAIAMainFormResources").GetString("MsgExerFiscal"));
                // Two images in the form's list, the same in every language.
                Assert.Equal(2, Sample.Field<ImageList>(form, "imglMainForm").Images.Count);

                // Choosing the year fills the start and end periods.
                Sample.Field<ComboBox>(form, "cmbExercice").SelectedIndex = 0;
                // Four start periods for the year; the end list shows 31/03/2025.
                Assert.Equal(4, Sample.Field<ComboBox>(form, "cmbDateDebut").Items.Count);
                Assert.Equal("31/03/2025", Sample.Field<ComboBox>(form, "cmbDateFinal").Text);
            }
        }
    }
}
