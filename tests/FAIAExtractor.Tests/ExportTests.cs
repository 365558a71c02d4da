/*
 * Checks the export from start to end: each test lays out a fresh Sample, runs CMakeFAIAFile
 * through Export, then reads the written XML under the FAIA namespace or checks how the worker
 * ended. Export installs a context that runs callbacks inline, starts the worker and blocks on an
 * event that RunWorkerCompleted sets. The cases cover a period range on SQL Server, a consolidated
 * Access export, a cancel at the first progress report and a temporary folder that does not exist.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using FAIAObjects;
using FAIAObjects.SqlData;
using Xunit;

namespace FAIAExtractor.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Elements of the exported file are qualified by this namespace, so every lookup prefixes
        /// it; a bare name would match nothing.
        /// </summary>
        private static readonly XNamespace Faia = "urn:OECD:StandardAuditFile-Taxation/2.00";

        /// <summary>
        /// Runs the worker's events on its own thread as they are raised, so a cancel asked at the
        /// first progress report comes before the export's first check.
        /// </summary>
        private class AtOnceContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback _callback, object _state)
            {
                // Nothing is queued, so a handler that blocks also holds up the thread that raised
                // it.
                _callback(_state);
            }
        }

        /// <summary>
        /// Exports DEMO1 from period _debut to period _fin of 2025, through a temporary folder,
        /// and waits for the worker's end.
        /// </summary>
        private static RunWorkerCompletedEventArgs Export(Sample _sample, DataBaseIGE _typedb, int _debut, int _fin, bool _conso,
                                                          string _tempdir, bool _cancel = false)
        {
            // _debut and _fin count from 1, so period 2 reads DateDebutList[1].
            CAccessPeriode periodes = new CAccessPeriode(_typedb, _sample.Infos(_typedb, "DEMO1"));
            Directory.CreateDirectory(Path.Combine(_sample.Folder, "dest"));
            // The file goes first to the temporary path and ends at dest/FAIA.xml; the first test
            // checks that no temporary copy remains after success.
            CFAIAParams param = new CFAIAParams(periodes.DateDebutList[_debut - 1], periodes.DateFinalList[_fin - 1], 2025, _typedb,
                                                _sample.Infos(_typedb, "DEMO1"), Path.Combine(_sample.Folder, "dest", "FAIA.xml"),
                                                Path.Combine(_tempdir, "FAIA.xml"), _conso);
            // Set before RunWorkerAsync, because the worker raises its events through the context
            // that is current when it starts.
            SynchronizationContext.SetSynchronizationContext(new AtOnceContext());
            using (CMakeFAIAFile worker = new CMakeFAIAFile())
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                RunWorkerCompletedEventArgs result = null;
                // result is stored before Set, so it is filled once WaitOne returns true.
                worker.RunWorkerCompleted += (sender, e) => { result = e; done.Set(); };
                if (_cancel)
                {
                    // Cancelling at the first progress report stops the export before it writes a
                    // file.
                    worker.ProgressChanged += (sender, e) => worker.CancelAsync();
                }
                worker.RunWorkerAsync(param);
                // The 60 second limit fails the test instead of leaving it hanging if the worker
                // never completes.
                Assert.True(done.WaitOne(60000));
                return result;
            }
        }

        private static string Value(XElement _parent, string _name)
        {
            // A missing child gives null here, and .Value then throws, which fails the calling
            // test.
            return _parent.Element(Faia + _name).Value;
        }

        /// <summary>
        /// Periods 2 to 3 on SQL Server: two entries, V002 and V003, in journal VTE, debits and
        /// credits both 1755.00; account 411000 opens at 1170.00 and closes at 585.00.
        /// </summary>
        [Fact]
        public void Export_WritesEntriesOfTheChosenPeriods_TotalsAndBalances()
        {
            Sample sample = new Sample();
            string temp = Directory.CreateDirectory(Path.Combine(sample.Folder, "temp")).FullName;
            RunWorkerCompletedEventArgs result = Export(sample, DataBaseIGE.SqlServer2005, 2, 3, false, temp);
            Assert.Null(result.Error);
            // Only the temporary copy must be gone; the result is read from dest.
            Assert.False(File.Exists(Path.Combine(temp, "FAIA.xml")));

            XElement file = XDocument.Load(Path.Combine(sample.Folder, "dest", "FAIA.xml")).Root;
            Assert.Equal("Demo Fiduciaire SA", Value(file.Element(Faia + "Header").Element(Faia + "Company"), "Name"));
            XElement client = file.Descendants(Faia + "Account").Single(account => Value(account, "AccountID") == "411000");
            Assert.Equal("1170.00", Value(client, "OpeningDebitBalance"));
            Assert.Equal("585.00", Value(client, "ClosingDebitBalance"));
            XElement entries = file.Element(Faia + "GeneralLedgerEntries");
            Assert.Equal("2", Value(entries, "NumberOfEntries"));
            Assert.Equal("1755.00", Value(entries, "TotalDebit"));
            Assert.Equal("1755.00", Value(entries, "TotalCredit"));
            Assert.Equal(new[] { "V002", "V003" }, entries.Descendants(Faia + "TransactionID").Select(id => id.Value));
            Assert.Equal(new[] { "VTE" }, entries.Elements(Faia + "Journal").Select(journal => Value(journal, "JournalID")));
        }

        [Fact]
        public void Export_WithConsolidation_KeepsTheConsolidationJournal()
        {
            Sample sample = new Sample();
            // The temporary folder is dest itself, so the temporary path and the final path name
            // the same file.
            Assert.Null(Export(sample, DataBaseIGE.AccessOleDB, 1, 3, true, Path.Combine(sample.Folder, "dest")).Error);

            XElement file = XDocument.Load(Path.Combine(sample.Folder, "dest", "FAIA.xml")).Root;
            Assert.Equal("4", Value(file.Element(Faia + "GeneralLedgerEntries"), "NumberOfEntries"));
            XElement client = file.Descendants(Faia + "Account").Single(account => Value(account, "AccountID") == "411000");
            // Same end period as the first test, yet 485.00 instead of 585.00, with consolidation
            // on and the Access database.
            Assert.Equal("485.00", Value(client, "ClosingDebitBalance"));
            Assert.Contains("CONSO", file.Descendants(Faia + "JournalID").Select(id => id.Value));
        }

        [Fact]
        public void Export_Cancelled_LeavesNoFile_And_UnwritableFolder_GivesError()
        {
            Sample sample = new Sample();
            string temp = Directory.CreateDirectory(Path.Combine(sample.Folder, "temp")).FullName;
            // Four periods and a cancel at the first report: the worker ends as cancelled and
            // neither the temporary nor the destination folder holds any file.
            Assert.True(Export(sample, DataBaseIGE.AccessOleDB, 1, 4, false, temp, true).Cancelled);
            Assert.Empty(Directory.GetFiles(temp));
            Assert.Empty(Directory.GetFiles(Path.Combine(sample.Folder, "dest")));

            // The temporary folder is never created, so the export ends with an error instead of a
            // file.
            Assert.NotNull(Export(sample, DataBaseIGE.AccessOleDB, 1, 4, false, Path.Combine(sample.Folder, "missing")).Error);
        }
    }
}
