using Xunit;

namespace BrimeVik.Tests
{
    /// <summary>
    /// The diagnostic rules, called as MainWindow.CalculateDiagnostic calls them. Each expected
    /// value is worked out by hand from the rule's limits, noted beside the case.
    /// </summary>
    public class DiagnosticTests
    {
        private readonly Diagnostic diagnostic = new Diagnostic();

        // A ratio as CalculateDiagnostic forms it: null where the denominator is zero or negative.
        private static double? Ratio(double? numerator, double? denominator) => denominator <= 0 ? null : numerator / denominator;

        [Theory]
        // Mineral T2 (C2H4 40 % of CH4+C2H4+C2H2) fills both children: triangle 4 has H2 7.7 %,
        // C2H6 46 % (O); triangle 5 has C2H4 25 %, C2H6 37.5 % (ND).
        [InlineData(10, 60, 60, 0, 40, DuvalEquipmentType.TRN, DuvalOilType.Mineral, DuvalTriangleZone.T2, DuvalTriangleZone.O, DuvalTriangleZone.ND)]
        // Mineral T3 (C2H4 90 %) runs triangle 5 alone (C2H4 90 %: T3).
        [InlineData(10, 0, 10, 0, 90, DuvalEquipmentType.TRN, DuvalOilType.Mineral, DuvalTriangleZone.T3, DuvalTriangleZone.NoAnalysisNeeded, DuvalTriangleZone.T3)]
        // FR3 T1 (C2H4 30 % is under its limit 43; mineral oil would say T2), and after T1 both
        // triangle 6 (H2 4 %, C2H6 40 %: O) and triangle 7 (C2H4 20 %, C2H6 33 %: ND).
        [InlineData(5, 50, 70, 0, 30, DuvalEquipmentType.TRN, DuvalOilType.FR3, DuvalTriangleZone.T1, DuvalTriangleZone.O, DuvalTriangleZone.ND)]
        // Oil box index 2 is Biotemp: C2H4 30 % is T1 under its limit 52, with no child triangles.
        [InlineData(10, 10, 68, 2, 30, DuvalEquipmentType.TRN, (DuvalOilType)2, DuvalTriangleZone.T1, DuvalTriangleZone.NotApplicable, DuvalTriangleZone.NotApplicable)]
        // LTC triangle: CH4 30 %, C2H4 30 %, C2H2 40 % is X3, a zone mineral oil does not have.
        [InlineData(10, 10, 30, 40, 30, DuvalEquipmentType.LTC, DuvalOilType.Mineral, DuvalTriangleZone.X3, DuvalTriangleZone.NotApplicable, DuvalTriangleZone.NotApplicable)]
        public void GetDuvalZone_PicksTheTrianglesForTypeAndOil(double h2, double c2h6, double ch4, double c2h2, double c2h4,
            DuvalEquipmentType type, DuvalOilType oil, DuvalTriangleZone main, DuvalTriangleZone first, DuvalTriangleZone second)
        {
            Assert.Equal(new[] { main, first, second }, diagnostic.GetDuvalZone(h2, c2h6, ch4, c2h2, c2h4, false, false, true, type, oil));
        }

        [Fact]
        public void GetDuvalZone_FlagsAndUnusableGasesGiveASingleVerdict()
        {
            var trn = DuvalEquipmentType.TRN;
            var mineral = DuvalOilType.Mineral;
            // The alarm check comes first, so with both flags set and no limit exceeded: NoAlarm.
            Assert.Equal(new[] { DuvalTriangleZone.NoAlarm }, diagnostic.GetDuvalZone(10, 60, 60, 0, 40, true, true, false, trn, mineral));
            Assert.Equal(new[] { DuvalTriangleZone.NotApplicable }, diagnostic.GetDuvalZone(10, 60, 60, 0, 40, true, false, false, trn, mineral));
            Assert.Equal(new[] { DuvalTriangleZone.NotApplicable }, diagnostic.GetDuvalZone(10, 60, null, 0, 40, false, false, true, trn, mineral));
            Assert.Equal(new[] { DuvalTriangleZone.NotApplicable }, diagnostic.GetDuvalZone(10, 60, 60, -1, 40, false, false, true, trn, mineral));
            Assert.Equal(new[] { DuvalTriangleZone.NotApplicable }, diagnostic.GetDuvalZone(60, 60, 0, 0, 0, false, false, true, trn, mineral));
        }

