/*
 * Entity classes for a tracing database. A Process owns Parts and Worksteps, and each Workstep
 * points at one reference Part and a subset of the process's Parts. A ReferenceRecord logs a code
 * captured at a workstep together with Records for individual parts. The Clone methods copy a
 * whole process graph and relink objects by name rather than by Id, so clones are built in order:
 * parts first, then worksteps, then reference records against the finished process. Id is never
 * copied, so every clone starts at 0.
 */
using System;
using System.Collections.Generic;

namespace TracingDB.Entities
{
    public class Part
    {
        public virtual int Id { get; protected set; }

        public virtual string Name { get; set; }

        public virtual string OraDBType { get; set; }

        public virtual string Description { get; set; }

        public virtual CodeType CodeType { get; set; }

        public virtual CodeForm CodeForm { get; set; }

        public virtual CodeLocation CodeLocation { get; set; }

        public virtual string DefaultCode { get; set; }

        public virtual LifetimeManagement LifetimeManagement { get; set; }

        public virtual int StepNumber { get; set; }

        public virtual Process Process { get; set; }

        public virtual Workstep Workstep { get; set; }

        /// <summary>
        /// Copies every value field except Id, which stays 0 so the clone counts as new. The caller
        /// adds the result to owningProcess.Parts, as Process.Clone does before any workstep is
        /// cloned.
        /// </summary>
        public virtual Part Clone(Process owningProcess)
        {
            Part clone = new Part();
            clone.Name = this.Name;
            clone.OraDBType = this.OraDBType;
            clone.Description = this.Description;
            clone.CodeType = this.CodeType;
            clone.CodeForm = this.CodeForm;
            clone.CodeLocation = this.CodeLocation;
            clone.DefaultCode = this.DefaultCode;
            clone.LifetimeManagement = this.LifetimeManagement;
            clone.StepNumber = this.StepNumber;
            clone.Process = owningProcess;
            clone.Workstep = null;
            // Note: The Workstep property will be assigned as part of Workstep.Clone(Process owningProcess) function.
            return clone;
        }

        /// <summary>
        /// OraDBType and DefaultCode stay null here, unlike the five-argument constructor, which
        /// sets them empty. The enum properties start at their zero members, such as UniqueNr and
        /// OnPallet.
        /// </summary>
        public Part()
        {
            Name = string.Empty;
            Description = string.Empty;
        }

        /// <summary>
        /// Only name, process and description are set, so OraDBType and DefaultCode stay null and
        /// StepNumber stays 0.
        /// </summary>
        public Part(string name, Process process, string description)
        {
            Name = name;
            Description = description;
            Process = process;
            Workstep = null;
        }

        public Part(string name, Process process, CodeType codeType, CodeForm codeForm, CodeLocation codeLocation)
        {
            Name = name;
            OraDBType = string.Empty;
            Description = string.Empty;
            CodeType = codeType;
            CodeForm = codeForm;
            CodeLocation = codeLocation;
            DefaultCode = string.Empty;
            StepNumber = 0;
            Process = process;
            Workstep = null;
        }

