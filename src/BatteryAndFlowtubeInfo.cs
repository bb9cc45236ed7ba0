/*
 * Builds a battery and flowtube summary for one PCB by scanning a list of WMPart rows once.
 * GetBatteryAndFlowtubeInfo works out three things from the parts. It takes the battery part,
 * batch and supplier from the OraDBType tag, the MMYY date from a DateMMYY part, and a Porex
 * flowtube from an on-part code whose name appears in the given string. A blank PCB number, an
 * ambiguous or incomplete scan, or any exception gives null. Otherwise a short PrintedInfo label
 * is set from the supplier and the flowtube kind.
 */
using log4net;
using System;
using System.Collections.Generic;

namespace TracingDB
{
    public class BatteryAndFlowtubeInfo
    {
        /// <summary>
        /// One logger shared by all instances; every failure path below logs through it before
        /// returning null.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(BatteryAndFlowtubeInfo));

        public const string VitzrocellBatteryPartNr = "68118221";
        public const string TadiranBatteryPartNr = "68117469";

        public string PcbNumber = null;
        public string BattSapPartNr = null;
        /// <summary>
        /// Zero means no battery was found, and the complete check relies on that; a found battery
        /// whose code is not numeric gets 1 instead.
        /// </summary>
        public int BattBatchNr = 0;
        public string BattMMYY = null;
        public string BattSupplier = null;
        public string FlowtubeSapPartNr = null;
        public bool IsPorexFlowtube = false;
        /// <summary>
        /// The constructor sets this to "-". It stays "-" unless the supplier is one of the two
        /// recognised names, and "/P" may still be appended, giving "-/P".
        /// </summary>
        public string PrintedInfo;
        public DateTime TimeStamp;

        /// <summary>
        /// True only when all five battery fields are set; flowtube data is not required, so a
        /// board without a Porex flowtube can still be complete.
        /// </summary>
        private bool complete
        {
            get { return PcbNumber != null && BattSapPartNr != null && BattBatchNr != 0 && BattMMYY != null && BattSupplier != null; }
        }

        public BatteryAndFlowtubeInfo()
        {
            // Records local creation time, not the time of any scanned part.
            TimeStamp = DateTime.Now;
            PrintedInfo = "-";
        }

        /// <summary>
        /// A null parts list or a null porexSapNumbers makes the loop throw inside the try, so the
        /// method returns null rather than propagating the exception.
        /// </summary>
        public static BatteryAndFlowtubeInfo GetBatteryAndFlowtubeInfo(string pcbNumber, IList<WMPart> parts, string porexSapNumbers)
        {
            if (string.IsNullOrEmpty(pcbNumber))
            {
                log.ErrorFormat("Invalid PcbBr, no battery info.");
                return null;
            }

            BatteryAndFlowtubeInfo batteryInfo = new BatteryAndFlowtubeInfo() { PcbNumber = pcbNumber };

            try
            {
                bool ambiguous = false;

                foreach (WMPart part in parts)
                {
                    if (part.CodeLocation == CodeLocation.OnPart)
                    {
                        // This is a substring test on one string, not a lookup in a list, so any
                        // part name contained anywhere in porexSapNumbers matches. A later match
                        // overwrites FlowtubeSapPartNr without marking the result ambiguous.
                        if (porexSapNumbers.Contains(part.Name))
                        {
                            batteryInfo.IsPorexFlowtube = true;
                            batteryInfo.FlowtubeSapPartNr = part.Name;
                        }
                    }

                    if (!string.IsNullOrEmpty(part.OraDBType))
                    {
                        // The first space-separated token is the tag and the second is the
                        // supplier; later tokens are ignored. For example, "Batt VITZROCELL" gives
                        // tag "Batt" and supplier "VITZROCELL", and a bare "Batt" gives an empty
                        // supplier.
                        string[] items = part.OraDBType.Split(' ');
                        string tagNm = items[0];
                        string suppl = items.Length > 1 ? items[1] : string.Empty;

                        if (tagNm == "Batt" || tagNm == "Batt1" || tagNm == "Batt2")
                        {
                            if (batteryInfo.BattSapPartNr != null) { ambiguous = true; break; }

                            batteryInfo.BattSapPartNr = part.Name;

                            int bn = 0;
                            // A code of "0" parses to 0 and leaves the result incomplete, while a
                            // code like "A12" fails to parse and becomes batch 1.
                            batteryInfo.BattBatchNr = Int32.TryParse(part.Code, out bn) ? bn : 1;
                            batteryInfo.BattSupplier = suppl;
                        }
                    }
                    // Any part with an MMYY code counts here, whether or not it is the battery
                    // part, so a board with two such parts is ambiguous.
                    if (part.CodeType == CodeType.DateMMYY)
                    {
                        if (batteryInfo.BattMMYY != null) { ambiguous = true; break; }
                        batteryInfo.BattMMYY = part.Code;
                    }
                }

                // Any second battery tag or second date code stops the scan and sets ambiguous, so
                // an ambiguous board yields null rather than a guess.
                if (ambiguous || !batteryInfo.complete)
                {
                    log.ErrorFormat("Battery info. for PcbNr={0} wasn't found in MySQL database", batteryInfo.PcbNumber);
                    return null;
                }

                // Exact, case-sensitive match. VITZROCELL with a Porex flowtube yields "Vi/P", and
                // TADIRAN without one yields "T".
                if (batteryInfo.BattSupplier == "VITZROCELL")
                {
                    batteryInfo.PrintedInfo = "Vi";
                }
                else if (batteryInfo.BattSupplier == "TADIRAN")
                {
                    batteryInfo.PrintedInfo = "T";
                }
                if (batteryInfo.IsPorexFlowtube)
                {
                    batteryInfo.PrintedInfo += "/P";
                }

                return batteryInfo;
            }
            catch (Exception e)
            {
                // Catches anything thrown during the scan, such as a null part or a null
                // porexSapNumbers.
                log.ErrorFormat("Battery info. for PcbNr={0} wasn't found in MySQL database: {1}", batteryInfo.PcbNumber, e.Message);
                return null;
            }
        }

        public override string ToString()
        {
            // The flowtube part number and PrintedInfo are not included; the trailing flag prints
            // "porex" or nothing.
            return string.Format("PcbNr={0}, Battery={1}/{2}/{3} {4}, Time={5}", PcbNumber, BattBatchNr, BattMMYY, BattSupplier, IsPorexFlowtube ? "porex" : "", TimeStamp);
        }
    }
}
