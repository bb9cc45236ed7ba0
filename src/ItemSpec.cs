/*
 * Defines the catalog of report columns. Each ItemSpec ties an ItemSpecID to an editable caption,
 * format, precision and width, a print delegate and capability flags. The static constructor fills
 * AllItems, and GetItem hands out clones so callers can change settings without touching the
 * catalog. GetProjections turns a column list into an NHibernate projection list over a
 * reference-record and record alias, leaving out columns that have no projection. Expand then puts
 * empty strings back for OracleQuery columns so each row lines up with the item list. ToStrArray
 * and FromStrArray save and restore column settings as "~"-separated strings.
 */
using System;
using System.Collections.Generic;
using NHibernate.Criterion;
using TracingDB.Entities;
using System.Linq.Expressions;
using TracingDB.Resources;

namespace TracingDB
{
    public class ItemSpec
    {
        public readonly ItemSpecID Uid;
        public readonly string Name;
        public readonly PrintDlgt PrintFn;
        /// <summary>
        /// Caption, Format, Precision and Width are the per-column settings that callers edit; Uid,
        /// Name and PrintFn are fixed at construction.
        /// </summary>
        public string Caption;
        public string Format;
        public string Precision;
        public int Width;
        private readonly ItemSpecCaps itemSpecCaps;

        /// <summary>
        /// Takes the value, Format, Precision and Width. All catalog lambdas below use at most the
        /// value and the format.
        /// </summary>
        public delegate string PrintDlgt(object x, string format, string precision, int width);

        /// <summary>
        /// Leaves PrintFn null, so Print and Export work only on instances built with the
        /// four-argument constructor.
        /// </summary>
        public ItemSpec()
        {
        }

        /// <summary>
        /// The default caption is the name and the default format is "{0}", which FormatStr passes
        /// to string.Format unchanged.
        /// </summary>
        public ItemSpec(ItemSpecID uid, string name, PrintDlgt printFn, ItemSpecCaps itemSpecCaps)
        {
            Uid = uid;
            Name = name;
            PrintFn = printFn;
            this.itemSpecCaps = itemSpecCaps;
            Caption = name;
            Format = "{0}";
            Precision = string.Empty;
            Width = 0;
        }

        public override string ToString()
        {
            return string.Format("uid={0}, name={1}, caption={2}", Uid, Name, Caption);
        }

        public ItemSpec Clone()
        {
            // The current caption and formatting are copied; the delegate and the caps flags are
            // shared with the source.
            ItemSpec itemSpec = new ItemSpec(Uid, Name, PrintFn, itemSpecCaps);
            itemSpec.Caption = this.Caption;
            itemSpec.Format = this.Format;
            itemSpec.Precision = this.Precision;
            itemSpec.Width = Width;
            return itemSpec;
        }

        public string Print(object x)
        {
            var result = PrintFn(x, Format, Precision, Width);

            // A null result, as from the `x as string` lambdas on a non-string value, prints as an
            // empty string.
            return result != null ? result : string.Empty;
        }

        public string Export(object x)
        {
            var result = PrintFn(x, Format, Precision, Width);

            if (result == null)
                result = string.Empty;

            // These four identifier columns are written as ="value", so 00123 exports as ="00123"
            // rather than as the bare digits.
            if (Uid == ItemSpecID.Barcode || Uid == ItemSpecID.PartBarcode || Uid == ItemSpecID.SerialNr || Uid == ItemSpecID.PurchaseOrder)
            {
                return string.Format("=\"{0}\"", result);
            }

            return result;
        }

        /// <summary>
        /// An empty format casts the value to string, so a non-string value throws. A positive
        /// integer format truncates: format "5" on "ABCDEFG" gives "ABCDE", and a shorter value is
        /// returned whole. Anything else, including "0" or "-3", goes to string.Format.
        /// </summary>
        public static string FormatStr(string format, object value)
        {
            if (string.IsNullOrEmpty(format))
            {
                return (string)value;
            }
            else
            {
                int len;
                if (int.TryParse(format, out len) && len > 0)
                {
                    return ((string)value).Length >= len ? ((string)value).Substring(0, len) : (string)value;
                }
                else
                {
                    return string.Format(format, value);
                }
            }
        }

