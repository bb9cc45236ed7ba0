/*
 * Tests cloning a scan into another process: the workstep and each record's part are looked up in
 * the new process by name, and are left null when no name matches. The clone keeps the time stamp
 * and the codes, its records point back at the clone, and the original keeps its own two records.
 */
using TracingDB.Entities;
using Xunit;

namespace TracingDB.Tests
{
    public class ReferenceRecordTests
    {
        [Fact]
        public void CloneMovesRecordsIntoTheNewProcessByName()
        {
            var original = Sample.NewProcess("Meter");
            var rr = Sample.NewScan(original, "PCB001", "42", "0126");
            var newProcess = original.Clone("Meter 2");

            var clone = rr.Clone(newProcess);

            Assert.Same(newProcess, clone.Process);
            Assert.Same(newProcess.Worksteps[0], clone.Workstep);
            Assert.Equal(rr.TimeStamp, clone.TimeStamp);
            Assert.Equal(new[] { "42", "0126" }, new[] { clone.Records[0].Code, clone.Records[1].Code });
            Assert.Same(newProcess.Parts[1], clone.Records[0].Part);
            Assert.Same(newProcess.Parts[2], clone.Records[1].Part);
            Assert.All(clone.Records, r => Assert.Same(clone, r.ReferenceRecord));
            // The original still has two records, so Clone copies the records rather than moving
            // them.
            Assert.Equal(2, rr.Records.Count);
        }

        [Fact]
        public void CloneLeavesWorkstepAndPartNullWhenNoNameMatches()
        {
            var original = Sample.NewProcess("Meter");
            var rr = Sample.NewScan(original, "PCB001", "42", "0126");
            var other = new Process("Other");

            var clone = rr.Clone(other);

            Assert.Null(clone.Workstep);
            Assert.All(clone.Records, r => Assert.Null(r.Part));
        }
    }
}
