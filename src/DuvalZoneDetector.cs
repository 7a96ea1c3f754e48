using System;
using System.Collections.Generic;

namespace BrimeVik
{
    /// <summary>
    /// Classifies gas percentages into Duval zones with fixed thresholds, or with a
    /// point-in-polygon test for the pentagon.
    /// </summary>
    public static class DuvalZoneDetector
    {
        /// <summary>
        /// Keys into PentagonSummits, so each gas picks a fixed angle on the pentagon, not the
        /// order of the summits array.
        /// </summary>
        private const int H2 = 0;
        private const int CH4 = 1;
        private const int C2H2 = 4;
        private const int C2H4 = 3;
        private const int C2H6 = 2;
        [ThreadStatic]
        private static double[][] pentagonSummits;

        /// <summary>
        /// Rules run in order and the first match wins, so a point on a shared boundary takes the
        /// zone tested first.
        /// </summary>
        public static DuvalTriangleZone CheckLTCTriangle(double pctCH4, double pctC2H4, double pctC2H2, DuvalTriangle trngl)
        {
            if (trngl != DuvalTriangle.LTC
                && trngl != DuvalTriangle.LTCa
                && trngl != DuvalTriangle.LTCb
                && trngl != DuvalTriangle.LTCc
                && trngl != DuvalTriangle.LTCd
                && trngl != DuvalTriangle.LTCe)
            {
                // Only the LTC variants are accepted; other triangles use different gases and
                // limits.
                throw new NotSupportedException($"The method CheckLTCTriangle does not supported the method: {trngl.ToString()}");
            }

            // The base N box is tried before any variant, so it applies to every LTC triangle.
            if (pctCH4 <= 19 && pctCH4 >= 2 && pctC2H4 <= 23 && pctC2H4 >= 6)
            {
                return DuvalTriangleZone.N;
            }

            //Linea (LTCd)
            if (pctC2H4 <= 23 && pctCH4 >= 19 && trngl == DuvalTriangle.LTCd && pctCH4 <= 45 && pctC2H4 <= 20 && pctC2H4 >= 5)
            {
                return DuvalTriangleZone.N;
            }

            // Runs after both N checks, so only points outside the N boxes fall into D1.
            if ((pctCH4 <= 19 && pctC2H4 < 6) || (pctCH4 < 2 && pctC2H4 <= 23))
            {
                return DuvalTriangleZone.D1;
            }

            // From here on, the variant-specific checks can still turn X1, X3, T2 or T3 into N.
            if (pctC2H4 <= 23 && pctCH4 > 19)
            {
                //Es una recta
                if (trngl == DuvalTriangle.LTCc && pctC2H4 >= 20 && pctC2H2 <= 18)
                {
                    return DuvalTriangleZone.N;
                }
                return DuvalTriangleZone.X1;
            }
            else if (pctC2H4 > 23 && pctC2H2 > 15)
            {
                if (trngl == DuvalTriangle.LTCa && pctCH4 <= 20 && pctCH4 >= 10 && pctC2H2 <= 21)
                {
                    return DuvalTriangleZone.N;
                }
                else if (trngl == DuvalTriangle.LTCb && pctCH4 >= 44 && pctC2H4 >= 28 && pctC2H2 <= 20)
                {
                    return DuvalTriangleZone.N;
                }
                else if (trngl == DuvalTriangle.LTCc && pctC2H4 <= 35 && pctC2H2 <= 18)
                {
                    return DuvalTriangleZone.N;
                }
                else if (trngl == DuvalTriangle.LTCe && pctCH4 <= 19 && pctCH4 >= 2 && pctC2H2 >= 35)
                {
                    return DuvalTriangleZone.N;
                }
                return DuvalTriangleZone.X3;
            }
            else if (pctC2H4 > 23 && pctC2H2 <= 15 && pctC2H4 < 50)
            {
                if (trngl == DuvalTriangle.LTCb && pctCH4 <= 63 && pctCH4 >= 44 && pctC2H4 <= 45 && pctC2H4 >= 28)
                {
                    return DuvalTriangleZone.N;
                }
                else if (trngl == DuvalTriangle.LTCc && pctC2H4 <= 35)
                {
                    return DuvalTriangleZone.N;
                }
                return DuvalTriangleZone.T2;
            }
            else if (pctC2H4 >= 50 && pctC2H2 <= 15)
            {
                if (trngl == DuvalTriangle.LTCa && pctCH4 <= 20 && pctCH4 >= 10)
                {
                    return DuvalTriangleZone.N;
                }
                return DuvalTriangleZone.T3;
            }
            // Reached only when no band matches; callers get NotApplicable, not an exception.
            return DuvalTriangleZone.NotApplicable;
        }

