// Stand-in for the DAI 9063 acquisition module and its PWM DC-AC converter (a device): it keeps
// what the instrument writes and the simulated inputs, and makes the frames of readings from them.
using System;
using RaltaLia.Acq;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;

namespace LVDacEmsAcq
{
    /// <summary>
    /// One DAI 9063 module. Each write of the instrument is kept and printed; RefreshHomeEnergy
    /// makes one frame of seven floats, [0] the function, from that state and the inputs.
    /// </summary>
    public class DaiModule : MarshalByRefObject, IEmsDaiController
    {
        private readonly object sync = new object();
        private readonly int index;
        private readonly string serialNumber;
        private byte[] newFrame;

        public DaiModule(int index)
        {
            this.index = index;
            this.serialNumber = "9063-" + (1001 + index);
            this.RangesE = new LVEmsGlobal.InputRangeE[4];
            this.RangesI = new LVEmsGlobal.InputRangeI[4];
            this.Switches = new QState[7];
            this.BatteryVoltage = 48f;
            this.PvVoltage = 50f;
            this.PvCurrent = 2f;
        }

        /// <summary>
        /// Where each write is printed.
        /// </summary>
        public Action<string> Log { get; set; }

        public LVEmsGlobal.ACNetwork Network { get; set; }

        public FunctionType Function { get; private set; }

        public bool PowerOn { get; private set; }

        public float DCBusVoltageCmd { get; private set; }

        public float DCVoltageKp { get; private set; }

        public float DCVoltageKi { get; private set; }

        public int PeakOutputVoltage { get; private set; }

        public float OutputPowerLimit { get; private set; }

        public float OutputFrequency { get; private set; }

        public float BatteryMinimumVoltage { get; private set; }

        public MPPTrackerEnum Tracker { get; private set; }

        public float ActiveCurrentCommand { get; private set; }

        public float ReactiveCurrentCommand { get; private set; }

        public float Kp { get; private set; }

        public float Ki { get; private set; }

        public float FFCoeffCos { get; private set; }

        public float FFCoeffSin { get; private set; }

        /// <summary>
        /// Q1 to Q6, by number (index 0 unused).
        /// </summary>
        public QState[] Switches { get; private set; }

        /// <summary>
        /// Input ranges of E1..E3 and I1..I3, by number (index 0 unused); they start Low.
        /// </summary>
        public LVEmsGlobal.InputRangeE[] RangesE { get; private set; }

        public LVEmsGlobal.InputRangeI[] RangesI { get; private set; }

        public float BatteryVoltage { get; set; }

        public float PvVoltage { get; set; }

        public float PvCurrent { get; set; }

        public string GetModuleSerialNumber()
        {
            return this.serialNumber;
        }

        public void OpenHomeEnergy()
        {
            this.Write("OpenHomeEnergy", "");
        }

        public void CloseHomeEnergy()
        {
            this.Write("CloseHomeEnergy", "");
        }

        public void SetHomeEnergyType(FunctionType type)
        {
            this.Function = type;
            this.Write("HomeEnergyType", type);
        }

        public void SetHomeEnergyDCBusVoltageCmd(float value)
        {
            this.DCBusVoltageCmd = value;
            this.Write("DCBusVoltageCmd", value);
        }

        public void SetHomeEnergyDCVoltageKp(float value)
        {
            this.DCVoltageKp = value;
            this.Write("DCVoltageKp", value);
        }

        public void SetHomeEnergyDCVoltageKi(float value)
        {
            this.DCVoltageKi = value;
            this.Write("DCVoltageKi", value);
        }

        public void SetHomeEnergyPeakOutputVoltage(int value)
        {
            this.PeakOutputVoltage = value;
            this.Write("PeakOutputVoltage", value);
        }

        public void SetHomeEnergyOutputPowerLimit(float value)
        {
            this.OutputPowerLimit = value;
            this.Write("OutputPowerLimit", value);
        }

        public void SetHomeEnergyOutputFrequency(float value)
        {
            this.OutputFrequency = value;
            this.Write("OutputFrequency", value);
        }