        /// <summary>
        /// Name "Housing", StepNumber 2 and Description "cover" give "Housing (2: cover)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1}: {2})", Name, StepNumber, Description);
        }
    }

    public class Process
    {
        public virtual int Id { get; protected set; }

        // unique number created by PC app (used together with the process name as a new item name)
        public virtual int ItemNr { get; set; }

        public virtual string Name { get; set; }

        /// <summary>
        /// Stored as a plain int, with GetSubClass and SetSubClass casting to and from the enum.
        /// </summary>
        public virtual int SubClass { get; set; }

        public virtual string Description { get; set; }

        public virtual string CreatedBy { get; set; }

        public virtual DateTime TimeStamp { get; set; }

        public virtual string ApprovedBy { get; set; }

        public virtual DateTime TimeStamp2 { get; set; }

        public virtual string ReleaseNotes { get; set; }

        public virtual ReleaseStatus ReleaseStatus { get; set; }

        public virtual IList<Part> Parts { get; set; }

        public virtual IList<Workstep> Worksteps { get; set; }

        /// <summary>
        /// The cast does no range check, so a stored 3 comes back as a SubClass value with no named
        /// member.
        /// </summary>
        public virtual SubClass GetSubClass()
        {
            return (SubClass)SubClass;
        }

        public virtual void SetSubClass(SubClass subClass)
        {
            SubClass = (int)subClass;
        }

        public static string SubClass2Str(SubClass subClass)
        {
            return GetDescription.ToDescription(subClass);
        }

        /// <summary>
        /// Walks the SubClass values in declaration order and returns the first one whose
        /// description equals str exactly, using case-sensitive string equality. Invalid is never a
        /// match, but it is the fallback, so null, unknown text and Invalid's own description all
        /// yield Invalid.
        /// </summary>
        public static SubClass Str2SubClass(string str)
        {
            foreach (SubClass subClass in Enum.GetValues(typeof(SubClass)))
            {
                if (str == GetDescription.ToDescription(subClass) && subClass != TracingDB.SubClass.Invalid)
                {
                    return subClass;
                }
            }
            return TracingDB.SubClass.Invalid;
        }

        /// <summary>
        /// Uses the same test as Str2SubClass, so it is true exactly when Str2SubClass would return
        /// something other than Invalid.
        /// </summary>
        public static bool IsValidSubClassStr(string str)
        {
            foreach (SubClass subClass in Enum.GetValues(typeof(SubClass)))
            {
                if (str == GetDescription.ToDescription(subClass) && subClass != TracingDB.SubClass.Invalid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both collections start empty, so Clone and callers can add to them without null checks.
        /// </summary>
        protected Process()
        {
            Parts = new List<Part>();
            Worksteps = new List<Workstep>();
        }

        /// <summary>
        /// A new process starts In_preparation with an Invalid sub-class, "admin" as creator and
        /// both timestamps at the current local time.
        /// </summary>
        public Process(string name)
            : this()
        {
            Name = name;
            SubClass = (int)TracingDB.SubClass.Invalid;
            Description = string.Empty;
            ReleaseNotes = string.Empty;
            CreatedBy = "admin";
            TimeStamp = DateTime.Now;
            ApprovedBy = string.Empty;
            TimeStamp2 = DateTime.Now;
            ReleaseStatus = ReleaseStatus.In_preparation;
        }

        /// <summary>
        /// The source's CreatedBy becomes the creator of the copy.
        /// </summary>
        public virtual Process Clone(string name)
        {
            return Clone(name, CreatedBy);
        }

        /// <summary>
        /// Parts must be cloned before worksteps, because Workstep.Clone looks up its reference
        /// part and used parts in clone.Parts by name. ApprovedBy is cleared and the status is
        /// reset to In_preparation, so a copy has to be released again. ItemNr is not copied and
        /// stays 0. TimeStamp2 keeps the constructor's current time rather than the source's.
        /// </summary>
        public virtual Process Clone(string name, string userName)
        {
            Process clone = new Process(name);
            clone.SubClass = this.SubClass;
            clone.Description = this.Description;
            clone.ReleaseNotes = this.ReleaseNotes;
            clone.CreatedBy = userName;
            clone.TimeStamp = DateTime.Now;
            clone.ApprovedBy = string.Empty;
            clone.ReleaseStatus = ReleaseStatus.In_preparation;
            foreach (var part in Parts)
                clone.Parts.Add(part.Clone(clone));
            foreach (var workstep in Worksteps)
                clone.Worksteps.Add(workstep.Clone(clone));
            return clone;
        }

        /// <summary>
        /// Linear search returning the first process with an exactly equal name, or null when none
        /// matches.
        /// </summary>
        public static Process GetProcessFromName(IList<Process> processes, string processName)
        {
            foreach (var process in processes)
            {
                if (process.Name == processName)
                    return process;
            }
            return null;
        }

        public override string ToString()
        {
            // A null or empty name gives an empty string. A process with Id 0 that has not yet
            // been saved shows its name followed by the localized unsaved text in parentheses.
            return string.IsNullOrEmpty(Name) ? string.Empty : Id == 0 ? string.Format("{0} ({1})", Name, Resources.Strings.unsaved) : Name;
        }
    }

    public class Record
    {
        public virtual int Id { get; protected set; }

        public virtual string Code { get; set; }

        public virtual DateTime TimeStamp { get; set; }

        public virtual Part Part { get; set; }

        public virtual ReferenceRecord ReferenceRecord { get; set; }

        protected Record() { }

        public Record(Part part, ReferenceRecord referenceRecord, string code)
        {
            Part = part;
            ReferenceRecord = referenceRecord;
            Code = code;
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// The part is matched in newProcess by name only, taking the first match, whereas
        /// Workstep.Clone also compares StepNumber. With no match the new record's Part is null.
        /// The original TimeStamp overrides the constructor's current time.
        /// </summary>
        public virtual Record Clone(Process newProcess, ReferenceRecord newRR)
        {
            Part newPart = null;
            foreach (var part in newProcess.Parts)
            {
                if (Part.Name == part.Name)
                {
                    newPart = part;
                    break;
                }
            }
            Record record = new Record(newPart, newRR, Code);
            record.TimeStamp = TimeStamp;
            return record;
        }

        /// <summary>
        /// The ORACLE segment appears only when the part's OraDBType is non-empty. Code "123" on
        /// part "Pcb" with no OraDBType gives "code=123  part=Pcb  description=" plus the part
        /// description.
        /// </summary>
        public override string ToString()
        {
            return string.Format("code={0}  part={1}{2}  description={3}",
                Code,
                Part.Name,
                string.IsNullOrEmpty(Part.OraDBType) ? string.Empty : string.Format("  ORACLE='{0}'", Part.OraDBType),
                Part.Description);
        }
    }

    public class ReferenceRecord
    {
        public virtual int Id { get; protected set; }

        public virtual string Code { get; set; }

        public virtual DateTime TimeStamp { get; set; }

        public virtual string UserName { get; set; }

        public virtual string Workplace { get; set; }

        public virtual int Result { get; set; }

        public virtual Process Process { get; set; }

        public virtual Workstep Workstep { get; set; }

        public virtual IList<Record> Records { get; set; }

        protected ReferenceRecord()
        {
            Records = new List<Record>();
        }

        public ReferenceRecord(Process process, Workstep workstep, string code, string userName, string workplace, int result)
            : this()
        {
            Process = process;
            Workstep = workstep;
            Code = code;
            TimeStamp = DateTime.Now;
            UserName = userName;
            Workplace = workplace;
            Result = result;
        }

        /// <summary>
        /// The workstep is found in newProcess.Worksteps by name, so newProcess must already hold
        /// cloned worksteps, as after Process.Clone; a missing name leaves Workstep null. Each
        /// record is cloned with rrClone as its owner so it relinks to the new process's parts.
        /// TimeStamp is carried over.
        /// </summary>
        public virtual ReferenceRecord Clone(Process newProcess)
        {
            Workstep newWorkstep = null;
            foreach (var workstep in newProcess.Worksteps)
            {
                if (Workstep.Name == workstep.Name)
                {
                    newWorkstep = workstep;
                    break;
                }
            }
            ReferenceRecord rrClone = new ReferenceRecord(newProcess, newWorkstep, Code, UserName, Workplace, Result);
            rrClone.TimeStamp = TimeStamp;
            rrClone.Records = new List<Record>();
            foreach (var record in Records)
            {
                rrClone.Records.Add(record.Clone(newProcess, rrClone));
            }
            return rrClone;
        }

        public override string ToString()
        {
            return string.Format("code={0}  part={1}  description='{2}'  step='{3}'  workplace='{4}'  user={5}  time={6:dd.MM.yyyy HH:mm:ss}",
                Code != null ? Code : "<none>",
                Workstep != null ? Workstep.ReferencePart.Name : string.Empty,
                Workstep != null ? Workstep.ReferencePart.Description : string.Empty,
                Workstep != null ? Workstep.Name : string.Empty,
                Workplace,
                UserName,
                TimeStamp);
        }

    }

    public class Workstep
    {
        public virtual int Id { get; protected set; }

        public virtual int WorkstepNr { get; set; }

        public virtual string Name { get; set; }

        public virtual string Description { get; set; }

        public virtual int CheckPartNr { get; set; }

        public virtual bool AllowRepairs { get; set; }

        public virtual Process Process { get; set; }

        public virtual Part ReferencePart { get; set; } // one of Process.Parts

        public virtual IList<Part> Parts { get; set; } // subset of Process.Parts

        /// <summary>
        /// The reference part is matched by name only, taking the first hit. Used parts are matched
        /// by name and StepNumber, and every matching new part is added, so two parts with equal
        /// name and step both join. Each matched part gets its Workstep set to the clone, filling
        /// the link Part.Clone left null. Source parts with no match are dropped, and unmatched
        /// parts of owningProcess keep a null Workstep.
        /// </summary>
        public virtual Workstep Clone(Process owningProcess)
        {
            Workstep clone = new Workstep(WorkstepNr, Name, owningProcess);
            clone.Description = this.Description;
            clone.CheckPartNr = this.CheckPartNr;
            clone.AllowRepairs = this.AllowRepairs;
            // clone the reference to the reference part
            if (ReferencePart != null)
            {
                foreach (var part in owningProcess.Parts)
                {
                    if (part.Name == ReferencePart.Name)
                    {
                        clone.ReferencePart = part;
                        break;
                    }
                }
            }
            // clone the references to the used parts
            foreach (var part in Parts)
            {
                foreach (var newPart in owningProcess.Parts)
                {
                    if (newPart.Name == part.Name && newPart.StepNumber == part.StepNumber)
                    {
                        clone.Parts.Add(newPart);
                        newPart.Workstep = clone;
                    }
                }
            }
            return clone;
        }

        /// <summary>
        /// Parts starts empty so Clone and callers can add to it directly.
        /// </summary>
        protected Workstep()
        {
            Parts = new List<Part>();
        }

        /// <summary>
        /// A new workstep has no reference part, no description, CheckPartNr 0 and repairs
        /// disallowed until a caller sets them.
        /// </summary>
        public Workstep(int workstepNr, string name, Process process)
            : this()
        {
            WorkstepNr = workstepNr;
            Name = name;
            Description = string.Empty;
            CheckPartNr = 0;
            AllowRepairs = false;
            Process = process;
            ReferencePart = null;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