        /// <summary>
        /// The property path comes from each lambda, so the caller's query must use these same
        /// refRecord and record objects as its aliases. Columns that return null add no select
        /// column.
        /// </summary>
        public PropertyProjection GetProperty(ReferenceRecord refRecord, Record record)
        {
            switch (Uid)
            {
            case ItemSpecID.RefRecordID:
                return Projections.Property(() => refRecord.Id);
            case ItemSpecID.TimeStamp:
                return Projections.Property(() => refRecord.TimeStamp);
            case ItemSpecID.Workstep:
                return Projections.Property(() => refRecord.Workstep);
            case ItemSpecID.Workplace:
                return Projections.Property(() => refRecord.Workplace);
            case ItemSpecID.UserName:
                return Projections.Property(() => refRecord.UserName);
            case ItemSpecID.Barcode:
                return Projections.Property(() => refRecord.Code);
            case ItemSpecID.RefPartName:
                // This projects the Workstep itself, not a name; the RefPartName print lambda then
                // reads ReferencePart.Name from that Workstep.
                return Projections.Property(() => refRecord.Workstep);
            case ItemSpecID.PartBarcode:
                return Projections.Property(() => record.Code);
            case ItemSpecID.PartName:
                return Projections.Property(() => record.Part);

            //  ReferenceRecord influenced properties of the Record table (not part of select)
            case ItemSpecID.TimeStamp2:
                return null;
            case ItemSpecID.Workstep2:
                return null;
            case ItemSpecID.Workplace2:
                return null;
            case ItemSpecID.UserName2:
                return null;
            case ItemSpecID.Barcode2:
                return null;
            case ItemSpecID.PartBarcode2:
                return null;

            // OracleQuery columns are never selected here; Expand later gives them empty strings.
            case ItemSpecID.SerialNr:
                return null;
            case ItemSpecID.PurchaseOrder:
                return null;
            case ItemSpecID.TestResult:
                return null;
            case ItemSpecID.MaxPruefindex:
                return null;
            case ItemSpecID.MaxTestindexEx:
                return null;
            case ItemSpecID.TestBenchId:
                return null;
            case ItemSpecID.Process:
                return Projections.Property(() => refRecord.Process);
            case ItemSpecID.Result:
                return Projections.Property(() => refRecord.Result);

            default:
                return null;
            }
        }

        /// <summary>
        /// Mirrors GetProperty for a second reference-record and record alias pair. Only the "2"
        /// columns, Process and Result project here.
        /// </summary>
        public PropertyProjection GetProperty2(ReferenceRecord refRecord2, Record record2)
        {
            switch (Uid)
            {
            case ItemSpecID.RefRecordID:
                return null;
            case ItemSpecID.TimeStamp:
                return null;
            case ItemSpecID.Workstep:
                return null;
            case ItemSpecID.Workplace:
                return null;
            case ItemSpecID.UserName:
                return null;
            case ItemSpecID.Barcode:
                return null;
            case ItemSpecID.PartBarcode:
                return null;

            case ItemSpecID.TimeStamp2:
                return Projections.Property(() => refRecord2.TimeStamp);
            case ItemSpecID.Workstep2:
                return Projections.Property(() => refRecord2.Workstep);
            case ItemSpecID.Workplace2:
                return Projections.Property(() => refRecord2.Workplace);
            case ItemSpecID.UserName2:
                return Projections.Property(() => refRecord2.UserName);
            case ItemSpecID.Barcode2:
                return Projections.Property(() => refRecord2.Code);
            case ItemSpecID.PartBarcode2:
                return Projections.Property(() => record2.Code);

            case ItemSpecID.SerialNr:
                return null;
            case ItemSpecID.PurchaseOrder:
                return null;
            case ItemSpecID.TestResult:
                return null;
            case ItemSpecID.MaxPruefindex:
                return null;
            case ItemSpecID.MaxTestindexEx:
                return null;
            case ItemSpecID.TestBenchId:
                return null;
            case ItemSpecID.Process:
                return Projections.Property(() => refRecord2.Process);
            case ItemSpecID.Result:
                return Projections.Property(() => refRecord2.Result);

            default:
                return null;
            }
        }

        public ItemSpecCaps GetCaps()
        {
            return itemSpecCaps;
        }

