/*
 * Round-trips entities through the real database: each test saves a graph through the shared
 * fixture and reads it back in a new session, so the checks see what the mappings store, not the
 * objects in memory. All tests in the collection share one schema, so each test uses its own
 * process name or board code and looks rows up by Id or by code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TracingDB.Entities;
using Xunit;
using Record = TracingDB.Entities.Record;

namespace TracingDB.Tests
{
    [Collection("Database")]
    public class DatabaseTests
    {
        private readonly DatabaseFixture db;

        public DatabaseTests(DatabaseFixture db)
        {
            this.db = db;
        }

        [Fact]
        public void ProcessIsStoredWithItsPartsAndWorkstepsInOrder()
        {
            // The lid part and the packing workstep are inserted at index 0. The loaded order
            // shows that parts come back sorted by StepNumber (0, 1, 2, 5) and worksteps by number
            // (10, 20), not by position in the list.
            var process = Sample.NewProcess("Stored meter");
            process.CreatedBy = "jane";
            process.Parts.Insert(0, new Part("Lid", process, CodeType.UniqueNr, CodeForm.Barcode, CodeLocation.OnPart) { StepNumber = 5 });
            process.Worksteps.Insert(0, new Workstep(20, "Packing", process) { ReferencePart = process.Parts[0] });
            db.Save(process);

            using (var session = db.Factory.OpenSession())
            {
                var loaded = session.Get<Process>(process.Id);

                Assert.Equal("Stored meter", loaded.ToString());
                Assert.Equal("jane", loaded.CreatedBy);
                Assert.Equal(new[] { "PCB", BatteryAndFlowtubeInfo.TadiranBatteryPartNr, "Date", "Lid" }, loaded.Parts.Select(p => p.Name));
                Assert.Equal(new[] { "Assembly", "Packing" }, loaded.Worksteps.Select(w => w.Name));
                var assembly = loaded.Worksteps[0];
                // Assert.Same checks that within one session the workstep's reference part and
                // part list are the same instances as the process's own parts.
                Assert.Same(loaded.Parts[0], assembly.ReferencePart);
                Assert.Equal(new[] { loaded.Parts[1], loaded.Parts[2] }, assembly.Parts);
                Assert.Same(assembly, loaded.Parts[1].Workstep);
            }
        }

        [Fact]
        public void ReferenceRecordIsStoredWithItsRecords()
        {
            var process = db.Save(Sample.NewProcess("Scanned meter"));
            var rr = db.Save(Sample.NewScan(process, "PCB100", "42", "0126"));

            using (var session = db.Factory.OpenSession())
            {
                var loaded = session.Get<ReferenceRecord>(rr.Id);

                Assert.Equal("PCB100", loaded.Code);
                Assert.Equal("Assembly", loaded.Workstep.Name);
                // Records are sorted by Id because the order of the loaded collection is not
                // asserted. The test expects Id order to match the order the records were added,
                // so the batch comes before the date.
                Assert.Equal(new[] { "42", "0126" }, loaded.Records.OrderBy(r => r.Id).Select(r => r.Code));
                Assert.All(loaded.Records, r => Assert.Same(loaded, r.ReferenceRecord));
                Assert.Equal("Date", loaded.Records.Single(r => r.Code == "0126").Part.Name);
            }
        }

        [Fact]
        public void WorkplaceRegistrationIsStoredActiveForEightHours()
        {
            var registration = db.Save(new WorkplaceRegistration("WP7", "jane", "127.0.0.1", "Meter", "Assembly"));

            using (var session = db.Factory.OpenSession())
            {
                var loaded = session.Get<WorkplaceRegistration>(registration.Id);

                Assert.True(loaded.Active);
                Assert.Equal("127.0.0.1", loaded.IPAddress);
                Assert.Equal(new[] { "WP7", "jane", "Meter", "Assembly" }, new[] { loaded.Workplace, loaded.UserName, loaded.ProcessName, loaded.WorkstepName });
                // ValidUntil must be eight hours after TimeStamp, give or take one second.
                Assert.InRange(loaded.ValidUntil - loaded.TimeStamp, TimeSpan.FromHours(8) - TimeSpan.FromSeconds(1), TimeSpan.FromHours(8) + TimeSpan.FromSeconds(1));
            }
        }

        [Fact]
        public void ReportGivesOneRowAPartRecord()
        {
            var process = db.Save(Sample.NewProcess("Reported meter"));
            db.Save(Sample.NewScan(process, "PCB200", "42", "0126"));
            // The layout goes through its string form before use, and its five columns give five
            // cells per row.
            var items = ItemSpec.FromStrArray(ItemSpec.ToStrArray(new List<ItemSpec>
            {
                ItemSpec.GetItem(ItemSpecID.Barcode), ItemSpec.GetItem(ItemSpecID.SerialNr),
                ItemSpec.GetItem(ItemSpecID.Workstep), ItemSpec.GetItem(ItemSpecID.PartName), ItemSpec.GetItem(ItemSpecID.PartBarcode)
            }));

            using (var session = db.Factory.OpenSession())
            {
                ReferenceRecord refRecord = null;
                Record record = null;
                // One row comes back for each record of the board, two here, and the board's own
                // values repeat on each row.
                var rows = ItemSpec.Expand(session.QueryOver(() => refRecord)
                    .JoinAlias(() => refRecord.Records, () => record)
                    .Where(() => refRecord.Code == "PCB200")
                    .Select(ItemSpec.GetProjections(items, refRecord, record))
                    .List<object[]>(), items);

                // Joined cells are sorted so the check does not depend on the order of the rows.
                // Text cells export as ="...". SerialNr is not projected, so Expand fills it with
                // an empty string, which Print shows as empty.
                var cells = rows.Select(row => string.Join("|", items.Select((item, i) => item.Export(row[i])))).OrderBy(s => s);
                Assert.Equal(new[]
                {
                    "=\"PCB200\"|=\"\"|Assembly|68117469|=\"42\"",
                    "=\"PCB200\"|=\"\"|Assembly|Date|=\"0126\"",
                }, cells);
                Assert.Equal(string.Empty, items[1].Print(rows[0][1]));
            }
        }
    }
}
