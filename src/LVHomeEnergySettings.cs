/*
 * Holds the adjustable settings of a home-energy function on one EMS module and sends each change
 * to that module's controller. The constructor subscribes every setting property to
 * OnSettingsChanged. That handler first passes the changed value through WriteSetting, then
 * refreshes whatever depends on it: defaults, read-only flags, visible properties, help texts and
 * the two knobs on the module form. A change of HomeEnergyType runs the full refresh chain and
 * starts a one-second timer. Each tick reads the module's input ranges, locks Start/Stop while
 * they don't suit the chosen function, and may request a range change. The index set through
 * SetModule9063Index selects the controller instance that every write and tick uses, and
 * SetACNetwork reapplies the network-dependent defaults.
 */
namespace RaltaLia.Instruments.LVHomeEnergy
{
    using RaltaLia.AcqInterfaces;
    using RaltaLia.Localization;
    using RaltaLia.Settings;
    using RaltaLia.Windows.Forms;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;
    using LVEmsCommon = RaltaLia.LVDacEms.LVEmsCommon;
    using Strings = RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings;

    /// <summary>
    /// Derives from Setting, whose string indexer (base["Name"]) returns the per-property setting
    /// objects used throughout. The keys are the property names below, and WriteSetting,
    /// OnSettingsChanged and the Update methods switch on the same strings. Renaming a property
    /// therefore means changing every matching string literal in this class, or the setting will no
    /// longer be written or refreshed.
    /// </summary>
    public class LVHomeEnergySettings : Setting
    {
        /// <summary>
        /// Category order numbers, passed with each category key to the Translation attributes and
        /// to ChangeCategory. They run from 8 for the function choice down to 1 for the buck-boost
        /// chopper group, and a new category group needs its own number here.
        /// </summary>
        public const int FunctionSelectionOrder = 8;
        public const int FunctionSettingsOrder = 7;
        public const int MPPTrakerOrder = 6;
        public const int PWMInverterOrder = 5;
        public const int InverterCurrentControlOrder = 4;
        public const int DCBusVoltageControlOrder = 3;
        public const int BoostChopperOrder = 2;
        public const int BuckBoostChopperOrder = 1;
        private const float FEEDBACK_MAX_E4_MAX_HIGH = 800f;
        private const float FEEDBACK_MAX_E4_MAX_LOW = 80f;
        private const float FEEDBACK_MAX_E4_MIN = 0f;
        private const float FEEDBACK_MAX_I4_MAX_HIGH = 40f;
        private const float FEEDBACK_MAX_I4_MAX_LOW = 4f;
        private const float FEEDBACK_MAX_I4_MIN_HIGH = 4f;
        private const float FEEDBACK_MAX_I4_MIN_LOW = 0.4f;
        private const float FEEDBACK_MAX_SPEED_MAX = 2500f;
        private const float FEEDBACK_MAX_SPEED_MIN = 250f;
        private const float FEEDBACK_MAX_AI2_MAX = 10f;
        private const float FEEDBACK_MAX_AI2_MIN = 1f;
        private const float FEEDBACK_MAX_E4_LOW_I4_LOW = 320f;
        private const float FEEDBACK_MAX_E4_LOW_I4_HIGH = 3200f;
        private const float FEEDBACK_MAX_E4_HIGH_I4_LOW = 3200f;
        private const float FEEDBACK_MAX_E4_HIGH_I4_HIGH = 32000f;
        private const float FEEDBACK_MAX_E4I4_MIN = 32f;
        /// <summary>
        /// Backing field of HomeEnergyType. UpdateDisplayName, UpdateHelp, UpdateCategories and
        /// UpdateInterface branch on this field. UpdateInitValue, UpdateReadOnly,
        /// UpdateAllowedValue, both knob methods and the timer tick read
        /// base["HomeEnergyType"].Value instead.
        /// </summary>
        private LVEmsCommon.LVEmsHomeEnergy.FunctionType homeEnergyType;
        private float reactiveCurrentCommand;
        private float ffCoeffCosCommand;
        private float ffCoeffSinCommand;
        private LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum mppTracker;
        /// <summary>
        /// Backing fields of Q1 to Q6. WriteSetting treats them as three pairs, Q1 with Q4, Q2 with
        /// Q5 and Q3 with Q6, and sends them to the controller as outputs 1P/1N, 2P/2N and 3P/3N.
        /// </summary>
        private LVEmsCommon.LVEmsHomeEnergy.QState q1;
        private LVEmsCommon.LVEmsHomeEnergy.QState q2;
        private LVEmsCommon.LVEmsHomeEnergy.QState q3;
        private LVEmsCommon.LVEmsHomeEnergy.QState q4;
        private LVEmsCommon.LVEmsHomeEnergy.QState q5;
        private LVEmsCommon.LVEmsHomeEnergy.QState q6;
        private StartStopStatus startStop;
        /// <summary>
        /// Polls the input ranges through OnTimerRange. It is created stopped in the constructor
        /// and is started only when HomeEnergyType changes to one of the four handled function
        /// types. Each tick stops it and starts it again at the end.
        /// </summary>
        private System.Timers.Timer rangeTimer;
        /// <summary>
        /// Set on a function type change or through FctChanged, and cleared by the next timer tick.
        /// Only a tick that finds it set may show the range dialog or request a range update, so a
        /// wrong range leads to one request per function change, not one every second.
        /// </summary>
        private bool fctChanged;
        /// <summary>
        /// Network type stored by SetACNetwork. It selects the output frequency, DC bus command and
        /// current bounds in UpdateInitValue, and the knob ranges in UpdateFirstKnobSetting and
        /// UpdateSecondKnobSetting.
        /// </summary>
        private LVEmsCommon.LVEmsGlobal.ACNetwork acNetwork;
        /// <summary>
        /// Instance index passed to the factory in WriteSetting and OnTimerRange, so every
        /// controller call goes to the module with this index. SetDAIOpened also compares against
        /// it.
        /// </summary>
        private int module9063Index;
        /// <summary>
        /// True only after SetDAIOpened was called with this module's index and before SetDAIClosed
        /// or a call with another index. It decides whether a tick asks the user before requesting
        /// a range update.
        /// </summary>
        private bool daiOpened;
        /// <summary>
        /// These initial values match the DefaultValue attributes of their properties, for example
        /// 200 for DCBusVoltageCmd, 85 for PeakOutputVoltage, Freq60 for OutputFrequency and 6 and
        /// 250 for Kp and Ki. A change on one side needs the same change on the other.
        /// </summary>
        private float dCBusVoltageCmd = 200f;
        private float dcVoltageKp = 2f;
        private float dcVoltageKi = 20f;
        private int peakOutputVoltage = 85;
        private float outputPowerLimit = 250f;
        private OutputFrequencyEnum outputFrequency = OutputFrequencyEnum.Freq60;
        private float batteryMinimumVoltage = 44f;
        private float activeCurrentCommand = 1f;
        private float kp = 6f;
        private float ki = 250f;

