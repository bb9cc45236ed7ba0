/*
 * Defines the shared enumerations for the tracing entities. They cover run modes, login levels,
 * the release state of a process and process sub-classes. Others cover item specification fields
 * and capabilities, verification outcomes, and how a part's code is typed, captured, located and
 * kept. Most end in a Count member one past the last real value, for example Mode.Count is 6 after
 * Debug at 5.
 */
namespace TracingDB
{
    public enum Mode
    {
        Production = 0,
        Test = 1,
        ProductionLU = 2,
        TestLU = 3,
        NoWritesToDB = 4,
        Debug = 5,
        Count = 6
    };

    public enum LoginLevel
    {
        None = 0,
        TeamLeader = 1,
        Administrator = 2,
        MH = 3,
        Count = 4
    };

    /// <summary>
    /// Members after In_preparation take consecutive implicit values, ToBeApproved 1 up to
    /// Separator 5. Inserting or reordering a member therefore shifts the number of every later
    /// one.
    /// </summary>
    public enum ReleaseStatus
    {
        In_preparation = 0,   // new
        ToBeApproved,
        ReleasedActive,
        Released,
        Deactivated,
        Separator,

        Count
    };

    /// <summary>
    /// Each real value is a distinct bit, and Invalid is zero. Process keeps this as a plain int
    /// and maps it back through GetSubClass, and matches the Description texts in Str2SubClass.
    /// </summary>
    public enum SubClass
    {
        [Description("invalid")]
        Invalid = 0x0000,
        [Description("vodomery")]
        Normal = 0x0001,
        [Description("vodomery bez PCB")]
        NormalWithoutPCB = 0x0002,
        [Description("flowtuby")]
        FlowTube = 0x0004,
        [Description("vodomery odvodene z flowtuby")]
        InheritsFlowTube = 0x0008,
        [Description("vodomery z flowtuby bez PCB")]
        InheritsFlowTubeWithoutPCB = 0x0010,
    }

    /// <summary>
    /// These are bit flags and combine with bitwise OR, so ReferenceRecord | OracleQuery gives 5
    /// and None means no capability.
    /// </summary>
    public enum ItemSpecCaps
    {
        None = 0,
        ReferenceRecord = 1 << 0,
        PartAssembled = 1 << 1,
        OracleQuery = 1 << 2
    }

    /// <summary>
    /// Values are numbered implicitly from RefRecordID 0 to Result 22. Inserting a member renumbers
    /// every field after it.
    /// </summary>
    public enum ItemSpecID
    {
        RefRecordID = 0,
        TimeStamp,
        Workstep,
        Workplace,
        UserName,
        Barcode,
        RefPartName,
        PartBarcode,
        PartName,
        TimeStamp2,
        Workstep2,
        Workplace2,
        UserName2,
        Barcode2,
        PartBarcode2,
        SerialNr,
        PurchaseOrder,
        TestResult,
        MaxPruefindex,
        MaxTestindexEx,
        TestBenchId,
        Process,
        Result,
    }

    public enum VerifState
    {
        Undefined = 0,
        SNisMissing,
        SNisInvalid,
        NoRecordAtAll,
        VerificationIsDisabled,
        NoVerificationForThisProcess,
        VerificationPassed,
        VerificationFailed,
        TracingDBReadOrWriteFailed,
        PrintingFailed
    }

    /// <summary>
    /// Each member except Count carries a Description text that can be read back from the value.
    /// </summary>
    public enum CodeType
    {
        [Description("")]
        UniqueNr = 0,
        [Description("Sap6-8")]
        FlowtubeNr,
        [Description("FT-20")]
        FlowtubeNrLU,
        [Description("1")]
        BatchNr,
        [Description("2")]
        BatchNrContainingPartName,
        [Description("3")]
        DateMMYY,
        [Description("4")]
        QualityCheck,
        [Description("Obj.")]
        PO,
        [Description("Silicon")]
        Silicon,
        Count
    }

    public enum CodeForm
    {
        Barcode = 0,
        QRCode,
        Keyboard,
        OkNok,
        SerialNr,
        Camera,
        Scale,
        Count
    }

    public enum CodeLocation
    {
        OnPallet = 0,
        OnPart,
        Count
    }

    public enum LifetimeManagement
    {
        None = 0,
        OneYear,
        Count
    }
};