        public void SetHomeEnergyBatteryMinimumVoltage(float value)
        {
            this.BatteryMinimumVoltage = value;
            this.Write("BatteryMinimumVoltage", value);
        }

        public void SetHomeEnergyOutput1P(QState state)
        {
            this.SetSwitch(1, state);
        }

        public void SetHomeEnergyOutput2P(QState state)
        {
            this.SetSwitch(2, state);
        }

        public void SetHomeEnergyOutput3P(QState state)
        {
            this.SetSwitch(3, state);
        }

        public void SetHomeEnergyOutput1N(QState state)
        {
            this.SetSwitch(4, state);
        }

        public void SetHomeEnergyOutput2N(QState state)
        {
            this.SetSwitch(5, state);
        }

        public void SetHomeEnergyOutput3N(QState state)
        {
            this.SetSwitch(6, state);
        }

        public void SetHomeEnergyMPPTracker(MPPTrackerEnum tracker)
        {
            this.Tracker = tracker;
            this.Write("MPPTracker", tracker);
        }

        public void SetHomeEnergyPower(bool on)
        {
            this.PowerOn = on;
            this.Write("Power", on ? "On" : "Off");
        }

        public void SetHomeEnergyActiveCurrentCommand(float value)
        {
            this.ActiveCurrentCommand = value;
            this.Write("ActiveCurrentCommand", value);
        }

        public void SetHomeEnergyReactiveCurrentCommand(float value)
        {
            this.ReactiveCurrentCommand = value;
            this.Write("ReactiveCurrentCommand", value);
        }

        public void SetHomeEnergyKp(float value)
        {
            this.Kp = value;
            this.Write("Kp", value);
        }

        public void SetHomeEnergyKi(float value)
        {
            this.Ki = value;
            this.Write("Ki", value);
        }

        public void SetHomeEnergyFFCoeffCosCommand(float value)
        {
            this.FFCoeffCos = value;
            this.Write("FFCoeffCosCommand", value);
        }

        public void SetHomeEnergyFFCoeffSinCommand(float value)
        {
            this.FFCoeffSin = value;
            this.Write("FFCoeffSinCommand", value);
        }

        public LVEmsGlobal.InputRangeE GetInputRangeSettingE(int input)
        {
            return this.RangesE[input];
        }

        public LVEmsGlobal.InputRangeI GetInputRangeSettingI(int input)
        {
            return this.RangesI[input];
        }

        /// <summary>
        /// Makes the frame of the present state; it waits to be read.
        /// </summary>
        public void RefreshHomeEnergy()
        {
            float[] values = this.MakeFrame();
            byte[] frame = new byte[values.Length * 4];
            for (int i = 0; i < values.Length; i++)
            {
                BitConverter.GetBytes(values[i]).CopyTo(frame, i * 4);
            }
            lock (this.sync)
            {
                this.newFrame = frame;
            }
        }

        /// <summary>
        /// The newest frame not read yet, or null.
        /// </summary>
        public byte[] TakeFrame()
        {
            lock (this.sync)
            {
                byte[] frame = this.newFrame;
                this.newFrame = null;
                return frame;
            }
        }

        /// <summary>
        /// Applies the input ranges that the instrument's range check asks for this selection.
        /// </summary>
        public void ApplyRangeSelection(LVEmsGlobal.RangeSelection selection)
        {
            LVEmsGlobal.InputRangeE lowE = LVEmsGlobal.InputRangeE.Low;
            LVEmsGlobal.InputRangeE highE = LVEmsGlobal.InputRangeE.High;
            LVEmsGlobal.InputRangeI lowI = LVEmsGlobal.InputRangeI.Low;
            LVEmsGlobal.InputRangeI highI = LVEmsGlobal.InputRangeI.High;
            switch (selection)
            {
                case LVEmsGlobal.RangeSelection.HomeEnergyStandAlone:
                case LVEmsGlobal.RangeSelection.HomeEnergyMPPTLowFrequency:
                    this.SetRanges(lowE, lowI, lowE, lowI, highE, highI);
                    break;
                case LVEmsGlobal.RangeSelection.HomeEnergyGridTied:
                case LVEmsGlobal.RangeSelection.HomeEnergyMPPTHighFrequency:
                    this.SetRanges(lowE, lowI, highE, lowI, highE, lowI);
                    break;
            }
        }