        /// <summary>
        /// Clasifica los resultados en un triangulo de Duval para aceites minerales
        /// </summary>
        /// <param name="pctCH4">Porcentage de metano</param>
        /// <param name="pctC2H4">Porcentage de Etileno</param>
        /// <param name="pctC2H2">Porcentage de Asetileno</param>
        /// <param name="trngl">Triangulo de Duval a clasificar</param>
        /// <returns>La zona donde se encuentra el resultado del triangulo</returns>
        /// <exception cref="NotSupportedException"></exception>
        public static DuvalTriangleZone CheckMineralOilsTriangle(double pctCH4, double pctC2H4, double pctC2H2, DuvalTriangle trngl)
        {
            // Only limitT3 has a default of 15, which Bio alone overrides; every case must set the
            // other three or it will not compile.
            int limitPD1, limitT1, limitT2, limitT3 = 15;
            switch (trngl)
            {
                case DuvalTriangle.MineralOils:
                    //Mineral oils
                    limitPD1 = 23;
                    limitT1 = 20;
                    limitT2 = 50;
                    break;
                case DuvalTriangle.Midel:
                    //Midel oils
                    limitPD1 = 26;
                    limitT1 = 39;
                    limitT2 = 68;
                    break;
                case DuvalTriangle.FR3:
                    limitPD1 = 25;
                    limitT1 = 43;
                    limitT2 = 63;
                    break;
                case DuvalTriangle.Bio:
                    limitPD1 = 20;
                    limitT1 = 52;
                    limitT2 = 82;
                    limitT3 = 18;
                    break;
                case DuvalTriangle.Silicone:
                    limitPD1 = 9;
                    limitT1 = 16;
                    limitT2 = 46;
                    break;
                default:
                    throw new NotSupportedException($"CheckMineralOilsTriangle does not supported the Duval triangle {trngl.ToString()}");
            }
            // Pure methane is tested first, so PD wins over every other band.
            if (pctCH4 >= 98)
            {
                return DuvalTriangleZone.PD;
            }
            else
            {
                // The bands are ordered: T1, T2 and T3 are tried before the D and DT bands, so a
                // point that matches both gets the thermal zone.
                if (pctCH4 < 98 && pctC2H4 <= limitT1 && pctC2H2 <= 4)
                {
                    return DuvalTriangleZone.T1;
                }
                else if (pctC2H4 > limitT1 && pctC2H4 < limitT2 && pctC2H2 <= 4)
                {
                    return DuvalTriangleZone.T2;
                }
                else if (pctC2H4 >= limitT2 && pctC2H2 <= limitT3)
                {
                    return DuvalTriangleZone.T3;
                }
                else if (pctC2H4 <= limitPD1 && pctC2H2 >= 13)
                {
                    return DuvalTriangleZone.D1;
                }
                else if (pctC2H4 > limitPD1 && pctC2H4 <= 40 && pctC2H2 >= 13 && pctC2H2 < 29)
                {
                    return DuvalTriangleZone.D2;
                }
                else if (pctC2H4 > limitPD1 && pctC2H2 >= 29)
                {
                    return DuvalTriangleZone.D2;
                }
                else if (pctC2H4 < limitT2 && pctC2H2 < 13 && pctC2H2 > 4)
                {
                    return DuvalTriangleZone.DT;
                }
                else if (pctC2H4 > 40 && pctC2H2 > limitT3 && pctC2H2 < 29)
                {
                    return DuvalTriangleZone.DT;
                }
                else if (pctC2H4 > 40 && pctC2H4 < limitT2 && pctC2H2 >= 13 && pctC2H2 <= limitT3)
                {
                    return DuvalTriangleZone.DT;
                }
                // Combinations outside every band return NotApplicable.
                return DuvalTriangleZone.NotApplicable;
            }
        }

