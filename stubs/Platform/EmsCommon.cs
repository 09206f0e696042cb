// Stand-in for the maker's common acquisition definitions (namespace
// RaltaLia.LVDacEms.LVEmsCommon): the DAI module's controller interface, the module packages, the
// workspace state of the instrument and the interfaces the manager calls.
using System;
using System.Collections;
using System.Drawing;
using RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;

namespace RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy
{
    public enum FunctionType
    {
        StandAloneInverter = 0,
        GridTiedInverter,
        MPPTLowFrequency,
        MPPTHighFrequency,
    }

    public enum MPPTrackerEnum
    {
        PowerConstant = 0,
        MaximumPower,
        CurrentConstant,
        MaximumPowerLF,
    }

    /// <summary>
    /// State of one converter switch.
    /// </summary>
    public enum QState
    {
        Off = 0,
        On,
        PWM,
    }
}

namespace RaltaLia.LVDacEms.LVEmsCommon
{
    /// <summary>
    /// Values shared by the manager and its instruments.
    /// </summary>
    public class LVEmsGlobal
    {
        public enum ACNetwork
        {
            Net_120V_60Hz = 0,
            Net_220V_50Hz,
            Net_240V_50Hz,
            Net_220V_60Hz,
            Net_100V_50Hz,
        }

        public enum ConnectionState
        {
            Connected = 0,
            Unconnected,
        }

        public enum ErrorType
        {
            NoError = 0,
        }

        /// <summary>
        /// The input-range presets the manager can apply to a module.
        /// </summary>
        public enum RangeSelection
        {
            HomeEnergyStandAlone = 0,
            HomeEnergyGridTied,
            HomeEnergyMPPTLowFrequency,
            HomeEnergyMPPTHighFrequency,
        }

        public enum InputRangeE
        {
            Low = 0,
            High,
        }

        public enum InputRangeI
        {
            Low = 0,
            High,
        }
    }

    /// <summary>
    /// The DAI 9063 module as an instrument drives it.
    /// </summary>
    public interface IEmsDaiController
    {
        string GetModuleSerialNumber();

        void OpenHomeEnergy();

        void CloseHomeEnergy();

        void SetHomeEnergyType(FunctionType type);

        void SetHomeEnergyDCBusVoltageCmd(float value);

        void SetHomeEnergyDCVoltageKp(float value);

        void SetHomeEnergyDCVoltageKi(float value);

        void SetHomeEnergyPeakOutputVoltage(int value);

        void SetHomeEnergyOutputPowerLimit(float value);

        void SetHomeEnergyOutputFrequency(float value);

        void SetHomeEnergyBatteryMinimumVoltage(float value);

        void SetHomeEnergyOutput1P(QState state);

        void SetHomeEnergyOutput1N(QState state);

        void SetHomeEnergyOutput2P(QState state);

        void SetHomeEnergyOutput2N(QState state);

        void SetHomeEnergyOutput3P(QState state);

        void SetHomeEnergyOutput3N(QState state);

        void SetHomeEnergyMPPTracker(MPPTrackerEnum tracker);

        void SetHomeEnergyPower(bool on);

        void SetHomeEnergyActiveCurrentCommand(float value);

        void SetHomeEnergyReactiveCurrentCommand(float value);

        void SetHomeEnergyKp(float value);

        void SetHomeEnergyKi(float value);

        void SetHomeEnergyFFCoeffCosCommand(float value);

        void SetHomeEnergyFFCoeffSinCommand(float value);

        /// <summary>
        /// Asks the module for one new frame of readings.
        /// </summary>
        void RefreshHomeEnergy();

        LVEmsGlobal.InputRangeE GetInputRangeSettingE(int input);

        LVEmsGlobal.InputRangeI GetInputRangeSettingI(int input);
    }

    /// <summary>
    /// The packages enabled on a DAI 9063 module, given as a list of package numbers.
    /// </summary>
    public class Module9063Packages
    {
        public const int HomeProductionPackage = 4;
        public static readonly FunctionType[] HomeProductionPack = new FunctionType[]
        {
            FunctionType.StandAloneInverter,
            FunctionType.GridTiedInverter,
            FunctionType.MPPTLowFrequency,
            FunctionType.MPPTHighFrequency,
        };