        public void SetRanges(LVEmsGlobal.InputRangeE e1, LVEmsGlobal.InputRangeI i1, LVEmsGlobal.InputRangeE e2,
            LVEmsGlobal.InputRangeI i2, LVEmsGlobal.InputRangeE e3, LVEmsGlobal.InputRangeI i3)
        {
            this.RangesE[1] = e1;
            this.RangesE[2] = e2;
            this.RangesE[3] = e3;
            this.RangesI[1] = i1;
            this.RangesI[2] = i2;
            this.RangesI[3] = i3;
            this.Write("InputRanges", string.Format("E1 {0} I1 {1} E2 {2} I2 {3} E3 {4} I3 {5}", e1, i1, e2, i2, e3, i3));
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The RMS voltage and the frequency of an AC network.
        /// </summary>
        public static float[] NetworkValues(LVEmsGlobal.ACNetwork network)
        {
            switch (network)
            {
                case LVEmsGlobal.ACNetwork.Net_220V_50Hz:
                    return new float[] { 220f, 50f };
                case LVEmsGlobal.ACNetwork.Net_240V_50Hz:
                    return new float[] { 240f, 50f };
                case LVEmsGlobal.ACNetwork.Net_220V_60Hz:
                    return new float[] { 220f, 60f };
                case LVEmsGlobal.ACNetwork.Net_100V_50Hz:
                    return new float[] { 100f, 50f };
                default:
                    return new float[] { 120f, 60f };
            }
        }

        private float[] MakeFrame()
        {
            float[] f = new float[7];
            bool on = this.PowerOn;
            f[0] = (int)this.Function;
            switch (this.Function)
            {
                case FunctionType.StandAloneInverter:
                    float bus = on ? this.DCBusVoltageCmd : this.BatteryVoltage;
                    f[1] = on ? 100f * (1f - this.BatteryVoltage / bus) * 10f : 0f;
                    f[2] = bus * 10f + 8000f;
                    f[3] = this.BatteryVoltage * 10f + 800f;
                    f[4] = on && this.BatteryVoltage < this.BatteryMinimumVoltage ? 2f : 0f;
                    break;
                case FunctionType.GridTiedInverter:
                    float[] net = NetworkValues(this.Network);
                    f[1] = on ? net[0] * 10f : 0f;
                    f[2] = net[1] * 10f;
                    f[3] = (on ? this.DCBusVoltageCmd : 0f) * 10f + 8000f;
                    break;
                case FunctionType.MPPTLowFrequency:
                    float current = this.Tracker == MPPTrackerEnum.CurrentConstant ? this.ActiveCurrentCommand : this.PvCurrent;
                    f[1] = this.PvVoltage * 10f + 800f;
                    f[2] = (on ? current : 0f) * 100f + 800f;
                    f[3] = 0f;
                    f[4] = on && this.Tracker == MPPTrackerEnum.MaximumPowerLF ? 1f : 0f;
                    break;
                case FunctionType.MPPTHighFrequency:
                    f[1] = this.PvVoltage * 10f + 800f;
                    f[2] = (on ? this.PvCurrent : 0f) * 100f + 800f;
                    f[3] = on ? 100f * (1f - this.PvVoltage / this.DCBusVoltageCmd) * 10f : 0f;
                    f[4] = (on ? this.DCBusVoltageCmd : this.PvVoltage) * 10f + 8000f;
                    f[5] = 0f;
                    f[6] = on && this.Tracker == MPPTrackerEnum.MaximumPower ? 1f : 0f;
                    break;
            }
            return f;
        }

        private void SetSwitch(int number, QState state)
        {
            this.Switches[number] = state;
            this.Write("Q" + number, state);
        }

        private void Write(string name, object value)
        {
            if (this.Log != null)
            {
                this.Log(string.Format("DAI {0}: {1} {2}", this.index, name, value).TrimEnd());
            }
        }
    }
}
