/*
 * Checks Process in memory: what Clone copies and what it resets, lookup by name, the stored
 * sub-class number and its text forms, CodeType descriptions, and the ToString text of each
 * entity.
 */
using System.Collections.Generic;
using TracingDB.Entities;
using Xunit;

namespace TracingDB.Tests
{
    public class ProcessTests
    {
        [Fact]
        public void CloneMakesUnsavedProcessInPreparationWithLinkedPartsAndWorksteps()
        {
            var original = Sample.NewProcess("Meter");
            // The original is released, approved and given a sub-class, so the test can show that
            // Clone resets the first two (Id 0, in preparation, empty approver) and keeps the
            // sub-class.
            original.ReleaseStatus = ReleaseStatus.Released;
            original.ApprovedBy = "boss";
            original.SetSubClass(SubClass.FlowTube);

            var clone = original.Clone("Meter 2", "jane");

            Assert.Equal("Meter 2", clone.Name);
            Assert.Equal("jane", clone.CreatedBy);
            Assert.Equal(0, clone.Id);
            Assert.Equal(ReleaseStatus.In_preparation, clone.ReleaseStatus);
            Assert.Equal(string.Empty, clone.ApprovedBy);
            Assert.Equal(SubClass.FlowTube, clone.GetSubClass());
            // The parts are new objects owned by the clone, and the cloned workstep's reference
            // part and part list point at the clone's parts, not the original's.
            Assert.Equal(3, clone.Parts.Count);
            Assert.All(clone.Parts, p => Assert.Same(clone, p.Process));
            Assert.DoesNotContain(clone.Parts, p => original.Parts.Contains(p));
            var workstep = Assert.Single(clone.Worksteps);
            Assert.Same(clone, workstep.Process);
            Assert.Same(clone.Parts[0], workstep.ReferencePart);
            Assert.Equal(new[] { clone.Parts[1], clone.Parts[2] }, workstep.Parts);
            Assert.Same(workstep, clone.Parts[1].Workstep);
            // Without a user argument, the clone's creator is admin.
            Assert.Equal("admin", original.Clone("Copy").CreatedBy);
        }

        [Fact]
        public void GetProcessFromNameMatchesExactNameOnly()
        {
            var processes = new List<Process> { new Process("Alpha"), new Process("Beta") };

            Assert.Same(processes[1], Process.GetProcessFromName(processes, "Beta"));
            // The name match is case sensitive, so beta does not find Beta.
            Assert.Null(Process.GetProcessFromName(processes, "beta"));
        }

        [Fact]
        public void SubClassTextsFollowTheDescriptions()
        {
            var process = new Process("Meter");
            process.SetSubClass(SubClass.InheritsFlowTube);

            // InheritsFlowTube is stored in SubClass as the number 8.
            Assert.Equal(8, process.SubClass);
            Assert.Equal("vodomery", Process.SubClass2Str(SubClass.Normal));
            Assert.Equal(SubClass.NormalWithoutPCB, Process.Str2SubClass("vodomery bez PCB"));
            Assert.True(Process.IsValidSubClassStr("flowtuby"));
            Assert.Equal("Sap6-8", CodeType.FlowtubeNr.ToDescription());
            // ToDescription gives the enum name for Count, while FlowtubeNr has its own
            // description text.
            Assert.Equal("Count", CodeType.Count.ToDescription());
        }

        [Theory]
        [InlineData("invalid")]
        [InlineData("Vodomery")]
        public void UnknownSubClassTextGivesInvalid(string text)
        {
            // Unknown text, including the right word with a different capital letter, maps to
            // Invalid and is not a valid sub-class text.
            Assert.Equal(SubClass.Invalid, Process.Str2SubClass(text));
            Assert.False(Process.IsValidSubClassStr(text));
        }

        [Fact]
        public void EntityTextsShowTheirFields()
        {
            var process = Sample.NewProcess("Meter");
            var rr = Sample.NewScan(process, "PCB001", "42", "0126");
            // A fixed time stamp makes the time field of the expected text predictable.
            rr.TimeStamp = new System.DateTime(2026, 1, 2, 3, 4, 5);
            process.Parts[2].Description = "date code";

            // An unsaved process shows (unsaved) after its name, and a part shows its step number
            // and description in brackets. A record shows the ORACLE field only when its part has
            // an OraDBType, and a reference record lists its code, part, step, workplace, user and
            // time.
            Assert.Equal("Meter (unsaved)", process.ToString());
            Assert.Equal("Date (2: date code)", process.Parts[2].ToString());
            Assert.Equal("Assembly", process.Worksteps[0].ToString());
            Assert.Equal("code=42  part=68117469  ORACLE='Batt TADIRAN'  description=", rr.Records[0].ToString());
            Assert.Equal("code=0126  part=Date  description=date code", rr.Records[1].ToString());
            Assert.Equal("code=PCB001  part=PCB  description=''  step='Assembly'  workplace='WP1'  user=operator  time=02.01.2026 03:04:05", rr.ToString());
            Assert.Equal("Name=WP7 User=jane", new WorkplaceRegistration("WP7", "jane", "127.0.0.1", "Meter", "Assembly").ToString());
        }
    }
}
