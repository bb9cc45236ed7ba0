/*
 * Builds the process and scan that the test classes share: the PCB is the workstep's reference
 * part, and the battery and date parts belong to that workstep. The tests rely on the index order:
 * Parts[0] is the PCB, Parts[1] the battery, Parts[2] the date, and Worksteps[0] the only
 * workstep.
 */
using TracingDB.Entities;

namespace TracingDB.Tests
{
    /// <summary>A process with a PCB reference part, a Tadiran battery, a date part and one workstep.</summary>
    internal static class Sample
    {
        public static Process NewProcess(string name)
        {
            var process = new Process(name);
            var pcb = new Part("PCB", process, CodeType.UniqueNr, CodeForm.Barcode, CodeLocation.OnPart) { StepNumber = 0 };
            var battery = new Part(BatteryAndFlowtubeInfo.TadiranBatteryPartNr, process, CodeType.BatchNr, CodeForm.Barcode, CodeLocation.OnPallet) { StepNumber = 1, OraDBType = "Batt TADIRAN" };
            var date = new Part("Date", process, CodeType.DateMMYY, CodeForm.Keyboard, CodeLocation.OnPallet) { StepNumber = 2 };
            process.Parts.Add(pcb);
            process.Parts.Add(battery);
            process.Parts.Add(date);
            var workstep = new Workstep(10, "Assembly", process) { ReferencePart = pcb };
            workstep.Parts.Add(battery);
            workstep.Parts.Add(date);
            battery.Workstep = workstep;
            date.Workstep = workstep;
            process.Worksteps.Add(workstep);
            return process;
        }

        /// <summary>A scan of the process's board with a battery batch and a date code.</summary>
        public static ReferenceRecord NewScan(Process process, string pcbCode, string batch, string mmyy)
        {
            // The user name operator and the workplace WP1 are fixed, and the tests compare
            // against them.
            var rr = new ReferenceRecord(process, process.Worksteps[0], pcbCode, "operator", "WP1", 1);
            rr.Records.Add(new Record(process.Parts[1], rr, batch));
            rr.Records.Add(new Record(process.Parts[2], rr, mmyy));
            return rr;
        }
    }
}
