/*
 * Bundles a workstep, a part and a VerifyReferencePart flag into one plain data object with no
 * logic of its own.
 */
using TracingDB.Entities;

namespace TracingDB
{
    public class ScanVerificationInfo
    {
        public Workstep Workstep = null;
        public bool VerifyReferencePart = false;
        public Part Part = null;

        /// <summary>
        /// Leaves all three fields at null or false.
        /// </summary>
        public ScanVerificationInfo()
        {
            Workstep = null;
        }

        public ScanVerificationInfo(Workstep workstep, bool verifyReferencePart, Part part)
        {
            Workstep = workstep;
            VerifyReferencePart = verifyReferencePart;
            Part = part;
        }
    }
}
