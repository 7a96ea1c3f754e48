/*
 * Drives a WPF window for dissolved-gas analysis of equipment samples read from a database: it
 * fills the equipment list, loads an asset's samples into three list views and a ScottPlot chart,
 * and diagnoses each sample with several interpretation methods. Choosing an asset runs
 * OnNewEquipment, then CreateModel, which builds fresh per-gas point collections, then
 * FetchSamples, which computes variations and gassing rates and queues AddItem for each sample.
 * AddItem diagnoses, displays and plots each sample. The transformer type, oil type and analysis
 * method selections are read by CalculateDiagnostic each time it runs, so changing any of them
 * rediagnoses every loaded sample. All visible text comes from GetString, which looks up a
 * language file loaded by LoadResources only after its embedded SHA-1 hash is checked, falling
 * back to built-in defaults.
 */
using AdonisUI.Controls;
using ScottPlot;
using ScottPlot.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;
using MessageBox = AdonisUI.Controls.MessageBox;
using MessageBoxImage = AdonisUI.Controls.MessageBoxImage;

namespace BrimeVik
{
    public partial class MainWindow : AdonisWindow
    {        
        /// <summary>
        /// Starts true and is flipped by ChangeTheme after the colour scheme is swapped;
        /// SetResources also reads it so the theme label matches the scheme after a language
        /// change.
        /// </summary>
        private bool _isDark = true;
        /// <summary>
        /// Set once in the constructor from the entry assembly's file version attribute and shown
        /// both in the window label and in the information dialog.
        /// </summary>
        private string _fileVersion;
        /// <summary>
        /// The "Resources" folder beside the entry assembly; language discovery in the constructor
        /// and LoadResources both read "&lt;lang&gt;.xml" files from it.
        /// </summary>
        private string resourceDir;
        /// <summary>
        /// Names of the language files whose hash matched, as file names without extension; the
        /// saved language is loaded only if it appears here.
        /// </summary>
        List<string> languages = new List<string>();
        /// <summary>
        /// Maps a resource id to its translated text for the current language; while empty, every
        /// GetString call returns its default.
        /// </summary>
        Dictionary<string, string> resources = new Dictionary<string, string>();
        /// <summary>
        /// Guard raised while the constructor fills and selects controls, so selection handlers
        /// that fire during that setup return without acting.
        /// </summary>
        private bool disableEvents;
        private PPMReportDatabaseReader dbReader;
        /// <summary>
        /// Receives every per-gas point collection that CreateModel creates.
        /// </summary>
        private List<Collection<DateValue>> seriesColl = new List<Collection<DateValue>>();
        /// <summary>
        /// Samples of the selected asset in the order the database reader returns them; the
        /// variation and rate calculations depend on that order because they compare neighbours by
        /// index.
        /// </summary>
        ObservableCollection<Sample> samples = new ObservableCollection<Sample>();
        /// <summary>
        /// Shared engine for all diagnostic methods; CalculateDiagnostic passes it gas values and
        /// the current combo box choices.
        /// </summary>
        Diagnostic diagnosticTool = new Diagnostic();