        [Fact]
        public void GetPentagonZone_FindsTheZoneOfATransformerSample()
        {
            // Only TRN has a pentagon, and an all-zero sample has no point in it.
            Assert.Equal(DuvalTriangleZone.NotApplicable, diagnostic.GetPentagonZone(DuvalEquipmentType.LTC, DuvalOilType.Mineral, 10, 30, 100, 0, 10));
            Assert.Equal(DuvalTriangleZone.NotApplicable, diagnostic.GetPentagonZone(DuvalEquipmentType.TRN, DuvalOilType.Mineral, 0, 0, 0, 0, 0));
            // CH4-rich: the weighted pentagon's centroid is near (-16.7, -15.4), left of the T2
            // edge from (-6, -4) to (-22.5, -32.4), which passes x = -12.6 at that height: T1.
            Assert.Equal(DuvalTriangleZone.T1, diagnostic.GetPentagonZone(DuvalEquipmentType.TRN, DuvalOilType.Mineral, 10, 30, 100, 0, 10));
        }

        [Theory]
        // Gases H2, CH4, C2H2, C2H4, C2H6; ratios CH4/H2, C2H2/C2H4, C2H4/C2H6 in the comments.
        [InlineData(100, 10, 1, 20, 40, RogersRatioFaultType.NormalOperation)]               // 0.1, 0.05, 0.5
        [InlineData(100, 5, 1, 20, 40, RogersRatioFaultType.LowEnergyPartialDischarge)]      // 0.05, 0.05, 0.5
        [InlineData(100, 50, 210, 70, 20, RogersRatioFaultType.Arcing)]                      // 0.5, 3, 3.5
        [InlineData(100, 50, 1, 20, 20, RogersRatioFaultType.LowTemperatureThermalFault)]    // 0.5, 0.05, 1
        [InlineData(100, 100, 3, 60, 20, RogersRatioFaultType.ThermalFaultTemperatureRangeLess700C)] // 1, 0.05, 3
        [InlineData(100, 200, 4, 80, 20, RogersRatioFaultType.ThermalFaultTemperatureRangeOver700C)] // 2, 0.05, 4
        [InlineData(100, 50, 80, 20, 40, RogersRatioFaultType.UnknownRogersRatioFault)]      // 0.5, 4, 0.5
        [InlineData(0, 50, 1, 20, 40, RogersRatioFaultType.NotApplicable)]                   // no CH4/H2
        public void FindRogersRatioFaultType_CodesTheThreeRatios(double h2, double ch4, double c2h2, double c2h4, double c2h6, RogersRatioFaultType expected)
        {
            Assert.Equal(expected, diagnostic.FindRogersRatioFaultType(Ratio(ch4, h2), Ratio(c2h2, c2h4), Ratio(c2h4, c2h6)));
        }

