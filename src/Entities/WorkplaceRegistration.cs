using System;

namespace TracingDB.Entities
{
	/// <summary>Class WorkplaceRegistration</summary>
	public class WorkplaceRegistration
	{
		#region Propertys
		/// <summary>Id property.</summary>
		public virtual int Id { get; protected set; }

		/// <summary>Workplace name property.</summary>
		public virtual string Workplace { get; set; }

		/// <summary>Active flag property.</summary>
		public virtual bool Active { get; set; }

		/// <summary>Timestamp when the tracing database entry was made property.</summary>
		public virtual DateTime TimeStamp { get; set; }

		/// <summary>Tag duration property.</summary>
		public virtual DateTime ValidUntil { get; set; }

		/// <summary>Logon user property.</summary>
		public virtual string UserName { get; set; }

		/// <summary>IP address number property.</summary>
		public virtual string IPAddress { get; set; }

		/// <summary>Process name property.</summary>
		public virtual string ProcessName { get; set; }

		/// <summary>Workstep name property.</summary>
		public virtual string WorkstepName { get; set; }

		/// <summary>Counter value property.</summary>
		public virtual int Count { get; set; }
	#endregion
	#region Constructor / Destructor
		/// <summary>Class Constructor for NHibernate</summary>
		protected WorkplaceRegistration() { }

		/// <summary>Class Constructor</summary>
		public WorkplaceRegistration(string workplace, string user, string ipAddress, string processName,
			string workstepName)
		{
			Workplace = workplace;
			// A new registration always starts active; Count is left at zero.
			Active = true;
			// TimeStamp and ValidUntil read DateTime.Now separately, so they can differ by
			// slightly more than eight hours.
			TimeStamp = DateTime.Now;
			// The registration stays valid for eight hours from creation, e.g. created at 07:00 it
			// expires at 15:00 local time.
			ValidUntil = DateTime.Now + new TimeSpan(8,0,0);
			UserName = user;
			IPAddress = ipAddress;
			ProcessName = processName;
			WorkstepName = workstepName;
		}
		#endregion
		#region Methods
		public override string ToString()
		{
			// Only workplace and user are shown, for logging and display.
			return string.Format("Name={0} User={1}", Workplace, UserName);
		}
		#endregion
	}
}
