/*
 * Enumerations that classify samples and their results: sampling method, fault types for several
 * ratio and key-gas methods, Duval methods, triangles, zones and oil types, condition and
 * procedure levels, LTC evaluations and sampling intervals. Several enums pin later members to
 * explicit numbers and leave gaps, so a member's number is not always its position.
 */
namespace BrimeVik
{
    public enum AnalysisMethod
    {
        /// <summary>
        /// Unknown is 0, so an unset field or default(AnalysisMethod) reads as Unknown.
        /// </summary>
        Unknown,
        Free,
        Desiccant,
        Sealed,
        Vaccum
    }

    public enum DoernenburgRatioFaultType
    {
        NormalOperation,
        ThermalDecomposition,
        CoronaLowIntensity,
        ArcingHighIntensity,
        /// <summary>
        /// Explicit values restart at 13 after ArcingHighIntensity (3), so 4 to 12 are unnamed and
        /// a cast from any of them gives a value with no name.
        /// </summary>
        DoernenburgAnalysisNotApplicable = 13,
        FaultNotIdentifiable = 14,
        NotApplicable = 15
    }

    public enum DuvalEquipmentType
    {
        /// <summary>
        /// Unspecified is -1 so that Unknown takes 0, the default; TRN is then 1 and LTC2e is 7.
        /// </summary>
        Unspecified = -1,
        Unknown,
        TRN,
        LTC,
        LTC2a,
        LTC2b,
        LTC2c,
        LTC2d,
        LTC2e
    }

    public enum DuvalMethod
    {
        /// <summary>
        /// Member names overlap DuvalTriangle but the numbers differ: DuvalMethod.LTC is 0 while
        /// DuvalTriangle.LTC is 11, so converting between the two must go by name, not by integer
        /// cast.
        /// </summary>
        LTC,
        LTC2a,
        LTC2b,
        LTC2c,
        LTC2d,
        LTC2e,
        MineralOils,
        LTFMineralOils4,
        LTFMineralOils5,
        FR3,
        LTFFR3Oils6,
        LTFFR3Oils7,
        Bio,
        Midel,
        Silicone
    }

    public enum DuvalTriangle
    {
        MineralOils,
        Bio,
        FR3,
        Midel,
        Silicone,
        LTFMineralOils_4,
        LTFMineralOils_5,
        LTFFR3_6,
        LTFFR3_7,
        MineralOilsPentagon,
        LTFMineralOilsPentagon,
        LTC,
        LTCa,
        LTCb,
        LTCc,
        LTCd,
        LTCe
    }

    public enum DuvalZone
    {
        /// <summary>
        /// The names largely match DuvalTriangleZone but in a different order: PD is 3 here and 0
        /// there, NoAlarm is 0 here and 15 there. X2 exists only in DuvalTriangleZone, and the _LTC
        /// zones exist only here.
        /// </summary>
        NoAlarm,
        NotApplicable,
        N,
        PD,
        D1,
        D2,
        T1,
        T2,
        T3,
        DT,
        X1,
        X3,
        D1_LTC,
        T2_LTC,
        T3_LTC,
        C,
        O,
        S,
        ND,
        NoAnalysisNeeded
    }

    public enum DuvalTriangleZone
    {
        PD,
        T1,
        T2,
        T3,
        D1,
        D2,
        DT,
        C,
        N,
        ND,
        O,
        S,
        X1,
        X2,
        X3,
        NoAlarm,
        NoAnalysisNeeded,
        NotApplicable
    }

    public enum DuvalOilType
    {
        /// <summary>
        /// Same layout as DuvalEquipmentType: Unspecified is -1 and Unknown is the 0 default.
        /// </summary>
        Unspecified = -1,
        Unknown,
        Mineral,
        Biotemp,
        FR3,
        Midel,
        Silicone
    }

