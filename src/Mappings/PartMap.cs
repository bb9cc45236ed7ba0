/*
 * Maps the Part entity to its database table with Fluent NHibernate, giving it an identifier,
 * plain columns and two many-to-one links.
 */
using FluentNHibernate.Mapping;

using TracingDB.Entities;

namespace TracingDB.Mappings {
    internal class PartMap : ClassMap<Part> {
        public PartMap() {
            this.Id(x => x.Id);
            this.Map(x => x.Name);
            this.Map(x => x.OraDBType);
            this.Map(x => x.Description);
            this.Map(x => x.CodeType);
            this.Map(x => x.CodeForm);
            this.Map(x => x.CodeLocation);
            this.Map(x => x.DefaultCode);
            this.Map(x => x.LifetimeManagement);
            this.Map(x => x.StepNumber);
            // References creates many-to-one associations, so each Part row holds a foreign key to
            // one Process and one Workstep.
            this.References(x => x.Process);
            this.References(x => x.Workstep);
        }
    }
}