        private int[] packages;

        public Module9063Packages(int[] packages)
        {
            this.packages = packages == null ? new int[0] : packages;
        }

        public bool HomeProductionActive
        {
            get { return Array.IndexOf(this.packages, HomeProductionPackage) >= 0; }
        }
    }

    /// <summary>
    /// What an instrument saves in the manager's workspace.
    /// </summary>
    public interface IEmsSerializable
    {
    }

    /// <summary>
    /// The home energy instrument's workspace state.
    /// </summary>
    [Serializable]
    public class LVHomeEnergySerializable : IEmsSerializable
    {
        public int HomeEnergyType;
        public double DCBusVoltageCmd;
        public double DCVoltageKp;
        public double DCVoltageKi;
        public int PeakOutputVoltage;
        public double OutputPowerLimit;
        public int OutputFrequency;
        public double BatteryMinimumVoltage;
        public double ActiveCurrentCommand;
        public double ReactiveCurrentCommand;
        public double Kp;
        public double Ki;
        public double FFCoeffCosCommand;
        public double FFCoeffSinCommand;
        public int MPPTrackerType;
        public int Q1;
        public int Q2;
        public int Q3;
        public int Q4;
        public int Q5;
        public int Q6;
        public int StartStop;
        public Point WindowLocation;
        public Size WindowSize;
    }

    /// <summary>
    /// The calls the manager makes on an instrument's main window.
    /// </summary>
    public interface IWindowsFormProxy
    {
        void Close();

        void SetLanguage(string language);

        void GetTableSetting(ref string instrument, ref string instrumentName, ref ArrayList setting);

        void GetTableData(ref ArrayList data);

        IEmsSerializable GetSettings();

        void SetSettings(IEmsSerializable settings, string daiVersion);

        void AvailablePackages(int[] packages9063, int packages8960);

        void StopHomeEnergy();

        void ReconnectHomeEnergy();

        void SetACNetwork(LVEmsGlobal.ACNetwork network);

        void SetDAIOpened(Int32 moduleIndex);

        void SetDAIClosed();

        void SetConnectionState(String serialNumber, LVEmsGlobal.ConnectionState state);

        LVEmsGlobal.ConnectionState GetConnectionState();
    }

    /// <summary>
    /// An instrument whose rows in the manager's data table can change.
    /// </summary>
    public interface IDataTableEms
    {
        event RaltaLia.AcqInterfaces.InstrumentSettingsForDataTableChangedHandler SettingsForDataTableChanged;
    }

    /// <summary>
    /// An instrument that hands its state to the manager when it closes.
    /// </summary>
    public interface ISavingStateInstrument
    {
        event RaltaLia.AcqInterfaces.InstrumentSavingStateHandler SavingState;
    }

    /// <summary>
    /// An instrument that asks the manager for new voltage and current input ranges.
    /// </summary>
    public interface IRangeEI
    {
        event RaltaLia.AcqInterfaces.InstrumentRangeUpdateNeededHandler RangeUpdateNeeded;
    }

    /// <summary>
    /// One setting row of the manager's data table.
    /// </summary>
    [Serializable]
    public class LVRecordSetting
    {
        public string Instrument = "";
        public string Name = "";
        public string Unit = "";
        public string Info = "";

        public LVRecordSetting()
        {
        }

        public LVRecordSetting(string instrument, string name, string unit, string info)
        {
            this.Instrument = instrument;
            this.Name = name;
            this.Unit = unit;
            this.Info = info;
        }
    }

    /// <summary>
    /// One data row of the manager's data table.
    /// </summary>
    [Serializable]
    public class LVRecordData
    {
        public string Instrument = "";
        public string Name = "";
        public float Value;

        public LVRecordData()
        {
        }

        public LVRecordData(string instrument, string name, float value)
        {
            this.Instrument = instrument;
            this.Name = name;
            this.Value = value;
        }
    }
}
