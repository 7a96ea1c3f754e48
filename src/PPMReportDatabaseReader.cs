/*
 * Reads transformers and their gas analyses from an Access database through ODBC and Dapper.
 * ConnectToDatabase must run first: it finds the database path in the registry and stores it in
 * _ppmReportDbPath, which GetAssets and GetSamples put into their connection strings. It returns
 * null on success and otherwise a status string or an exception message. GetSamples takes an asset
 * returned by GetAssets and uses its Name and EquipmentType as the query keys.
 */
using Dapper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.IO;
using System.Linq;

namespace BrimeVik;

public class QuatavexAsset
{
    /// <summary>
    /// Returned by ToString, so formatting an asset as a string yields this name.
    /// </summary>
    public string Name { get; set; }

    public string EquipmentType { get; set; }

    public string Substation { get; set; }

    public string Manufacturer { get; set; }

    public string Model { get; set; }

    public string SerialNumber { get; set; }

    public int? YearOfManufacturer { get; set; }

    public double? KVA {  get; set; }

    public double? MVA { get; set; }

    public string Designation {  get; set; }

    public override string ToString()
    {
        return Name;
    }

}

public class QuatavexSample
{
    /// <summary>
    /// These hold the values as they were set; the THCG, TDG and TDCG properties scale them when
    /// read.
    /// </summary>
    private double? tdg;
    private double? tdcg;
    private double? thcg;

    public int Id { get; set; }

    public DateTime? SampledDate { get; set; }

    public double? OilTemperature { get; set; }

    public double? H2 { get; set; }

    public double? CH4 { get; set; }

    public double? C2H2 { get; set; }

    public double? C2H4 { get; set; }

    public double? C2H6 { get; set; }

    public double? CO { get; set; }

    public double? CO2 { get; set; }

    public double? O2 { get; set; }

    public double? N2 { get; set; }

    /// <summary>
    /// Each getter returns the stored value times 10000, so a stored 0.05 reads as 500 and null
    /// stays null. Assigning a property the result of its own getter multiplies it again.
    /// </summary>
    public double? THCG { get => thcg * 10000; set => thcg = value; }
    public double? TDG { get => tdg * 10000; set => tdg = value; }
    public double? TDCG { get => tdcg * 10000; set => tdcg = value; }


}

public class PPMReportDatabaseReader
{
    private string _ppmReportDbPath;

    public PPMReportDatabaseReader()
    {

    }

    public string ConnectToDatabase()
    {
        return FindDatabase();
    }

    public List<QuatavexAsset> GetAssets()
    {
        List<QuatavexAsset> assets = [];
        // Each call opens its own connection. Without a prior successful ConnectToDatabase no file
        // path follows Dbq.
        using(OdbcConnection connection = new("Driver={Microsoft Access Driver (*.mdb, *.accdb)};Dbq=" + _ppmReportDbPath))
        {
            assets = connection.Query<QuatavexAsset>("SELECT TRANSFORMER_NAME AS Name, TYPE AS EquipmentType," +
                "LOCATION AS Substation, MANUFACTURER, MODEL, SERIAL_NUMBER AS SerialNumber, MANUFACTURE_YEAR AS YearOfManufacturer, KVA, MVA, DESIGNATION FROM Transformers").ToList();
        }

        // Drops a fixed set of transformer names and sorts the remaining assets by name.
        return assets.Where(x => x.Name != "02-001122A" &&
                x.Name != "02-001122B" &&
                x.Name != "02-001144B" && 
                x.Name != "02-002244A" && 
                x.Name != "02-002244B" && 
                x.Name != "02-003322A" &&   
                x.Name != "02-003322B" && 
                x.Name != "02-004433A" && 
                x.Name != "02-004433B" && 
                x.Name != "02-005544A" && 
                x.Name != "02-005544B" && 
                x.Name != "03-001234A" &&
                x.Name != "03-001234A" &&
                x.Name != "03-001234B").OrderBy(o => o.Name).ToList();
    }