    public enum IEC60599FaultType
    {
        NormalOperation,
        PartialDischarge,
        DischargeLowEnergy,
        DischargeHighEnergy,
        ThermalFaultTemperatureLess300C,
        ThermalFaultTemperatureRange300To700C,
        ThermalFaultTemperatureOver700C,
        Spark,
        /// <summary>
        /// The unknown results start at 11 after Spark (7), leaving 8 to 10 unnamed.
        /// </summary>
        UnknownPartialDischarge = 11,
        UnknownDischarge = 12,
        UnknownThermalFault = 13,
        UnknownIEC60599Fault = 14,
        NotApplicable = 15
    }

    public enum IECConditionType
    {
        /// <summary>
        /// NotApplicable is -1, which puts GasLeveNotEnough at 0 (the default) and VeryHigh at 4.
        /// </summary>
        NotApplicable = -1,
        GasLeveNotEnough,
        Medium,
        Significant,
        High,
        VeryHigh
    }

    public enum IEEE2019ConditionType
    {
        NotApplicable,
        DGAStatus1,
        DGAStatus2,
        DGAStatus3
    }

    public enum IEEE57104Procedure
    {
        /// <summary>
        /// ConsiderRemovalFromService is 1 and ContinueNormalOperation is 4, with NotApplicable at
        /// 0.
        /// </summary>
        NotApplicable,
        ConsiderRemovalFromService,
        ExerciseExtremeCaution,
        ExerciseCaution,
        ContinueNormalOperation
    }

    public enum IEEEConditionType
    {
        NotApplicable,
        Condition1,
        Condition2,
        Condition3,
        Condition4
    }

    public enum Interval
    {
        NotApplicable,
        Daily,
        Weekly,
        Monthly,
        Quarterly,
        Annually
    }

    public enum KeyGasFaultType
    {
        /// <summary>
        /// There are no explicit values, so UnknownKeyGasFault lands on 14 and NotApplicable on 15,
        /// the numbers the other fault enums set explicitly, with NoChange at 16. Inserting a
        /// member earlier shifts all three.
        /// </summary>
        NormalOperation,
        ThermalFaultOil1,
        ThermalFaultOil2,
        ThermalFaultOil3,
        ThermalFaultOil4,
        ThermalFaultOilSevere,
        ThermalFaultCellulose1,
        ThermalFaultCellulose2,
        CoronaPartialDischarge1,
        CoronaPartialDischarge2,
        ElectricalArcing,
        CoronaPartialDischargeStrayGassing,
        ThermalFaultOilSeverePaperHeated,
        ThermalFaultOilLowEnergy,
        UnknownKeyGasFault,
        NotApplicable,
        NoChange
    }

    public enum LTCEvaluation
    {
        /// <summary>
        /// LTCAsNew is 0 and LTCCritical is 4.
        /// </summary>
        LTCAsNew,
        LTCAcceptable,
        LTCCaution,
        LTCWarning,
        LTCCritical
    }

    public enum MSSFaultType
    {
        NormalOperation,
        DischargeHighEnergyDensity,
        DischargeLowEnergyDensity,
        PartialDischargeHighEnergyDensity,
        PartialDischargeLowEnergyDensity,
        ThermalFaultLess300,
        ThermalFault300To1000,
        ThermalFaultGreaterThan1000,
        ThermalFaultPlusDischarge,
        ThermalFaultPlusPartialDischarge,
        /// <summary>
        /// After ThermalFaultPlusPartialDischarge (9) the values jump to 14, leaving 10 to 13
        /// unnamed.
        /// </summary>
        UnknownMSSRatioFault = 14,
        NotApplicable = 15
    }

    public enum RogersRatioFaultType
    {
        NormalOperation,
        LowEnergyPartialDischarge,
        Arcing,
        LowTemperatureThermalFault,
        ThermalFaultTemperatureRangeLess700C,
        ThermalFaultTemperatureRangeOver700C,
        /// <summary>
        /// After ThermalFaultTemperatureRangeOver700C (5) the values jump to 14.
        /// </summary>
        UnknownRogersRatioFault = 14,
        NotApplicable = 15
    }
}