        /// <summary>
        /// Checks an element in the LTF 4 Dimension mineral oil Duval triangle
        /// </summary>
        /// <param name="pctH2">Percentage  of hydrogen</param>
        /// <param name="pctCH4">Percentage of methane</param>
        /// <param name="pctC2H6">Percentage or ethane</param>
        /// <returns></returns>
        public static DuvalTriangleZone CheckLTFMineralOils4Triangle(double pctH2, double pctCH4, double pctC2H6)
        {
            // PD is tested first, so low ethane with methane between 2 and 15 never reaches the C
            // rules.
            if (pctCH4 >= 2 && pctCH4 <= 15 && pctC2H6 <= 1)
            {
                return DuvalTriangleZone.PD;
            }

            //Linea desde O hasta C
            else if (pctC2H6 <= 24 && pctCH4 >= 36)
            {
                return DuvalTriangleZone.C;
            }
            //Zona C
            else if (pctC2H6 <= 30 && pctH2 <= 15)
            {
                return DuvalTriangleZone.C;
            }
            
            //Zona O
            else if (pctH2 <= 9 && pctC2H6 > 30)
            {
                return DuvalTriangleZone.O;
            }

            //Linea entre O y S
            else if (pctC2H6 < 46)
            {
                return DuvalTriangleZone.S;
            }

            //Zona ND
            else if (pctC2H6 >= 46)
            {
                return DuvalTriangleZone.ND;
            }
            // Reachable only with NaN input, since the two previous checks cover every number.
            return DuvalTriangleZone.NotApplicable;
        }
        
        public static DuvalTriangleZone CheckLTFFR3Oils6Triangle(double pctH2, double pctCH4, double pctC2H6)
        {
            // The order matters: after PD, any methane up to 12 is taken as S before the ND and C
            // bands are tested.
            if (pctCH4 >= 2 && pctCH4 <= 15 && pctC2H6 <= 1)
            {
                return DuvalTriangleZone.PD;
            }
            
            //Linea desde O hasta S
            else if (pctCH4 <= 12)
            {
                return DuvalTriangleZone.S;
            }
            
            //Zona ND
            else if (pctC2H6 >= 24 && pctH2 > 9)
            {
                return DuvalTriangleZone.ND;
            }
            
            //Linea desde ND hasta C
            else if (pctC2H6 < 24 && pctCH4 > 12 && pctCH4 < 36)
            {
                return DuvalTriangleZone.ND;
            }
            
            //Zona C
            else if (pctC2H6 < 24 && pctCH4 >= 36)
            {
                return DuvalTriangleZone.C;
            }
           
            //Zona O
            else if (pctH2 <= 9 && pctC2H6 >= 24 && pctCH4 > 12)
            {
                return DuvalTriangleZone.O;
            }
            
            return DuvalTriangleZone.NotApplicable;
        }

