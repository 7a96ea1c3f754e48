/*
 * Holds one sample's gas values, copied from a QuatavexSample, along with the text result of each
 * diagnostic method. Only the string result properties raise PropertyChanged, and only when their
 * value actually changes, so a bound view refreshes for those alone. The enum, numeric and flag
 * properties are plain auto-properties and notify nobody, so a view will not see those changes on
 * its own. CalculatedTDCG and O2N2Ratio are recomputed from the stored gas values each time they
 * are read.
 */
using System;
using System.ComponentModel;

namespace BrimeVik
{
    public sealed class Sample : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// These are the backing fields for the notifying string properties. Write them through the
        /// setters so that PropertyChanged fires; writing a field directly skips the event.
        /// </summary>
        private string keyGasFault;
        private string iec60599Fault;
        private string rogersFault;
        private string duvalFault;
        private string duval2Fault;
        private string duval3Fault;
        private string duvalPentagonFault;
        private string doernenburgFault;
        private string ieeeconditionFault;
        private string extendeddiagconditionfault;
        private string extendedDiagDetails;
        private string duvalMethod;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Every nullable gas value starts as null, every result string starts as null, and
        /// SampledDate starts at DateTime.MinValue.
        /// </summary>
        public Sample()
        {
        }

        /// <summary>
        /// Reads sample.SampledDate at once, so sample must not be null.
        /// </summary>
        public Sample(QuatavexSample sample)
        {
            // Values are copied only when a date is present. Without a date the object ends up the
            // same as one from the parameterless constructor. The var and rate properties, AgeTRN
            // and RateIntervalInMonths are never set here in either case.
            if (sample.SampledDate.HasValue)
            {
                this.SampledDate = sample.SampledDate.Value;
                this.H2 = sample.H2;
                this.CH4 = sample.CH4;
                this.C2H2 = sample.C2H2;
                this.C2H4 = sample.C2H4;
                this.C2H6 = sample.C2H6;
                this.N2 = sample.N2;
                this.O2 = sample.O2;
                this.CO2 = sample.CO2;
                this.CO = sample.CO;
                this.TDG = sample.TDG;
                this.TDCG = sample.TDCG;
                this.THCG = sample.THCG;
                // The source property is OilTemperature, and it is stored as TopOilTemperature.
                this.TopOilTemperature = sample.OilTemperature;
            }
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Raised only by the setters of the string result properties, never by the auto-properties
        /// further down.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Properties

        public DateTime SampledDate { get; set; }

        public string KeyGasFault
        {
            get { return this.keyGasFault; }
            set
            {
                // This is string equality by value, so assigning the same text, or null over null,
                // raises nothing. Every string setter below follows the same pattern.
                if (this.keyGasFault != value)
                {
                    this.keyGasFault = value;
                    this.NotifyPropertyChanged("KeyGasFault");
                }
            }
        }

        public string RogersGasRatiosFault
        {
            get { return this.rogersFault; }
            set
            {
                if (this.rogersFault != value)
                {
                    this.rogersFault = value;
                    this.NotifyPropertyChanged("RogersGasRatiosFault");
                }
            }
        }

        public string DuvalTriangleFault
        {
            get { return this.duvalFault; }
            set
            {
                if (this.duvalFault != value)
                {
                    this.duvalFault = value;
                    this.NotifyPropertyChanged("DuvalTriangleFault");
                }
            }
        }

        public string DuvalTriangle2Fault
        {
            get { return this.duval2Fault; }
            set
            {
                if (this.duval2Fault != value)
                {
                    this.duval2Fault = value;
                    this.NotifyPropertyChanged("DuvalTriangle2Fault");
                }
            }
        }

        public string DuvalTriangle3Fault
        {
            get { return this.duval3Fault; }
            set
            {
                if (this.duval3Fault != value)
                {
                    this.duval3Fault = value;
                    this.NotifyPropertyChanged("DuvalTriangle3Fault");
                }
            }
        }

        public string DuvalPentagonFault
        {
            get { return this.duvalPentagonFault; }
            set
            {
                if (this.duvalPentagonFault != value)
                {
                    this.duvalPentagonFault = value;
                    this.NotifyPropertyChanged("DuvalPentagonFault");
                }
            }
        }

        /// <summary>
        /// The change is announced under the name DuvalMethods, which a bound view must use as
        /// written.
        /// </summary>
        public string DuvalMethods
        {
            get { return this.duvalMethod; }
            set
            {
                if (this.duvalMethod != value)
                {
                    this.duvalMethod = value;
                    this.NotifyPropertyChanged("DuvalMethods");
                }
            }
        }

        public string DoernenburgFault
        {
            get { return this.doernenburgFault; }
            set
            {
                if (this.doernenburgFault != value)
                {
                    this.doernenburgFault = value;
                    this.NotifyPropertyChanged("DoernenburgFault");
                }
            }
        }

        public string IEEEConditionFault
        {
            get { return this.ieeeconditionFault; }
            set
            {
                if (this.ieeeconditionFault != value)
                {
                    this.ieeeconditionFault = value;
                    this.NotifyPropertyChanged("IEEEConditionFault");
                }
            }
        }

        public string ExtendedDiagConditionFault
        {
            get { return this.extendeddiagconditionfault; }
            set
            {
                if (this.extendeddiagconditionfault != value)
                {
                    this.extendeddiagconditionfault = value;
                    this.NotifyPropertyChanged("ExtendedDiagConditionFault");
                }
            }
        }

        public string ExtendedDiagDetails
        {
            get { return this.extendedDiagDetails; }
            set
            {
                if (this.extendedDiagDetails != value)
                {
                    this.extendedDiagDetails = value;
                    this.NotifyPropertyChanged("ExtendedDiagDetails");
                }
            }
        }

        public string IEC60599GasRatiosFault
        {
            get { return this.iec60599Fault; }
            set
            {
                if (this.iec60599Fault != value)
                {
                    this.iec60599Fault = value;
                    this.NotifyPropertyChanged("IEC60599GasRatiosFault");
                }
            }
        }

        /// <summary>
        /// The enum result types are stored with no notification, so keeping them in step with the
        /// matching string properties is up to whoever sets both.
        /// </summary>
        public KeyGasFaultType KeyGasFaultType { get; set; }

        public RogersRatioFaultType RogersGasRatiosFaultType { get; set; }

        public DuvalTriangleZone DuvalTriangleFaultType { get; set; }

        public DuvalTriangleZone DuvalTriangle2FaultType { get; set; }

        public DuvalTriangleZone DuvalTriangle3FaultType { get; set; }

        public DuvalTriangleZone DuvalPentagonFaultType { get; set; }

        public IEEEConditionType IEEEConditionType { get; set; }

        /// <summary>
        /// Unlike the other result strings, this one does not notify.
        /// </summary>
        public string IEEEConditionGases { get; set; }

        public IEEE2019ConditionType IEEE2019ConditionType { get; set; }

        public DoernenburgRatioFaultType DoernenburgFaultType { get; set; }

        public IEC60599FaultType IEC60599GasRatiosFaultType { get; set; }

        public double? H2 { get; set; }

        /// <summary>
        /// The var and rate values stay null unless they are assigned after construction.
        /// </summary>
        public double? H2var { get; set; }

        public double? H2rate { get; set; }

        public double? CH4 { get; set; }

        public double? CH4var { get; set; }

        public double? CH4rate { get; set; }

        public double? C2H6 { get; set; }

        public double? C2H6var { get; set; }

        public double? C2H6rate { get; set; }

        public double? C2H4 { get; set; }

        public double? C2H4var { get; set; }

        public double? C2H4rate { get; set; }

        public double? C2H2 { get; set; }

        public double? C2H2var { get; set; }

        public double? C2H2rate { get; set; }

        public double? O2 { get; set; }

        public double? N2 { get; set; }

        public double? CO2 { get; set; }

        public double? CO2var { get; set; }

        public double? CO2rate { get; set; }

        public double? CO { get; set; }

        public double? COvar { get; set; }

        public double? COrate { get; set; }

        public double? RateIntervalInMonths { get; set; }

        public double? AgeTRN { get; set; }

        public double? TDG { get; set; }

        public double? TDCG { get; set; }

        /// <summary>
        /// Uses lifted nullable addition, so if any of the six gases is null the result is null.
        /// For example, H2 = 10, CH4 = 5 and C2H2 = null gives null. This value is separate from
        /// TDCG, which is copied from the source sample rather than computed.
        /// </summary>
        public double? CalculatedTDCG => C2H2 + C2H4 + C2H6 + H2 + CH4 + CO;

        /// <summary>
        /// Returns null when O2 or N2 is missing or N2 is not positive, which avoids division by
        /// zero. For example, O2 = 2000 and N2 = 40000 gives 0.05.
        /// </summary>
        public double? O2N2Ratio => O2 != null && N2 != null && N2 > 0 ? O2 / N2 : null;

        public double? THCG { get; set; }

        public double? TopOilTemperature { get; set; }

        /// <summary>
        /// These flags are plain booleans with no change notification.
        /// </summary>
        public bool gasLevel90th { get; set; }

        public bool gasLevel95th { get; set; }

        public bool gasVariation { get; set; }

        public bool gasRate { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Sends the given property name to each subscriber and does nothing when no handler is
        /// attached. The name must match the property exactly for bindings to pick it up.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion Methods
    }
}