        [Theory]
        // Gases H2, CH4, C2H2, C2H4, C2H6; ratios CH4/H2, C2H2/C2H4, C2H4/C2H6 in the comments.
        [InlineData(100, 5, 50, 10, 100, IEC60599FaultType.PartialDischarge)]              // 0.05, 5, 0.1
        [InlineData(100, 30, 60, 30, 10, IEC60599FaultType.DischargeLowEnergy)]            // 0.3, 2, 3: D2 matches too, D1 is first
        [InlineData(100, 80, 30, 30, 10, IEC60599FaultType.DischargeHighEnergy)]           // 0.8, 1, 3
        [InlineData(100, 200, 0, 20, 40, IEC60599FaultType.ThermalFaultTemperatureLess300C)] // 2, 0, 0.5
        [InlineData(100, 200, 2, 40, 10, IEC60599FaultType.ThermalFaultTemperatureRange300To700C)] // 2, 0.05, 4
        [InlineData(100, 200, 10, 100, 20, IEC60599FaultType.ThermalFaultTemperatureOver700C)] // 2, 0.1, 5
        [InlineData(100, 15, 0, 20, 40, IEC60599FaultType.UnknownPartialDischarge)]        // 0.15, 0, 0.5
        [InlineData(100, 50, 10, 20, 40, IEC60599FaultType.UnknownDischarge)]              // 0.5, 0.5, 0.5
        [InlineData(100, 50, 1, 20, 40, IEC60599FaultType.UnknownThermalFault)]            // 0.5, 0.05, 0.5
        [InlineData(100, 50, 10, 50, 100, IEC60599FaultType.UnknownIEC60599Fault)]         // 0.5, 0.2, 0.5
        [InlineData(100, 50, 1, 20, 0, IEC60599FaultType.NotApplicable)]                   // no C2H4/C2H6
        public void FindIEC60599FaultType_FirstMatchingBranchWins(double h2, double ch4, double c2h2, double c2h4, double c2h6, IEC60599FaultType expected)
        {
            Assert.Equal(expected, diagnostic.FindIEC60599FaultType(Ratio(ch4, h2), Ratio(c2h2, c2h4), Ratio(c2h4, c2h6)));
        }

        [Theory]
        // Levels H2 100, CH4 120, C2H6 65, C2H4 50, C2H2 35, CO 350.
        [InlineData(150, 100, 10, 60, 70, 400, DoernenburgRatioFaultType.NormalOperation)]        // none over twice its level
        [InlineData(300, 50, 10, 40, 100, 400, DoernenburgRatioFaultType.DoernenburgAnalysisNotApplicable)] // C2H2 and C2H4 under
        [InlineData(100, 300, 36, 200, 100, 400, DoernenburgRatioFaultType.ThermalDecomposition)] // 3, 0.18, 0.12, 2.8
        [InlineData(3000, 150, 10, 60, 100, 400, DoernenburgRatioFaultType.CoronaLowIntensity)]   // 0.05, 0.17, 0.07, 10
        [InlineData(500, 250, 200, 100, 70, 400, DoernenburgRatioFaultType.ArcingHighIntensity)]  // 0.5, 2, 0.8, 0.35
        [InlineData(500, 250, 200, 100, 100, 400, DoernenburgRatioFaultType.FaultNotIdentifiable)] // 0.5, 2, 0.8, 0.5
        [InlineData(500, 250, 0, 100, 100, 400, DoernenburgRatioFaultType.NotApplicable)]         // no C2H6/C2H2
        public void GetDoernenburgRatioFault_ChecksLevelsThenPatterns(double h2, double ch4, double c2h2, double c2h4, double c2h6, double co, DoernenburgRatioFaultType expected)
        {
            Assert.Equal(expected, diagnostic.GetDoernenburgRatioFault(h2, ch4, c2h2, c2h4, c2h6, co,
                Ratio(ch4, h2), Ratio(c2h2, c2h4), Ratio(c2h2, ch4), Ratio(c2h6, c2h2)));
        }