        public MainWindow()
        {
            InitializeComponent();

            // Throws if the entry assembly has no file version attribute, since GetCustomAttribute
            // then returns null.
            _fileVersion =  Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyFileVersionAttribute>().Version;
            lblVersion.Content = _fileVersion;

            // Makes every FrameworkElement default to the user's culture, so WPF bindings format
            // numbers and dates that way instead of with the framework's default language.
            FrameworkElement.LanguageProperty.OverrideMetadata(
           typeof(FrameworkElement), new FrameworkPropertyMetadata(
                   XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            // Raised before the language list is filled and selected, so OnNewLanguage does not
            // reload or save while setting up.
            disableEvents = true;

            resourceDir = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Resources");
            String savedLang = BrimeVik.Properties.Settings.Default.Language;

            // Without the folder no language is offered and all text stays on the built-in
            // defaults.
            if (Directory.Exists(resourceDir))
            {
                // A file is offered as a language only if its "hash" processing instruction equals
                // the SHA-1 of its Root element, so an edited or unsigned file is skipped.
                foreach (string file in Directory.GetFiles(resourceDir, "*.xml"))
                {
                    string knownHash = null;
                    string actualHash = null;

                    using (var reader = XmlReader.Create(file))
                    {
                        // Stops once Root has been hashed, so the hash instruction is only seen if
                        // it comes before Root in the file.
                        while (reader.Read() && actualHash == null)
                        {
                            if (reader.NodeType == XmlNodeType.ProcessingInstruction && reader.Name == "hash")
                            {
                                // Trimmed so whitespace inside the processing instruction does not
                                // break the comparison.
                                knownHash = reader.Value.Trim();
                            }
                            else if (reader.NodeType == XmlNodeType.Element && reader.Name == "Root")
                            {
                                using (var sha1 = System.Security.Cryptography.SHA1.Create())
                                {
                                    // ReadOuterXml takes the whole Root element as markup text,
                                    // which is then hashed as UTF-8 bytes.
                                    string xml = reader.ReadOuterXml();
                                    byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(xml));
                                    StringBuilder sb = new StringBuilder();
                                    // BitConverter gives dash-separated uppercase hex, so removing
                                    // the dashes leaves 40 uppercase characters for the 20-byte
                                    // SHA-1 value.
                                    actualHash = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                        }
                        reader.Close();
                    }

                    // The ordinal string comparison is case-sensitive, so a stored hash written in
                    // lowercase hex never matches; a file with no instruction leaves knownHash
                    // null and is rejected.
                    if (knownHash == actualHash && knownHash != null)
                    {
                        var name = Path.GetFileNameWithoutExtension(file);
                        languages.Add(name); 
                        langType.Items.Add(name);
                    }
                }
            }

            // A saved language that failed the hash check, or no longer exists, is ignored and the
            // defaults are used.
            if (!String.IsNullOrEmpty(savedLang) && languages.Contains(savedLang))
            {
                LoadResources(savedLang);
            }

            // Set while disableEvents is still true, so this selection neither reloads resources
            // nor writes the setting again.
            langType.SelectedItem = savedLang;

            // Bindings declared in the window resolve against this object's public properties.
            this.DataContext = this;
            this.WindowState = WindowState.Maximized;
            disableEvents = false;
            chart.Plot.ShowLegend(Edge.Right);

            // Runs after resources are loaded; at this point there are no samples and no plot
            // model, so only labels, headers and combo box items change.
            SetResources();

            try
            {
                dbReader = new PPMReportDatabaseReader();
                // Returns null on success; otherwise the returned id serves both as resource key
                // and as fallback message text.
                string errorId = dbReader.ConnectToDatabase();

                if (errorId != null)
                {
                    ShowError(GetString("Error", "Error"), GetString(errorId, errorId));
                }
                else
                {
                    // Items are the asset objects themselves; OnNewEquipment and the export
                    // handlers cast the selection back to QuatavexAsset.
                    foreach (var item in dbReader.GetAssets())
                    {
                        cbEquipment.Items.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while connecting or listing assets is shown with its message, and
                // the window stays open with an empty equipment list.
                ShowError(GetString("Error", "Error"), ex.Message);
            }

        }

        /// <summary>
        /// Rebuilt by CreateModel for every selected asset; each series carries a SeriesId that
        /// matches a gas checkbox name and a resource id.
        /// </summary>
        public PlotModel QuatavexDataModel { get; set; }

        /// <summary>
        /// Point collections shared with the plot model's series; AddSampleToChart appends to them,
        /// and InvalidatePlot reads them through the series.
        /// </summary>
        public Collection<DateValue> H2 { get; set; }
        public Collection<DateValue> CH4 { get; set; }
        public Collection<DateValue> C2H2 { get; set; }
        public Collection<DateValue> C2H4 { get; set; }
        public Collection<DateValue> C2H6 { get; set; }
        public Collection<DateValue> O2 { get; set; }
        public Collection<DateValue> N2 { get; set; }
        public Collection<DateValue> CO { get; set; }
        public Collection<DateValue> CO2 { get; set; }
        public Collection<DateValue> TDG { get; set; }
        public Collection<DateValue> TDCG { get; set; }
        public Collection<DateValue> THCG { get; set; }
        public Collection<DateValue> OilTemp { get; set; }


        /// <summary>
        /// Does nothing until samples are loaded, because diagnostics only need redoing when there
        /// is something to rediagnose.
        /// </summary>
        private void OnNewEquipmentType(object sender, SelectionChangedEventArgs e)
        {
            if (!disableEvents && samples != null && samples.Count > 0)
            {
                int type = cbTransformerType.SelectedIndex;
                // The analysis method list is only meaningful for transformer type index 2, the
                // one OnNewEquipment picks for "LTC" assets.
                cbAnalysisMethod.IsEnabled = false;
                if (type == 2) cbAnalysisMethod.IsEnabled = true;
                SetExtendedMethodHeader();
                foreach (var sample in samples)
                {
                    // Every diagnosis reads the transformer type, so each loaded sample is
                    // rediagnosed when it changes.
                    CalculateDiagnostic(sample);
                }
            } 
        }

        private void OnNewOilType(object sender, SelectionChangedEventArgs e)
        {
            if (!disableEvents && samples != null && samples.Count > 0)
            {
                // The combo box index is cast straight to DuvalOilType, so item order in the list
                // must match the enum order.
                DuvalOilType type = (DuvalOilType)cbOilType.SelectedIndex;

                foreach (var column in ((GridView)diagView.View).Columns)
                {
                    var header = column.HeaderStringFormat;
                    // HeaderStringFormat keeps the column's fixed key while Header holds
                    // translated text, so the key survives repeated relabelling.
                    if (header == "DuvalTriangle2")
                    {
                        // FR3 oil takes the DuvalTriangle6 and DuvalTriangle7 labels for the two
                        // extra triangle columns; any other oil takes DuvalTriangle4 and
                        // DuvalTriangle5.
                        if (type == DuvalOilType.FR3)
                        {
                            column.Header = GetString("DuvalTriangle6", "DuvalTriangle6");
                        } else
                        {
                            column.Header = GetString("DuvalTriangle4", "DuvalTriangle4");
                        }
                    } else if (header == "DuvalTriangle3")
                    {
                        if (type == DuvalOilType.FR3)
                        {
                            column.Header = GetString("DuvalTriangle7", "DuvalTriangle7");
                        }
                        else
                        {
                            column.Header = GetString("DuvalTriangle5", "DuvalTriangle5");
                        }
                    }
                }

                foreach (var sample in samples)
                {
                    // Oil type feeds the Duval zone and pentagon calls, so every sample is
                    // rediagnosed.
                    CalculateDiagnostic(sample);
                }
            }
        }

        //Event handlers
        private void OnNewEquipment(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, including one that is not a QuatavexAsset, shows an error and
            // disables the exports.
            QuatavexAsset asset = cbEquipment.SelectedItem as QuatavexAsset;

            if (asset != null)
            {
                // Switches back to the first tab before the new asset's data arrives.
                tabControl1.SelectedIndex = 0;
                tbModel.Text = asset.Model;
                // Null-conditional calls leave the text box empty when the asset has no value.
                tbMVA.Text = asset.MVA?.ToString();
                tbKVA.Text = asset.KVA?.ToString();
                tbYear.Text = asset.YearOfManufacturer?.ToString();
                tbDesignation.Text = asset.Designation;
                tbSN.Text = asset.SerialNumber;
                tbManufacturer.Text = asset.Manufacturer;
                tbSubstation.Text = asset.Substation;
                // Every newly chosen asset starts with oil type index 1, which SetResources labels
                // "Mineral".
                cbOilType.SelectedIndex = 1;
                // ToUpper makes the match case-insensitive: "trn" gives index 1, "ltc" gives index
                // 2, and any other type falls to index 0.
                switch (asset.EquipmentType.ToUpper())
                {



                    case "TRN":
                        {
                            cbTransformerType.SelectedIndex = 1;
                        }
                        break;
                    case "LTC":
                        {
                            cbTransformerType.SelectedIndex = 2;
                        }
                        break;
                    default:
                        {
                            cbTransformerType.SelectedIndex = 0;
                        }
                        break;
                }

                // A new model replaces the gas collections, so points from the previously selected
                // asset are not carried over.
                QuatavexDataModel = CreateModel();
                QuatavexDataModel.Title = asset.Name;
                // Must follow CreateModel, because the queued AddItem calls append chart points to
                // the collections CreateModel just created.
                FetchSamples();
                btExport.IsEnabled = true;
                btExportChart.IsEnabled = true;
                cbTransformerType.IsEnabled = true;
                cbOilType.IsEnabled = true;
                tabControl1.IsEnabled = true;
                cbAnalysisMethod.IsEnabled = false;
                // Same rule as OnNewEquipmentType: the analysis method is editable only for
                // transformer type index 2.
                if (cbTransformerType.SelectedIndex == 2) cbAnalysisMethod.IsEnabled = true;
                SetExtendedMethodHeader();
            }
            else
            {
                ShowError(GetString("Error", "Error"), GetString("NoEquipment", "No Equipment Selected"));
                btExport.IsEnabled = false;
                btExportChart.IsEnabled = false;
            }
        }

        private void ChangeTheme(object sender, RoutedEventArgs e)
        {
            // Applies the opposite of the current scheme to the application resources, then flips
            // the flag, so _isDark always describes the scheme now shown.
            AdonisUI.ResourceLocator.SetColorScheme(Application.Current.Resources,
                _isDark ? AdonisUI.ResourceLocator.LightColorScheme : AdonisUI.ResourceLocator.DarkColorScheme);
            _isDark = !_isDark;
            lblTheme.Content = _isDark ? GetString("Dark", "Dark") : GetString("Light", "Light");
        }

        //Event handlers
        private void GetAppInfo(object sender, RoutedEventArgs e)
        {
            // Builds the information box from localized strings, the file version and the current
            // year.
            var dialog = new MessageBoxModel
            {
                Caption = GetString("Information", "Information"),
                Text = $@"BrimeVik{Environment.NewLine}{GetString("SimpleTool", "A simple diagnostic tool")}{Environment.NewLine}{Environment.NewLine}{GetString("Version", "Version")}: {_fileVersion}{Environment.NewLine}{GetString("Copyright", "Copyright (C)")} 2020-{DateTime.Now.Year} {GetString("TalroBex", "by TalroBex. All rights reserved.")}",
                Icon = MessageBoxImage.Information,
                Buttons = new List<IMessageBoxButtonModel> { MessageBoxButtons.Ok() }   
            };
            MessageBox.Show(dialog);            
        }

        //Event handlers
        private void OnNewLanguage(object sender, SelectionChangedEventArgs e)
        {
            // Ignores events raised during start-up and selections that do not add exactly one
            // item.
            if (!disableEvents && e.AddedItems.Count == 1)
            {
                // Resources must be loaded before SetResources, because SetResources reads every
                // label from the new dictionary.
                LoadResources(e.AddedItems[0] as string);
                SetResources();
                // Saved, so the next start loads the language chosen here.
                BrimeVik.Properties.Settings.Default.Language = e.AddedItems[0] as string;
                BrimeVik.Properties.Settings.Default.Save();
            }
        }

        //Event handlers
        private void OnExportSamples(object sender, RoutedEventArgs e)
        {
            // The culture's list separator is used so fields do not clash with culture-formatted
            // numbers; AppendValue reads the same separator.
            string sep = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator;

            try
            {
                QuatavexAsset asset = cbEquipment.SelectedItem as QuatavexAsset;

                // Requires both a selected asset and at least one sample; otherwise the user is
                // told there is no data and no dialog opens.
                if (asset != null && samples.Count > 0)
                {
                    var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                    saveFileDialog.Filter = GetString("CSV", "Comma Separated Values|*.csv");
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    saveFileDialog.FileName = asset.Name;

                    // ShowDialog returns a nullable bool that is true only when the user confirms
                    // a file name.
                    if ((bool)saveFileDialog.ShowDialog())
                    {
                        StringBuilder builder = new StringBuilder();

                        // The 25 headers must stay in the same order as the 25 values written for
                        // each sample below; AppendHeader translates each name.
                        AppendHeader(builder, "Date", sep);
                        AppendHeader(builder, "H2", sep);
                        AppendHeader(builder, "CH4", sep);
                        AppendHeader(builder, "C2H2", sep);
                        AppendHeader(builder, "C2H4", sep);
                        AppendHeader(builder, "C2H6", sep);
                        AppendHeader(builder, "O2", sep);
                        AppendHeader(builder, "N2", sep);
                        AppendHeader(builder, "CO", sep);
                        AppendHeader(builder, "CO2", sep);
                        AppendHeader(builder, "TDG", sep);
                        AppendHeader(builder, "TDCG", sep);
                        AppendHeader(builder, "THCG", sep);
                        AppendHeader(builder, "OilTemp", sep);
                        AppendHeader(builder, "DuvalTriangle", sep);
                        AppendHeader(builder, "DuvalTriangle2", sep);
                        AppendHeader(builder, "DuvalTriangle3", sep);
                        AppendHeader(builder, "DuvalPentagon", sep);
                        AppendHeader(builder, "Rogers", sep);
                        AppendHeader(builder, "IEC60599", sep);
                        AppendHeader(builder, "Doernenburg", sep);
                        AppendHeader(builder, "Keygas", sep);
                        AppendHeader(builder, "IEEECond", sep);
                        AppendHeader(builder, "ExtDiagCond", sep);
                        // The last header passes a null separator, so the header line has no
                        // trailing separator.
                        AppendHeader(builder, "ExtDiagDetails", null);
                        builder.AppendLine();

                        foreach (var sample in samples)
                        {
                            // The date is written with the current culture's default DateTime
                            // format.
                            builder.Append(sample.SampledDate.ToString());
                            builder.Append(sep);
                            // The double? overload writes numbers unquoted, while the string
                            // overload used for the fault texts quotes them.
                            AppendValue(builder, sample.H2);
                            AppendValue(builder, sample.CH4);
                            AppendValue(builder, sample.C2H2);
                            AppendValue(builder, sample.C2H4);
                            AppendValue(builder, sample.C2H6);
                            AppendValue(builder, sample.O2);
                            AppendValue(builder, sample.N2);
                            AppendValue(builder, sample.CO);
                            AppendValue(builder, sample.CO2);
                            AppendValue(builder, sample.TDG);
                            AppendValue(builder, sample.TDCG);
                            AppendValue(builder, sample.THCG);
                            AppendValue(builder, sample.TopOilTemperature);
                            AppendValue(builder, sample.DuvalTriangleFault);
                            AppendValue(builder, sample.DuvalTriangle2Fault);
                            AppendValue(builder, sample.DuvalTriangle3Fault);
                            AppendValue(builder, sample.DuvalPentagonFault);
                            AppendValue(builder, sample.RogersGasRatiosFault);
                            AppendValue(builder, sample.IEC60599GasRatiosFault);
                            AppendValue(builder, sample.DoernenburgFault);
                            AppendValue(builder, sample.KeyGasFault);
                            AppendValue(builder, sample.IEEEConditionFault);
                            AppendValue(builder, sample.ExtendedDiagConditionFault);
                            AppendValue(builder, sample.ExtendedDiagDetails);
                            builder.AppendLine();
                        }

                        // File.WriteAllText with Encoding.UTF8 writes a byte order mark and
                        // overwrites any existing file of that name.
                        File.WriteAllText(saveFileDialog.FileName, builder.ToString(), Encoding.UTF8);
                    }
                }
                else
                {
                    ShowError(GetString("NoData", "No Data"), GetString("NoSample", "There is no available sample from a Calisto."));
                }
            }
            catch (UnauthorizedAccessException ua)
            {
                // The three file-system errors map to specific localized messages; any other
                // exception gets the generic message.
                ShowError(GetString("Error", "Error"), GetString("AccessDenied", "Verify that you have access to write a file to the specified directory."));
            }
            catch (PathTooLongException pe)
            {
                ShowError(GetString("Error", "Error"), GetString("PathTooLong", "The full path is too long. Try to change the location of the file."));
            }
            catch (DirectoryNotFoundException de)
            {
                ShowError(GetString("Error", "Error"), GetString("MissingDir", "The directory does not exist."));
            }
            catch
            {
                ShowError(GetString("Error", "Error"), GetString("UnkErrOcc", "An unknown error ocurred. Try again."));
            }
        }

        //Event handlers
        private void OnExportChartToPdf(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no asset selected the handler returns without any message.
                QuatavexAsset asset = cbEquipment.SelectedItem as QuatavexAsset;

                if (asset != null)
                {
                    var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                    saveFileDialog.Filter = "PNG|*.png";
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    saveFileDialog.FileName = asset.Name;

                    if ((bool)saveFileDialog.ShowDialog())
                    {
                        // Writes a 1000 by 600 pixel PNG of the plot as it now stands, so series
                        // hidden by unchecked boxes are left out.
                        chart.Plot.SavePng(saveFileDialog.FileName, 1000, 600);
                    }
                }
            }
            catch (UnauthorizedAccessException ua)
            {
                ShowError(GetString("Error", "Error"), GetString("AccessDenied", "Verify that you have access to write a file to the specified directory."));
            }
            catch (PathTooLongException pe)
            {
                ShowError(GetString("Error", "Error"), GetString("PathTooLong", "The full path is too long. Try to change the location of the file."));
            }
            catch (DirectoryNotFoundException de)
            {
                ShowError(GetString("Error", "Error"), GetString("MissingDir", "The directory does not exist."));
            }
            catch
            {
                ShowError(GetString("Error", "Error"), GetString("UnkErrOcc", "An unknown error ocurred. Try again."));
            }
        }

        //Event handlers
        private void OnGasChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Acts only while the tab at index 3 is selected and start-up is over.
                if (!disableEvents && tabControl1.SelectedIndex == 3)
                {
                    // Strips the two-letter prefix from the checkbox name, so "cbH2" becomes "H2",
                    // which must equal the SeriesId given in CreateModel.
                    var cbname = ((CheckBox)sender).Name.Remove(0, 2);

                    // First throws when no series has that id, and the model is null before any
                    // asset is chosen; the empty catch swallows both, leaving the chart unchanged.
                    QuatavexDataModel.Series.First(x => x.SeriesId == cbname).IsVisible = ((CheckBox)sender).IsChecked.Value;
                    InvalidatePlot();
                }
            }
            catch { }
        }

        private void InvalidatePlot()
        {
            // Redraws from scratch: every visible series is added again from its current points,
            // so repeated calls never duplicate plots.
            chart.Plot.Clear();
            // The cast holds because CreateSeries only ever adds IDLineSeries to the model.
            foreach (IDLineSeries series in QuatavexDataModel.Series)
            {
                if (series.IsVisible)
                {
                    // The date and value arrays are built from the same point list, so index i of
                    // each belongs to the same point.
                    var x = series.Points.Select(x => x.Date).ToArray();
                    var y = series.Points.Select(x => x.Value).ToArray();
                    chart.Plot.Add.Scatter(x, y, series.Color).LegendText = series.Title;
                }
            }

            chart.Plot.Axes.Title.Label.Text = QuatavexDataModel.Title;
            // The bottom axis shows dates because the scatter X values are DateTime.
            chart.Plot.Axes.DateTimeTicksBottom();
            chart.Refresh();
        }

        private void FetchSamples()
        {
            QuatavexAsset asset = cbEquipment.SelectedItem as QuatavexAsset;

            if (asset != null)
            {
                // The sample list and all three list views are emptied first so rows from the
                // previous asset do not mix with the new ones.
                samples.Clear();
                sampleView.Items.Clear();
                diagView.Items.Clear();
                diagViewExtended.Items.Clear();
                List<QuatavexSample> mSamples = dbReader.GetSamples(asset);
                foreach (var item in mSamples)
                {
                    Sample s = new Sample(item);
                    samples.Add(s);
                    // Age is the sample year minus the manufacture year, for example 25 when they
                    // are 25 apart, and null when the manufacture year is unknown.
                    s.AgeTRN = asset.YearOfManufacturer.HasValue ? s.SampledDate.Year - asset.YearOfManufacturer.Value : (double?)null;
                }
                // Must run once the whole list is built, since each sample's variation and rate
                // need its neighbours and earlier samples.
                CalculateExtendedInfoForSampleList();

                foreach (var sample in samples)
                {
                    // Each AddItem is queued on the dispatcher, so rows appear after this handler
                    // returns; the foreach variable is a fresh one each pass, so each call gets
                    // its own sample.
                    Dispatcher.BeginInvoke(() => AddItem(sample));
                }
            }
            else
            {
                ShowError(GetString("Error", "Error"), GetString("NoEquipment", "No Equipment Selected"));
            }
        }

        /// <summary>
        /// All error reports in the window go through this one modal AdonisUI message box with an
        /// OK button.
        /// </summary>
        private void ShowError(string caption, string msg)
        {
            var dialog = new MessageBoxModel
            {
                Caption = caption,
                Text = msg,
                Icon = MessageBoxImage.Error,
                Buttons = new List<IMessageBoxButtonModel> { MessageBoxButtons.Ok() }   
            };
            MessageBox.Show(dialog);
        }

        private void SetResources()
        {
            btExportText.Content = GetString("ExportSamples", "Export Samples");
            btExportChartText.Content = GetString("ExportChart", "Export Chart to PDF");
            lbTransChars.Header = GetString("TransChar", "Transformer Characteristics");
            lbTransType.Content = GetString("TransType", "Transformer Type:");
            lbOilType.Content = GetString("OilType", "Oil Type:");
            lbAnalysisMethod.Content = GetString("AnalysisMethod", "Analysis Method:");
            tbTrends2.Content = GetString("Trends", "Trends");
            tbSamples2.Content = GetString("Samples", "Samples");
            tbDiag.Content = GetString("Diagnostics", "Diagnostics");
            tbDiagExt.Content = GetString("ExtendedDiagnostics", "Extended Diagnostics");
            gbGas.Header = GetString("DGAGases", "DGA Gases");
            lbLang.Text = GetString("Language", "Language:");
            lbSampleCountTxt.Text = GetString("TotalSpl", " | Total number of samples:");
            lblTheme.Content = _isDark ? GetString("Dark", "Dark") : GetString("Light", "Light");
            lbSN.Content = GetString("SerialNumber", "Serial Number:");
            lbModel.Content = GetString("Model", "Model:");
            lbManufacturer.Content = GetString("Manufacturer", "Manufacturer:");
            lbDesignation.Content = GetString("Designation", "Designation:");
            lbMVA.Content = GetString("MVA", "MVA:");
            lbKVA.Content = GetString("KVA", "KVA:");
            lbYear.Content = GetString("YearOfManufacturer", "Year of Manufacture:");
            lbSubstation.Content = GetString("Substation", "Substation:");
            lbEquipment.Content = GetString("Equipment", "Equipment:");
            // A second assignment to the same label; its text replaces the one set a few lines
            // above.
            lbAnalysisMethod.Content = GetString("AnalysisMethod", "_Analysis Method:");

            // The selected index is saved before items are replaced, because replacing the
            // selected item can clear the selection, and is then restored.
            var index = cbOilType.SelectedIndex;
            cbOilType.Items[0] = GetString("Unknown", "Unknown");
            cbOilType.Items[1] = GetString("Mineral", "Mineral");
            cbOilType.SelectedIndex = index;

            index = cbTransformerType.SelectedIndex;
            cbTransformerType.Items[0] = GetString("Unknown", "Unknown");
            cbTransformerType.SelectedIndex = index;

            index = cbAnalysisMethod.SelectedIndex;
            cbAnalysisMethod.Items[0] = GetString("Unknown", "Unknown");
            cbAnalysisMethod.Items[1] = GetString("FreeBreathing", "Free Breathing");
            cbAnalysisMethod.Items[2] = GetString("DesiccantBreather", "Desiccant Breather");
            cbAnalysisMethod.Items[3] = GetString("Sealed", "Sealed");
            cbAnalysisMethod.Items[4] = GetString("VaccumLTC", "Vaccum LTC or Selector Switch");
            cbAnalysisMethod.SelectedIndex = index;

            // Each sample column's HeaderStringFormat holds its resource key, used as both key and
            // fallback.
            foreach (GridViewColumn column in ((GridView)sampleView.View).Columns)
            {
                column.Header = GetString(column.HeaderStringFormat, column.HeaderStringFormat);
            }

            foreach (var column in ((GridView)diagView.View).Columns)
            {
                var header = column.HeaderStringFormat;
                switch (header)
                {
                    case "DuvalTriangle2":
                        {
                            // Oil index 3 is the case that takes the DuvalTriangle6 and
                            // DuvalTriangle7 labels here, mirroring OnNewOilType and AppendHeader.
                            if (cbOilType.SelectedIndex == 3)
                            {
                                column.Header = GetString("DuvalTriangle6", "DuvalTriangle6");
                            }
                            else
                            {
                                column.Header = GetString("DuvalTriangle4", "DuvalTriangle4");
                            }
                        }
                        break;
                    case "DuvalTriangle3":
                        {
                            if (cbOilType.SelectedIndex == 3)
                            {
                                column.Header = GetString("DuvalTriangle7", "DuvalTriangle7");
                            }
                            else
                            {
                                column.Header = GetString("DuvalTriangle5", "DuvalTriangle5");
                            }
                        }
                        break;
                    default:
                        {
                            column.Header = GetString(header, header);
                        }
                        break;
                }
            }

            // The extended diagnostics columns depend on the transformer type, so their headers
            // are set by the shared helper.
            SetExtendedMethodHeader();

            cbH2.Content = GetString("H2", "H2");
            cbCH4.Content = GetString("CH4", "CH4");
            cbC2H2.Content = GetString("C2H2", "C2H2");
            cbC2H4.Content = GetString("C2H4", "C2H4");
            cbC2H6.Content = GetString("C2H6", "C2H6");
            cbN2.Content = GetString("N2", "N2");
            cbO2.Content = GetString("O2", "O2");
            cbCO2.Content = GetString("CO2", "CO2");
            cbCO.Content = GetString("CO", "CO");
            cbOilTemp.Content = GetString("OilTemp", "Oil Temp");
            cbTDG.Content = GetString("TDG", "TDG");
            cbTDCG.Content = GetString("TDCG", "TDCG");
            cbTHCG.Content = GetString("THCG", "THCG");

            // Fault texts are rebuilt from the stored enum values, so existing samples switch
            // language without being diagnosed again. A sample under every limit, or not on a
            // mineral-oil transformer, has no enum value for some columns and is diagnosed again.
            foreach (var sample in samples)
            {
                if (!IsLimitExceeded(sample) || cbTransformerType.SelectedIndex != 1 || cbOilType.SelectedIndex != 1)
                {
                    CalculateDiagnostic(sample);
                    continue;
                }
                // Each text is looked up by the name of the enum value stored at the last
                // diagnosis, so no diagnostic call is needed.
                sample.KeyGasFault = GetString(sample.KeyGasFaultType.ToString(), "Missing Resource");
                sample.DoernenburgFault = GetString(sample.DoernenburgFaultType.ToString(), "Missing Resource");
                sample.RogersGasRatiosFault = GetString(sample.RogersGasRatiosFaultType.ToString(), "Missing Resource");
                sample.IEC60599GasRatiosFault = GetString(sample.IEC60599GasRatiosFaultType.ToString(), "Missing Resource");
                sample.DuvalTriangleFault = GetString(sample.DuvalTriangleFaultType.ToString(), "Missing Resource");
                sample.DuvalTriangle2Fault = GetString(sample.DuvalTriangle2FaultType.ToString(), "Missing Resource");
                sample.DuvalTriangle3Fault = GetString(sample.DuvalTriangle3FaultType.ToString(), "Missing Resource");
                sample.DuvalPentagonFault = GetString(sample.DuvalPentagonFaultType.ToString(), "Missing Resource");
                if (sample.IEEEConditionGases != null)
                {
                    // The stored gas list fills the placeholder in the translated condition text.
                    sample.IEEEConditionFault = String.Format(GetString(sample.IEEEConditionType.ToString(), "Missing Resource"), sample.IEEEConditionGases);
                } else
                {
                    sample.IEEEConditionFault = GetString(sample.IEEEConditionType.ToString(), "Missing Resource");
                }
            }

            // Before any asset is chosen there is no model, so series titles and the redraw are
            // skipped.
            if (QuatavexDataModel != null)
            {
                foreach (IDLineSeries series in QuatavexDataModel.Series)
                {
                    // Series titles are the legend text, so they are translated again from their
                    // SeriesId.
                    series.Title = GetString(series.SeriesId, series.SeriesId);
                }
                InvalidatePlot();
            }
        }

        /// <summary>
        /// Returns defaultVal whenever the id is absent, including when no language file was
        /// loaded.
        /// </summary>
        private string GetString(String id, String defaultVal)
        {
            string result = defaultVal;
            if (!resources.TryGetValue(id, out result))
            {
                result = defaultVal;
            }
            return result;
        }

        private void LoadResources(string lang)
        {
            // Cleared first, so a failed or partial load falls back to defaults for every id it
            // did not read.
            resources.Clear();

            try
            {
                using (var reader = XmlReader.Create(Path.Combine(resourceDir, lang + ".xml")))
                {
                    while (reader.Read())
                    {
                        // Each entry has the form <Res id="key">text</Res>; other elements are
                        // skipped.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "Res")
                        {
                            try
                            {
                                // A repeated id makes Add throw, and the catch keeps the first
                                // text; an element without an id attribute is skipped the same
                                // way.
                                resources.Add(reader["id"], reader.ReadString());
                            }
                            catch { }
                        }
                    }
                }
            } 
            catch { }
        }

        private void AddItem(Sample sample)
        {
            // Diagnoses with the combo box values current when the queued call runs, which may
            // differ from those when FetchSamples queued it.
            CalculateDiagnostic(sample);

            sampleView.Items.Add(sample);
            diagView.Items.Add(sample);
            diagViewExtended.Items.Add(sample);
            
            // Appends this sample's points to the collections the series share; they are drawn on
            // the next InvalidatePlot.
            AddSampleToChart(sample);
            // Redraws after each sample only while the tab at index 2 is selected; the count label
            // follows the number of rows.
            if (tabControl1.SelectedIndex == 2) InvalidatePlot();
            lbSampleCount.Text = sampleView.Items.Count.ToString();
        }

        private PlotModel CreateModel()
        {
            
            // Without an asset a titled model with no series is returned, and the gas collections
            // are left as they were.
            if (cbEquipment.SelectedItem is QuatavexAsset)
            {
                PlotModel model = new PlotModel();

                // Each collection replaces the property of the same name, and the series below
                // keep references to these new objects.
                H2 = new Collection<DateValue>();
                seriesColl.Add(H2);
                CH4 = new Collection<DateValue>();
                seriesColl.Add(CH4);
                C2H2 = new Collection<DateValue>();
                seriesColl.Add(C2H2);
                C2H4 = new Collection<DateValue>();
                seriesColl.Add(C2H4);
                C2H6 = new Collection<DateValue>();
                seriesColl.Add(C2H6);
                O2 = new Collection<DateValue>();
                seriesColl.Add(O2);
                N2 = new Collection<DateValue>();
                seriesColl.Add(N2);
                CO = new Collection<DateValue>();
                seriesColl.Add(CO);
                CO2 = new Collection<DateValue>();
                seriesColl.Add(CO2);
                TDG = new Collection<DateValue>();
                seriesColl.Add(TDG);
                TDCG = new Collection<DateValue>();
                seriesColl.Add(TDCG);
                THCG = new Collection<DateValue>();
                seriesColl.Add(THCG);
                OilTemp = new Collection<DateValue>();
                seriesColl.Add(OilTemp);

                // Series are added in this order, which sets drawing and legend order; the names
                // must match the checkbox names minus "cb" and the resource ids.
                CreateSeries(model, "H2", Color.FromSDColor(System.Drawing.Color.Red), H2, cbH2);
                CreateSeries(model, "CH4", Color.FromSDColor(System.Drawing.Color.Brown), CH4, cbCH4);
                CreateSeries(model, "C2H2", Color.FromSDColor(System.Drawing.Color.Yellow), C2H2, cbC2H2);
                CreateSeries(model, "C2H4", Color.FromSDColor(System.Drawing.Color.Purple), C2H4, cbC2H4);
                CreateSeries(model, "C2H6", Color.FromSDColor(System.Drawing.Color.Blue), C2H6, cbC2H6);
                CreateSeries(model, "O2", Color.FromSDColor(System.Drawing.Color.Green), O2, cbO2);
                CreateSeries(model, "N2", Color.FromSDColor(System.Drawing.Color.Silver), N2, cbN2);
                CreateSeries(model, "CO", Color.FromSDColor(System.Drawing.Color.Orange), CO, cbCO);
                CreateSeries(model, "CO2", Color.FromSDColor(System.Drawing.Color.DeepPink), CO2, cbCO2);
                CreateSeries(model, "OilTemp", Color.FromSDColor(System.Drawing.Color.Firebrick), OilTemp, cbOilTemp);
                CreateSeries(model, "TDG", Color.FromSDColor(System.Drawing.Color.MediumSeaGreen), TDG, cbTDG);
                CreateSeries(model, "TDCG", Color.FromSDColor(System.Drawing.Color.MediumVioletRed), TDCG, cbTDCG);
                CreateSeries(model, "THCG", Color.FromSDColor(System.Drawing.Color.DarkOrchid), THCG, cbTHCG);


                return model;
            }
            else
            {
                return new PlotModel() { Title = GetString("NoEquipment", "No Equipment Selected") };
            }
        }

        private void CreateSeries(PlotModel model, string name, Color color, Collection<DateValue> collection, CheckBox box)
        {
            // Points shares the collection passed in rather than copying it, so later appends show
            // on the next redraw; initial visibility follows the checkbox state.
            var series = new IDLineSeries
            {
                StrokeThickness = 2,
                MarkerSize = 1,
                Points = collection,
                Color = color,
                MarkerFill = color,
                Title = GetString(name, name),
                SeriesId = name,
                IsVisible = box.IsChecked == true
            };
            model.Series.Add(series);
        }

        private void CalculateExtendedInfoForSampleList()
        {
            if (samples.Count > 0)
            {
                // Variation is this sample minus the next one in list order; the last sample gets
                // none, and a null gas on either side gives a null variation.
                for (int i = 0; i < samples.Count-1; i++)
                {
                    samples[i].H2var = samples[i].H2 - samples[i + 1].H2;
                    samples[i].C2H2var = samples[i].C2H2 - samples[i + 1].C2H2;
                    samples[i].CH4var = samples[i].CH4 - samples[i + 1].CH4;
                    samples[i].C2H4var = samples[i].C2H4 - samples[i + 1].C2H4;
                    samples[i].C2H6var = samples[i].C2H6 - samples[i + 1].C2H6;
                    samples[i].COvar = samples[i].CO - samples[i + 1].CO;
                    samples[i].CO2var = samples[i].CO2 - samples[i + 1].CO2;
                }

                // The last two samples in the list never get a rate, and RateIntervalInMonths is
                // reset only for the samples this loop visits.
                for (int i = 0; i < samples.Count-2; i++)
                {
                    samples[i].RateIntervalInMonths = 0.0;
                    // The window covers the 24 months before this sample; the 4-month mark tests
                    // whether the window reaches far enough back.
                    var fourMonthsBack = samples[i].SampledDate.AddMonths(-4);
                    var windowStart = samples[i].SampledDate.AddMonths(-24);
                    var minDate = samples[i].SampledDate;
                    var found = false;
                    
                    var list = new ObservableCollection<Sample>();

                    foreach (var sample in samples)
                    {

                        // Only strictly earlier samples count, so the sample itself and any taken
                        // the same moment or later are excluded.
                        if (sample.SampledDate >= windowStart && sample.SampledDate < samples[i].SampledDate)
                        {
                            list.Add(sample);
                            if (sample.SampledDate <= fourMonthsBack)
                            {
                                found = true;
                            }
                            if (sample.SampledDate < minDate)
                            {
                                minDate = sample.SampledDate;
                            }
                        }
                    }

                    // A rate needs at least 3 earlier samples in the window with at least one 4 or
                    // more months old.
                    if (list.Count >= 3 && found == true)
                    {
                        var duration = samples[i].SampledDate - minDate;
                        // Integer division of whole days: 300 days gives 10 months and 299 gives
                        // 9.
                        samples[i].RateIntervalInMonths = duration.Days / 30;
                        CalculateGassingRate(samples[i], list);
                    }
                } 
               
            }
        }

        private void CalculateGassingRate(Sample sample, ObservableCollection<Sample> samples)
        {
            
            double[] x = new double[samples.Count];
            double[] y = new double[samples.Count];

            for (int i = 0; i < samples.Count; i++)
            {
                // X is years from now, negative for past dates; shifting every X by the same
                // amount leaves the slope unchanged, so each rate is a change per year.
                x[i] = samples[i].SampledDate.Subtract(System.DateTime.Now).TotalDays / 365;
            }

            for (int i = 0; i < samples.Count; i++)
            {
                // A window sample lacking this gas makes the rate NaN, which reaches no limit, as a
                // missing gas gives a null variation.
                y[i] = samples[i].H2 ?? double.NaN;
            }

            // The slope comes from the window's earlier samples only, not from the sample it is
            // stored on.
            sample.H2rate = CalculateLinearRegression(x, y);

            for (int i = 0; i < samples.Count; i++)
            {
                y[i] = samples[i].CH4 ?? double.NaN;
            }

            sample.CH4rate = CalculateLinearRegression(x, y);

            for (int i = 0; i < samples.Count; i++)
            {
                y[i] = samples[i].C2H4 ?? double.NaN;
            }

            sample.C2H4rate = CalculateLinearRegression(x, y);

            for (int i = 0; i < samples.Count; i++)
            {
                y[i] = samples[i].C2H6 ?? double.NaN;
            }

            sample.C2H6rate = CalculateLinearRegression(x, y);

            for (int i = 0; i < samples.Count; i++)
            {
                y[i] = samples[i].C2H2 ?? double.NaN;
            }

            sample.C2H2rate = CalculateLinearRegression(x, y);

            for (int i = 0; i < samples.Count; i++)
            {
                y[i] = samples[i].CO ?? double.NaN;
            }

            sample.COrate = CalculateLinearRegression(x, y);

            for (int i = 0; i < samples.Count; i++)
            {
                y[i] = samples[i].CO2 ?? double.NaN;
            }

            sample.CO2rate = CalculateLinearRegression(x, y);
        }

        private double CalculateLinearRegression(double[] x, double[] y)
        {
            double sumOfXY = 0;
            double sumOfX = 0;
            double sumOfY = 0;
            double sumOfXSq = 0;
            int n;

            // Least-squares slope: (nΣxy − ΣxΣy) / (nΣx² − (Σx)²); for x = −2, −1, 0 and y = 10,
            // 20, 30 this is (−120 + 180) / (15 − 9) = 10.
            for (int i = 0; i < x.Length; ++i)
            {
                sumOfXY += x[i] * y[i];
                sumOfX += x[i];
                sumOfY += y[i];
                sumOfXSq += x[i] * x[i];
            }

            n = x.Length;

            // If every x is equal the denominator is zero and double division yields NaN or
            // infinity; CalculateExtendedInfoForSampleList passes at least three points.
            return ((n * sumOfXY) - (sumOfX * sumOfY)) / ((n * sumOfXSq) - (sumOfX * sumOfX));
        }

        private static bool IsLimitExceeded(Sample sample)
        {
            // A null gas compares false, so a sample with none of these gases never exceeds; H2 =
            // 49 with C2H2 = 3 exceeds through acetylene alone.
            return sample.H2 >= 50 || sample.CH4 >= 38 || sample.C2H2 >= 3 || sample.C2H4 >= 38 || sample.C2H6 >= 38;
        }

        private void CalculateDiagnostic(Sample sample)
        {
            // Duval zones are only computed when a limit is exceeded; otherwise only the text
            // changes and the stored zone values are left as they were.
            if (IsLimitExceeded(sample))
            {
                // The transformer and oil combo box indexes are cast to the engine's enums, so
                // their item order must match the enum order.
                List<DuvalTriangleZone> zones = diagnosticTool.GetDuvalZone(sample.H2, sample.C2H6, sample.CH4, sample.C2H2, sample.C2H4, false, false, true, (DuvalEquipmentType)cbTransformerType.SelectedIndex, (DuvalOilType)cbOilType.SelectedIndex);
                sample.DuvalTriangleFaultType = zones[0];
                sample.DuvalTriangleFault = GetString(sample.DuvalTriangleFaultType.ToString(), "Missing Resource");
                // DuvalMethods starts with the first triangle's text; extra zones are appended
                // only when they add a new result.
                sample.DuvalMethods = sample.DuvalTriangleFault;

                if (zones.Count > 1){
                    sample.DuvalTriangle2FaultType = zones[1];
                    sample.DuvalTriangle2Fault = GetString(sample.DuvalTriangle2FaultType.ToString(), "Missing Resource");
                    // A second zone is added only if it differs from the first and is a real
                    // finding; with zones A, A, B only the third is appended, giving "A; B".
                    if (zones[1] != zones[0] && zones[1] != DuvalTriangleZone.NotApplicable && zones[1] != DuvalTriangleZone.NoAnalysisNeeded)
                    {
                        sample.DuvalMethods = AppendString(sample.DuvalMethods, sample.DuvalTriangle2Fault, "; ");
                    }
                }
                else
                {
                    // With fewer zones the missing triangles are marked NotApplicable, so no stale
                    // zone stays from an earlier diagnosis.
                    sample.DuvalTriangle2FaultType = DuvalTriangleZone.NotApplicable;
                    sample.DuvalTriangle2Fault = GetString(sample.DuvalTriangle2FaultType.ToString(), "Missing Resource");
                }

                if (zones.Count > 2){
                    sample.DuvalTriangle3FaultType = zones[2];
                    sample.DuvalTriangle3Fault = GetString(sample.DuvalTriangle3FaultType.ToString(), "Missing Resource");
                    if (zones[2] != zones[0] && zones[2] != zones[1] && zones[2] != DuvalTriangleZone.NotApplicable && zones[2] != DuvalTriangleZone.NoAnalysisNeeded)
                    {
                        sample.DuvalMethods = AppendString(sample.DuvalMethods, sample.DuvalTriangle3Fault, "; ");
                    }
                }
                else
                {
                    sample.DuvalTriangle3FaultType = DuvalTriangleZone.NotApplicable;
                    sample.DuvalTriangle3Fault = GetString(sample.DuvalTriangle3FaultType.ToString(), "Missing Resource");
                }

                DuvalTriangleZone zone = diagnosticTool.GetPentagonZone((DuvalEquipmentType)cbTransformerType.SelectedIndex, (DuvalOilType)cbOilType.SelectedIndex, sample.H2, sample.C2H6, sample.CH4, sample.C2H2, sample.C2H4);
                sample.DuvalPentagonFaultType = zone;
                sample.DuvalPentagonFault = GetString(sample.DuvalPentagonFaultType.ToString(), "Missing Resource");
            }
            else
            {
                sample.DuvalTriangleFault = GetString("NoExLimit", "No Exceeded Limit");
                sample.DuvalMethods = sample.DuvalTriangleFault;
            }

            // Key gas, ratio, and IEEE methods run only for transformer type index 1 with oil type
            // index 1.
            if (cbTransformerType.SelectedIndex == 1 && cbOilType.SelectedIndex == 1)
            {
                if (IsLimitExceeded(sample))
                {
                    // True only when all five combustible gases are present; any null makes it
                    // false.
                    bool hasCombustibles = (sample.H2 != null && sample.C2H6 != null && sample.CH4 != null && sample.C2H2 != null && sample.C2H4 != null);
                    // A missing calculated TDCG is passed as 0.
                    sample.KeyGasFaultType = diagnosticTool.GetKeyGasFault(true, hasCombustibles, sample.H2, sample.C2H6, sample.CH4, sample.C2H2, sample.C2H4, sample.CO, sample.CalculatedTDCG ?? 0, false, false);
                    sample.KeyGasFault = GetString(sample.KeyGasFaultType.ToString(), "Missing Resource");

                    // Each ratio is null when its divisor is zero or negative; a null gas also
                    // yields a null ratio through lifted division.
                    sample.DoernenburgFaultType = diagnosticTool.GetDoernenburgRatioFault(sample.H2, sample.CH4, sample.C2H2, sample.C2H4, sample.C2H6, sample.CO, sample.H2 <= 0 ? null :  sample.CH4 / sample.H2, sample.C2H4 <= 0 ? null : sample.C2H2 / sample.C2H4, sample.CH4 <= 0 ? null : sample.C2H2 / sample.CH4, sample.C2H2 <= 0 ? null : sample.C2H6 / sample.C2H2);
                    sample.DoernenburgFault = GetString(sample.DoernenburgFaultType.ToString(), "Missing Resource");

                    sample.RogersGasRatiosFaultType = diagnosticTool.FindRogersRatioFaultType(sample.H2 <= 0 ? null : sample.CH4 / sample.H2, sample.C2H4 <=0 ? null : sample.C2H2 / sample.C2H4, sample.C2H6 <= 0 ? null : sample.C2H4 / sample.C2H6);
                    sample.RogersGasRatiosFault = GetString(sample.RogersGasRatiosFaultType.ToString(), "Missing Resource");

                    sample.IEC60599GasRatiosFaultType = diagnosticTool.FindIEC60599FaultType(sample.H2 <= 0 ? null : sample.CH4 / sample.H2, sample.C2H4 <= 0 ? null : sample.C2H2 / sample.C2H4, sample.C2H6 <= 0 ? null : sample.C2H4 / sample.C2H6);
                    sample.IEC60599GasRatiosFault = GetString(sample.IEC60599GasRatiosFaultType.ToString(), "Missing Resource");
                }
                else
                {
                    // The enum type fields are not reset, so SetResources diagnoses such a sample
                    // again instead of rebuilding its texts from them.
                    sample.DoernenburgFault = sample.RogersGasRatiosFault = sample.IEC60599GasRatiosFault = sample.KeyGasFault = GetString("NoExLimit", "No Exceeded Limit");
                }
            }
            else
            {
                // Other equipment or oil types get the NotApplicable text for all four classic
                // methods.
                sample.DoernenburgFault = sample.RogersGasRatiosFault = sample.IEC60599GasRatiosFault = sample.KeyGasFault = GetString("NotApplicable", "Missing Resource");
            }

            if (cbTransformerType.SelectedIndex == 1 && cbOilType.SelectedIndex == 1)
            {
                // Missing gases count as 0 for the IEEE evaluation, unlike the ratio methods,
                // which pass nulls on.
                double h2 = sample.H2 ?? 0;
                double ch4 = sample.CH4 ?? 0;
                double c2h2 = sample.C2H2 ?? 0;
                double c2h4 = sample.C2H4 ?? 0;
                double c2h6 = sample.C2H6 ?? 0;
                double co = sample.CO ?? 0;
                double co2 = sample.CO2 ?? 0;
                double tdcg = sample.CalculatedTDCG ?? 0;
                string message;
                // The engine returns the gases behind the condition through message, which is
                // stored so SetResources can rebuild the text later.
                sample.IEEEConditionType = diagnosticTool.GetIEEE57104Condition(h2, ch4, c2h2, c2h4, c2h6, co, co2, tdcg, out message);
                sample.IEEEConditionGases = message;
                if (message != null)
                {
                    // The gas list fills the placeholder in the translated condition text.
                    sample.IEEEConditionFault = String.Format(GetString(sample.IEEEConditionType.ToString(), "Missing Resource"), sample.IEEEConditionGases);
                } else
                {
                    sample.IEEEConditionFault = GetString(sample.IEEEConditionType.ToString(), "Missing Resource");
                }

                sample.IEEE2019ConditionType = diagnosticTool.GetIEEE2019Condition(sample, out message);
                // Cleared so details from an earlier diagnosis do not carry over.
                sample.ExtendedDiagDetails = null;
                if (message != null)
                {
                    sample.ExtendedDiagConditionFault = String.Format(GetString(sample.IEEE2019ConditionType.ToString(), "Missing Resource"), message);
                    // Details are built with AppendString: with the 95th and rate flags set, a low
                    // O2/N2 ratio and age 25, the text reads "95th, gasRate. Using: Low o2/n2 Age:
                    // 25 rate interval: 4-9M" using each resource's text.
                    if (sample.gasLevel95th)
                    {
                        sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("95th", "_95th"), ", ");
                    }
                    else if (sample.gasLevel90th)
                    {
                        sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("90th", "_90th"), ", ");
                    }

                    if (sample.gasVariation)
                    {
                        sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("gasVariation", "_gasVariation"), ", ");
                    }

                    if (sample.gasRate)
                    {
                        sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("gasRate", "_gasRate"), ", ");
                    }

                    sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("Using", "_Using:"), ". ");
                    

