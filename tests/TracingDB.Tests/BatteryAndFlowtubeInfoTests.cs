/*
 * Tests the battery and flow tube label lookup on in-memory scans from Sample, with no database.
 * The part list starts with the reference record's WMPart, followed by one WMPart per record. The
 * cases cover the plain battery letter, the flow tube suffix for each supplier text, and four
 * inputs that return null and each log an error.
 */
using System.Collections.Generic;
using System.Linq;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using TracingDB.Entities;
using Xunit;
using Record = TracingDB.Entities.Record;

namespace TracingDB.Tests
{
    public class BatteryAndFlowtubeInfoTests
    {
        private static List<WMPart> PartsOf(ReferenceRecord rr)
        {
            var parts = new List<WMPart> { new WMPart(rr) };
            parts.AddRange(rr.Records.Select(r => new WMPart(r)));
            return parts;
        }

        [Fact]
        public void TadiranBatteryGivesT()
        {
            var rr = Sample.NewScan(Sample.NewProcess("Meter"), "PCB001", "42", "0126");

            var parts = PartsOf(rr);
            var info = BatteryAndFlowtubeInfo.GetBatteryAndFlowtubeInfo("PCB001", parts, "FT-1");

            // The first WMPart takes the reference part's name, and each record's WMPart carries
            // the user name of its scan.
            Assert.Equal("PCB", parts[0].Name);
            Assert.Equal("operator", parts[1].UserName);
            Assert.Equal("T", info.PrintedInfo);
            Assert.Equal(BatteryAndFlowtubeInfo.TadiranBatteryPartNr, info.BattSapPartNr);
            // The batch text 42 is parsed to the number 42, while the MMYY date stays as text.
            Assert.Equal(42, info.BattBatchNr);
            Assert.Equal("0126", info.BattMMYY);
            Assert.False(info.IsPorexFlowtube);
        }

        [Theory]
        [InlineData("TADIRAN", "T/P")]
        [InlineData("VITZROCELL", "Vi/P")]
        [InlineData("OTHER", "-/P")]
        public void PorexFlowtubeAddsP(string supplier, string printed)
        {
            var process = Sample.NewProcess("Meter");
            // Giving the reference part a name that is in the semicolon-separated list marks the
            // board as having a flow tube. The supplier text after "Batt " then selects the
            // letters before /P, with a dash for an unknown supplier.
            process.Parts[0].Name = "11223344";
            process.Parts[1].OraDBType = "Batt " + supplier;

            var info = BatteryAndFlowtubeInfo.GetBatteryAndFlowtubeInfo("PCB001", PartsOf(Sample.NewScan(process, "PCB001", "42", "0126")), "11223344;55667788");

            Assert.Equal(printed, info.PrintedInfo);
            Assert.True(info.IsPorexFlowtube);
            Assert.Equal("11223344", info.FlowtubeSapPartNr);
        }

        [Fact]
        public void MissingOrAmbiguousDataGivesNullAndLogsAnError()
        {
            var appender = new MemoryAppender();
            // The memory appender catches events from the library's log repository, so the errors
            // can be counted.
            BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(BatteryAndFlowtubeInfo).Assembly), appender);
            var process = Sample.NewProcess("Meter");
            var rr = Sample.NewScan(process, "PCB001", "42", "0126");
            // Each variant starts from the good list: one adds a second date record, one adds a
            // second battery record, and Take(2) keeps only the reference and battery entries, so
            // the date is missing.
            var secondDate = PartsOf(rr);
            secondDate.Add(new WMPart(new Record(process.Parts[2], rr, "0226")));
            var secondBattery = PartsOf(rr);
            secondBattery.Add(new WMPart(new Record(process.Parts[1], rr, "43")));
            var noDate = PartsOf(rr).Take(2).ToList();

            // An empty PCB code also gives null, even with complete parts.
            Assert.Null(BatteryAndFlowtubeInfo.GetBatteryAndFlowtubeInfo(string.Empty, PartsOf(rr), ""));
            Assert.Null(BatteryAndFlowtubeInfo.GetBatteryAndFlowtubeInfo("PCB001", secondDate, ""));
            Assert.Null(BatteryAndFlowtubeInfo.GetBatteryAndFlowtubeInfo("PCB001", secondBattery, ""));
            Assert.Null(BatteryAndFlowtubeInfo.GetBatteryAndFlowtubeInfo("PCB001", noDate, ""));
            // Each of the four failed calls logs exactly one error.
            Assert.Equal(4, appender.GetEvents().Count(e => e.Level == Level.Error));
        }
    }
}