    public List<QuatavexSample> GetSamples(QuatavexAsset asset)
    {
        List<QuatavexSample> samples = [];
        using (OdbcConnection connection = new("Driver={Microsoft Access Driver (*.mdb, *.accdb)};Dbq=" + _ppmReportDbPath))
        {
            // The Concentration_n columns do not follow the property order: index 2 is CO and 6 is
            // C2H2. The LEFT JOIN keeps analyses that have no Results row, leaving their gas
            // values null. ODBC binds the ? markers by position, so TransformerId must stay before
            // TransformerType. Sorting puts the newest samples first and null dates last.
            samples = connection.Query<QuatavexSample>(
                "SELECT a.Analysis_Id AS Id, a.Sampling_Date AS SampledDate, a.OIL_TEMPERATURE AS OilTemperature, " +
                "r.Concentration_0 AS H2, r.Concentration_1 AS CH4, r.Concentration_2 AS CO, r.Concentration_3 AS CO2, r.Concentration_4 AS C2H4, r.Concentration_5 AS C2H6, r.Concentration_6 AS C2H2, r.Concentration_7 AS O2, r.Concentration_8 AS N2, r.TCG_Equivalent AS THCG, r.TDG, r.TDCG FROM" +
                " Analysis a LEFT JOIN Results r ON a.Analysis_Id = r.Analysis_Id WHERE Transformer_Id = ? AND Transformer_Type = ?",
                new
                {
                    TransformerId = new DbString() { Value = asset.Name, Length = 255, IsAnsi = true },
                    TransformerType = new DbString() { Value = asset.EquipmentType, Length = 255, IsAnsi = true }
                })
                .OrderByDescending(o => o.SampledDate).ToList();
        }
        return samples;
    }


    /// <summary>
    /// Returns null once the path is stored and the file exists, otherwise one of two status
    /// strings or an exception message.
    /// </summary>
    private string FindDatabase()
    {
        //get the database
        //Morgan Schaffer Systems/PPMreport/Database File: Should contain database file
        try
        {
            RegistryKey key = null;

            try
            {
                // The current user hive is checked before the local machine hive, so a per-user
                // entry takes precedence.
                key = GetRegistryKey(RegistryHive.CurrentUser, @"SOFTWARE\Morgan Schaffer Systems\PPMreport");

                if(key == null)
                {
                    key = GetRegistryKey(RegistryHive.LocalMachine, @"SOFTWARE\Morgan Schaffer Systems\PPMreport");
                }
            }
            catch (Exception)
            {
                // Any failure while opening either hive is reported as not installed.
                return "PPMReportNotInstalled";
            }
            
            if (key != null)
            { 
                var dbFile = key.GetValue("Database File");
                // The key returned by GetRegistryKey is owned here and is disposed as soon as the
                // value has been read.
                key.Dispose();
                if(dbFile == null)
                {
                    return "PPMReportNotInstalled";
                }
                else
                {
                    // The path is stored before the existence check, so it stays set even when
                    // "PPMReportDBNotExist" is returned.
                    _ppmReportDbPath = dbFile.ToString();

                    if(!File.Exists(_ppmReportDbPath))
                    {
                        return "PPMReportDBNotExist";
                    }
                }
            }
            else
            {
                return "PPMReportNotInstalled";
            }

        }
        catch(Exception ex)
        {
            // Failures outside the inner lookup, such as in GetValue or File.Exists, return the
            // exception text instead of a status string.
            return ex.Message;
        }

        return null;
    }

    /// <summary>
    /// Tries the 32-bit registry view first, then the 64-bit view, and returns the first subkey
    /// found or null. The key is opened read-only and the caller must dispose it.
    /// </summary>
    public static RegistryKey GetRegistryKey(RegistryHive hive, string subKey)
    {
        RegistryKey resultKey = GetRegistrySubKey(RegistryKey.OpenBaseKey(hive, RegistryView.Registry32), subKey);
        if (resultKey == null)
            resultKey = GetRegistrySubKey(RegistryKey.OpenBaseKey(hive, RegistryView.Registry64), subKey);

        return resultKey;
    }

    private static RegistryKey GetRegistrySubKey(RegistryKey hiveKey, string subKey)
    {
        RegistryKey resultKey = null;

        if (hiveKey != null)
        {
            RegistryKey k = hiveKey.OpenSubKey(subKey);
            // The base key is disposed once the subkey has been opened; the subkey returned to the
            // caller remains open.
            hiveKey.Dispose();
            if (k != null)
                resultKey = k;
        }

        return resultKey;
    }
}