                    // A ratio at or below 0.2 counts as low.
                    if (sample.O2N2Ratio <= 0.2)
                    {
                        sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("Lowo2n2", "_Low o2/n2"), " ");
                    } else
                    {
                        sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("Higho2n2", "_High o2/n2"), " ");
                    }

                    sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("Age", "_Age of transformer"), " ");
                    // A null age gives an empty string, leaving only the ": " after the age label.
                    sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, sample.AgeTRN.ToString(), ": ");
                    
                    // Rates from windows shorter than 10 months are labelled 4 to 9 months and
                    // longer ones 10 to 24 months, matching the 4 and 24 month bounds used when
                    // computing the rate.
                    if (sample.gasRate && sample.RateIntervalInMonths < 10)
                    {
                        sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("ROCInterval", "_rate interval"), " ");
                        sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("4_9M", "_4-9M"), ": ");
                    }
                    else if (sample.gasRate)
                    {
                        sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("ROCInterval", "_rate interval"), " ");
                        sample.ExtendedDiagDetails = AppendString(sample.ExtendedDiagDetails, GetString("10_24M", "_10-24M"), ": ");
                    }
                }
                else
                {
                    sample.ExtendedDiagConditionFault = GetString(sample.IEEE2019ConditionType.ToString(), "Missing Resource");
                    // With no condition message the Duval summary column is emptied.
                    sample.DuvalMethods = "";
                }
            }
            else
            {
                // Outside type 1 with oil 1 both condition columns read NotApplicable.
                sample.ExtendedDiagConditionFault = sample.IEEEConditionFault = GetString("NotApplicable", "Missing Resource");
                sample.ExtendedDiagDetails = null;
            }

            // For type index 2 with oil 1 the extended columns are overwritten with the LTC
            // assessment chosen by the analysis method index.
            if (cbTransformerType.SelectedIndex == 2 && cbOilType.SelectedIndex == 1)
            {
                string message = null;
                LTCEvaluation cond = diagnosticTool.GetDobleLTCCondition((AnalysisMethod)cbAnalysisMethod.SelectedIndex, sample, out message);
                if (message != null)
                {
                    // The assessment text is followed by the message in parentheses, separated by
                    // a space.
                    sample.ExtendedDiagConditionFault = AppendString(GetString(cond.ToString(), cond.ToString()), "(" + message + ")", " ");
                }
                else
                {
                    sample.ExtendedDiagConditionFault = GetString(cond.ToString(), cond.ToString());
                    sample.DuvalMethods = "";
                }
                // The details key is the condition name with "Details" appended, for example
                // "XDetails" for condition X, and the same string is the fallback.
                sample.ExtendedDiagDetails = GetString(AppendString(cond.ToString(), "Details", ""), AppendString(cond.ToString(), "Details", ""));
            }
        }

        /// <summary>
        /// A null existing string returns newString without a separator.
        /// </summary>
        private string AppendString(string existingString, string newString, string separator)
        {
            // For example ("a", "b", "; ") returns "a; b".
            return existingString == null ? newString : existingString + separator + newString;

        }

        private void AppendValue(StringBuilder builder, string value)
        {
            // A string value is wrapped in double quotes; a null value writes only the separator,
            // so later columns keep their positions.
            if (value != null)
            {
                builder.Append("\"" + value + "\"");
                builder.Append(Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator);
            }
            else
            {
                builder.Append(Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator);
            }
        }

        private void AppendValue(StringBuilder builder, double? value)
        {
            if (value != null)
            {
                // Uses the current culture's number format, the same culture that supplies the
                // list separator.
                builder.Append(value.Value.ToString());
                builder.Append(Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator);
            }
            else
            {
                builder.Append(Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator);
            }
        }

        private void AddSampleToChart(Sample sample)
        {           
            // Needs CreateModel to have run first, because it appends to the gas collections
            // CreateModel creates.
            AddDataToSeries(sample.SampledDate, sample.H2, H2);
            AddDataToSeries(sample.SampledDate, sample.CH4, CH4);
            AddDataToSeries(sample.SampledDate, sample.C2H2, C2H2);
            AddDataToSeries(sample.SampledDate, sample.C2H4, C2H4);
            AddDataToSeries(sample.SampledDate, sample.C2H6, C2H6);
            AddDataToSeries(sample.SampledDate, sample.O2, O2);
            AddDataToSeries(sample.SampledDate, sample.N2, N2);
            AddDataToSeries(sample.SampledDate, sample.CO, CO);
            AddDataToSeries(sample.SampledDate, sample.CO2, CO2);
            AddDataToSeries(sample.SampledDate, sample.TDG, TDG);
            AddDataToSeries(sample.SampledDate, sample.TDCG, TDCG);
            AddDataToSeries(sample.SampledDate, sample.THCG, THCG);
            AddDataToSeries(sample.SampledDate, sample.TopOilTemperature, OilTemp);
        }

        private void AppendHeader(StringBuilder builder, string name, string sep)
        {
            // Maps the placeholder names to the same keys the list view uses, so exported headers
            // match the column headers on screen.
            if (name == "DuvalTriangle2")
            {
                if (cbOilType.SelectedIndex == 3)
                {
                    name = "DuvalTriangle6";
                }
                else
                {
                    name = "DuvalTriangle4";
                }
            } else if (name == "DuvalTriangle3")
            {
                if (cbOilType.SelectedIndex == 3)
                {
                    name = "DuvalTriangle7";
                }
                else
                {
                    name = "DuvalTriangle5";
                }
            } else if (name == "ExtDiagCond")
            {
                if (cbTransformerType.SelectedIndex == 2)
                {
                    // Here the name is already translated text; the GetString below then looks it
                    // up as an id, which returns it unchanged unless some resource has that id.
                    name = GetString("DobleMethod", "_Doble LTC Assessment");
                } else
                {
                    name = GetString("IEEE2019Cond", "_IEEE C57.104-2019");
                }
            } else if (name == "ExtDiagDetails")
            {
                if (cbTransformerType.SelectedIndex == 2)
                {
                    name = GetString("AssessmentDetails", "_Doble Assessment Details");
                }
                else
                {
                    name = GetString("IEEE2019Details", "_IEEE Table Usage Details");
                }
            }

            // Every header but the last gets a trailing separator.
            if (sep != null)
            {
                builder.AppendFormat(GetString(name, name) + sep);
            } else
            {
                builder.AppendFormat(GetString(name, name));
            }
        }

        private void AddDataToSeries(DateTime date, double? value, Collection<DateValue> coll)
        {
            if (value != null)
            {
                // Zero or negative readings are plotted at 0.1 and null readings are skipped, so 0
                // becomes 0.1 and a missing gas adds no point.
                if (value <= 0) value = 0.1;
                coll.Add(new DateValue() { Date = date, Value = value.Value });
            }
        }

        private void OnNewAnalysisMethod(object sender, SelectionChangedEventArgs e)
        {
            // Has no disableEvents or sample count check; with an empty list the loop simply does
            // nothing.
            foreach (Sample sample in samples)
            {
                CalculateDiagnostic(sample);
            }
        }

        private void SetExtendedMethodHeader()
        {
            GridView gridView = (GridView)diagViewExtended.View;
            // The combo box index is cast to DuvalEquipmentType, so LTC must be the value whose
            // position matches "LTC" assets.
            DuvalEquipmentType type = (DuvalEquipmentType)cbTransformerType.SelectedIndex;
            foreach (var column in gridView.Columns)
            {
                var header = column.HeaderStringFormat;
                // The two extended columns are labelled for the LTC assessment when the type is
                // LTC, and for the IEEE condition and table details otherwise.
                if (header == "ExtDiagCond")
                {
                    if (type == DuvalEquipmentType.LTC)
                    {
                        column.Header = GetString("DobleMethod", "_Doble LTC Assessment");
                    }
                    else
                    {
                        column.Header = GetString("IEEE2019Cond", "_IEEE C57.104-2019");
                    }
                }
                else if (header == "ExtDiagDetails")
                {
                    if (type == DuvalEquipmentType.LTC)
                    {
                        column.Header = GetString("AssessmentDetails", "_Doble Assessment Details");
                    }
                    else
                    {
                        column.Header = GetString("IEEE2019Details", "_IEEE Table Usage Details");
                    }
                } else if (header == "DuvalMethods")
                {
                    column.Header = GetString("DuvalMethods", "_Duval Methods");
                }
            }
        }

        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler compares the TabItem's name instead of its index, so it redraws only
            // when the trends tab becomes selected.
            var selectedItem = (sender as TabControl).SelectedItem as TabItem;
            if (selectedItem.Name == "tbTrends")
            {
                InvalidatePlot();
            }
        }
    }
}