        /// <summary>
        /// Linear search of the catalog; returns a fresh clone, or null for an ID not in AllItems.
        /// </summary>
        public static ItemSpec GetItem(ItemSpecID id)
        {
            foreach (ItemSpec item in AllItems)
                if (item.Uid == id)
                    return item.Clone();

            return null;
        }

        /// <summary>
        /// Compares the enum member name exactly, case included. A null return makes FromStrArray's
        /// first assignment throw and take its error path.
        /// </summary>
        public static ItemSpec GetItem(string uidName)
        {
            foreach (ItemSpec item in AllItems)
                if (item.Uid.ToString() == uidName)
                    return item.Clone();

            return null;
        }

        /// <summary>
        /// Keeps the order of items, so the selected columns follow the column list minus the
        /// skipped entries.
        /// </summary>
        public static ProjectionList GetProjections(IList<ItemSpec> items, ReferenceRecord refRecord, Record record)
        {
            ProjectionList projections = Projections.ProjectionList();

            foreach (ItemSpec item in items)
            {
                PropertyProjection prpProj = item.GetProperty(refRecord, record);

                if (prpProj != null)
                    projections.Add(prpProj);
            }

            return projections;
        }

        /// <summary>
        /// Changes the rows of data in place and returns the same list. For example, items
        /// [Barcode, SerialNr, PartName] turn row [b, p] into [b, "", p].
        /// </summary>
        public static IList<object[]> Expand(IList<object[]> data, IList<ItemSpec> items)
        {
            if (data.Count == 0)
                return data;

            // The old row is read by oldIndex, which assumes its length equals the count of
            // non-OracleQuery items.
            int newLen = items.Count;

            for (int rec = 0; rec < data.Count; rec++)
            {
                object[] oldRow = data[rec];
                object[] newRow = new object[newLen];
                int oldIndex = 0;

                for (int i = 0; i < newLen; i++)
                {
                    newRow[i] = (items[i].GetCaps() & ItemSpecCaps.OracleQuery) == ItemSpecCaps.OracleQuery ? string.Empty : oldRow[oldIndex++];
                }

                data[rec] = newRow;
            }

            return data;
        }

        public static string[] ToStrArray(IList<ItemSpec> items)
        {
            int count = items != null ? items.Count : 0;
            string[] strArray = new string[count];

            for (int i = 0; i < count; i++)
            {
                // Produces entries such as "Barcode~caption~{0}~~0". A "~" inside a caption or
                // format would add extra tokens when read back.
                strArray[i] = string.Format("{0}~{1}~{2}~{3}~{4}", items[i].Uid, items[i].Caption, items[i].Format, items[i].Precision, items[i].Width);
            }

            return strArray;
        }

