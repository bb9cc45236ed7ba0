/*
 * Tests the report column specs without a database: the copies the catalogue hands out, how Expand
 * fills rows, how cells are printed and exported, the numeric-length rule of FormatStr, and the
 * string form of a saved layout.
 */
using System.Collections.Generic;
using TracingDB.Entities;
using Xunit;

namespace TracingDB.Tests
{
    public class ItemSpecTests
    {
        [Fact]
        public void GetItemHandsOutACopyByIdOrName()
        {
            // Changing the caption of the returned spec leaves the catalogue unchanged, so a later
            // lookup by name still has the default caption. An unknown name gives null.
            var item = ItemSpec.GetItem(ItemSpecID.PartBarcode);
            item.Caption = "Changed";

            Assert.Equal("Part barcode", ItemSpec.GetItem("PartBarcode").Caption);
            Assert.Equal(ItemSpecCaps.ReferenceRecord | ItemSpecCaps.PartAssembled, item.GetCaps());
            Assert.Null(ItemSpec.GetItem("NoSuchColumn"));
        }

        [Fact]
        public void ExpandPrintAndExportFillTheOracleColumnsAndFormatCells()
        {
            var workstep = Sample.NewProcess("Meter").Worksteps[0];
            var items = new List<ItemSpec> { ItemSpec.GetItem(ItemSpecID.Workstep), ItemSpec.GetItem(ItemSpecID.SerialNr), ItemSpec.GetItem(ItemSpecID.Barcode), ItemSpec.GetItem(ItemSpecID.Result) };
            // A data row holds only the projected values. Expand inserts an empty string where
            // SerialNr sits, turning three values into the four of the expected row.
            var data = new List<object[]> { new object[] { workstep, "007", 1 } };

            var row = ItemSpec.Expand(data, items)[0];

            Assert.Equal(new object[] { workstep, string.Empty, "007", 1 }, row);
            Assert.Equal("Assembly", items[0].Print(row[0]));
            Assert.Equal("Assembly", items[0].Export(row[0]));
            Assert.Equal(string.Empty, items[1].Print(row[1]));
            // Export writes text cells as ="..." even when they are empty, while the number and
            // the workstep name are written bare. Print of null gives <null>.
            Assert.Equal("=\"\"", items[1].Export(row[1]));
            Assert.Equal("007", items[2].Print(row[2]));
            Assert.Equal("=\"007\"", items[2].Export(row[2]));
            Assert.Equal("1", items[3].Export(row[3]));
            Assert.Equal("<null>", items[0].Print(null));
        }

        [Fact]
        public void FormatStrTakesANumberAsMaximumLength()
        {
            // A format that parses as a number is a maximum length: 3 cuts ABCDE to ABC and leaves
            // AB as is. Any other non-empty format is used as a composite format string, and an
            // empty format returns the value unchanged.
            Assert.Equal("ABC", ItemSpec.FormatStr("3", "ABCDE"));
            Assert.Equal("AB", ItemSpec.FormatStr("3", "AB"));
            Assert.Equal("[AB]", ItemSpec.FormatStr("[{0}]", "AB"));
            Assert.Equal("AB", ItemSpec.FormatStr(string.Empty, "AB"));
        }

        [Fact]
        public void LayoutSurvivesToStrArrayAndFromStrArray()
        {
            var barcode = ItemSpec.GetItem(ItemSpecID.Barcode);
            barcode.Caption = "PCB";
            barcode.Format = "8";
            barcode.Width = 120;

            var saved = ItemSpec.ToStrArray(new List<ItemSpec> { barcode, ItemSpec.GetItem(ItemSpecID.Result) });
            var restored = ItemSpec.FromStrArray(saved);

            // The fourth field is empty here, and the restored list must turn back into the same
            // strings.
            Assert.Equal("Barcode~PCB~8~~120", saved[0]);
            Assert.Equal(saved, ItemSpec.ToStrArray(restored));
            Assert.Equal(ItemSpecID.Result, restored[1].Uid);
        }

        [Theory]
        [InlineData("NoSuchColumn~Caption~{0}~~0")]
        [InlineData("Barcode")]
        public void BadLayoutEntryBecomesAParseErrorColumn(string entry)
        {
            // An entry with an unknown id, or without the tilde-separated fields, becomes a single
            // RefRecordID column whose Format holds the error text, so a bad layout still loads.
            var item = Assert.Single(ItemSpec.FromStrArray(new[] { entry }));

            Assert.Equal(ItemSpecID.RefRecordID, item.Uid);
            Assert.Equal("Parse error: " + entry, item.Format);
        }
    }
}