        /// <summary>
        /// Subscribes all 22 setting properties to the single OnSettingsChanged handler, so any
        /// change is written to the controller first and then followed by the dependent updates for
        /// that property.
        /// </summary>
        public LVHomeEnergySettings()
        {
            base["HomeEnergyType"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["Q1"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["Q2"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["Q3"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["Q4"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["Q5"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["Q6"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["StartStop"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["BatteryMinimumVoltage"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["DCBusVoltageCmd"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["DCVoltageKp"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["DCVoltageKi"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["OutputPowerLimit"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["ActiveCurrentCommand"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["ReactiveCurrentCommand"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["Kp"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["Ki"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["MPPTrackerType"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["PeakOutputVoltage"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["OutputFrequency"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["FFCoeffCosCommand"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            base["FFCoeffSinCommand"].SettingsChanged += new SettingsHandler(this.OnSettingsChanged);
            // The timer gets a 1000 ms interval but is not started here. OnSettingsChanged starts
            // it, and attaches the form as its synchronizing object, when HomeEnergyType changes.
            this.rangeTimer = new System.Timers.Timer();
            this.rangeTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimerRange);
            this.rangeTimer.Interval = 1000.0;
        }

        /// <summary>
        /// Accepted from -150 to 150 and shown with two decimals. UpdateInterface never makes this
        /// property visible, and a change is sent through SetHomeEnergyFFCoeffCosCommand.
        /// </summary>
        [ReadOnly(false), Browsable(true), DefaultValue(0f), TypeConverter(typeof(FloatTypeConverter)), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", InverterCurrentControlOrder, "FctInverterCurrentControl", "FFCoeffCosCommand", null), Step(0.1f, 0.01f), Localizable(true), Validation(typeof(float), -150f, 150f, "0.00")]
        public float FFCoeffCosCommand
        {
            get
            {
                return this.ffCoeffCosCommand;
            }
            set
            {
                this.ffCoeffCosCommand = value;
            }
        }

        /// <summary>
        /// Same limits, steps and format as FFCoeffCosCommand. A change is sent through
        /// SetHomeEnergyFFCoeffSinCommand.
        /// </summary>
        [Step(0.1f, 0.01f), Browsable(true), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", InverterCurrentControlOrder, "FctInverterCurrentControl", "FFCoeffSinCommand", null), Localizable(true), Validation(typeof(float), -150f, 150f, "0.00"), TypeConverter(typeof(FloatTypeConverter)), DefaultValue(0f), ReadOnly(false)]
        public float FFCoeffSinCommand
        {
            get
            {
                return this.ffCoeffSinCommand;
            }
            set
            {
                this.ffCoeffSinCommand = value;
            }
        }

        /// <summary>
        /// Integer from 50 to 95 in steps of 1, visible only in stand-alone mode. It is resent to
        /// the controller after every function type change, together with the other output
        /// settings.
        /// </summary>
        [TypeConverter(typeof(IntTypeConverter)), ReadOnly(false), DefaultValue(85), Step(1, 1), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", PWMInverterOrder, "FctPWMInverter", "PeakOutputVoltage", null), Validation(typeof(int), 50, 95, "0"), Browsable(true), Localizable(true)]
        public int PeakOutputVoltage
        {
            get
            {
                return this.peakOutputVoltage;
            }
            set
            {
                this.peakOutputVoltage = value;
            }
        }

        /// <summary>
        /// Validated from 100 to 400 in steps of 5. UpdateInitValue moves its upper bound and value
        /// by network: for example, 240 V at 50 Hz in stand-alone mode gives Up 425 and a command
        /// of 400. It is read-only while started, and in stand-alone mode the first knob mirrors
        /// it.
        /// </summary>
        [Validation(typeof(float), 100f, 400f, "0.0"), DefaultValue(200f), Localizable(true), Browsable(true), ReadOnly(false), TypeConverter(typeof(FloatTypeConverter)), Step(5f, 5f), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", DCBusVoltageControlOrder, "FctDCBusVoltageControl", "DCBusVoltageCmd", null)]
        public float DCBusVoltageCmd
        {
            get
            {
                return this.dCBusVoltageCmd;
            }
            set
            {
                this.dCBusVoltageCmd = value;
            }
        }

        /// <summary>
        /// Gain from 0.1 to 100, visible only in grid-tied mode, together with DCVoltageKi and
        /// DCBusVoltageCmd.
        /// </summary>
        [Browsable(true), DefaultValue(2f), ReadOnly(false), Validation(typeof(float), 0.1f, 100f, "0.0"), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", DCBusVoltageControlOrder, "FctDCBusVoltageControl", "DCVoltageKp", null), Step(1f, 0.1f), TypeConverter(typeof(FloatTypeConverter)), Localizable(true)]
        public float DCVoltageKp
        {
            get
            {
                return this.dcVoltageKp;
            }
            set
            {
                this.dcVoltageKp = value;
            }
        }

        /// <summary>
        /// Gain from 0 to 20000 with steps of 10 or 1. Its default of 20 matches the field
        /// initializer.
        /// </summary>
        [TypeConverter(typeof(FloatTypeConverter)), DefaultValue(20f), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", DCBusVoltageControlOrder, "FctDCBusVoltageControl", "DCVoltageKi", null), Step(10f, 1f), ReadOnly(false), Browsable(true), Localizable(true), Validation(typeof(float), 0f, 20000f, "0")]
        public float DCVoltageKi
        {
            get
            {
                return this.dcVoltageKi;
            }
            set
            {
                this.dcVoltageKi = value;
            }
        }

        /// <summary>
        /// Current-loop gain from 0.1 to 100. UpdateInitValue sets it to 2 for grid-tied and 6 for
        /// low-frequency MPPT. In low-frequency MPPT, a tracker change switches it between 15 for
        /// CurrentConstant and 6 for any other tracker.
        /// </summary>
        [Browsable(true), Localizable(true), DefaultValue(6f), Validation(typeof(float), 0.1f, 100f, "0.0"), TypeConverter(typeof(FloatTypeConverter)), ReadOnly(false), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", InverterCurrentControlOrder, "FctInverterCurrentControl", "Kp", null), Step(1f, 0.1f)]
        public float Kp
        {
            get
            {
                return this.kp;
            }
            set
            {
                this.kp = value;
            }
        }

        /// <summary>
        /// Paired with Kp. It is 20 for grid-tied and 250 for low-frequency MPPT, and becomes 500
        /// when the tracker is CurrentConstant in that mode.
        /// </summary>
        [DefaultValue(250f), Browsable(true), TypeConverter(typeof(FloatTypeConverter)), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", InverterCurrentControlOrder, "FctInverterCurrentControl", "Ki", null), Step(10f, 1f), Validation(typeof(float), 0f, 20000f, "0"), ReadOnly(false), Localizable(true)]
        public float Ki
        {
            get
            {
                return this.ki;
            }
            set
            {
                this.ki = value;
            }
        }

        /// <summary>
        /// Validated from -2 to 2, but UpdateInitValue and UpdateFirstKnobSetting reset its Up and
        /// Bottom at run time to ±1, ±2 or ±10, depending on function and network. The first knob
        /// on the form mirrors it.
        /// </summary>
        [ReadOnly(false), Validation(typeof(float), -2f, 2f, "0.00"), TypeConverter(typeof(FloatTypeConverter)), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", InverterCurrentControlOrder, "FctInverterCurrentControl", "ActiveCurrentCommand", null), Step(0.1f, 0.01f), DefaultValue(1f), Localizable(true), Browsable(true)]
        public float ActiveCurrentCommand
        {
            get
            {
                return this.activeCurrentCommand;
            }
            set
            {
                this.activeCurrentCommand = value;
            }
        }

        /// <summary>
        /// Bounds follow the same rules as ActiveCurrentCommand. In grid-tied mode the second knob
        /// mirrors it, with ±1 on the 220 V and 240 V networks and ±2 on 120 V.
        /// </summary>
        [Localizable(true), DefaultValue(0f), ReadOnly(false), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", InverterCurrentControlOrder, "FctInverterCurrentControl", "ReactiveCurrentCommand", null), Browsable(true), TypeConverter(typeof(FloatTypeConverter)), Step(0.1f, 0.01f), Validation(typeof(float), -2f, 2f, "0.00")]
        public float ReactiveCurrentCommand
        {
            get
            {
                return this.reactiveCurrentCommand;
            }
            set
            {
                this.reactiveCurrentCommand = value;
            }
        }

        /// <summary>
        /// From 50 to 250 in steps of 10 or 1. It is forced back to 250, its maximum, when the
        /// tracker is set to MaximumPower, and is read-only while started.
        /// </summary>
        [Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", FunctionSettingsOrder, "LKEY_125", "OutputPowerLimit", null), DefaultValue(250f), Browsable(true), TypeConverter(typeof(FloatTypeConverter)), Validation(typeof(float), 50f, 250f, "0"), Step(10f, 1f), ReadOnly(false), Localizable(true)]
        public float OutputPowerLimit
        {
            get
            {
                return this.outputPowerLimit;
            }
            set
            {
                this.outputPowerLimit = value;
            }
        }

        /// <summary>
        /// UpdateAllowedValue narrows its allowed values to CurrentConstant or MaximumPowerLF. For
        /// high-frequency MPPT they become PowerConstant or MaximumPower instead. It is read-only
        /// while started.
        /// </summary>
        [TypeConverter(typeof(EnumerationConverter)), Localizable(true), DefaultValue(LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.PowerConstant), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", MPPTrakerOrder, "FctMPPTracker", "MPPTrackerType", null), ReadOnly(false), Browsable(true)]
        public LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum MPPTrackerType
        {
            get
            {
                return this.mppTracker;
            }
            set
            {
                this.mppTracker = value;
            }
        }

        /// <summary>
        /// Sent to the controller as the enum's integer value, 50 or 60. In stand-alone mode
        /// UpdateInitValue derives it from the network.
        /// </summary>
        [ReadOnly(false), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", PWMInverterOrder, "FctPWMInverter", "OutputFrequency", null), TypeConverter(typeof(EnumerationConverter)), Browsable(true), DefaultValue(OutputFrequencyEnum.Freq60), Localizable(true)]
        public OutputFrequencyEnum OutputFrequency
        {
            get
            {
                return this.outputFrequency;
            }
            set
            {
                this.outputFrequency = value;
            }
        }

        /// <summary>
        /// From 35 to 55 in steps of 1, visible only in stand-alone mode.
        /// </summary>
        [ReadOnly(false), Localizable(true), TypeConverter(typeof(FloatTypeConverter)), Validation(typeof(float), 35f, 55f, "0.0"), DefaultValue(44f), Step(1f, 1f), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", FunctionSettingsOrder, "LKEY_125", "BatteryMinimumVoltage", null), Browsable(true)]
        public float BatteryMinimumVoltage
        {
            get
            {
                return this.batteryMinimumVoltage;
            }
            set
            {
                this.batteryMinimumVoltage = value;
            }
        }

        /// <summary>
        /// The function selection. A change drives the whole refresh chain in OnSettingsChanged,
        /// and SetPackages limits the allowed values to the enabled package list.
        /// </summary>
        [Browsable(true), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", FunctionSelectionOrder, "LKEY_124", "LKEY_123", null), TypeConverter(typeof(EnumerationConverter)), DefaultValue(LVEmsCommon.LVEmsHomeEnergy.FunctionType.StandAloneInverter), Localizable(true), ReadOnly(false)]
        public LVEmsCommon.LVEmsHomeEnergy.FunctionType HomeEnergyType
        {
            get
            {
                return this.homeEnergyType;
            }
            set
            {
                this.homeEnergyType = value;
            }
        }

        /// <summary>
        /// Switch state, one of Off, On or PWM. It is paired with Q4, and is read-only in
        /// stand-alone and both MPPT modes, where UpdateInitValue holds it Off.
        /// </summary>
        [Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", FunctionSettingsOrder, "LKEY_125", "SettingQ1", null), Browsable(true), ReadOnly(false), TypeConverter(typeof(EnumerationConverter)), DefaultValue(LVEmsCommon.LVEmsHomeEnergy.QState.Off), Localizable(true)]
        public LVEmsCommon.LVEmsHomeEnergy.QState Q1
        {
            get
            {
                return this.q1;
            }
            set
            {
                this.q1 = value;
            }
        }

        /// <summary>
        /// Paired with Q5 in WriteSetting, editable in every handled function type, and set to PWM
        /// by each function change.
        /// </summary>
        [Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", FunctionSettingsOrder, "LKEY_125", "SettingQ2", null), Browsable(true), ReadOnly(false), TypeConverter(typeof(EnumerationConverter)), DefaultValue(LVEmsCommon.LVEmsHomeEnergy.QState.Off), Localizable(true)]
        public LVEmsCommon.LVEmsHomeEnergy.QState Q2
        {
            get
            {
                return this.q2;
            }
            set
            {
                this.q2 = value;
            }
        }

        /// <summary>
        /// Paired with Q6 and sent as output 3P. It is set to PWM after every function change.
        /// </summary>
        [TypeConverter(typeof(EnumerationConverter)), DefaultValue(LVEmsCommon.LVEmsHomeEnergy.QState.Off), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", FunctionSettingsOrder, "LKEY_125", "SettingQ3", null), Browsable(true), ReadOnly(false), Localizable(true)]
        public LVEmsCommon.LVEmsHomeEnergy.QState Q3
        {
            get
            {
                return this.q3;
            }
            set
            {
                this.q3 = value;
            }
        }

        /// <summary>
        /// Starts in the boost chopper category instead of the function settings group, and
        /// UpdateCategories regroups it per function. It is paired with Q1 and is read-only in both
        /// MPPT modes.
        /// </summary>
        [ReadOnly(false), DefaultValue(LVEmsCommon.LVEmsHomeEnergy.QState.Off), Localizable(true), Browsable(true), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", BoostChopperOrder, "FctBoostChopper", "SettingQ4", null), TypeConverter(typeof(EnumerationConverter))]
        public LVEmsCommon.LVEmsHomeEnergy.QState Q4
        {
            get
            {
                return this.q4;
            }
            set
            {
                this.q4 = value;
            }
        }

        /// <summary>
        /// Paired with Q2 and sent as output 2N.
        /// </summary>
        [Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", FunctionSettingsOrder, "LKEY_125", "SettingQ5", null), Browsable(true), ReadOnly(false), TypeConverter(typeof(EnumerationConverter)), DefaultValue(LVEmsCommon.LVEmsHomeEnergy.QState.Off), Localizable(true)]
        public LVEmsCommon.LVEmsHomeEnergy.QState Q5
        {
            get
            {
                return this.q5;
            }
            set
            {
                this.q5 = value;
            }
        }

        /// <summary>
        /// Paired with Q3 and sent as output 3N.
        /// </summary>
        [TypeConverter(typeof(EnumerationConverter)), DefaultValue(LVEmsCommon.LVEmsHomeEnergy.QState.Off), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", FunctionSettingsOrder, "LKEY_125", "SettingQ6", null), Browsable(true), ReadOnly(false), Localizable(true)]
        public LVEmsCommon.LVEmsHomeEnergy.QState Q6
        {
            get
            {
                return this.q6;
            }
            set
            {
                this.q6 = value;
            }
        }

        /// <summary>
        /// Forced to Stop by every function change and by any tick that finds wrong input ranges.
        /// While it is Start, UpdateReadOnly locks DCBusVoltageCmd, MPPTrackerType and
        /// OutputPowerLimit.
        /// </summary>
        [TypeConverter(typeof(EnumerationConverter)), Browsable(true), ReadOnly(false), DefaultValue(StartStopStatus.Stop), Localizable(true), Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", FunctionSettingsOrder, "LKEY_125", "LKEY_129", null)]
        public StartStopStatus StartStop
        {
            get
            {
                return this.startStop;
            }
            set
            {
                this.startStop = value;
            }
        }

        /// <summary>
        /// Write-only. Setting it to true makes the next timer tick take the range-request path,
        /// just as a function type change does.
        /// </summary>
        public bool FctChanged
        {
            set
            {
                this.fctChanged = value;
            }
        }

        /// <summary>
        /// Sends one setting to the controller of the module with index module9063Index; the
        /// controller is resolved again on every call. The value is read from the named setting and
        /// cast to its property's type, so a changed property type must also change its cast here.
        /// The pseudo-name "Refresh" only calls RefreshHomeEnergy, and a name without a case sends
        /// nothing.
        /// </summary>
        public override void WriteSetting(string name)
        {
            LVHomeEnergyModule module = LVHomeEnergy.GetApp().Module;
            LVHomeEnergyModuleForm form = (LVHomeEnergyModuleForm)module.ModuleForm;
            IFactory factory = module.AcqFactory;
            LVEmsCommon.IEmsDaiController controller = (LVEmsCommon.IEmsDaiController)factory.GetMultiInstanceOf(typeof(LVEmsCommon.IEmsDaiController), this.module9063Index);
            LVEmsCommon.LVEmsGlobal.ErrorType error = LVEmsCommon.LVEmsGlobal.ErrorType.NoError;
            LVEmsCommon.LVEmsHomeEnergy.QState state;
            LVEmsCommon.LVEmsHomeEnergy.QState opposite;

            switch (name)
            {
                case "HomeEnergyType":
                    controller.SetHomeEnergyType((LVEmsCommon.LVEmsHomeEnergy.FunctionType)base["HomeEnergyType"].Value);
                    break;
                case "DCBusVoltageCmd":
                    controller.SetHomeEnergyDCBusVoltageCmd((float)base["DCBusVoltageCmd"].Value);
                    break;
                case "DCVoltageKp":
                    controller.SetHomeEnergyDCVoltageKp((float)base["DCVoltageKp"].Value);
                    break;
                case "DCVoltageKi":
                    controller.SetHomeEnergyDCVoltageKi((float)base["DCVoltageKi"].Value);
                    break;
                case "PeakOutputVoltage":
                    controller.SetHomeEnergyPeakOutputVoltage((int)base["PeakOutputVoltage"].Value);
                    break;
                case "OutputPowerLimit":
                    controller.SetHomeEnergyOutputPowerLimit((float)base["OutputPowerLimit"].Value);
                    break;
                case "OutputFrequency":
                    // The enum's values are the frequencies themselves, so Freq50 goes out as 50.
                    controller.SetHomeEnergyOutputFrequency((int)(OutputFrequencyEnum)base["OutputFrequency"].Value);
                    break;
                case "BatteryMinimumVoltage":
                    controller.SetHomeEnergyBatteryMinimumVoltage((float)base["BatteryMinimumVoltage"].Value);
                    break;
                // In the Q1/Q4 pair, one side may not be On while the other is not Off. For
                // example, Q1 = PWM with Q4 = On, or Q1 = On with Q4 = PWM, counts as a clash. PWM
                // with PWM, or On with Off, does not. On a clash the user is told, and the other
                // side of the pair is set to Off before the new state is sent.
                case "Q1":
                    state = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q1"].Value;
                    opposite = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q4"].Value;
                    if ((state != LVEmsCommon.LVEmsHomeEnergy.QState.Off && opposite == LVEmsCommon.LVEmsHomeEnergy.QState.On) || (state == LVEmsCommon.LVEmsHomeEnergy.QState.On && opposite != LVEmsCommon.LVEmsHomeEnergy.QState.Off))
                    {
                        MessageBox.Show(Strings.MessageQOff);
                        base["Q4"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    }
                    // The new state is sent even after a clash, because only the opposite switch
                    // was cleared.
                    controller.SetHomeEnergyOutput1P(state);
                    break;
                // Mirror of the Q1 case with the roles swapped, so the clash rule holds whichever
                // side of the pair changes.
                case "Q4":
                    state = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q4"].Value;
                    opposite = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q1"].Value;
                    if ((state != LVEmsCommon.LVEmsHomeEnergy.QState.Off && opposite == LVEmsCommon.LVEmsHomeEnergy.QState.On) || (state == LVEmsCommon.LVEmsHomeEnergy.QState.On && opposite != LVEmsCommon.LVEmsHomeEnergy.QState.Off))
                    {
                        MessageBox.Show(Strings.MessageQOff);
                        base["Q1"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    }
                    controller.SetHomeEnergyOutput1N(state);
                    break;
                // Same clash rule for the Q2/Q5 pair. On a clash Q5 is cleared and Q2 is sent as
                // output 2P.
                case "Q2":
                    state = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q2"].Value;
                    opposite = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q5"].Value;
                    if ((state != LVEmsCommon.LVEmsHomeEnergy.QState.Off && opposite == LVEmsCommon.LVEmsHomeEnergy.QState.On) || (state == LVEmsCommon.LVEmsHomeEnergy.QState.On && opposite != LVEmsCommon.LVEmsHomeEnergy.QState.Off))
                    {
                        MessageBox.Show(Strings.MessageQOff);
                        base["Q5"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    }
                    controller.SetHomeEnergyOutput2P(state);
                    break;
                // Same rule with the roles swapped, so a Q5 change that clashes clears Q2.
                case "Q5":
                    state = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q5"].Value;
                    opposite = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q2"].Value;
                    if ((state != LVEmsCommon.LVEmsHomeEnergy.QState.Off && opposite == LVEmsCommon.LVEmsHomeEnergy.QState.On) || (state == LVEmsCommon.LVEmsHomeEnergy.QState.On && opposite != LVEmsCommon.LVEmsHomeEnergy.QState.Off))
                    {
                        MessageBox.Show(Strings.MessageQOff);
                        base["Q2"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    }
                    controller.SetHomeEnergyOutput2N(state);
                    break;
                // Same clash rule for the Q3/Q6 pair. On a clash Q6 is cleared and Q3 is sent as
                // output 3P.
                case "Q3":
                    state = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q3"].Value;
                    opposite = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q6"].Value;
                    if ((state != LVEmsCommon.LVEmsHomeEnergy.QState.Off && opposite == LVEmsCommon.LVEmsHomeEnergy.QState.On) || (state == LVEmsCommon.LVEmsHomeEnergy.QState.On && opposite != LVEmsCommon.LVEmsHomeEnergy.QState.Off))
                    {
                        MessageBox.Show(Strings.MessageQOff);
                        base["Q6"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    }
                    controller.SetHomeEnergyOutput3P(state);
                    break;
                // Same rule with the roles swapped, so a Q6 change that clashes clears Q3.
                case "Q6":
                    state = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q6"].Value;
                    opposite = (LVEmsCommon.LVEmsHomeEnergy.QState)base["Q3"].Value;
                    if ((state != LVEmsCommon.LVEmsHomeEnergy.QState.Off && opposite == LVEmsCommon.LVEmsHomeEnergy.QState.On) || (state == LVEmsCommon.LVEmsHomeEnergy.QState.On && opposite != LVEmsCommon.LVEmsHomeEnergy.QState.Off))
                    {
                        MessageBox.Show(Strings.MessageQOff);
                        base["Q3"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    }
                    controller.SetHomeEnergyOutput3N(state);
                    break;
                case "MPPTrackerType":
                    controller.SetHomeEnergyMPPTracker((LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum)base["MPPTrackerType"].Value);
                    break;
                // The controller gets true only for Start; any other status sends false.
                case "StartStop":
                    controller.SetHomeEnergyPower((StartStopStatus)base["StartStop"].Value == StartStopStatus.Start);
                    break;
                case "ActiveCurrentCommand":
                    controller.SetHomeEnergyActiveCurrentCommand((float)base["ActiveCurrentCommand"].Value);
                    break;
                case "ReactiveCurrentCommand":
                    controller.SetHomeEnergyReactiveCurrentCommand((float)base["ReactiveCurrentCommand"].Value);
                    break;
                case "Kp":
                    controller.SetHomeEnergyKp((float)base["Kp"].Value);
                    break;
                case "Ki":
                    controller.SetHomeEnergyKi((float)base["Ki"].Value);
                    break;
                case "FFCoeffCosCommand":
                    controller.SetHomeEnergyFFCoeffCosCommand((float)base["FFCoeffCosCommand"].Value);
                    break;
                case "FFCoeffSinCommand":
                    controller.SetHomeEnergyFFCoeffSinCommand((float)base["FFCoeffSinCommand"].Value);
                    break;
                // Not one of the property names; this case only triggers RefreshHomeEnergy on the
                // controller.
                case "Refresh":
                    controller.RefreshHomeEnergy();
                    break;
            }

            if (error != LVEmsCommon.LVEmsGlobal.ErrorType.NoError)
            {
                form.RaiseError(error);
            }
        }

        /// <summary>
        /// Sends the start state, all six switch states, the tracker type and the inverter
        /// current-loop values, in that order. The DC bus, output and battery settings are not part
        /// of this list. Because Q1 is written before Q4, the clash check in the Q1 case runs
        /// against Q4's stored value.
        /// </summary>
        public override void WriteAllSettings()
        {
            this.WriteSetting("StartStop");
            this.WriteSetting("Q1");
            this.WriteSetting("Q2");
            this.WriteSetting("Q3");
            this.WriteSetting("Q4");
            this.WriteSetting("Q5");
            this.WriteSetting("Q6");
            this.WriteSetting("MPPTrackerType");
            this.WriteSetting("ActiveCurrentCommand");
            this.WriteSetting("ReactiveCurrentCommand");
            this.WriteSetting("Kp");
            this.WriteSetting("Ki");
        }

        /// <summary>
        /// Builds the allowed HomeEnergyType values from the package array. When
        /// HomeProductionActive is set, the list is a copy of HomeProductionPack and the function
        /// is set to StandAloneInverter. Otherwise the list is an empty array and the current value
        /// is left as it is. For example, a pack of three entries gives count 3, an array with
        /// three slots, and index moving from 0 to 3.
        /// </summary>
        public void SetPackages(int[] package)
        {
            int count = 0;
            int index;
            LVEmsCommon.Module9063Packages packages = new LVEmsCommon.Module9063Packages(package);

            if (packages.HomeProductionActive)
            {
                count += LVEmsCommon.Module9063Packages.HomeProductionPack.Length;
            }

            // The array is sized first and then filled with CopyTo at the running index, so count
            // must equal the total number copied. Adding another package means adding its length
            // to count above and copying it below at the current index.
            base["HomeEnergyType"].AllowedEnumValues = new object[count];
            index = 0;

            if (packages.HomeProductionActive)
            {
                LVEmsCommon.Module9063Packages.HomeProductionPack.CopyTo(base["HomeEnergyType"].AllowedEnumValues, index);
                index += LVEmsCommon.Module9063Packages.HomeProductionPack.Length;
            }

            if (packages.HomeProductionActive)
            {
                base["HomeEnergyType"].Value = LVEmsCommon.LVEmsHomeEnergy.FunctionType.StandAloneInverter;
            }
        }

        public LVEmsCommon.LVEmsGlobal.ACNetwork GetACNetwork()
        {
            return this.acNetwork;
        }

        /// <summary>
        /// Stores the network and then calls UpdateInitValue, which reapplies frequency, DC bus and
        /// current limits for the current function type. It also resets StartStop to Stop and every
        /// switch state.
        /// </summary>
        public void SetACNetwork(LVEmsCommon.LVEmsGlobal.ACNetwork networkFreq)
        {
            this.acNetwork = networkFreq;
            this.UpdateInitValue();
        }

        public void SetModule9063Index(int index)
        {
            this.module9063Index = index;
        }

        /// <summary>
        /// Any other module index clears the flag, so only this settings object's own module counts
        /// as opened.
        /// </summary>
        public void SetDAIOpened(int moduleIndex)
        {
            this.daiOpened = moduleIndex == this.module9063Index;
        }

        public void SetDAIClosed()
        {
            this.daiOpened = false;
        }

        /// <summary>
        /// Sets the tracker's label to the generic text first, so leaving low-frequency MPPT
        /// restores it. Only low-frequency MPPT overrides it.
        /// </summary>
        public void UpdateDisplayName()
        {
            base["MPPTrackerType"].SetDisplayName(Strings.MPPTrackerType);

            if (this.homeEnergyType == LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency)
            {
                base["MPPTrackerType"].SetDisplayName(Strings.MPPTracker);
            }
        }

        /// <summary>
        /// Sets every help text to its general form, then overrides a few for the current type.
        /// Because each call starts from the general texts, an override from the previous function
        /// never survives a function change.
        /// </summary>
        public void UpdateHelp()
        {
            base["HomeEnergyType"].SetDescription(Strings.HelpFunction);
            base["Q1"].SetDescription(Strings.HelpQ1);
            base["Q2"].SetDescription(Strings.HelpQ2);
            base["Q3"].SetDescription(Strings.HelpQ3);
            base["Q4"].SetDescription(Strings.HelpQ4);
            base["Q5"].SetDescription(Strings.HelpQ5);
            base["Q6"].SetDescription(Strings.HelpQ6);
            base["StartStop"].SetDescription(Strings.HelpStartStop);
            base["BatteryMinimumVoltage"].SetDescription(Strings.HelpBatteryMinVoltage);
            base["DCBusVoltageCmd"].SetDescription(Strings.HelpDCBusVoltage);
            base["DCVoltageKp"].SetDescription(Strings.HelpVoltageKp);
            base["DCVoltageKi"].SetDescription(Strings.HelpVoltageKi);
            base["OutputPowerLimit"].SetDescription(Strings.HelpOutputPower);
            base["ActiveCurrentCommand"].SetDescription(Strings.HelpActiveCurrent);
            base["ReactiveCurrentCommand"].SetDescription(Strings.HelpReactiveCurrent);
            base["Kp"].SetDescription(Strings.HelpKp);
            base["Ki"].SetDescription(Strings.HelpKi);
            base["MPPTrackerType"].SetDescription(Strings.HelpMPPTracker);
            base["PeakOutputVoltage"].SetDescription(Strings.HelpPeakOutVoltage);
            base["OutputFrequency"].SetDescription(Strings.HelpOutputFrequency);

            // Low-frequency MPPT gets its own texts for both current commands, and high-frequency
            // MPPT gets its own tracker text.
            switch (this.homeEnergyType)
            {
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency:
                    base["ActiveCurrentCommand"].SetDescription(Strings.HelpActiveCurrentLF);
                    base["ReactiveCurrentCommand"].SetDescription(Strings.HelpReactiveCurrentLF);
                    break;
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTHighFrequency:
                    base["MPPTrackerType"].SetDescription(Strings.HelpMPPTrackerHF);
                    break;
            }
        }

        /// <summary>
        /// Writes the change to the controller first, then applies the UI and dependent-setting
        /// follow-ups for the changed property. Properties without a case below are only written.
        /// </summary>
        protected void OnSettingsChanged(object sender, SettingEventArgs args)
        {
            LVHomeEnergyModule module = LVHomeEnergy.GetApp().Module;
            LVHomeEnergyModuleForm form = (LVHomeEnergyModuleForm)module.ModuleForm;

            this.WriteSetting(args.Setting.PropertyName);

            switch (args.Setting.PropertyName)
            {
                // A Start/Stop change only changes which settings are locked.
                case "StartStop":
                    this.UpdateReadOnly();
                    break;

                // The first knob mirrors the DC bus command only in stand-alone mode.
                case "DCBusVoltageCmd":
                    if (this.homeEnergyType == LVEmsCommon.LVEmsHomeEnergy.FunctionType.StandAloneInverter)
                    {
                        form.HomeEnergyGraphicPanel.FirstKnobButton.SetValueNoEvent((float)base["DCBusVoltageCmd"].Value);
                    }
                    break;

                // The knob values are set without raising their own change events.
                case "ActiveCurrentCommand":
                    form.HomeEnergyGraphicPanel.FirstKnobButton.SetValueNoEvent((float)base["ActiveCurrentCommand"].Value);
                    break;

                case "ReactiveCurrentCommand":
                    form.HomeEnergyGraphicPanel.SecondKnobButton.SetValueNoEvent((float)base["ReactiveCurrentCommand"].Value);
                    break;

                // In low-frequency MPPT the current-loop gains follow the tracker: CurrentConstant
                // gives Kp 15 and Ki 500, and any other tracker gives 6 and 250. Other function
                // types keep their gains.
                case "MPPTrackerType":
                    if ((LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum)base["MPPTrackerType"].Value == LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.CurrentConstant)
                    {
                        if ((LVEmsCommon.LVEmsHomeEnergy.FunctionType)base["HomeEnergyType"].Value == LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency)
                        {
                            base["Kp"].Value = 15f;
                            base["Ki"].Value = 500f;
                        }
                    }
                    else if ((LVEmsCommon.LVEmsHomeEnergy.FunctionType)base["HomeEnergyType"].Value == LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency)
                    {
                        base["Kp"].Value = 6f;
                        base["Ki"].Value = 250f;
                    }

                    // MaximumPower resets the power limit to its maximum of 250, whatever the
                    // function type.
                    if ((LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum)base["MPPTrackerType"].Value == LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.MaximumPower)
                    {
                        base["OutputPowerLimit"].Value = 250f;
                    }

                    // The knobs are reconfigured before the panel lays them out. Read-only flags
                    // and visibility follow, because the active-current knob and property are
                    // shown only for the CurrentConstant tracker.
                    this.UpdateFirstKnobSetting();
                    this.UpdateSecondKnobSetting();
                    form.HomeEnergyGraphicPanel.UpdateKnobsAndMetersPosition();
                    this.UpdateReadOnly();
                    this.UpdateInterface();
                    break;

                // The timer is stopped and bound to the form before it restarts, so its ticks run
                // on the form's thread. Setting fctChanged lets the next tick act on a range
                // mismatch.
                case "HomeEnergyType":
                    this.rangeTimer.Stop();
                    this.rangeTimer.SynchronizingObject = form;
                    this.fctChanged = true;

                    // Only these four types restart polling; any other value leaves the timer
                    // stopped.
                    switch ((LVEmsCommon.LVEmsHomeEnergy.FunctionType)base["HomeEnergyType"].Value)
                    {
                        case LVEmsCommon.LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                        case LVEmsCommon.LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                        case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency:
                        case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTHighFrequency:
                            this.rangeTimer.Start();
                            break;
                    }

                    // UpdateInitValue runs first, so the later steps see the new defaults, bounds
                    // and tracker type. UpdateInterface reads the tracker type to decide
                    // visibility and to set up the knobs.
                    this.UpdateInitValue();
                    this.UpdateCategories();
                    this.UpdateDisplayName();
                    this.UpdateReadOnly();
                    this.UpdateAllowedValue();
                    this.UpdateInterface();
                    this.UpdateHelp();
                    // The output, limit, battery, DC bus and tracker values are then resent, so
                    // the controller matches the settings of the new function.
                    this.WriteSetting("PeakOutputVoltage");
                    this.WriteSetting("OutputPowerLimit");
                    this.WriteSetting("OutputFrequency");
                    this.WriteSetting("BatteryMinimumVoltage");
                    this.WriteSetting("CurrentLimitMaxI4");
                    this.WriteSetting("DCBusVoltageCmd");
                    this.WriteSetting("OutputPowerLimit");
                    this.WriteSetting("MPPTrackerType");
                    break;
            }
        }

        /// <summary>
        /// Applies the defaults for the selected function and network. Each handled branch sets
        /// StartStop to Stop and assigns every switch state, and the network switch chooses
        /// frequency, DC bus command and current bounds. For example, stand-alone on Net_120V_60Hz
        /// gives Freq60, Up 400 and a DC bus command of 200. A function or network without a case
        /// leaves those values untouched.
        /// </summary>
        private void UpdateInitValue()
        {
            switch ((LVEmsCommon.LVEmsHomeEnergy.FunctionType)base["HomeEnergyType"].Value)
            {
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                    switch (this.GetACNetwork())
                    {
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_220V_50Hz:
                            base["OutputFrequency"].Value = OutputFrequencyEnum.Freq50;
                            base["DCBusVoltageCmd"].Up = 400f;
                            base["DCBusVoltageCmd"].Value = 366f;
                            break;
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_220V_60Hz:
                            base["OutputFrequency"].Value = OutputFrequencyEnum.Freq60;
                            base["DCBusVoltageCmd"].Up = 400f;
                            base["DCBusVoltageCmd"].Value = 366f;
                            break;
                        // The upper bound is set before the value, so the command of 400 on the
                        // 240 V network falls inside the raised bound of 425.
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_240V_50Hz:
                            base["OutputFrequency"].Value = OutputFrequencyEnum.Freq50;
                            base["DCBusVoltageCmd"].Up = 425f;
                            base["DCBusVoltageCmd"].Value = 400f;
                            break;
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_120V_60Hz:
                            base["OutputFrequency"].Value = OutputFrequencyEnum.Freq60;
                            base["DCBusVoltageCmd"].Up = 400f;
                            base["DCBusVoltageCmd"].Value = 200f;
                            break;
                    }
                    // Stand-alone keeps Q1 Off, matching its read-only flag, and runs the other
                    // five switches in PWM.
                    base["StartStop"].Value = StartStopStatus.Stop;
                    base["Q1"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    base["Q2"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q3"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q4"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q5"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q6"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    break;

                // Both commands go to 0 first, and zero lies inside every bound set below, whether
                // ±1 or ±2.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    base["ActiveCurrentCommand"].Value = 0f;
                    base["ReactiveCurrentCommand"].Value = 0f;
                    switch (this.GetACNetwork())
                    {
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_220V_50Hz:
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_220V_60Hz:
                            base["ActiveCurrentCommand"].Up = 1f;
                            base["ActiveCurrentCommand"].Bottom = -1f;
                            base["ReactiveCurrentCommand"].Up = 1f;
                            base["ReactiveCurrentCommand"].Bottom = -1f;
                            base["DCBusVoltageCmd"].Value = 366f;
                            break;
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_240V_50Hz:
                            base["ActiveCurrentCommand"].Up = 1f;
                            base["ActiveCurrentCommand"].Bottom = -1f;
                            base["ReactiveCurrentCommand"].Up = 1f;
                            base["ReactiveCurrentCommand"].Bottom = -1f;
                            base["DCBusVoltageCmd"].Value = 400f;
                            break;
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_120V_60Hz:
                            base["ActiveCurrentCommand"].Up = 2f;
                            base["ActiveCurrentCommand"].Bottom = -2f;
                            base["ReactiveCurrentCommand"].Up = 2f;
                            base["ReactiveCurrentCommand"].Bottom = -2f;
                            base["DCBusVoltageCmd"].Value = 200f;
                            break;
                    }
                    // Grid-tied sets the current-loop gains to 2 and 20 and runs all six switches
                    // in PWM; all six stay editable in this mode.
                    base["Kp"].Value = 2f;
                    base["Ki"].Value = 20f;
                    base["StartStop"].Value = StartStopStatus.Stop;
                    base["Q1"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q2"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q3"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q4"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q5"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q6"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    break;

                // Low-frequency MPPT widens both current bounds to ±10 and holds Q1 and Q4 Off,
                // with the other switches in PWM. The tracker starts at MaximumPowerLF, one of the
                // two values UpdateAllowedValue allows for this mode.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency:
                    base["ActiveCurrentCommand"].Value = 0f;
                    base["ActiveCurrentCommand"].Up = 10f;
                    base["ActiveCurrentCommand"].Bottom = -10f;
                    base["ReactiveCurrentCommand"].Value = 0f;
                    base["ReactiveCurrentCommand"].Up = 10f;
                    base["ReactiveCurrentCommand"].Bottom = -10f;
                    base["Kp"].Value = 6f;
                    base["Ki"].Value = 250f;
                    base["StartStop"].Value = StartStopStatus.Stop;
                    base["Q1"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    base["Q2"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q3"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q4"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    base["Q5"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q6"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["MPPTrackerType"].Value = LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.MaximumPowerLF;
                    break;

                // High-frequency MPPT only picks the DC bus command: 400 on the 220 V and 240 V
                // networks, 200 on 120 V. The tracker starts at PowerConstant, which is in this
                // mode's allowed list.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTHighFrequency:
                    switch (this.GetACNetwork())
                    {
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_220V_50Hz:
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_240V_50Hz:
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_220V_60Hz:
                            base["DCBusVoltageCmd"].Value = 400f;
                            break;
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_120V_60Hz:
                            base["DCBusVoltageCmd"].Value = 200f;
                            break;
                    }
                    base["StartStop"].Value = StartStopStatus.Stop;
                    base["Q1"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    base["Q2"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q3"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q4"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.Off;
                    base["Q5"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["Q6"].Value = LVEmsCommon.LVEmsHomeEnergy.QState.PWM;
                    base["MPPTrackerType"].Value = LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.PowerConstant;
                    break;
            }
        }

        /// <summary>
        /// While started, the DC bus command, the tracker and the power limit are locked. The
        /// switch flags depend only on the function type, and a type without a case keeps its
        /// previous flags.
        /// </summary>
        private void UpdateReadOnly()
        {
            bool started = (StartStopStatus)base["StartStop"].Value == StartStopStatus.Start;
            base["DCBusVoltageCmd"].ReadOnly = started;
            base["MPPTrackerType"].ReadOnly = started;
            base["OutputPowerLimit"].ReadOnly = started;

            switch ((LVEmsCommon.LVEmsHomeEnergy.FunctionType)base["HomeEnergyType"].Value)
            {
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                    base["Q1"].ReadOnly = true;
                    base["Q2"].ReadOnly = false;
                    base["Q3"].ReadOnly = false;
                    base["Q4"].ReadOnly = false;
                    base["Q5"].ReadOnly = false;
                    base["Q6"].ReadOnly = false;
                    break;
                // Grid-tied is the only mode where Q1 can be edited.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    base["Q1"].ReadOnly = false;
                    base["Q2"].ReadOnly = false;
                    base["Q3"].ReadOnly = false;
                    base["Q4"].ReadOnly = false;
                    base["Q5"].ReadOnly = false;
                    base["Q6"].ReadOnly = false;
                    break;
                // In both MPPT modes Q1 and Q4 are locked, since UpdateInitValue holds them Off.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency:
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTHighFrequency:
                    base["Q1"].ReadOnly = true;
                    base["Q2"].ReadOnly = false;
                    base["Q3"].ReadOnly = false;
                    base["Q4"].ReadOnly = true;
                    base["Q5"].ReadOnly = false;
                    base["Q6"].ReadOnly = false;
                    break;
            }
        }

        /// <summary>
        /// Puts every switch and the battery setting back in the function settings group, and both
        /// current commands in the inverter current control group. It then moves switches per
        /// function type. A switch not moved in a branch stays in function settings, as Q1 does in
        /// stand-alone and both MPPT modes.
        /// </summary>
        private void UpdateCategories()
        {
            base["Q1"].ChangeCategory(Strings.LKEY_125, "LKEY_125", FunctionSettingsOrder);
            base["Q2"].ChangeCategory(Strings.LKEY_125, "LKEY_125", FunctionSettingsOrder);
            base["Q3"].ChangeCategory(Strings.LKEY_125, "LKEY_125", FunctionSettingsOrder);
            base["Q4"].ChangeCategory(Strings.LKEY_125, "LKEY_125", FunctionSettingsOrder);
            base["Q5"].ChangeCategory(Strings.LKEY_125, "LKEY_125", FunctionSettingsOrder);
            base["Q6"].ChangeCategory(Strings.LKEY_125, "LKEY_125", FunctionSettingsOrder);
            base["BatteryMinimumVoltage"].ChangeCategory(Strings.LKEY_125, "LKEY_125", FunctionSettingsOrder);
            base["ActiveCurrentCommand"].ChangeCategory(Strings.FctInverterCurrentControl, "FctInverterCurrentControl", InverterCurrentControlOrder);
            base["ReactiveCurrentCommand"].ChangeCategory(Strings.FctInverterCurrentControl, "FctInverterCurrentControl", InverterCurrentControlOrder);

            switch (this.homeEnergyType)
            {
                // Stand-alone groups Q4 under the boost chopper and the other four movable
                // switches under the PWM inverter.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                    base["Q2"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q3"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q4"].ChangeCategory(Strings.FctBoostChopper, "FctBoostChopper", BoostChopperOrder);
                    base["Q5"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q6"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    break;
                // Grid-tied puts Q1 and Q4 together in the buck-boost chopper group.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    base["Q1"].ChangeCategory(Strings.FctBuckBoostChopper, "FctBuckBoostChopper", BuckBoostChopperOrder);
                    base["Q2"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q3"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q4"].ChangeCategory(Strings.FctBuckBoostChopper, "FctBuckBoostChopper", BuckBoostChopperOrder);
                    base["Q5"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q6"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    break;
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency:
                    base["ActiveCurrentCommand"].ChangeCategory(Strings.FctInverterCurrentControl, "FctInverterCurrentControl", InverterCurrentControlOrder);
                    base["ReactiveCurrentCommand"].ChangeCategory(Strings.FctInverterCurrentControl, "FctInverterCurrentControl", InverterCurrentControlOrder);
                    base["Q2"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q3"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q5"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q6"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    break;
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTHighFrequency:
                    base["Q2"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q3"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q5"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    base["Q6"].ChangeCategory(Strings.FctPWMInverter, "FctPWMInverter", PWMInverterOrder);
                    break;
            }
        }

        /// <summary>
        /// Every switch may be Off, On or PWM. The tracker list is CurrentConstant and
        /// MaximumPowerLF, unless the function is high-frequency MPPT, where it becomes
        /// PowerConstant and MaximumPower. UpdateInitValue picks each mode's start value from the
        /// matching list.
        /// </summary>
        private void UpdateAllowedValue()
        {
            base["Q1"].AllowedEnumValues = new object[] { LVEmsCommon.LVEmsHomeEnergy.QState.Off, LVEmsCommon.LVEmsHomeEnergy.QState.On, LVEmsCommon.LVEmsHomeEnergy.QState.PWM };
            base["Q2"].AllowedEnumValues = new object[] { LVEmsCommon.LVEmsHomeEnergy.QState.Off, LVEmsCommon.LVEmsHomeEnergy.QState.On, LVEmsCommon.LVEmsHomeEnergy.QState.PWM };
            base["Q3"].AllowedEnumValues = new object[] { LVEmsCommon.LVEmsHomeEnergy.QState.Off, LVEmsCommon.LVEmsHomeEnergy.QState.On, LVEmsCommon.LVEmsHomeEnergy.QState.PWM };
            base["Q4"].AllowedEnumValues = new object[] { LVEmsCommon.LVEmsHomeEnergy.QState.Off, LVEmsCommon.LVEmsHomeEnergy.QState.On, LVEmsCommon.LVEmsHomeEnergy.QState.PWM };
            base["Q5"].AllowedEnumValues = new object[] { LVEmsCommon.LVEmsHomeEnergy.QState.Off, LVEmsCommon.LVEmsHomeEnergy.QState.On, LVEmsCommon.LVEmsHomeEnergy.QState.PWM };
            base["Q6"].AllowedEnumValues = new object[] { LVEmsCommon.LVEmsHomeEnergy.QState.Off, LVEmsCommon.LVEmsHomeEnergy.QState.On, LVEmsCommon.LVEmsHomeEnergy.QState.PWM };
            base["MPPTrackerType"].AllowedEnumValues = new object[] { LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.CurrentConstant, LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.MaximumPowerLF };

            if ((LVEmsCommon.LVEmsHomeEnergy.FunctionType)base["HomeEnergyType"].Value == LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTHighFrequency)
            {
                base["MPPTrackerType"].AllowedEnumValues = new object[] { LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.PowerConstant, LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.MaximumPower };
            }
        }

        /// <summary>
        /// Hides all 14 adjustable properties and then shows the set for the current function, so
        /// no property from the previous function stays visible. FFCoeffCosCommand and
        /// FFCoeffSinCommand are not made visible in any branch.
        /// </summary>
        private void UpdateInterface()
        {
            LVHomeEnergyModule module = LVHomeEnergy.GetApp().Module;
            LVHomeEnergyModuleForm form = (LVHomeEnergyModuleForm)module.ModuleForm;

            base["ActiveCurrentCommand"].Visible = false;
            base["ReactiveCurrentCommand"].Visible = false;
            base["Kp"].Visible = false;
            base["Ki"].Visible = false;
            base["FFCoeffCosCommand"].Visible = false;
            base["FFCoeffSinCommand"].Visible = false;
            base["DCBusVoltageCmd"].Visible = false;
            base["DCVoltageKp"].Visible = false;
            base["DCVoltageKi"].Visible = false;
            base["PeakOutputVoltage"].Visible = false;
            base["OutputPowerLimit"].Visible = false;
            base["OutputFrequency"].Visible = false;
            base["BatteryMinimumVoltage"].Visible = false;
            base["MPPTrackerType"].Visible = false;

            switch (this.homeEnergyType)
            {
                // Stand-alone shows the output settings, the battery minimum and the DC bus
                // command.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                    base["PeakOutputVoltage"].Visible = true;
                    base["OutputPowerLimit"].Visible = true;
                    base["OutputFrequency"].Visible = true;
                    base["BatteryMinimumVoltage"].Visible = true;
                    base["DCBusVoltageCmd"].Visible = true;
                    break;
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    base["ActiveCurrentCommand"].Visible = true;
                    base["ReactiveCurrentCommand"].Visible = true;
                    base["Kp"].Visible = true;
                    base["Ki"].Visible = true;
                    base["DCBusVoltageCmd"].Visible = true;
                    base["DCVoltageKp"].Visible = true;
                    base["DCVoltageKi"].Visible = true;
                    break;
                // The active-current command is shown only for the CurrentConstant tracker. This
                // matches the first knob, which UpdateFirstKnobSetting shows under the same
                // condition.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency:
                    if ((LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum)base["MPPTrackerType"].Value == LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.CurrentConstant)
                    {
                        base["ActiveCurrentCommand"].Visible = true;
                    }
                    base["ReactiveCurrentCommand"].Visible = true;
                    base["Kp"].Visible = true;
                    base["Ki"].Visible = true;
                    base["MPPTrackerType"].Visible = true;
                    break;
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTHighFrequency:
                    base["MPPTrackerType"].Visible = true;
                    break;
            }

            // Knob setup follows, because it depends on the same function and tracker choice.
            this.UpdateFirstKnobSetting();
            this.UpdateSecondKnobSetting();
            form.HomeEnergyGraphicPanel.UpdateKnobsAndMetersPosition();
        }

        /// <summary>
        /// Hides the first knob and resets it to 0..100 with a fine step of 1, then configures it
        /// only for grid-tied and low-frequency MPPT. For other functions it stays hidden with
        /// those defaults. Each configured branch sets ActiveCurrentCommand's Up and Bottom to the
        /// knob's bounds, so the property and the knob agree.
        /// </summary>
        private void UpdateFirstKnobSetting()
        {
            LVHomeEnergyModule module = LVHomeEnergy.GetApp().Module;
            LVHomeEnergyModuleForm form = (LVHomeEnergyModuleForm)module.ModuleForm;
            LVEmsCommon.LVEmsHomeEnergy.FunctionType functionType = (LVEmsCommon.LVEmsHomeEnergy.FunctionType)base["HomeEnergyType"].Value;
            Type resourceType = typeof(Strings);

            form.HomeEnergyGraphicPanel.FirstKnobGrpBox.Hide();
            form.HomeEnergyGraphicPanel.FirstKnobButton.MinValue = 0f;
            form.HomeEnergyGraphicPanel.FirstKnobButton.MinText = "0";
            form.HomeEnergyGraphicPanel.FirstKnobButton.MaxValue = 100f;
            form.HomeEnergyGraphicPanel.FirstKnobButton.MaxText = "100";
            form.HomeEnergyGraphicPanel.FirstKnobButton.FineStep = 1f;

            switch (functionType)
            {
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    // For grid-tied, the 120 V network widens the range to ±2, and the other three
                    // networks use ±1. A network without a case leaves the 0..100 defaults on the
                    // knob.
                    switch (this.GetACNetwork())
                    {
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_220V_50Hz:
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_240V_50Hz:
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_220V_60Hz:
                            base["ActiveCurrentCommand"].Up = 1f;
                            base["ActiveCurrentCommand"].Bottom = -1f;
                            form.HomeEnergyGraphicPanel.FirstKnobButton.MinValue = -1f;
                            form.HomeEnergyGraphicPanel.FirstKnobButton.MinText = "-1";
                            form.HomeEnergyGraphicPanel.FirstKnobButton.MaxValue = 1f;
                            form.HomeEnergyGraphicPanel.FirstKnobButton.MaxText = "1";
                            break;
                        case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_120V_60Hz:
                            base["ActiveCurrentCommand"].Up = 2f;
                            base["ActiveCurrentCommand"].Bottom = -2f;
                            form.HomeEnergyGraphicPanel.FirstKnobButton.MinValue = -2f;
                            form.HomeEnergyGraphicPanel.FirstKnobButton.MinText = "-2";
                            form.HomeEnergyGraphicPanel.FirstKnobButton.MaxValue = 2f;
                            form.HomeEnergyGraphicPanel.FirstKnobButton.MaxText = "2";
                            break;
                    }
                    // The fine step and value are set after the bounds, so the value is placed on
                    // the new scale.
                    form.HomeEnergyGraphicPanel.FirstKnobButton.FineStep = 0.1f;
                    form.HomeEnergyGraphicPanel.FirstKnobButton.SetValueNoEvent((float)base["ActiveCurrentCommand"].Value);
                    // The group box caption comes from the Strings resources under the key
                    // ActiveCurrentCommand.
                    LVThreadSafe.SetPropertyFromResKey(form.HomeEnergyGraphicPanel.FirstKnobGrpBox, resourceType, "ActiveCurrentCommand", "Text", null);
                    form.HomeEnergyGraphicPanel.FirstKnobGrpBox.Show();
                    break;

                // Low-frequency MPPT uses ±10 for both the property and the knob, whatever the
                // network.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency:
                    base["ActiveCurrentCommand"].Up = 10f;
                    base["ActiveCurrentCommand"].Bottom = -10f;
                    form.HomeEnergyGraphicPanel.FirstKnobButton.MinValue = -10f;
                    form.HomeEnergyGraphicPanel.FirstKnobButton.MinText = "-10";
                    form.HomeEnergyGraphicPanel.FirstKnobButton.MaxValue = 10f;
                    form.HomeEnergyGraphicPanel.FirstKnobButton.MaxText = "10";
                    form.HomeEnergyGraphicPanel.FirstKnobButton.FineStep = 0.1f;
                    form.HomeEnergyGraphicPanel.FirstKnobButton.SetValueNoEvent((float)base["ActiveCurrentCommand"].Value);
                    LVThreadSafe.SetPropertyFromResKey(form.HomeEnergyGraphicPanel.FirstKnobGrpBox, resourceType, "ActiveCurrentCommand", "Text", null);
                    // The knob is configured even when the tracker is not CurrentConstant, but it
                    // stays hidden then.
                    if ((LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum)base["MPPTrackerType"].Value == LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum.CurrentConstant)
                    {
                        form.HomeEnergyGraphicPanel.FirstKnobGrpBox.Show();
                    }
                    break;
            }
        }

        /// <summary>
        /// Resets the second knob to hidden and 0..120, and stops there for every function except
        /// grid-tied. The fine step is not reset, so outside grid-tied it keeps the value it last
        /// had. In grid-tied mode the knob takes its fine step from the ReactiveCurrentCommand
        /// setting's coarse step, and its value from the setting. Its bounds come from the network:
        /// ±1, or ±2 on 120 V, written to the property as well.
        /// </summary>
        private void UpdateSecondKnobSetting()
        {
            LVHomeEnergyModule module = LVHomeEnergy.GetApp().Module;
            LVHomeEnergyModuleForm form = (LVHomeEnergyModuleForm)module.ModuleForm;
            LVEmsCommon.LVEmsHomeEnergy.FunctionType functionType = (LVEmsCommon.LVEmsHomeEnergy.FunctionType)base["HomeEnergyType"].Value;
            Type resourceType = typeof(Strings);

            form.HomeEnergyGraphicPanel.SecondKnobGrpBox.Hide();
            form.HomeEnergyGraphicPanel.SecondKnobButton.MinValue = 0f;
            form.HomeEnergyGraphicPanel.SecondKnobButton.MinText = "0";
            form.HomeEnergyGraphicPanel.SecondKnobButton.MaxValue = 120f;
            form.HomeEnergyGraphicPanel.SecondKnobButton.MaxText = "120";

            if (functionType != LVEmsCommon.LVEmsHomeEnergy.FunctionType.GridTiedInverter)
            {
                return;
            }

            form.HomeEnergyGraphicPanel.SecondKnobButton.FineStep = Convert.ToSingle(base["ReactiveCurrentCommand"].CoarseStep);

            switch (this.GetACNetwork())
            {
                case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_220V_50Hz:
                case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_240V_50Hz:
                case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_220V_60Hz:
                    base["ReactiveCurrentCommand"].Up = 1f;
                    base["ReactiveCurrentCommand"].Bottom = -1f;
                    form.HomeEnergyGraphicPanel.SecondKnobButton.MinValue = -1f;
                    form.HomeEnergyGraphicPanel.SecondKnobButton.MinText = "-1";
                    form.HomeEnergyGraphicPanel.SecondKnobButton.MaxValue = 1f;
                    form.HomeEnergyGraphicPanel.SecondKnobButton.MaxText = "1";
                    break;
                case LVEmsCommon.LVEmsGlobal.ACNetwork.Net_120V_60Hz:
                    base["ReactiveCurrentCommand"].Up = 2f;
                    base["ReactiveCurrentCommand"].Bottom = -2f;
                    form.HomeEnergyGraphicPanel.SecondKnobButton.MinValue = -2f;
                    form.HomeEnergyGraphicPanel.SecondKnobButton.MinText = "-2";
                    form.HomeEnergyGraphicPanel.SecondKnobButton.MaxValue = 2f;
                    form.HomeEnergyGraphicPanel.SecondKnobButton.MaxText = "2";
                    break;
            }

            // The value is set after the bounds, so the current command is placed on the new
            // scale.
            form.HomeEnergyGraphicPanel.SecondKnobButton.SetValueNoEvent((float)base["ReactiveCurrentCommand"].Value);
            LVThreadSafe.SetPropertyFromResKey(form.HomeEnergyGraphicPanel.SecondKnobGrpBox, resourceType, "ReactiveCurrentCommand", "Text", null);
            form.HomeEnergyGraphicPanel.SecondKnobGrpBox.Show();
        }

        /// <summary>
        /// Runs on the form's UI thread, the timer's synchronizing object, because a pass changes
        /// controls and may show a modal dialog. The timer is stopped first so that a
        /// slow pass cannot overlap the next tick. A pass can be slow because it reads six ranges
        /// from the controller and may wait on a modal dialog. The timer is started again at the
        /// end.
        /// </summary>
        private void OnTimerRange(object source, System.Timers.ElapsedEventArgs e)
        {
            LVHomeEnergy app = (LVHomeEnergy)LVApp.GetApp(typeof(LVHomeEnergy));
            LVModule module = LVHomeEnergy.GetApp().Module;
            LVHomeEnergyModuleForm form = (LVHomeEnergyModuleForm)module.ModuleForm;
            LVEmsCommon.LVEmsHomeEnergy.FunctionType functionType = (LVEmsCommon.LVEmsHomeEnergy.FunctionType)base["HomeEnergyType"].Value;
            IFactory factory = module.AcqFactory;
            // The controller is looked up anew on each tick, using module9063Index.
            LVEmsCommon.IEmsDaiController controller = (LVEmsCommon.IEmsDaiController)factory.GetMultiInstanceOf(typeof(LVEmsCommon.IEmsDaiController), this.module9063Index);

            this.rangeTimer.Stop();
            // The language is set here so that the Strings lookups below return the warning text in
            // the user's chosen language.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(LVLanguage.GetLanguage());

            LVEmsCommon.LVEmsGlobal.InputRangeE rangeE1 = controller.GetInputRangeSettingE(1);
            LVEmsCommon.LVEmsGlobal.InputRangeI rangeI1 = controller.GetInputRangeSettingI(1);
            LVEmsCommon.LVEmsGlobal.InputRangeE rangeE2 = controller.GetInputRangeSettingE(2);
            LVEmsCommon.LVEmsGlobal.InputRangeI rangeI2 = controller.GetInputRangeSettingI(2);
            LVEmsCommon.LVEmsGlobal.InputRangeE rangeE3 = controller.GetInputRangeSettingE(3);
            LVEmsCommon.LVEmsGlobal.InputRangeI rangeI3 = controller.GetInputRangeSettingI(3);

            // rangesValid stays true for a function type without a case, so such a type never
            // locks StartStop.
            bool rangesValid = true;
            string warning = null;
            LVEmsCommon.LVEmsGlobal.RangeSelection selection = LVEmsCommon.LVEmsGlobal.RangeSelection.HomeEnergyStandAlone;

            switch (functionType)
            {
                // Stand-alone needs rangeE3 and rangeI3 at High and rangeE2 at Low.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                    rangesValid = rangeE3 == LVEmsCommon.LVEmsGlobal.InputRangeE.High
                        && rangeI3 == LVEmsCommon.LVEmsGlobal.InputRangeI.High
                        && rangeE2 == LVEmsCommon.LVEmsGlobal.InputRangeE.Low;
                    warning = Strings.WarningRangeE3E4I4;
                    selection = LVEmsCommon.LVEmsGlobal.RangeSelection.HomeEnergyStandAlone;
                    break;
                // Low-frequency MPPT adds rangeI2 Low and rangeI1 Low to the stand-alone checks.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTLowFrequency:
                    rangesValid = rangeE3 == LVEmsCommon.LVEmsGlobal.InputRangeE.High
                        && rangeI3 == LVEmsCommon.LVEmsGlobal.InputRangeI.High
                        && rangeI2 == LVEmsCommon.LVEmsGlobal.InputRangeI.Low
                        && rangeE2 == LVEmsCommon.LVEmsGlobal.InputRangeE.Low
                        && rangeI1 == LVEmsCommon.LVEmsGlobal.InputRangeI.Low;
                    warning = Strings.WarningRangeE3LE4HI2LI3LI4H;
                    selection = LVEmsCommon.LVEmsGlobal.RangeSelection.HomeEnergyMPPTLowFrequency;
                    break;
                // Grid-tied needs rangeE3 High, rangeI3 Low and rangeE2 High. For example, rangeI3
                // reading High makes this check fail and stops the function.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    rangesValid = rangeE3 == LVEmsCommon.LVEmsGlobal.InputRangeE.High
                        && rangeI3 == LVEmsCommon.LVEmsGlobal.InputRangeI.Low
                        && rangeE2 == LVEmsCommon.LVEmsGlobal.InputRangeE.High;
                    warning = Strings.WarningRangeE3E4I4HHL;
                    selection = LVEmsCommon.LVEmsGlobal.RangeSelection.HomeEnergyGridTied;
                    break;
                // High-frequency MPPT checks all six ranges: rangeE3 and rangeE2 at High, the
                // other four at Low.
                case LVEmsCommon.LVEmsHomeEnergy.FunctionType.MPPTHighFrequency:
                    rangesValid = rangeE3 == LVEmsCommon.LVEmsGlobal.InputRangeE.High
                        && rangeI3 == LVEmsCommon.LVEmsGlobal.InputRangeI.Low
                        && rangeE2 == LVEmsCommon.LVEmsGlobal.InputRangeE.High
                        && rangeI2 == LVEmsCommon.LVEmsGlobal.InputRangeI.Low
                        && rangeE1 == LVEmsCommon.LVEmsGlobal.InputRangeE.Low
                        && rangeI1 == LVEmsCommon.LVEmsGlobal.InputRangeI.Low;
                    warning = Strings.WarningRangeE2I2E3I3E4I4;
                    selection = LVEmsCommon.LVEmsGlobal.RangeSelection.HomeEnergyMPPTHighFrequency;
                    break;
            }

            // On a mismatch the function is stopped, and Start/Stop is locked on both the property
            // and the form button. This repeats on every tick until the ranges match.
            if (!rangesValid)
            {
                if ((StartStopStatus)base["StartStop"].Value != StartStopStatus.Stop)
                {
                    base["StartStop"].Value = StartStopStatus.Stop;
                }
                base["StartStop"].ReadOnly = true;
                form.HomeEnergyGraphicPanel.ButtonStartStop.Enabled = false;

                // A range update is requested only on the first tick after a function change. If
                // daiOpened is set, the user is asked first in a Yes/No box that combines the
                // range warning with the option text. Otherwise the request is sent without
                // asking.
                if (this.fctChanged)
                {
                    this.fctChanged = false;
                    if (this.daiOpened)
                    {
                        string message = warning + "\n\n" + Strings.RangeChangingOption;
                        DialogResult result = MessageBox.Show(form, message, Strings.LKEY_120, MessageBoxButtons.YesNo);
                        if (result == DialogResult.Yes)
                        {
                            app.SendRangeUpdateNeeded(selection);
                        }
                    }
                    else
                    {
                        app.SendRangeUpdateNeeded(selection);
                    }
                }
            }
            else
            {
                // Matching ranges release the lock, so the user can start again once the ranges
                // are corrected.
                base["StartStop"].ReadOnly = false;
                form.HomeEnergyGraphicPanel.ButtonStartStop.Enabled = true;
            }

            this.rangeTimer.Start();
            // The flag is cleared on every path, so a function change whose ranges already match
            // never prompts on a later tick.
            this.fctChanged = false;
        }

        /// <summary>
        /// Two-value enum, separate from LVEmsCommon.LVEmsGlobal.ACNetwork, which the acNetwork
        /// field and every network switch in this class use.
        /// </summary>
        public enum ACNetwork
        {
            Net_60Hz = 0,
            Net_50Hz = 1,
        }

        /// <summary>
        /// The values equal the frequency in hertz, so the integer cast in WriteSetting sends 50 or
        /// 60 directly. Each member has its own translation key for display.
        /// </summary>
        public enum OutputFrequencyEnum
        {
            [Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", "Freq50")]
            Freq50 = 50,
            [Translation("RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings", "Freq60")]
            Freq60 = 60,
        }
    }
}