        /// <summary>
        /// Checks an element in the LTF 5 Dimension mineral oil Duval triangle
        /// </summary>
        /// <param name="pctCH4">Percentage of methane</param>
        /// <param name="pctC2H4">Percentage or ethylene</param>
        /// <param name="pctC2H6">Percentage or ethane</param>
        /// <returns></returns>
        public static DuvalTriangleZone CheckLTFMineralOils5Triangle(double pctCH4, double pctC2H4, double pctC2H6)
        {
            // PD is checked first; the O and S bands below also cover C2H4 under 10, so the order
            // decides the zone.
            if (pctC2H4 <= 1 && pctC2H6 >= 2 && pctC2H6 <= 15)
            {
                return DuvalTriangleZone.PD;
            }
           
            //Zona O
            else if (pctC2H4 < 10 && pctC2H6 <= 15)
            {
                return DuvalTriangleZone.O;
            }
           
            else if (pctC2H4 < 10 && pctC2H6 >= 54)
            {
                return DuvalTriangleZone.O;
            }

            //Zona S
            else if (pctC2H4 < 10 && pctC2H6 > 15 && pctC2H6 < 54)
            {
                return DuvalTriangleZone.S;
            }

            else if (pctC2H6 <= 12 && pctC2H4 >= 10 && pctC2H4 <= 35)
            {
                return DuvalTriangleZone.T2;
            }

            //Zona C
            else if (pctC2H4 >= 10 && pctC2H4 < 49 && pctC2H6 > 12 && pctC2H6 < 30)
            {
                return DuvalTriangleZone.C;
            }
            else if (pctC2H4 >= 49 && pctC2H4 <= 70 && pctC2H6 > 14 && pctC2H6 < 30)
            {
                return DuvalTriangleZone.C;
            }

            //Zona T3
            else if (pctC2H4 >= 35)
            {
                return DuvalTriangleZone.T3;
            }

            //Zona ND
            else if (pctC2H4 >= 10 && pctC2H6 >= 30 && pctC2H4 <= 35)
            {
                return DuvalTriangleZone.ND;
            }
                        
            return DuvalTriangleZone.NotApplicable;
        }
        
        public static DuvalTriangleZone CheckLTFFR3Oils7Triangle(double pctCH4, double pctC2H4, double pctC2H6)
        {
            //Zona PD
            if (pctC2H4 < 1 && pctC2H6 <= 15)
            {
                return DuvalTriangleZone.PD;
            }
           
            else if (pctC2H4 <= 13 && pctC2H6 > 63)
            {
                return DuvalTriangleZone.S;
            }
           
            //Zona O que limtia con S
            else if (pctC2H4 <= 10 && pctC2H6 <= 63 && pctC2H6 > 15)
            {
                return DuvalTriangleZone.O;
            }
             
            //Zona O que limita con C y ND
            else if (pctC2H4 <= 10 && pctC2H6 <= 15 && pctC2H4 >= 1)
            {
                return DuvalTriangleZone.O;
            }

            //Zona C que limita con O y ND
            else if (pctC2H4 >= 10 && pctC2H6 <= 30 && pctC2H4 <= 35)
            {
                return DuvalTriangleZone.C;
            }
              
            //Zona T3 que limita con ND
            else if (pctC2H4 > 35)
            {
                return DuvalTriangleZone.T3;
            }

            //Zona ND
            else if (pctC2H4 > 10 && pctC2H6 > 30 && pctC2H4 <= 35 && pctC2H6 < 63)
            {
                return DuvalTriangleZone.ND;
            }
            
            else if (pctC2H4 > 13 && pctC2H4 <= 35 && pctC2H6 >= 63)
            {
                return DuvalTriangleZone.ND;
            }
                      
            return DuvalTriangleZone.NotApplicable;
        }