        public static IList<ItemSpec> FromStrArray(string[] strArray)
        {
            IList<ItemSpec> items = new List<ItemSpec>();

            if (strArray != null)
            {
                for (int i = 0; i < strArray.Length; i++)
                {
                    string[] tokens = strArray[i].Split('~');

                    try
                    {
                        // An unknown UID, fewer than five tokens or a non-integer width throws
                        // into the catch; tokens after the fifth are ignored.
                        ItemSpec itemSpec = GetItem(tokens[0]);
                        itemSpec.Caption = tokens[1];
                        itemSpec.Format = tokens[2];
                        itemSpec.Precision = tokens[3];
                        itemSpec.Width = int.Parse(tokens[4]);

                        items.Add(itemSpec);
                    }
                    catch
                    {
                        // Each bad entry still yields one item, so the output count matches the
                        // input, and the failing text is kept in Format.
                        var itemSpec = GetItem(ItemSpecID.RefRecordID);
                        itemSpec.Format = string.Format("Parse error: {0}", strArray[i]);

                        items.Add(itemSpec);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// The catalog order is the search order for GetItem; each ID is added once below.
        /// </summary>
        public static readonly IList<ItemSpec> AllItems = new List<ItemSpec>();

        static ItemSpec()
        {
            // The lambdas cast x directly, so RefRecordID and Result need an int and TimeStamp
            // needs a DateTime. Workstep and Process print "<null>" for any other type. The
            // OracleQuery columns pass strings through, so Expand's empty strings print as empty.
            AllItems.Add(new ItemSpec(ItemSpecID.RefRecordID, Strings.RefRecordID, (x, f, p, w) => ((int)x).ToString(), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.TimeStamp, Strings.Time_stamp, (x, f, p, w) => string.IsNullOrEmpty(f) ? ((DateTime)x).ToString() : string.Format(f, (DateTime)x), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.Workstep, Strings.Workstep, (x, f, p, w) => FormatStr(f, x is Workstep ? ((Workstep)x).Name : "<null>"), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.Workplace, Strings.Workplace, (x, f, p, w) => FormatStr(f, x), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.UserName, Strings.User_name, (x, f, p, w) => FormatStr(f, x), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.Barcode, Strings.Ref_part_barcode, (x, f, p, w) => FormatStr(f, x), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.RefPartName, Strings.Ref_part_name, (x, f, p, w) => FormatStr(f, ((Workstep)x).ReferencePart.Name), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.PartBarcode, Strings.Part_barcode, (x, f, p, w) => FormatStr(f, x), ItemSpecCaps.ReferenceRecord | ItemSpecCaps.PartAssembled));
            AllItems.Add(new ItemSpec(ItemSpecID.PartName, Strings.Part_name, (x, f, p, w) => FormatStr(f, ((Part)x).Name), ItemSpecCaps.ReferenceRecord | ItemSpecCaps.PartAssembled));

            // The second-alias columns reuse the base captions with "2" appended.
            AllItems.Add(new ItemSpec(ItemSpecID.TimeStamp2, Strings.Time_stamp + "2", (x, f, p, w) => string.IsNullOrEmpty(f) ? ((DateTime)x).ToString() : string.Format(f, (DateTime)x), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.Workstep2, Strings.Workstep + "2", (x, f, p, w) => FormatStr(f, ((Workstep)x).Name), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.Workplace2, Strings.Workplace + "2", (x, f, p, w) => FormatStr(f, x), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.UserName2, Strings.User_name + "2", (x, f, p, w) => FormatStr(f, x), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.Barcode2, Strings.Barcode + "2", (x, f, p, w) => FormatStr(f, x), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.PartBarcode2, Strings.Part_barcode + "2", (x, f, p, w) => FormatStr(f, x), ItemSpecCaps.ReferenceRecord | ItemSpecCaps.PartAssembled));

            AllItems.Add(new ItemSpec(ItemSpecID.SerialNr, Strings.Serial_nr, (x, f, p, w) => x as string, ItemSpecCaps.ReferenceRecord | ItemSpecCaps.OracleQuery));
            AllItems.Add(new ItemSpec(ItemSpecID.PurchaseOrder, Strings.Purchase_order, (x, f, p, w) => x as string, ItemSpecCaps.ReferenceRecord | ItemSpecCaps.OracleQuery));
            AllItems.Add(new ItemSpec(ItemSpecID.TestResult, Strings.Test_result, (x, f, p, w) => x as string, ItemSpecCaps.ReferenceRecord | ItemSpecCaps.OracleQuery));
            AllItems.Add(new ItemSpec(ItemSpecID.MaxPruefindex, Strings.Tests_count, (x, f, p, w) => x as string, ItemSpecCaps.ReferenceRecord | ItemSpecCaps.OracleQuery));
            AllItems.Add(new ItemSpec(ItemSpecID.MaxTestindexEx, Strings.Tests_count_and_rslt, (x, f, p, w) => x as string, ItemSpecCaps.ReferenceRecord | ItemSpecCaps.OracleQuery));
            AllItems.Add(new ItemSpec(ItemSpecID.TestBenchId, Strings.Test_bench_Id, (x, f, p, w) => x as string, ItemSpecCaps.ReferenceRecord | ItemSpecCaps.OracleQuery));
            AllItems.Add(new ItemSpec(ItemSpecID.Process, Strings.Workflow, (x, f, p, w) => FormatStr(f, x is Process ? ((Process)x).Name : "<null>"), ItemSpecCaps.ReferenceRecord));
            AllItems.Add(new ItemSpec(ItemSpecID.Result, Strings.Result, (x, f, p, w) => FormatStr(f, ((int)x).ToString()), ItemSpecCaps.ReferenceRecord));
        }
    }
}
