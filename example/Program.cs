/*
 * Builds a water meter process with a PCB reference part and battery batch and battery date parts
 * that belong to one workstep, stores it, then stores a scan of one board with a record for each
 * of the two parts, and a workplace registration. Store saves each entity in its own session and
 * transaction, against a MySQL schema that the session factory updates at startup. The scan is
 * then read back as a report through a QueryOver join of the scan and its records, with columns
 * taken from an item layout that goes through its string form and back. The stored scan's parts
 * are passed to the battery and flow tube label lookup, and finally the process is cloned in
 * memory and the clone's parts are printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using log4net;
using log4net.Config;
using log4net.Core;
using log4net.Repository.Hierarchy;
using NHibernate;
using NHibernate.Driver.MySqlConnector;
using NHibernate.Tool.hbm2ddl;
using TracingDB;
using TracingDB.Entities;

// A calling program's part: defines a process, scans one board into the tracing database,
// registers the workplace, prints the report and the battery label info, and clones the process.
// Arguments: PCB code, battery batch, battery date (MMYY).
string pcbCode = args.Length > 0 ? args[0] : "PCB-0001";
string batteryBatch = args.Length > 1 ? args[1] : "42";
string batteryDate = args.Length > 2 ? args[2] : "0126";
// The calling program's list of Porex flow tube SAP numbers; this board has none.
const string porexSapNumbers = "";

// log4net is configured on the entry assembly's repository, where BasicConfigurator adds a console
// appender. The NHibernate logger is limited to warnings and above, so its output does not bury
// the report.
var repository = (Hierarchy)LogManager.GetRepository(Assembly.GetEntryAssembly());
BasicConfigurator.Configure(repository);
((Logger)repository.GetLogger("NHibernate")).Level = Level.Warn;

// TRACINGDB_CONNECTION overrides the built-in local connection string.
string connection = Environment.GetEnvironmentVariable("TRACINGDB_CONNECTION")
    ?? "Server=localhost;Database=tracing;User ID=tracing;Password=tracing";
// SchemaUpdate.Execute(false, true) adds missing tables and columns to the existing database
// without printing the script, so rows from earlier runs are kept.
ISessionFactory factory = Fluently.Configure()
    .Database(MySQLConfiguration.Standard.ConnectionString(connection).Driver<MySqlConnectorDriver>())
    .Mappings(m => m.FluentMappings.AddFromAssemblyOf<Part>())
    .ExposeConfiguration(c => new SchemaUpdate(c).Execute(false, true))
    .BuildSessionFactory();

// Saves one entity and whatever the mappings cascade from it in a fresh session, then commits. The
// session closes at once, so later reads need their own session.
void Store(object entity)
{
    using (var session = factory.OpenSession())
    using (var tx = session.BeginTransaction())
    {
        session.Save(entity);
        tx.Commit();
    }
}

var process = new Process("Water meter");
process.SetSubClass(SubClass.Normal);
var pcb = new Part("PCB", process, CodeType.UniqueNr, CodeForm.Barcode, CodeLocation.OnPart);
var battery = new Part(BatteryAndFlowtubeInfo.TadiranBatteryPartNr, process, CodeType.BatchNr, CodeForm.Barcode, CodeLocation.OnPallet)
    { StepNumber = 1, OraDBType = "Batt TADIRAN", Description = "battery" };
var date = new Part("Battery date", process, CodeType.DateMMYY, CodeForm.Keyboard, CodeLocation.OnPallet) { StepNumber = 2 };
var workstep = new Workstep(10, "Battery assembly", process) { ReferencePart = pcb };
process.Parts.Add(pcb);
process.Parts.Add(battery);
process.Parts.Add(date);
// Both sides of each part-workstep link are set here, so the in-memory graph matches what is
// stored and loaded.
foreach (var part in new[] { battery, date })
{
    workstep.Parts.Add(part);
    part.Workstep = workstep;
}
process.Worksteps.Add(workstep);
// The process is saved before the scan, because the scan refers to the process, its workstep and
// its parts.
Store(process);
Console.WriteLine("Process: {0} [{1}], workstep {2}", process, Process.SubClass2Str(process.GetSubClass()), workstep);

// The scan stores the user and machine that read the board, and each Record pairs a part with the
// code read for it.
var scan = new ReferenceRecord(process, workstep, pcbCode, Environment.UserName, Environment.MachineName, 1);
scan.Records.Add(new Record(battery, scan, batteryBatch));
scan.Records.Add(new Record(date, scan, batteryDate));
Store(scan);
Console.WriteLine("Scan: {0}", scan);

// The registration refers to the process and workstep by name, not by reference. The database test
// shows it is stored active and valid for eight hours from its time stamp.
var registration = new WorkplaceRegistration(Environment.MachineName, Environment.UserName, "127.0.0.1", process.Name, workstep.Name);
Store(registration);
Console.WriteLine("Registration: {0}, valid until {1:HH:mm}", registration, registration.ValidUntil);

// The layout is turned into strings and back, and the report runs on the restored items. Each
// string has the form id~caption~format~~width, as the item tests show.
string[] layout = ItemSpec.ToStrArray(new[] { ItemSpecID.TimeStamp, ItemSpecID.Barcode, ItemSpecID.Workstep,
    ItemSpecID.PartName, ItemSpecID.PartBarcode, ItemSpecID.SerialNr }.Select(ItemSpec.GetItem).ToList());
IList<ItemSpec> items = ItemSpec.FromStrArray(layout);
using (var session = factory.OpenSession())
{
    Console.WriteLine("Report:");
    Console.WriteLine(string.Join(";", items.Select(item => item.Caption)));
    // These null locals only serve as aliases inside the QueryOver expressions.
    ReferenceRecord refRecord = null;
    Record record = null;
    // Joining the records gives one row per record of the scan, each an object array holding the
    // projected values. Expand then inserts the columns that are not projected, so row[i] lines up
    // with items[i].
    var rows = session.QueryOver(() => refRecord)
        .JoinAlias(() => refRecord.Records, () => record)
        .Where(() => refRecord.Id == scan.Id)
        .Select(ItemSpec.GetProjections(items, refRecord, record))
        .List<object[]>();
    foreach (var row in ItemSpec.Expand(rows, items))
        Console.WriteLine(string.Join(";", items.Select((item, i) => item.Export(row[i]))));

    // The scan is reloaded inside the session so that its Records come from the database. The list
    // puts the reference record first, then one WMPart for each record, the same order the lookup
    // tests use.
    var stored = session.Get<ReferenceRecord>(scan.Id);
    var parts = new List<WMPart> { new WMPart(stored) };
    parts.AddRange(stored.Records.Select(r => new WMPart(r)));
    // The lookup returns null and logs an error when the PCB code is empty or the battery or date
    // record is missing or repeated. On success, PrintedInfo holds the label text.
    var info = BatteryAndFlowtubeInfo.GetBatteryAndFlowtubeInfo(stored.Code, parts, porexSapNumbers);
    Console.WriteLine(info != null ? string.Format("Battery info: {0}, printed '{1}'", info, info.PrintedInfo)
        : string.Format("No battery info for PCB '{0}'", stored.Code));
}

// Clone gives a new unsaved process in preparation, with its own copies of the parts and
// worksteps. It is only printed here, never stored.
var clone = process.Clone(process.Name + " copy", Environment.UserName);
Console.WriteLine("Clone: {0}", clone);
foreach (var part in clone.Parts)
    Console.WriteLine("  {0}", part);
