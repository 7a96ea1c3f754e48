/*
 * Classifies dissolved gas measurements, either gas concentrations or ratios between them, into
 * fault or condition categories using several independent schemes: three ratio-code methods
 * (Rogers, IEC 60599, Doernenburg), a key-gas percentage cascade, Duval triangle and polygon zone
 * lookup, two sets of IEEE condition thresholds, and point scoring for LTC samples. Each public
 * method takes its inputs as arguments and returns an enum, a list of zones, or a status plus an
 * out string that names the gases behind the result. The Duval path runs GetDuvalTriangles to
 * choose the triangle set, then LocateDuvalZone for the main triangle and LocateChildDuvalZone for
 * the child triangles, and leaves the geometry to DuvalZoneDetector. Missing or unusable input
 * usually produces a NotApplicable value rather than an exception. GetIEEE2019Condition also
 * writes four summary flags back onto the Sample it receives.
 */
using System;
using System.Collections.Generic;

namespace BrimeVik
{
    /// <summary>
    /// Declares no fields, so calls share no state between them, and one instance can be reused for
    /// any number of samples.
    /// </summary>
    public class Diagnostic
    {
        //method 'Rogers Ratio'
        public RogersRatioFaultType FindRogersRatioFaultType(double? ch4_h2, double? c2h2_c2h4, double? c2h4_c2h6)
        {
            // Turns each ratio into a code of 0, 1 or 2 and matches the three codes against a
            // fixed table. For example, ch4_h2 = 0.5, c2h2_c2h4 = 0.05 and c2h4_c2h6 = 2 give cR1
            // = 0, cR2 = 0 and cR3 = 1, which is LowTemperatureThermalFault.
            RogersRatioFaultType rogersRatioChosen = RogersRatioFaultType.NotApplicable;
            // A null ratio must be rejected here, because lifted comparisons against null are all
            // false. Without this check a null c2h2_c2h4 would fail both tests below and silently
            // receive code 2.
            if ((!ch4_h2.HasValue) || (!c2h2_c2h4.HasValue) || (!c2h4_c2h6.HasValue))
            {
                return RogersRatioFaultType.NotApplicable;
            }
            // Sets cR2 to 0 below 0.1, to 1 from 0.1 to 3 inclusive, and to 2 above 3.
            int cR2 = (c2h2_c2h4 < 0.1) ? 0
                                             : ((c2h2_c2h4 >= 0.1 && c2h2_c2h4 <= 3) ? 1
                                                                                        : 2);
            // Orders cR1 differently from the other two codes: a ratio below 0.1 gets 1, a ratio
            // from 0.1 up to but not including 1 gets 0, and 1 or more gets 2. A ratio of exactly
            // 1 therefore codes as 2.
            int cR1 = (ch4_h2 < 0.1) ? 1
                                         : ((ch4_h2 >= 0.1 && ch4_h2 < 1) ? 0
                                                                          : 2);

            // Sets cR3 to 0 below 1, to 1 from 1 to 3 inclusive, and to 2 above 3.
            int cR3 = (c2h4_c2h6 < 1) ? 0
                                          : ((c2h4_c2h6 >= 1 && c2h4_c2h6 <= 3) ? 1
                                                                                : 2);

            // Only six of the 27 possible code triples are named. Any other triple, for example
            // any with cR2 = 2, falls through to UnknownRogersRatioFault.
            if (cR2 == 0 && cR1 == 0 && cR3 == 0)
            {
                rogersRatioChosen = RogersRatioFaultType.NormalOperation;
            }
            else if (cR2 == 0 && cR1 == 1 && cR3 == 0)
            {
                rogersRatioChosen = RogersRatioFaultType.LowEnergyPartialDischarge;
            }
            else if (cR2 == 1 && cR1 == 0 && cR3 == 2)
            {
                rogersRatioChosen = RogersRatioFaultType.Arcing;
            }
            else if (cR2 == 0 && cR1 == 0 && cR3 == 1)
            {
                rogersRatioChosen = RogersRatioFaultType.LowTemperatureThermalFault;
            }
            else if (cR2 == 0 && cR1 == 2 && cR3 == 1)
            {
                rogersRatioChosen = RogersRatioFaultType.ThermalFaultTemperatureRangeLess700C;
            }
            else if (cR2 == 0 && cR1 == 2 && cR3 == 2)
            {
                rogersRatioChosen = RogersRatioFaultType.ThermalFaultTemperatureRangeOver700C;
            }
            else
            {
                rogersRatioChosen = RogersRatioFaultType.UnknownRogersRatioFault;
            }

            return rogersRatioChosen;
        }
        //method 'IEC 60599'
        public IEC60599FaultType FindIEC60599FaultType(double? ch4_h2, double? c2h2_c2h4, double? c2h4_c2h6)
        {
            // Uses the same null guard as the Rogers method, since a null ratio would make every
            // comparison below false.
            if ((!ch4_h2.HasValue) || (!c2h2_c2h4.HasValue) || (!c2h4_c2h6.HasValue))
            {
                return IEC60599FaultType.NotApplicable;
            }

            // The checks run in order and the first match wins. With ch4_h2 = 0.05 and c2h4_c2h6 =
            // 0.1 the result is PartialDischarge, whatever c2h2_c2h4 is.
            if (ch4_h2 < 0.1 && c2h4_c2h6 < 0.2) /*PD*/
            {
                return IEC60599FaultType.PartialDischarge;
            }
            else if ((c2h2_c2h4 > 1) && (ch4_h2 >= 0.1 && ch4_h2 <= 0.5) && (c2h4_c2h6 > 1)) /*D1*/
            {
                return IEC60599FaultType.DischargeLowEnergy;
            }
            else if (((c2h2_c2h4 >= 0.6) && (c2h2_c2h4 <= 2.5)) && ((ch4_h2 >= 0.1 && ch4_h2 <= 1)) && (c2h4_c2h6 > 2)) /*D2*/
            {
                return IEC60599FaultType.DischargeHighEnergy;
            }
            else if (ch4_h2 > 1 && (c2h4_c2h6 < 1))/*T1*/
            {
                return IEC60599FaultType.ThermalFaultTemperatureLess300C;
            }
            else if (c2h2_c2h4 < 0.1 && (ch4_h2 > 1) && (c2h4_c2h6 > 1 && c2h4_c2h6 <= 4))/*T2*/
            {
                return IEC60599FaultType.ThermalFaultTemperatureRange300To700C;
            }
            else if (c2h2_c2h4 < 0.2 && (ch4_h2 > 1) && (c2h4_c2h6 > 4))/*T3*/
            {
                return IEC60599FaultType.ThermalFaultTemperatureOver700C;
            }
            else if (ch4_h2 < 0.2) /*PDs*/
            {
                return IEC60599FaultType.UnknownPartialDischarge;
            }
            else if (c2h2_c2h4 > 0.2) /*Ds*/
            {
                return IEC60599FaultType.UnknownDischarge;
            }
            else if (c2h2_c2h4 < 0.2) /*Ts*/
            {
                return IEC60599FaultType.UnknownThermalFault;
            }
            else
                return IEC60599FaultType.UnknownIEC60599Fault;
        }
        //Doernenburg ratios 5 gases and analysis gases indexes
        private enum GasPos
        {
            /// <summary>
            /// Gives the array positions shared by keyGasLevel1 (first six entries) and the
            /// seven-entry IEEE 2019 limit tables. Every such array literal must list its values in
            /// exactly this gas order.
            /// </summary>
            PosH2 = 0, PosCH4 = 1, PosC2H6 = 2, PosC2H4 = 3, PosC2H2 = 4, PosCO = 5, PosCO2 = 6
        };
        //Produces Diagnostic by Doernenburg ration method
        public DoernenburgRatioFaultType GetDoernenburgRatioFault(double? h2, double? ch4, double? c2h2, double? c2h4, double? c2h6, double? co, double? ch4_h2, double? c2h2_c2h4, double? c2h2_ch4, double? c2h6_c2h2)
        {
            // Only the four ratios are required to have values. A null gas concentration compares
            // false against every level below, so it simply counts as not exceeding.
            DoernenburgRatioFaultType doernenRatioType = DoernenburgRatioFaultType.NotApplicable;

            if ((!ch4_h2.HasValue) || (!c2h2_c2h4.HasValue) || (!c2h2_ch4.HasValue) || (!c2h6_c2h2.HasValue))
            {
                return DoernenburgRatioFaultType.NotApplicable;
            }
            #region checking validity
            // Holds one level per gas, in GasPos order. The array has no CO2 entry, so PosCO2 must
            // never be used to index it.
            double[] keyGasLevel1 =
            {
                100,//H2
                120,//CH4
                65,//C2H6
                50,//C2H4
                35,//C2H2
                350				//CO
            };
            // Is true when at least one of H2, CH4, C2H2 or C2H4 is more than twice its level. For
            // example, h2 = 250 exceeds 2 × 100.
            bool H2CH4C2H2C2H4 = (h2 > 2 * keyGasLevel1[(int)GasPos.PosH2] ||
                                  ch4 > 2 * keyGasLevel1[(int)GasPos.PosCH4] ||
                                  c2h2 > 2 * keyGasLevel1[(int)GasPos.PosC2H2] ||
                                  c2h4 > 2 * keyGasLevel1[(int)GasPos.PosC2H4]);

            // Is true when CO or C2H6 exceeds its single level, for example co = 400 against 350.
            bool COC2H6 = (co > keyGasLevel1[(int)GasPos.PosCO] ||
                           c2h6 > keyGasLevel1[(int)GasPos.PosC2H6]);

            bool H2CH4 = (h2 > keyGasLevel1[(int)GasPos.PosH2] ||
                          ch4 > keyGasLevel1[(int)GasPos.PosCH4]);

            bool C2H2C2H4 = (c2h2 > keyGasLevel1[(int)GasPos.PosC2H2] ||
                             c2h4 > keyGasLevel1[(int)GasPos.PosC2H4]);

            bool C2H2CH4 = (c2h2 > keyGasLevel1[(int)GasPos.PosC2H2] ||
                            ch4 > keyGasLevel1[(int)GasPos.PosCH4]);

            bool C2H2C2H6 = (c2h2 > keyGasLevel1[(int)GasPos.PosC2H2] ||
                             c2h6 > keyGasLevel1[(int)GasPos.PosC2H6]);

            // Both groups must be exceeded before any ratios are read. With h2 = 250 but co = 300
            // and c2h6 = 60, the method returns NormalOperation even though H2 is high.
            if (!(H2CH4C2H2C2H4 && COC2H6))
            {
                return DoernenburgRatioFaultType.NormalOperation;
            }

            // Each of the four gas pairs must contain at least one gas over its level. With ch4 =
            // 50 and c2h2 = 20 the C2H2CH4 pair fails, and the method returns
            // DoernenburgAnalysisNotApplicable.
            if (!(H2CH4 && C2H2C2H4 && C2H2CH4 && C2H2C2H6))
            {
                return DoernenburgRatioFaultType.DoernenburgAnalysisNotApplicable;
            }
            #endregion
            #region main algo
            // The nested negations test thermal decomposition first, then corona, then arcing, and
            // the first condition that holds decides the result. Boundary values such as c2h2_c2h4
            // = 0.75 or c2h6_c2h2 = 0.4 satisfy none of the three and give FaultNotIdentifiable.
            if (!(ch4_h2 > 1 && c2h2_c2h4 < 0.75 && c2h2_ch4 < 0.3 && c2h6_c2h2 > 0.4))
            {
                // The corona test does not look at c2h2_c2h4. Any ch4_h2 below 0.1 that also meets
                // the two other bounds is classed as corona.
                if (!(ch4_h2 < 0.1 && c2h2_ch4 < 0.3 && c2h6_c2h2 > 0.4))
                {
                    if (!( ch4_h2 >= 0.1 && ch4_h2 <= 1 && c2h2_c2h4 > 0.75 && c2h2_ch4 > 0.3 && c2h6_c2h2 < 0.4))
                    {
                        doernenRatioType = DoernenburgRatioFaultType.FaultNotIdentifiable;
                    }
                    else
                    {
                        doernenRatioType = DoernenburgRatioFaultType.ArcingHighIntensity;
                    }
                }
                else
                {
                    doernenRatioType = DoernenburgRatioFaultType.CoronaLowIntensity;
                }
            }
            else
            {
                doernenRatioType = DoernenburgRatioFaultType.ThermalDecomposition;
            }
            return doernenRatioType;
            #endregion
        }
        //Produces Diagnostic by 'Key Gases' method
        public KeyGasFaultType GetKeyGasFault(bool isLimitExceeded, bool keyGasNotNull, double? h2Rule, double? c2h6Rule, double? ch4Rule, double? c2h2Rule, double? c2h4Rule, double? coRule,
            double tdcg, bool isKeygasForDifferential, bool analysisLimit)
        {
            // The NormalOperation check comes before the null checks. A sample under its limits is
            // therefore reported as normal when analysisLimit is set, even if gases are missing.
            KeyGasFaultType keyGasType = KeyGasFaultType.NotApplicable;
            if ((!isLimitExceeded) && analysisLimit)
            {
                return KeyGasFaultType.NormalOperation;
            }

            // Only coRule is checked for a value here. FindKeyGasFaultType reads the other five
            // rules with .Value, which throws InvalidOperationException if any of them is null.
            if (!keyGasNotNull || !coRule.HasValue)
            {
                return KeyGasFaultType.NotApplicable;
            }
            // A zero total would make every percentage below NaN or infinity, so the cascade is
            // skipped and NotApplicable is kept.
            if (tdcg == 0)
            {
                keyGasType = KeyGasFaultType.NotApplicable;
            }
            else
            {
                keyGasType = FindKeyGasFaultType(tdcg, h2Rule, ch4Rule, c2h2Rule, c2h4Rule, c2h6Rule, coRule);
            }
            return keyGasType;
        }
        //'Key Gases' method algorithm
        private KeyGasFaultType FindKeyGasFaultType(double tdcg, double? h2, double? ch4, double? c2h2, double? c2h4, double? c2h6, double? co)
        {
            // Expresses each gas as a percentage of tdcg. Because tdcg is passed in separately,
            // the six percentages need not add up to 100.
            var h2Pct = 100 * h2.Value / tdcg;
            var ch4Pct = 100 * ch4.Value / tdcg;
            var c2h2Pct = 100 * c2h2.Value / tdcg;
            var c2h4Pct = 100 * c2h4.Value / tdcg;
            var c2h6Pct = 100 * c2h6.Value / tdcg;
            var coPct = 100 * co.Value / tdcg;

            // Tests which gas dominates, in the order H2, CO, CH4 plus C2H6, then C2H4. Inside the
            // branches, c2h2 is compared as the raw value, not as a percentage.
            if (h2Pct > 50)
            {
                // For example, tdcg = 1000, h2 = 850 and c2h2 = 5 give h2Pct = 85, which is above
                // 80, so the result is CoronaPartialDischarge1.
                if (h2Pct > 80 && (c2h2 < 10))
                {
                    return KeyGasFaultType.CoronaPartialDischarge1;
                }
                else if ((c2h2 < 10) && ((c2h6Pct + ch4Pct) > 20))
                {
                    return KeyGasFaultType.CoronaPartialDischargeStrayGassing;

                }
                else if (c2h2 > 10)
                {
                    return KeyGasFaultType.ElectricalArcing;

                }
                else
                {
                    return KeyGasFaultType.CoronaPartialDischarge2;

                }
            }
            else if (coPct > 50)
            {
                // Within the CO-dominant branch, coPct above 70 decides before H2 and C2H2 are
                // looked at.
                if (coPct > 70)
                {
                    return KeyGasFaultType.ThermalFaultCellulose1;

                }
                else if (h2Pct > 20)
                {
                    return KeyGasFaultType.ThermalFaultCellulose2;

                }
                else if (c2h2 >= 10)
                {
                    return KeyGasFaultType.ThermalFaultOilSeverePaperHeated;

                }
                else
                {
                    return KeyGasFaultType.ThermalFaultOil1;

                }
            }
            else if ((c2h6Pct + ch4Pct) > 50)
            {
                // Compares CH4 and C2H6 by the difference of their percentage points. For example,
                // c2h6Pct = 35 and ch4Pct = 25 differ by 10 and give ThermalFaultOil2. A
                // difference under 5 points in either direction also ends in ThermalFaultOil2.
                if ((c2h6Pct - ch4Pct) >= 5)
                {
                    return KeyGasFaultType.ThermalFaultOil2;

                }
                else if ((ch4Pct - c2h6Pct) >= 5 && (c2h2 < 10))
                {
                    return KeyGasFaultType.ThermalFaultOil3;

                }
                else if ((ch4Pct - c2h6Pct) >= 5 && (c2h2 >= 10))
                {
                    return KeyGasFaultType.ThermalFaultOilSevere;

                }
                else
                {
                    return KeyGasFaultType.ThermalFaultOil2;
                }
            }
            else if (c2h4Pct > 50)
            {
                // Within the C2H4-dominant branch, a CH4 plus C2H6 share above 30 percent with low
                // C2H2 indicates a low-energy thermal fault.
                if ((c2h2 < 10) && ((ch4Pct + c2h6Pct) > 30))
                {
                    return KeyGasFaultType.ThermalFaultOilLowEnergy;
                }
                else if (c2h2 >= 10)
                {
                    return KeyGasFaultType.ThermalFaultOilSevere;
                }
                else
                {
                    return KeyGasFaultType.ThermalFaultOil4;
                }
            }
            else if (c2h2 > 10)
            {
                if (c2h4Pct > 50)
                {
                    return KeyGasFaultType.ThermalFaultOilSevere;
                }
                else if ((h2Pct + c2h2Pct) > 50)
                {
                    return KeyGasFaultType.ElectricalArcing;
                }
            }
            // Also covers samples in which no gas or gas pair dominates, for example when every
            // share is below 50 percent.
            return KeyGasFaultType.UnknownKeyGasFault;
        }
        //Resulting Duval Pentagon determination
        public DuvalTriangleZone GetPentagonZone(DuvalEquipmentType duvalEquipmentType, DuvalOilType duvalOilType, double? h2, double? c2h6, double? ch4, double? c2h2, double? c2h4)
        {
            #region initialization
            // The polygon zones are used only for equipment type TRN. Every other type returns
            // NotApplicable before any gas is checked.
            if (duvalEquipmentType != DuvalEquipmentType.TRN)
            {
                return DuvalTriangleZone.NotApplicable;
            }
            // All five gases must be present and non-negative. A single missing or negative value
            // rejects the sample.
            if ((!ch4.HasValue) || (!c2h4.HasValue) || (!c2h2.HasValue) || (!h2.HasValue) || (!c2h6.HasValue) || ch4.Value < 0 || c2h4.Value < 0 || c2h2.Value < 0 || h2.Value < 0 || c2h6.Value < 0)
            {
                return DuvalTriangleZone.NotApplicable;
            }
            // Pentagon Zones and axis of the PentagonCartersianCoordinates
            var duvalPentagonZones = new DuvalPentagonZone[7]
            {
                new DuvalPentagonZone(DuvalTriangleZone.D1, 5,    //D1
                                            new double[] {0,   38,	32,    4      , 0},					//X
                                            new double[] {40,  12.4,	-6, 16		,1.5}),					//Y
                new DuvalPentagonZone(DuvalTriangleZone.D2, 5,    //D2
                                            new double[] { 4		,32		,24.2	,	0	,	0	},					//X
                                            new double[] { 16		,-6		,-30.2	,	-3  ,	1.5	}), 				//Y
                new DuvalPentagonZone(DuvalTriangleZone.T3, 5,    //T3
                                            new double[] { 24.2	    ,   0		,-6,		1,		23.5	},					//X
                                            new double[] { -30.2	,-3		,-4,		-32.4	,	-32.4	}), 				//Y
                new DuvalPentagonZone(DuvalTriangleZone.T2, 3,    //T2
                                            new double[] { 1		    ,-6		,-22.5},								//X
                                            new double[] { -32.4	,-4		,-32.4	}), 								//Y
                new DuvalPentagonZone(DuvalTriangleZone.T1, 6,   //T1
                                            new double[] { -22.5	,-6		,0		,0		,-35	,-23.5	},				//X
                                            new double[] { -32.4	,-4		,-3		,1.5	,3		,-32.4	}),					//Y
                new DuvalPentagonZone(DuvalTriangleZone.S, 8,     //S
                                            new double[] { -35		,0		,0		,-1		,-1		,0		,0	, -38},					//X
                                            new double[] { 3		,1.5	,24.5	,24.5	,33		,33		,40	,12.4}), 				//Y
                new DuvalPentagonZone(DuvalTriangleZone.PD, 4,    //PD
                                            new double[] { 0	,	-1		,-1		,0 },								//X
                                            new double[] { 33	,	   33		,24.5	,24.5 })								//Y
            };
            #endregion

            // The seven zones built above are polygons on an X/Y plane, and their vertex counts of
            // 5, 5, 5, 3, 6, 8 and 4 match their array lengths. Neighbouring zones share vertices,
            // for example D1 and D2 at (4, 16) and (32, -6). This zero-sum check runs before the
            // detector, so an all-zero sample never reaches it.
            if ((h2.Value + ch4.Value + c2h6.Value + c2h4.Value + c2h2.Value) == 0)
            {
                return DuvalTriangleZone.NotApplicable;
            }

            // The gases are passed in the order h2, ch4, c2h2, c2h4, c2h6, which differs from this
            // method's parameter order. The order must match FindCentroid's parameters.
            return DuvalZoneDetector.FindCentroid(duvalPentagonZones, h2, ch4, c2h2, c2h4, c2h6);
        }
        //Resulting Duval Triangles determination
        public List<DuvalTriangleZone> GetDuvalZone(double? h2Rule, double? c2h6Rule, double? ch4Rule, double? c2h2Rule, double? c2h4Rule,
                                                     bool verifyLimit, bool verifyAlarm, bool isLimitExceeded, DuvalEquipmentType duvalEquipmentType, DuvalOilType duvalOilType)
        {
            // On success the list always holds three entries: index 0 is the main triangle zone,
            // and indexes 1 and 2 are the two child triangle zones. Every early return instead
            // yields a single entry.
            var res = new List<DuvalTriangleZone>();

            // The main triangle needs CH4, C2H4 and C2H2 to be present and non-negative.
            // LocateChildDuvalZone relies on this check before it reads ch4Rule and c2h4Rule.
            if ((!ch4Rule.HasValue) || (!c2h4Rule.HasValue) || (!c2h2Rule.HasValue)
                || ((ch4Rule.HasValue && c2h4Rule.HasValue && c2h2Rule.HasValue) && (ch4Rule < 0 || c2h4Rule < 0 || c2h2Rule < 0)))
            {
                res.Add(DuvalTriangleZone.NotApplicable);
                return res;
            }
            // NoAlarm takes priority over the verifyLimit check below when both flags are set and
            // the limit is not exceeded.
            if ((!isLimitExceeded) && verifyAlarm)
            {
                res.Add(DuvalTriangleZone.NoAlarm);
                return res;
            }

            if (verifyLimit && !isLimitExceeded)
            {
                res.Add(DuvalTriangleZone.NotApplicable);
                return res;
            }

            // The main triangle uses only these three gases, and the percentages are computed
            // against their sum.
            var total = ch4Rule.Value + c2h4Rule.Value + c2h2Rule.Value;
            if (total == 0)
            {
                res.Add(DuvalTriangleZone.NotApplicable);
                return res;
            }

            //determining a list of Duval triangles ( among other possible) by equipment type (class).

            List<DuvalTriangle> duvalTrianglesList = GetDuvalTriangles(duvalEquipmentType, duvalOilType);
            //percents of given gases
            var pctCH4 = ch4Rule.Value / total * 100;
            // For example, ch4 = 20, c2h4 = 30 and c2h2 = 50 give a total of 100, so the
            // percentages are 20, 30 and 50.
            var pctC2H4 = c2h4Rule.Value / total * 100;
            var pctC2H2 = c2h2Rule.Value / total * 100;
            //resulting zone, used as index for possible child triangle addition
            res.Add(LocateDuvalZone(duvalTrianglesList, pctCH4, pctC2H4, pctC2H2));
            //adding child zones with triangle indexes if any
            if (duvalTrianglesList.Count > 1)//has child triangles
            {
                // Both child slots start as NoAnalysisNeeded, and they keep that value unless the
                // main zone calls for that child triangle.
                res.Add(DuvalTriangleZone.NoAnalysisNeeded);//child T1 zone
                res.Add(DuvalTriangleZone.NoAnalysisNeeded);//child T2 zone
                // Relies on GetDuvalTriangles putting the main triangle at index 0 and the two
                // child triangles at indexes 1 and 2.
                if (duvalTrianglesList.Contains(DuvalTriangle.MineralOils))
                {

                    // The first child is evaluated when the main zone is NotApplicable, T1 or T2.
                    if (res[0] == DuvalTriangleZone.NotApplicable || res[0] == DuvalTriangleZone.T1 || res[0] == DuvalTriangleZone.T2)
                    {
                        res[1] = LocateChildDuvalZone(duvalTrianglesList[1], h2Rule, c2h6Rule, ch4Rule, c2h4Rule);

                    }
                    // The second child is evaluated when the main zone is T2 or T3, so a T2 result
                    // fills both child slots.
                    if (res[0] == DuvalTriangleZone.T2 || res[0] == DuvalTriangleZone.T3)
                    {
                        res[2] = LocateChildDuvalZone(duvalTrianglesList[2], h2Rule, c2h6Rule, ch4Rule, c2h4Rule);
                    }
                }
                else if (duvalTrianglesList.Contains(DuvalTriangle.FR3))
                {
                    // For FR3 the first child uses the same trigger zones as for mineral oil.
                    if (res[0] == DuvalTriangleZone.NotApplicable || res[0] == DuvalTriangleZone.T1 || res[0] == DuvalTriangleZone.T2)
                    {
                        res[1] = LocateChildDuvalZone(duvalTrianglesList[1], h2Rule, c2h6Rule, ch4Rule, c2h4Rule);

                    }
                    // For FR3, unlike mineral oil, the second child is also evaluated when the
                    // main zone is T1.
                    if (res[0] == DuvalTriangleZone.T1 || res[0] == DuvalTriangleZone.T2 || res[0] == DuvalTriangleZone.T3)
                    {
                        res[2] = LocateChildDuvalZone(duvalTrianglesList[2], h2Rule, c2h6Rule, ch4Rule, c2h4Rule);
                    }
                }
            }
            else
            {
                // A single-triangle list has no child triangles, so both child slots are set to
                // NotApplicable.
                res.Add(DuvalTriangleZone.NotApplicable);
                res.Add(DuvalTriangleZone.NotApplicable);
            }

            return res;
        }
        //Gets resulting IEEE Std C57104 Condition
        public IEEEConditionType GetIEEE57104Condition(double h2, double ch4, double c2h2, double c2h4, double c2h6, double co, double co2, double tdcg, out string? elements)
        {
            // Stays null when no gas is listed, which happens only in Condition1.
            elements = null;
            // The tiers are checked from the highest down, and the first tier with any gas or TDCG
            // over its limit decides the condition.
            if (h2 > 1800 || ch4 > 1000 || c2h2 > 35 || c2h4 > 200 || c2h6 > 150 || co > 1400
                || co2 > 10000 || tdcg > 4630)
            {
                // Lists, in a fixed order, every gas that exceeds its Condition4 limit, joined
                // with commas.
                if (h2 > 1800)
                {
                    elements = FormatConditionGases(elements, "H2");
                }
                if (ch4 > 1000)
                {
                    elements = FormatConditionGases(elements, "CH4");
                }
                if (c2h2 > 35)
                {
                    elements = FormatConditionGases(elements, "C2H2");
                }
                if (c2h4 > 200)
                {
                    elements = FormatConditionGases(elements, "C2H4");
                }
                if (c2h6 > 150)
                {
                    elements = FormatConditionGases(elements, "C2H6");
                }
                if (co > 1400)
                {
                    elements = FormatConditionGases(elements, "CO");
                }
                if (co2 > 10000)
                {
                    elements = FormatConditionGases(elements, "CO2");
                }
                if (tdcg > 4630)
                {
                    elements = FormatConditionGases(elements, "TDCG");
                }
                return IEEEConditionType.Condition4;
            }
            else if (h2 >= 701 || ch4 >= 401 || c2h2 >= 10 || c2h4 >= 101 || c2h6 >= 101 || co >= 571
               || co2 >= 4001 || tdcg >= 1921)
            {
                // Only gases over the Condition3 limits are listed. For example, h2 = 800 with
                // c2h2 = 5 gives Condition3 with elements "H2"; C2H2 is not listed even though it
                // is at least 2.
                if (h2 >= 701)
                {
                    elements = FormatConditionGases(elements, "H2");
                }
                if (ch4 >= 401)
                {
                    elements = FormatConditionGases(elements, "CH4");
                }
                if (c2h2 >= 10)
                {
                    elements = FormatConditionGases(elements, "C2H2");
                }
                if (c2h4 >= 101)
                {
                    elements = FormatConditionGases(elements, "C2H4");
                }
                if (c2h6 >= 101)
                {
                    elements = FormatConditionGases(elements, "C2H6");
                }
                if (co >= 571)
                {
                    elements = FormatConditionGases(elements, "CO");
                }
                if (co2 >= 4001)
                {
                    elements = FormatConditionGases(elements, "CO2");
                }
                if (tdcg >= 1921)
                {
                    elements = FormatConditionGases(elements, "TDCG");
                }

                return IEEEConditionType.Condition3;
            }
            else if (h2 >= 101 || ch4 >= 121 || c2h2 >= 2 || c2h4 >= 51 || c2h6 >= 66 || co >= 351
               || co2 >= 2500 || tdcg >= 721)
            {
                // This is the Condition2 tier. Its lower bounds use ">=", so h2 = 101 qualifies
                // while h2 = 100 does not.
                if (h2 >= 101)
                {
                    elements = FormatConditionGases(elements, "H2");
                }
                if (ch4 >= 121)
                {
                    elements = FormatConditionGases(elements, "CH4");
                }
                if (c2h2 >= 2)
                {
                    elements = FormatConditionGases(elements, "C2H2");
                }
                if (c2h4 >= 51)
                {
                    elements = FormatConditionGases(elements, "C2H4");
                }
                if (c2h6 >= 66)
                {
                    elements = FormatConditionGases(elements, "C2H6");
                }
                if (co >= 351)
                {
                    elements = FormatConditionGases(elements, "CO");
                }
                if (co2 >= 2500)
                {
                    elements = FormatConditionGases(elements, "CO2");
                }
                if (tdcg >= 721)
                {
                    elements = FormatConditionGases(elements, "TDCG");
                }
                return IEEEConditionType.Condition2;
            }

            // Reached when no value meets any tier, and elements stays null.
            return IEEEConditionType.Condition1;
        }
        //Picks up resulting Duval Gas zone for analysis gases
        private DuvalTriangleZone LocateDuvalZone(List<DuvalTriangle> triangles, double pctCH4, double pctC2H4, double pctC2H2)
        {
            // The main triangle in the list is found by a fixed search order. Every list from
            // GetDuvalTriangles contains exactly one main triangle, so the order matters only for
            // readability.
            if (triangles.Contains(DuvalTriangle.MineralOils))
            {
                // Mineral oil, Bio, FR3, Midel and Silicone all use the same detector method,
                // which receives the triangle so it can use that triangle's zone boundaries.
                return DuvalZoneDetector.CheckMineralOilsTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.MineralOils);
            }
            else if (triangles.Contains(DuvalTriangle.LTC))
            {
                // Each LTC variant uses the LTC detector, again with the specific triangle passed
                // in.
                return DuvalZoneDetector.CheckLTCTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.LTC);
            }
            else if (triangles.Contains(DuvalTriangle.LTCa))
            {
                return DuvalZoneDetector.CheckLTCTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.LTCa);
            }
            else if (triangles.Contains(DuvalTriangle.LTCb))
            {
                return DuvalZoneDetector.CheckLTCTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.LTCb);
            }
            else if (triangles.Contains(DuvalTriangle.LTCc))
            {
                return DuvalZoneDetector.CheckLTCTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.LTCc);
            }
            else if (triangles.Contains(DuvalTriangle.LTCd))
            {
                return DuvalZoneDetector.CheckLTCTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.LTCd);
            }
            else if (triangles.Contains(DuvalTriangle.LTCe))
            {
                return DuvalZoneDetector.CheckLTCTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.LTCe);
            }
            else if (triangles.Contains(DuvalTriangle.Bio))
            {
                return DuvalZoneDetector.CheckMineralOilsTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.Bio);
            }
            else if (triangles.Contains(DuvalTriangle.FR3))
            {
                return DuvalZoneDetector.CheckMineralOilsTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.FR3);
            }
            else if (triangles.Contains(DuvalTriangle.Midel))
            {
                return DuvalZoneDetector.CheckMineralOilsTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.Midel);
            }
            else if (triangles.Contains(DuvalTriangle.Silicone))
            {
                return DuvalZoneDetector.CheckMineralOilsTriangle(pctCH4, pctC2H4, pctC2H2, DuvalTriangle.Silicone);
            }
            return DuvalTriangleZone.NotApplicable;
        }
        //Picks up resulting Duval Zone in a child triangle
        private DuvalTriangleZone LocateChildDuvalZone(DuvalTriangle triangle, double? h2Rule, double? c2h6Rule, double? ch4Rule, double? c2h4Rule)
        {
            // Picks the gas set by the child triangle, normalises those three gases to
            // percentages, and passes them to the matching detector method.
            double pctH2;
            double pctCH4;
            double pctC2H6;
            double pctC2H4;
            double total;

            // Triangles 4 and 6 use H2, CH4 and C2H6. Here ch4Rule is read with .Value without a
            // check, which relies on GetDuvalZone having already rejected a missing or negative
            // CH4.
            if (triangle == DuvalTriangle.LTFMineralOils_4 || triangle == DuvalTriangle.LTFFR3_6)/*H2, CH4, C2H6*/
            {
                if (!h2Rule.HasValue || !c2h6Rule.HasValue || h2Rule.Value < 0 || c2h6Rule.Value < 0)
                {
                    return DuvalTriangleZone.NotApplicable;
                }

                // For example, h2 = 10, ch4 = 30 and c2h6 = 60 give a total of 100, so the
                // percentages are 10, 30 and 60.
                total = h2Rule.Value + ch4Rule.Value + c2h6Rule.Value;
                if (total == 0)
                {
                    return DuvalTriangleZone.NotApplicable;
                }

                pctH2 = (100 * (h2Rule.Value / total));
                pctCH4 = (100 * (ch4Rule.Value / total));
                pctC2H6 = (100 * (c2h6Rule.Value / total));
                if (triangle == DuvalTriangle.LTFMineralOils_4)
                {
                    return DuvalZoneDetector.CheckLTFMineralOils4Triangle(pctH2, pctCH4, pctC2H6);
                }
                else
                {
                    return DuvalZoneDetector.CheckLTFFR3Oils6Triangle(pctH2, pctCH4, pctC2H6);
                }
            }
            else if (triangle == DuvalTriangle.LTFMineralOils_5 || triangle == DuvalTriangle.LTFFR3_7)/*CH4,C2H4,C2H6*/
            {
                // Triangles 5 and 7 use CH4, C2H4 and C2H6. Only C2H6 is checked here, because the
                // caller has already validated CH4 and C2H4.
                if (!c2h6Rule.HasValue || c2h6Rule.Value < 0)
                {
                    return DuvalTriangleZone.NotApplicable;
                }

                total = c2h4Rule.Value + ch4Rule.Value + c2h6Rule.Value;
                if (total == 0)
                {
                    return DuvalTriangleZone.NotApplicable;
                }

                pctCH4 = (100 * (ch4Rule.Value / total));
                pctC2H4 = (100 * (c2h4Rule.Value / total));
                pctC2H6 = (100 * (c2h6Rule.Value / total));
                if (triangle == DuvalTriangle.LTFMineralOils_5)
                {
                    return DuvalZoneDetector.CheckLTFMineralOils5Triangle(pctCH4, pctC2H4, pctC2H6);
                }
                else
                {
                    return DuvalZoneDetector.CheckLTFFR3Oils7Triangle(pctCH4, pctC2H4, pctC2H6);
                }
            }

            return DuvalTriangleZone.NotApplicable;
        }
        //Determines a list of possible Duval triangles and and triangle used as a index for adding child triangle
        //, depending on Duval equipment and oil types, e.g. FR3, Biotemp, Midel, etc.
        public List<DuvalTriangle> GetDuvalTriangles(DuvalEquipmentType duvalEquipCode, DuvalOilType duvalOilCode)
        {
            // Equipment type is checked before oil type, so Unspecified and every LTC type return
            // their triangle regardless of oil.
            if (duvalEquipCode == DuvalEquipmentType.Unspecified)
            {
                return new List<DuvalTriangle> { DuvalTriangle.MineralOils };
            }
            else if (duvalEquipCode == DuvalEquipmentType.LTC)
            {
                return new List<DuvalTriangle> { DuvalTriangle.LTC };
            }
            else if (duvalEquipCode == DuvalEquipmentType.LTC2a)
            {
                return new List<DuvalTriangle> { DuvalTriangle.LTCa };
            }
            else if (duvalEquipCode == DuvalEquipmentType.LTC2b)
            {
                return new List<DuvalTriangle> { DuvalTriangle.LTCb };
            }
            else if (duvalEquipCode == DuvalEquipmentType.LTC2c)
            {
                return new List<DuvalTriangle> { DuvalTriangle.LTCc };
            }
            else if (duvalEquipCode == DuvalEquipmentType.LTC2d)
            {
                return new List<DuvalTriangle> { DuvalTriangle.LTCd };
            }
            else if (duvalEquipCode == DuvalEquipmentType.LTC2e)
            {
                return new List<DuvalTriangle> { DuvalTriangle.LTCe };
            }
            else if (duvalEquipCode == DuvalEquipmentType.TRN && duvalOilCode == DuvalOilType.Mineral)
            {
                // The order of the list matters: the main triangle comes first and the children
                // are at indexes 1 and 2, which GetDuvalZone reads by position.
                return new List<DuvalTriangle> { DuvalTriangle.MineralOils, DuvalTriangle.LTFMineralOils_4, DuvalTriangle.LTFMineralOils_5 };
            }
            else if (duvalEquipCode != DuvalEquipmentType.Unspecified && duvalOilCode == DuvalOilType.FR3)
            {
                // FR3 oil gets its two child triangles for any equipment type not already handled
                // above.
                return new List<DuvalTriangle> { DuvalTriangle.FR3, DuvalTriangle.LTFFR3_6, DuvalTriangle.LTFFR3_7 };
            }
            else if (duvalOilCode == DuvalOilType.FR3)
            {
                return new List<DuvalTriangle> { DuvalTriangle.FR3 };
            }
            else if (duvalOilCode == DuvalOilType.Biotemp)
            {
                return new List<DuvalTriangle> { DuvalTriangle.Bio };
            }
            else if (duvalOilCode == DuvalOilType.Midel)
            {
                return new List<DuvalTriangle> { DuvalTriangle.Midel };
            }
            else if (duvalOilCode == DuvalOilType.Silicone)
            {
                return new List<DuvalTriangle> { DuvalTriangle.Silicone };
            }
            // The fallback covers any remaining equipment and oil combination, for example TRN
            // with an oil type not listed above.
            return new List<DuvalTriangle> { DuvalTriangle.MineralOils };
        }
        //Produces string of gases exceeding time weighted average limit gases
        private string? FormatConditionGases(string? elements, string gas)
        {
            // A null input starts the list with this gas. Any other input gets the gas appended
            // after a comma.
            if (elements == null)
            {
                return gas;
            }
            else
            {
                // Adds no space, so "H2" followed by "CH4" becomes "H2,CH4".
                return elements + ',' + gas;
            }

        }
        //Produces Gas Condition Metric (GCM) by IEEE C57.104-2019 algorithm
        public IEEE2019ConditionType GetIEEE2019Condition(Sample sample, out string? elements)
        {
            //     {0-H2,    1-CH4,  2-C2H6, 3-C2H4, 4-C2H2,    5-CO,   6-CO2 }
            double[] level90LowO2N2Under1yr = { 80, 90, 90, 50, 1, 900, 9000 };
            // Each table holds one limit per gas in GasPos order. In every pair of matching
            // tables, each 95th value is higher than its 90th value, so a gas over its 95th limit
            // is always over its 90th limit as well.
            double[] level90LowO2N2From1To9yr = { 75, 45, 30, 20, 1, 900, 5000 };

            double[] level90LowO2N2From10To30yr = { 75, 90, 90, 50, 1, 900, 10000 };
            double[] level90LowO2N2Over30yr = { 100, 110, 150, 90, 1, 900, 10000 };

            double[] level90HighO2N2Under1yr = { 40, 20, 15, 50, 2, 500, 5000 };
            double[] level90HighO2N2From1To9yr = { 40, 20, 15, 25, 2, 500, 3500 };

            double[] level90HighO2N2From10To30yr = { 40, 20, 15, 60, 2, 500, 5500 };
            double[] level90HighO2N2Over30yr = { 40, 20, 15, 60, 2, 500, 5500 };

            double[] level95LowO2N2Under1yr = { 200, 150, 175, 100, 2, 1100, 12500 };
            double[] level95LowO2N2From1To9yr = { 200, 100, 70, 40, 2, 1100, 7000 };

            double[] level95LowO2N2From10To30yr = { 200, 150, 175, 95, 2, 1100, 14000 };
            double[] level95LowO2N2Over30yr = { 200, 200, 250, 175, 4, 1100, 14000 };

            double[] level95HighO2N2Under1yr = { 90, 50, 40, 100, 7, 600, 7000 };
            double[] level95HighO2N2From1To9yr = { 90, 60, 30, 80, 7, 600, 5000 };

            double[] level95HighO2N2From10To30yr = { 90, 60, 40, 125, 7, 600, 8000 };
            double[] level95HighO2N2Over30yr = { 90, 30, 40, 125, 7, 600, 8000 };

            // The variation limits depend only on the O2/N2 group and not on age.
            double[] variationLimitsLowO2N2 = { 40, 40, 25, 20, 1, 250, 2500 };
            double[] variationLimitsHighO2N2 = { 25, 10, 7, 20, 1, 175, 1750 };

            // The rate limits also depend on the sampling interval, with separate tables for
            // intervals under 10 months and from 10 months on.
            double[] rateLimitsLowO2N2Under10Months = { 50, 15, 15, 10, 0.33, 200, 1750 };
            double[] rateLimitsLowO2N2From10Months = { 20, 10, 9, 7, 0.33, 100, 1000 };

            double[] rateLimitsHighO2N2Under10Months = { 25, 4, 3, 7, 0.33, 100, 1000 };
            double[] rateLimitsHighO2N2From10Months = { 10, 3, 2, 5, 0.33, 80, 800 };

            // A missing age is treated as 0, which selects the under-1-year tables.
            var ageTRN = 0.0;
            if (sample.AgeTRN.HasValue)
            {
                ageTRN = sample.AgeTRN.Value;
            }

            // These flags record whether any listed gas crossed each kind of limit. They decide
            // the status at the end and are also saved onto the sample.
            var gasLevel90Higher = false;
            var gasLevel95Higher = false;
            var gasVariationHigher = false;
            var gasRateHigher = false;

            elements = null;

            #region limit tables by O2/N2 and age

            double[] ppmLevels = null;
            double[] ppm95Levels = null;
            double[] varLevels = null;
            double[] ratesLevels = null;

            // A null O2/N2 ratio fails this test, so it selects the high O2/N2 tables, the same as
            // a ratio above 0.2.
            if (sample.O2N2Ratio != null && sample.O2N2Ratio <= 0.2)
            {
                // The age bands are below 1, from 1 up to but not including 10, from 10 to 30
                // inclusive, and above 30. An age of exactly 30 therefore uses the 10-to-30
                // tables.
                if (ageTRN < 1)
                {
                    ppmLevels = level90LowO2N2Under1yr;
                    ppm95Levels = level95LowO2N2Under1yr;
                }
                else if (ageTRN >= 1 && ageTRN < 10)
                {
                    ppmLevels = level90LowO2N2From1To9yr;
                    ppm95Levels = level95LowO2N2From1To9yr;
                }
                else if (ageTRN >= 10 && ageTRN <= 30)
                {
                    ppmLevels = level90LowO2N2From10To30yr;
                    ppm95Levels = level95LowO2N2From10To30yr;
                }
                else if (ageTRN > 30)
                {
                    ppmLevels = level90LowO2N2Over30yr;
                    ppm95Levels = level95LowO2N2Over30yr;
                }
                varLevels = variationLimitsLowO2N2;

                // Chooses the rate limits by interval: an interval under 10 months uses the first
                // rate table, and anything else uses the second.
                if (sample.RateIntervalInMonths < 10)/* < 10MO */
                {
                    ratesLevels = rateLimitsLowO2N2Under10Months;
                }
                else
                {
                    ratesLevels = rateLimitsLowO2N2From10Months;
                }
            }
            else
            {
                // The high O2/N2 group uses the same age bands and interval split as the low
                // group.
                if (ageTRN < 1)
                {
                    ppmLevels = level90HighO2N2Under1yr;
                    ppm95Levels = level95HighO2N2Under1yr;
                }
                else if (ageTRN >= 1 && ageTRN < 10)
                {
                    ppmLevels = level90HighO2N2From1To9yr;
                    ppm95Levels = level95HighO2N2From1To9yr;
                }
                else if (ageTRN >= 10 && ageTRN <= 30)
                {
                    ppmLevels = level90HighO2N2From10To30yr;
                    ppm95Levels = level95HighO2N2From10To30yr;
                }
                else if (ageTRN > 30)
                {
                    ppmLevels = level90HighO2N2Over30yr;
                    ppm95Levels = level95HighO2N2Over30yr;
                }

                varLevels = variationLimitsHighO2N2;
                if (sample.RateIntervalInMonths < 10)/* < 10MO */
                {
                    ratesLevels = rateLimitsHighO2N2Under10Months;
                }
                else
                {
                    ratesLevels = rateLimitsHighO2N2From10Months;
                }
            }
            #endregion

            #region elements formatting
            //producing string with EWA exceeding analysis gases
            if (sample.H2 != null && (sample.H2 >= ppmLevels[(int)GasPos.PosH2]
                                            || sample.H2var >= varLevels[(int)GasPos.PosH2]
                                            || sample.H2rate >= ratesLevels[(int)GasPos.PosH2]))
            {
                // The gas is listed once if its level, variation or rate meets a limit. The checks
                // below then record which kinds of limit it met. Because 95th limits exceed 90th
                // limits, testing the 95th level only inside this guard misses nothing.
                elements = FormatConditionGases(elements, "H2");
                if (sample.H2 >= ppmLevels[(int)GasPos.PosH2])
                {
                    gasLevel90Higher = true;
                }
                if (sample.H2 >= ppm95Levels[(int)GasPos.PosH2])
                {
                    gasLevel95Higher = true;
                }
                if (sample.H2var >= varLevels[(int)GasPos.PosH2])
                {
                    gasVariationHigher = true;
                }
                if (sample.H2rate >= ratesLevels[(int)GasPos.PosH2])
                {
                    gasRateHigher = true;
                }
            }
            if (sample.CH4 != null && (sample.CH4 >= ppmLevels[(int)GasPos.PosCH4]
                            || sample.CH4var >= varLevels[(int)GasPos.PosCH4]
                            || sample.CH4rate >= ratesLevels[(int)GasPos.PosCH4]))
            {
                elements = FormatConditionGases(elements, "CH4");
                if (sample.CH4 >= ppmLevels[(int)GasPos.PosCH4])
                {
                    gasLevel90Higher = true;
                }
                if (sample.CH4 >= ppm95Levels[(int)GasPos.PosCH4])
                {
                    gasLevel95Higher = true;
                }
                if (sample.CH4var >= varLevels[(int)GasPos.PosCH4])
                {
                    gasVariationHigher = true;
                }
                if (sample.CH4rate >= ratesLevels[(int)GasPos.PosCH4])
                {
                    gasRateHigher = true;
                }
            }
            if (sample.C2H6 != null && (sample.C2H6 >= ppmLevels[(int)GasPos.PosC2H6]
                            || sample.C2H6var >= varLevels[(int)GasPos.PosC2H6]
                            || sample.C2H6rate >= ratesLevels[(int)GasPos.PosC2H6]))
            {
                elements = FormatConditionGases(elements, "C2H6");
                if (sample.C2H6 >= ppmLevels[(int)GasPos.PosC2H6])
                {
                    gasLevel90Higher = true;
                }
                if (sample.C2H6 >= ppm95Levels[(int)GasPos.PosC2H6])
                {
                    gasLevel95Higher = true;
                }
                if (sample.C2H6var >= varLevels[(int)GasPos.PosC2H6])
                {
                    gasVariationHigher = true;
                }
                if (sample.C2H6rate >= ratesLevels[(int)GasPos.PosC2H6])
                {
                    gasRateHigher = true;
                }
            }
            if (sample.C2H4 != null && (sample.C2H4 >= ppmLevels[(int)GasPos.PosC2H4]
                                    || sample.C2H4var >= varLevels[(int)GasPos.PosC2H4]
                                    || sample.C2H4rate >= ratesLevels[(int)GasPos.PosC2H4]))
            {
                elements = FormatConditionGases(elements, "C2H4");
                if (sample.C2H4 >= ppmLevels[(int)GasPos.PosC2H4])
                {
                    gasLevel90Higher = true;
                }
                if (sample.C2H4 >= ppm95Levels[(int)GasPos.PosC2H4])
                {
                    gasLevel95Higher = true;
                }
                if (sample.C2H4var >= varLevels[(int)GasPos.PosC2H4])
                {
                    gasVariationHigher = true;
                }
                if (sample.C2H4rate >= ratesLevels[(int)GasPos.PosC2H4])
                {
                    gasRateHigher = true;
                }
            }
            if (sample.C2H2 != null && (sample.C2H2 >= ppmLevels[(int)GasPos.PosC2H2]
                                || sample.C2H2var >= varLevels[(int)GasPos.PosC2H2]
                                || sample.C2H2rate >= ratesLevels[(int)GasPos.PosC2H2]))
            {
                elements = FormatConditionGases(elements, "C2H2");
                if (sample.C2H2 >= ppmLevels[(int)GasPos.PosC2H2])
                {
                    gasLevel90Higher = true;
                }
                if (sample.C2H2 >= ppm95Levels[(int)GasPos.PosC2H2])
                {
                    gasLevel95Higher = true;
                }
                if (sample.C2H2var >= varLevels[(int)GasPos.PosC2H2])
                {
                    gasVariationHigher = true;
                }
                if (sample.C2H2rate >= ratesLevels[(int)GasPos.PosC2H2])
                {
                    gasRateHigher = true;
                }
            }
            if (sample.CO != null && (sample.CO >= ppmLevels[(int)GasPos.PosCO]
                            || sample.COvar >= varLevels[(int)GasPos.PosCO]
                            || sample.COrate >= ratesLevels[(int)GasPos.PosCO]))
            {
                elements = FormatConditionGases(elements, "CO");
                if (sample.CO >= ppmLevels[(int)GasPos.PosCO])
                {
                    gasLevel90Higher = true;
                }
                if (sample.CO >= ppm95Levels[(int)GasPos.PosCO])
                {
                    gasLevel95Higher = true;
                }
                if (sample.COvar >= varLevels[(int)GasPos.PosCO])
                {
                    gasVariationHigher = true;
                }
                if (sample.COrate >= ratesLevels[(int)GasPos.PosCO])
                {
                    gasRateHigher = true;
                }
            }
            // CO2 follows the same pattern as the other gases, and index 6 is present only in
            // these seven-entry tables.
            if (sample.CO2 != null && (sample.CO2 >= ppmLevels[(int)GasPos.PosCO2]
                            || sample.CO2var >= varLevels[(int)GasPos.PosCO2]
                            || sample.CO2rate >= ratesLevels[(int)GasPos.PosCO2]))
            {
                elements = FormatConditionGases(elements, "CO2");
                if (sample.CO2 >= ppmLevels[(int)GasPos.PosCO2])
                {
                    gasLevel90Higher = true;
                }
                if (sample.CO2 >= ppm95Levels[(int)GasPos.PosCO2])
                {
                    gasLevel95Higher = true;
                }
                if (sample.CO2var >= varLevels[(int)GasPos.PosCO2])
                {
                    gasVariationHigher = true;
                }
                if (sample.CO2rate >= ratesLevels[(int)GasPos.PosCO2])
                {
                    gasRateHigher = true;
                }
            }
            #endregion

            //registering computed detailed concentrations
            sample.gasLevel90th = gasLevel90Higher;
            // Writes the flags onto the caller's Sample object, so the sample is changed as a side
            // effect of computing its status.
            sample.gasLevel95th = gasLevel95Higher;
            sample.gasVariation = gasVariationHigher;
            sample.gasRate = gasRateHigher;

            //producing final result
            if (gasLevel95Higher || gasRateHigher)
            {
                // A 95th-level or rate exceedance outranks a 90th-level or variation exceedance.
                // For example, a low O2/N2 sample aged 5 with H2 = 210 meets both 100 and 200 and
                // gets DGAStatus3.
                return IEEE2019ConditionType.DGAStatus3;
            }
            else if (gasLevel90Higher || gasVariationHigher)
            {
                return IEEE2019ConditionType.DGAStatus2;
            }
            else
            {
                return IEEE2019ConditionType.DGAStatus1;
            }
        }
        //Gets 'Doble LTC' interpretation type
        public LTCEvaluation GetDobleLTCCondition(AnalysisMethod analysisMethod, Sample sample, out string elements)
        {
            #region init limit arrays

            // Each analysis method chooses its own limit arrays. Every element of an array that a
            // value meets adds one point, so longer arrays allow more points.
            double[] ch4LimitsPpm = null;
            double[] c2h4LimitsPpm = null;
            double[] c2h2LimitsPpm = null;

            double[] relC2H4C2H2 = null;
            double[] relH2TdgcCo = null;
            double[] relCH4C2H2 = null;

            int pointsMultiplier = 1;

            switch (analysisMethod)
            {
                case AnalysisMethod.Free:
                    ch4LimitsPpm = new double[] { 100, 250 };
                    c2h4LimitsPpm = new double[] { 100, 250 };
                    c2h2LimitsPpm = new double[] { 200, 500 };

                    // Because 3 appears twice, a ratio of 3 or more earns two points from it. A
                    // ratio of 3.5 therefore scores all five points here.
                    relC2H4C2H2 = new double[] { 0.5, 1, 1.5, 3, 3 };
                    // These limits are scored with "<=", unlike the others, so a smaller ratio
                    // earns more points.
                    relH2TdgcCo = new double[] { 0.5, 0.3 };
                    relCH4C2H2 = new double[] { 0.8, 2 };

                    pointsMultiplier = 1;
                    break;
                case AnalysisMethod.Sealed:
                    ch4LimitsPpm = new double[] { 500, 2000 };
                    c2h4LimitsPpm = new double[] { 1000, 2500 };
                    c2h2LimitsPpm = new double[] { 2000, 5000 };

                    relC2H4C2H2 = new double[] { 0.8, 1, 1.5, 3, 3 };
                    relH2TdgcCo = new double[] { 0.5, 0.3 };
                    relCH4C2H2 = new double[] { 0.8, 2 };

                    pointsMultiplier = 1;
                    break;
                // The empty arrays contribute no points, so only C2H4 and C2H2 are scored, and
                // their total is tripled below.
                case AnalysisMethod.Vaccum:
                    ch4LimitsPpm = new double[] { };
                    c2h4LimitsPpm = new double[] { 50, 100, 250, 500 };
                    c2h2LimitsPpm = new double[] { 1, 3, 5, 10 };

                    relC2H4C2H2 = new double[] { };
                    relH2TdgcCo = new double[] { };
                    relCH4C2H2 = new double[] { };

                    pointsMultiplier = 3;
                    break;
                // Unknown and any unlisted analysis method share these limits.
                case AnalysisMethod.Unknown:
                default:
                    ch4LimitsPpm = new double[] { 75, 150 };
                    c2h4LimitsPpm = new double[] { 150, 300 };
                    c2h2LimitsPpm = new double[] { 1200, 2500 };

                    relC2H4C2H2 = new double[] { 0.8, 1, 1.5, 3, 3 };
                    relH2TdgcCo = new double[] { 0.5, 0.3 };
                    relCH4C2H2 = new double[] { 0.8, 2 };

                    pointsMultiplier = 1;
                    break;
            }
            #endregion

            var calculatedTotalH2CH4C2H6C2H4C2H2 = 0.0;
            var c2h4c2h2 = 0.0;
            var h2c2h2 = 0.0;
            var ch4c2h2 = 0.0;
            var points = 0;
            elements = null;

            // The ratios are computed only when C2H2 is above 10. Otherwise they stay 0, and since
            // every ratio limit is positive, they score nothing.
            if (sample.C2H2 != null && sample.C2H4 != null && sample.C2H2 > 10)
            {
                c2h4c2h2 = sample.C2H4.Value / sample.C2H2.Value;
            }
            if (sample.C2H2 != null && sample.CH4 != null && sample.C2H2 > 10)
            {
                ch4c2h2 = sample.CH4.Value / sample.C2H2.Value;
            }
            // The five-gas total stays 0 unless all five gases are present.
            if (sample.H2 != null && sample.C2H2 != null && sample.CH4 != null
                && sample.C2H4 != null && sample.C2H6 != null)
            {
                calculatedTotalH2CH4C2H6C2H4C2H2 = sample.H2.Value + sample.C2H2.Value + sample.CH4.Value
                    + sample.C2H4.Value + sample.C2H6.Value;
            }
            // This is the H2 plus C2H2 share of the five-gas total, which the relH2TdgcCo limits
            // score.
            if (sample.H2 != null && sample.C2H2 != null && sample.C2H2 > 10)
            {
                h2c2h2 = (sample.H2.Value + sample.C2H2.Value) / calculatedTotalH2CH4C2H6C2H4C2H2;
            }

            // Tracks whether the current category scored. It is reset after each category, so
            // elements names each category at most once.
            var printElements = false;
            //CH4
            foreach (var limit in ch4LimitsPpm)
            {
                // Each limit the gas meets adds one point. For example, under Free, CH4 = 300
                // meets 100 and 250 and adds 2 points.
                if (sample.CH4 != null)
                {
                    if (sample.CH4 >= limit)
                    {
                        points++;
                        printElements = true;
                    }
                }
            }
            if (printElements)
            {
                elements = FormatConditionGases(elements, "CH4");
                printElements = false;
            }

            //C2H4
            foreach (var limit in c2h4LimitsPpm)
            {
                if (sample.C2H4 != null)
                {
                    if (sample.C2H4 >= limit)
                    {
                        points++;
                        printElements = true;
                    }
                }
            }
            if (printElements)
            {
                elements = FormatConditionGases(elements, "C2H4");
                printElements = false;
            }
            //C2H2
            foreach (var limit in c2h2LimitsPpm)
            {
                if (sample.C2H2 != null)
                {
                    if (sample.C2H2 >= limit)
                    {
                        points++;
                        printElements = true;
                    }
                }
            }
            if (printElements)
            {
                elements = FormatConditionGases(elements, "C2H2");
                printElements = false;
            }
            //C2H4/C2H2
            foreach (var limit in relC2H4C2H2)
            {
                // The ratio is compared against every limit, including the repeated 3, and each
                // limit met adds a point.
                if (c2h4c2h2 >= limit)
                {
                    points++;
                    printElements = true;
                }
            }
            if (printElements)
            {
                elements = FormatConditionGases(elements, "C2H4/C2H2");
                printElements = false;
            }
            //H2+C2H2/TDGC-CO
            foreach (var limit in relH2TdgcCo)
            {
                // A ratio left at 0 was not computed, so it scores no points.
                if (h2c2h2 > 0 && h2c2h2 <= limit)
                {
                    // For example, a share of 0.25 meets both 0.5 and 0.3 and scores 2, a share of
                    // 0.4 scores 1, and a share of 0.6 scores 0.
                    points++;
                    printElements = true;
                }
            }
            if (printElements)
            {
                elements = FormatConditionGases(elements, "H2+C2H2/TDGC-CO");
                printElements = false;
            }
            //CH4/C2H2
            foreach (var limit in relCH4C2H2)
            {
                // Scores in the same way as the concentrations, one point for each limit the ratio
                // meets or exceeds.
                if (ch4c2h2 >= limit)
                {
                    points++;
                    printElements = true;
                }
            }

            if (printElements)
            {
                elements = FormatConditionGases(elements, "CH4/C2H2");
                printElements = false;
            }
            //criteria applying
            points = points * pointsMultiplier;
            // The multiplier is applied before the bands are checked. Under Vaccum, C2H4 = 120
            // scores 2 and C2H2 = 4 scores 2, so 4 × 3 = 12 gives LTCCritical.
            if (points >= 12)
            {
                return LTCEvaluation.LTCCritical;
            }
            else if (points >= 9)
            {
                return LTCEvaluation.LTCWarning;
            }
            else if (points >= 6)
            {
                return LTCEvaluation.LTCCaution;
            }
            else if (points >= 3)
            {
                return LTCEvaluation.LTCAcceptable;
            }
            else
            {
                // Fewer than 3 points, including a sample with no usable gases, is rated as new.
                return LTCEvaluation.LTCAsNew;
            }
        }
    }
}
