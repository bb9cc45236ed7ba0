/*
 * Maps every property of a workplace registration to its own column, with Id as the key, so a
 * registration is saved and loaded as one table row.
 */
using FluentNHibernate.Mapping;
using TracingDB.Entities;

namespace TracingDB.Mappings
{
	/// <summary>Mapping class workplace registration.</summary>
	internal class WorkplaceRegistrationMap : ClassMap<WorkplaceRegistration>
	{
		/// <summary>Class constructor.</summary>
		public WorkplaceRegistrationMap()
		{
			Id(x => x.Id);
			Map(x => x.Workplace);
			Map(x => x.Active);
			Map(x => x.TimeStamp);
			Map(x => x.ValidUntil);
			Map(x => x.UserName);
			Map(x => x.IPAddress);
			Map(x => x.ProcessName);
			Map(x => x.WorkstepName);
			Map(x => x.Count);
		}
	}
}