        /// <summary>
        /// Finds the centroid of the five point polygon weighted by the gas percentages and returns the zone that contains it.
        /// </summary>
        /// <param name="zoneInformations">Zones of the pentagon to check the centroid against</param>
        /// <param name="h2">Hydrogen value</param>
        /// <param name="ch4">Methane value</param>
        /// <param name="c2h2">Acetylene value</param>
        /// <param name="c2h4">Ethylene value</param>
        /// <param name="c2h6">Ethane value</param>
        /// <returns>The zone that contains the centroid</returns>
        public static DuvalTriangleZone FindCentroid(DuvalPentagonZone[] zoneInformations, double? h2, double? ch4, double? c2h2, double? c2h4, double? c2h6)
        {
            double x, y;
            Dictionary<int, double> weightScales = new Dictionary<int, double>();

            weightScales.Add(H2, h2.Value);
            weightScales.Add(C2H6, c2h6.Value);
            weightScales.Add(CH4, ch4.Value);
            weightScales.Add(C2H4, c2h4.Value);
            weightScales.Add(C2H2, c2h2.Value);//It will be used to weight the pentagon vertexes based on the pct values from the gas signature

            double[][] summits = new double[5][];//The pentagon's summits array: 0=H2, 1=C2H2, 2=C2H4, 3=CH4, 4=C2H6
            int x_ = 0, y_ = 1, z = 2;//summits' x,y,z index position
            double totalWeight = 0;//Weight totalizer

            //Calculates the scale for each weightScales keys
            foreach (int sourceIndex in weightScales.Keys)
            {
                double value = weightScales[sourceIndex];
                if (value == 0)
                {
                    //This prevents the area of the pentagon from collapsing to zero due to zero weighting
                    value = 0.1;
                }
                totalWeight += value;
            }

            int indexOrder = 2;
            int indexCos = 0;
            int indexSin = 1;

            foreach (int sourceIndex in weightScales.Keys)//Iterate the weightScales keys (hence, we will iterate "x" 5 times) 
            {
                double weight = weightScales[sourceIndex];
                if (weight == 0)
                {
                    //This prevents the area of the pentagon from collapsing to zero due to zero weighting
                    weight = 0.1;
                }
                // Share in percent, for example 10 out of a total of 50 gives 20.
                double weightValue = weight / totalWeight * 100.0;//Calculate the weight
                // The third column of a PentagonSummits row gives the position in summits, so
                // vertices come out in polygon order whatever the order of the keys.
                if (summits[(int)PentagonSummits[sourceIndex][indexOrder]] == null)
                {
                    summits[(int)PentagonSummits[sourceIndex][indexOrder]] = new double[3];
                }
                summits[(int)PentagonSummits[sourceIndex][indexOrder]][x_] = (weightValue * PentagonSummits[sourceIndex][indexCos]);
                summits[(int)PentagonSummits[sourceIndex][indexOrder]][y_] = (weightValue * PentagonSummits[sourceIndex][indexSin]);
                summits[(int)PentagonSummits[sourceIndex][indexOrder]][z] = (weightValue);
            }

            // Shoelace formula: half the sum of cross products gives the signed area of the
            // weighted pentagon.
            double area = 0;

            for (int i = 0; i < 5; i++)
            {
                int next = (i + 1) % 5;//Ex: (1)%5=1, (2)%5=2, (3)%5=3, (4)%5=4, (5)%5=0 (position 4 is the last one)
                area += (summits[i][x_] * summits[next][y_] - summits[next][x_] * summits[i][y_]);
            }

            area /= 2.0;

            x = 0;
            y = 0;
            int j = 0;
            double det = 0;

            for (int i = 0; i < 5; i++)
            {
                j = (i + 1) % 5;//Ex: (1)%5=1, (2)%5=2, (3)%5=3, (4)%5=4, (5)%5=0 (position 4 is the last one)
                det = summits[i][x_] * summits[j][y_] - summits[j][x_] * summits[i][y_];
                x += (summits[i][x_] + summits[j][x_]) * det;
                y += (summits[i][y_] + summits[j][y_]) * det;
            }

            // Centroid = sum((xi+xj)*cross) / (6*area). Because every weight is at least 0.1, the
            // area cannot be zero.
            x /= (6.0 * area);
            y /= (6.0 * area);

            bool isPointInsidePolygon = false;
            DuvalPentagonZone pentagon;

            //Validate if the sample is in a zone.
            for (int k = 0; k < zoneInformations.Length; k++)
            {
                pentagon = zoneInformations[k];
                // j begins at the last corner, so the first edge checked closes the polygon.
                j = pentagon.Corners - 1;

                for (int i = 0; i < pentagon.Corners; i++)
                {
                    if (pentagon.CoordinateY[i] < y && pentagon.CoordinateY[j] >= y ||
                        pentagon.CoordinateY[j] < y && pentagon.CoordinateY[i] >= y)
                    {
                        if (pentagon.CoordinateX[i] <= x || pentagon.CoordinateX[j] <= x)
                        {
                            isPointInsidePolygon ^= pentagon.CoordinateX[i] + (y - pentagon.CoordinateY[i]) / (pentagon.CoordinateY[j] - pentagon.CoordinateY[i]) * (pentagon.CoordinateX[j] - pentagon.CoordinateX[i]) < x;
                        }
                    }
                    j = i;
                }

                // A zone that does not hold the point crosses the ray an even number of times, so
                // the flag is false again when the next zone starts. The first zone found with the
                // flag set is returned.
                if (isPointInsidePolygon)
                {
                    return zoneInformations[k].Name;
                }
            }
            return DuvalTriangleZone.NotApplicable;
        }

