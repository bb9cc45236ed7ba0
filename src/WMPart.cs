/*
 * Flattens either a ReferenceRecord or a Record into one uniform part row, so code such as
 * GetBatteryAndFlowtubeInfo can scan both kinds alike. Part-level data comes from the workstep's
 * reference part or from the record's part. Code and TimeStamp come from the record itself.
 */
using TracingDB.Entities;
using System;

namespace TracingDB
{
    public class WMPart
    {
        public string Name;
        public Process Process;
        public string OraDBType;
        public string Description;
        public string Code;
        public DateTime TimeStamp;
        public CodeType CodeType;
        public CodeForm CodeForm;
        public CodeLocation CodeLocation;
        public string UserName;
        public string Workplace;

        /// <summary>
        /// Requires rr.Workstep and its ReferencePart to be non-null. Process is taken from the
        /// reference record, not from the part.
        /// </summary>
        public WMPart(ReferenceRecord rr)
        {
            Name = rr.Workstep.ReferencePart.Name;
            Process = rr.Process;
            OraDBType = rr.Workstep.ReferencePart.OraDBType;
            Description = rr.Workstep.ReferencePart.Description;
            Code = rr.Code;
            TimeStamp = rr.TimeStamp;
            CodeType = rr.Workstep.ReferencePart.CodeType;
            CodeForm = rr.Workstep.ReferencePart.CodeForm;
            CodeLocation = rr.Workstep.ReferencePart.CodeLocation;
            UserName = rr.UserName;
            Workplace = rr.Workplace;
        }

        /// <summary>
        /// Process comes from the part here, while user and workplace come from the owning
        /// ReferenceRecord, which must therefore be non-null.
        /// </summary>
        public WMPart(Record r)
        {
            Name = r.Part.Name;
            Process = r.Part.Process;
            OraDBType = r.Part.OraDBType;
            Description = r.Part.Description;
            Code = r.Code;
            TimeStamp = r.TimeStamp;
            CodeType = r.Part.CodeType;
            CodeForm = r.Part.CodeForm;
            CodeLocation = r.Part.CodeLocation;
            UserName = r.ReferenceRecord.UserName;
            Workplace = r.ReferenceRecord.Workplace;
        }
    }
}
