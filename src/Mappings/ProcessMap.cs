/*
 * Fluent NHibernate mappings that tie the process, record, reference record and workstep entities
 * to database tables and columns. Processes own their parts and worksteps, worksteps own their
 * parts, and reference records own their records, all through cascading one-to-many collections.
 * Records, reference records and worksteps point to their owners or related entities through
 * many-to-one references.
 */
using FluentNHibernate.Mapping;
using TracingDB.Entities;

namespace TracingDB.Mappings
{
	/// <summary>Mapping class process.</summary>
	internal class ProcessMap : ClassMap<Process>
	{
		/// <summary>Class constructor.</summary>
		public ProcessMap()
		{
			Id(x => x.Id);
			Map(x => x.ItemNr);
			Map(x => x.Name);
			Map(x => x.SubClass);
			Map(x => x.Description);
			// Mapped as a character large object with a varchar(8000) column, so release notes can
			// be longer than a plain string column allows.
			Map(x => x.ReleaseNotes).CustomType("StringClob").
				CustomSqlType("varchar(8000)");
			// The property and column names differ here, so SQL written against the table must use
			// UserName.
			Map(x => x.CreatedBy).Column("UserName");
			Map(x => x.TimeStamp);
			Map(x => x.ApprovedBy);
			Map(x => x.TimeStamp2);
			Map(x => x.ReleaseStatus);
			// Saving or deleting a process does the same to its parts and worksteps, and each
			// loaded collection is sorted by the named column.
			HasMany(x => x.Parts).Cascade.All().OrderBy("StepNumber");
			HasMany(x => x.Worksteps).Cascade.All().OrderBy("WorkstepNr");
		}
	}

	/// <summary>Mapping class record.</summary>
	internal class RecordMap : ClassMap<Record>
	{
		/// <summary>Class constructor.</summary>
		public RecordMap()
		{
			Id(x => x.Id);
			Map(x => x.Code);
			Map(x => x.TimeStamp);
			References(x => x.Part);
			References(x => x.ReferenceRecord);
		}
	}

	/// <summary>Mapping class reference record.</summary>
	internal class ReferenceRecordMap : ClassMap<ReferenceRecord>
	{
		/// <summary>Class constructor.</summary>
		public ReferenceRecordMap()
		{
			Id(x => x.Id);
			Map(x => x.Code);
			Map(x => x.TimeStamp);
			Map(x => x.UserName);
			Map(x => x.Workplace);
			Map(x => x.Result);
			References(x => x.Process);
			References(x => x.Workstep);
			// With no OrderBy, the loaded records come back in no guaranteed order.
			HasMany(x => x.Records).Cascade.All();
		}
	}

	/// <summary>Mapping class workstep.</summary>
	internal class WorkstepMap : ClassMap<Workstep>
	{
		/// <summary>Class constructor.</summary>
		public WorkstepMap()
		{
			Id(x => x.Id);
			Map(x => x.WorkstepNr);
			Map(x => x.Name);
			Map(x => x.Description);
			Map(x => x.CheckPartNr);
			Map(x => x.AllowRepairs);
			References(x => x.Process);
			References(x => x.ReferencePart);
			HasMany(x => x.Parts).Cascade.All().OrderBy("StepNumber");
		}
	}
}