        [Theory]
        // Each case totals 1000 ppm, so a gas's ppm / 10 is its share of the TDCG.
        [InlineData(900, 20, 20, 20, 5, 35, KeyGasFaultType.CoronaPartialDischarge1)]        // H2 90 %
        [InlineData(50, 50, 50, 50, 0, 800, KeyGasFaultType.ThermalFaultCellulose1)]          // CO 80 %
        [InlineData(100, 200, 400, 100, 0, 200, KeyGasFaultType.ThermalFaultOil3)]            // CH4 40 % + C2H6 20 %
        [InlineData(100, 100, 100, 600, 0, 100, KeyGasFaultType.ThermalFaultOil4)]            // C2H4 60 %
        [InlineData(300, 100, 100, 200, 250, 50, KeyGasFaultType.ElectricalArcing)]           // none dominant, H2 + C2H2 55 %
        [InlineData(300, 100, 200, 200, 0, 200, KeyGasFaultType.UnknownKeyGasFault)]          // none dominant
        [InlineData(0, 0, 0, 0, 0, 0, KeyGasFaultType.NotApplicable)]                         // zero total
        public void GetKeyGasFault_ClassifiesByTheDominantGas(double h2, double c2h6, double ch4, double c2h4, double c2h2, double co, KeyGasFaultType expected)
        {
            var sample = new Sample { H2 = h2, C2H6 = c2h6, CH4 = ch4, C2H4 = c2h4, C2H2 = c2h2, CO = co };
            Assert.Equal(expected, diagnostic.GetKeyGasFault(true, true, h2, c2h6, ch4, c2h2, c2h4, co, (double)sample.CalculatedTDCG, false, false));
        }

        [Fact]
        public void GetKeyGasFault_MissingGases()
        {
            // With limits checked and none exceeded, normal comes before the missing gases count.
            Assert.Equal(KeyGasFaultType.NormalOperation, diagnostic.GetKeyGasFault(false, false, null, null, null, null, null, null, 0, false, true));
            Assert.Equal(KeyGasFaultType.NotApplicable, diagnostic.GetKeyGasFault(true, true, 900, 20, 20, 5, 20, null, 965, false, false));
        }

        [Fact]
        public void GetIEEE57104Condition_ListsTheGasesOverTheLevelReached()
        {
            // H2 over 1800 is condition 4; CO 600 and the TDCG 2600 are over condition 3's
            // limits only, so they are not listed.
            Assert.Equal(IEEEConditionType.Condition4, diagnostic.GetIEEE57104Condition(2000, 0, 0, 0, 0, 600, 0, 2600, out string gases));
            Assert.Equal("H2", gases);
            Assert.Equal(IEEEConditionType.Condition3, diagnostic.GetIEEE57104Condition(701, 0, 10, 0, 0, 0, 0, 711, out gases));
            Assert.Equal("H2,C2H2", gases);
            Assert.Equal(IEEEConditionType.Condition2, diagnostic.GetIEEE57104Condition(0, 0, 0, 0, 0, 0, 2500, 0, out gases));
            Assert.Equal("CO2", gases);
            // Every gas at the top of condition 1.
            Assert.Equal(IEEEConditionType.Condition1, diagnostic.GetIEEE57104Condition(100, 120, 1, 50, 65, 350, 2499, 686, out gases));
            Assert.Null(gases);
        }

        [Fact]
        public void GetIEEE2019Condition_SetsTheStatusAndItsFlags()
        {
            // No O2/N2 and no age: the high-ratio tables under 1 year (H2 40, CH4 20, C2H6 15,
            // C2H4 50, C2H2 2, CO 500, CO2 5000), and every gas is under them.
            var low = new Sample { H2 = 10, CH4 = 5, C2H6 = 5, C2H4 = 5, C2H2 = 0, CO = 100, CO2 = 1000 };
            Assert.Equal(IEEE2019ConditionType.DGAStatus1, diagnostic.GetIEEE2019Condition(low, out string gases));
            Assert.Null(gases);
            Assert.False(low.gasLevel90th || low.gasLevel95th || low.gasVariation || low.gasRate);

            // O2/N2 0.33 and 20 years: H2 60 is over its 90th level 40 (under the 95th, 90); CO
            // 300 is under 500, but its variation 200 is over 175.
            var raised = new Sample { AgeTRN = 20, O2 = 20000, N2 = 60000, H2 = 60, CO = 300, COvar = 200 };
            Assert.Equal(IEEE2019ConditionType.DGAStatus2, diagnostic.GetIEEE2019Condition(raised, out gases));
            Assert.Equal("H2,CO", gases);
            Assert.True(raised.gasLevel90th && raised.gasVariation);
            Assert.False(raised.gasLevel95th || raised.gasRate);

            // A 12-month interval takes the 365-day rates: the C2H2 rate 0.5 is over 0.33.
            var rising = new Sample { AgeTRN = 20, O2 = 20000, N2 = 60000, C2H2 = 1, C2H2rate = 0.5, RateIntervalInMonths = 12 };
            Assert.Equal(IEEE2019ConditionType.DGAStatus3, diagnostic.GetIEEE2019Condition(rising, out gases));
            Assert.Equal("C2H2", gases);
            Assert.True(rising.gasRate);
            Assert.False(rising.gasLevel90th || rising.gasLevel95th || rising.gasVariation);
        }