        private static double[][] PentagonSummits
        {
            get
            {
                // Lazily built once per thread, so no thread reads a table another is still
                // filling.
                if (pentagonSummits == null)//Lazy loaded: Initializes the pentagon's summits table (first one is at 90°, next 4 at an angle difference of 72° each)
                {
                    pentagonSummits = new double[5][];
                    int indexCos = 0;//cosine index
                    int indexSin = 1;//sine index
                    int indexOrder = 2;//polygon order index
                    pentagonSummits[H2] = new double[3];
                    // The rows are indexed by the gas constants: H2 at 90°, C2H2 at 18°, C2H4 at
                    // -54°, CH4 at 234°, C2H6 at 162°.
                    pentagonSummits[H2][indexCos] = Math.Cos(Math.PI / 2);//90° * (2π /360) = π/2
                    pentagonSummits[H2][indexSin] = Math.Sin(Math.PI / 2);//90° * (2π /360) = π/2
                    pentagonSummits[H2][indexOrder] = 0;

                    pentagonSummits[C2H2] = new double[3];
                    pentagonSummits[C2H2][indexCos] = Math.Cos(18 * (Math.PI / 180));//°=18  * (2π/360) = 0.314159265358979
                    pentagonSummits[C2H2][indexSin] = Math.Sin(18 * (Math.PI / 180));//°=18  * (2π/360) = 0.314159265358979
                    pentagonSummits[C2H2][indexOrder] = 1;

                    pentagonSummits[C2H4] = new double[3];
                    pentagonSummits[C2H4][indexCos] = Math.Cos(54 * (Math.PI / 180));//°=54  * (2π/360) = 0.942477796076938;
                    pentagonSummits[C2H4][indexSin] = -Math.Sin(54 * (Math.PI / 180));//°=54  * (2π/360) = 0.942477796076938;
                    pentagonSummits[C2H4][indexOrder] = 2;

                    pentagonSummits[CH4] = new double[3];
                    pentagonSummits[CH4][indexCos] = -Math.Cos(54 * (Math.PI / 180));
                    pentagonSummits[CH4][indexSin] = -Math.Sin(54 * (Math.PI / 180));
                    pentagonSummits[CH4][indexOrder] = 3;

                    pentagonSummits[C2H6] = new double[3];
                    pentagonSummits[C2H6][indexCos] = -Math.Cos(-18 * (Math.PI / 180));
                    pentagonSummits[C2H6][indexSin] = Math.Sin(18 * (Math.PI / 180));
                    pentagonSummits[C2H6][indexOrder] = 4;
                }
                return pentagonSummits;
            }
        }
    }
}