        [Fact]
        public void GetIEEE2019Condition_ChoosesTheTablesByO2N2()
        {
            // 20 years: H2 100 is over the high-ratio 95th level 90, but under the low-ratio
            // (0.2 or less) one, 200, while over its 90th level 75.
            var high = new Sample { AgeTRN = 20, O2 = 20000, N2 = 60000, H2 = 100 };
            Assert.Equal(IEEE2019ConditionType.DGAStatus3, diagnostic.GetIEEE2019Condition(high, out _));
            Assert.True(high.gasLevel95th);
            var low = new Sample { AgeTRN = 20, O2 = 12000, N2 = 60000, H2 = 100 };
            Assert.Equal(IEEE2019ConditionType.DGAStatus2, diagnostic.GetIEEE2019Condition(low, out _));
            Assert.False(low.gasLevel95th);

            // 5 years with no O2/N2: the high-ratio 90th level of CO2 is 3500 (95th 5000).
            var young = new Sample { AgeTRN = 5, CO2 = 4000 };
            Assert.Equal(IEEE2019ConditionType.DGAStatus2, diagnostic.GetIEEE2019Condition(young, out string gases));
            Assert.Equal("CO2", gases);
        }

        [Fact]
        public void GetDobleLTCCondition_ScoresTheMethodsLimits()
        {
            // C2H2 5 is not over 10, so no ratio is computed and none scores.
            var sample = new Sample { H2 = 10, CH4 = 100, C2H2 = 5, C2H4 = 100, C2H6 = 10 };
            // Free: CH4 1 point, C2H4 1: 2 points.
            Assert.Equal(LTCEvaluation.LTCAsNew, diagnostic.GetDobleLTCCondition(AnalysisMethod.Free, sample, out string elements));
            Assert.Equal("CH4,C2H4", elements);
            // Sealed: its gas limits are far higher, so no points.
            Assert.Equal(LTCEvaluation.LTCAsNew, diagnostic.GetDobleLTCCondition(AnalysisMethod.Sealed, sample, out elements));
            Assert.Null(elements);
            // Vaccum: C2H4 2 points, C2H2 3, no CH4 or ratio limits; 5 tripled is 15.
            Assert.Equal(LTCEvaluation.LTCCritical, diagnostic.GetDobleLTCCondition(AnalysisMethod.Vaccum, sample, out elements));
            Assert.Equal("C2H4,C2H2", elements);

            // C2H2 20: C2H4/C2H2 3 scores all five of its limits (3 stands twice), CH4/C2H2 2 both
            // of its, (H2+C2H2)/TDCG 120/230 none: 7 points.
            var arcing = new Sample { H2 = 100, CH4 = 40, C2H2 = 20, C2H4 = 60, C2H6 = 10 };
            Assert.Equal(LTCEvaluation.LTCCaution, diagnostic.GetDobleLTCCondition(AnalysisMethod.Free, arcing, out elements));
            Assert.Equal("C2H4/C2H2,CH4/C2H2", elements);
        }
    }
}
