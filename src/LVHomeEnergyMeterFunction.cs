/*
 * Defines the meter functions the inverter module registers and the mode and unit sets behind
 * them. Each function constructor makes a single AddFunction call with a letter code, an integer
 * and a MeterMode, then selects index 0. Each MeterMode calls its InitMode override from its
 * constructor, which adds one or more labelled modes, each with its own new MeterUnits instance.
 * Each MeterUnits adds an acquisition unit with an empty first string and a source unit with a
 * numeric string. Its Convert returns 0.
 */
using System;

using RaltaLia;
using RaltaLia.Windows.Forms;
using RaltaLia.Instruments.LVHomeEnergy.Resources.Translation;
using RaltaLia.LVDacEms.LVEmsCommon;
using LVEmsHomeEnergy = RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;

namespace RaltaLia.Instruments.LVHomeEnergy
{
    //=========================================================
    // Registered LVMeter Functions
    //=========================================================
    public class LVHomeEnergyDutyCycleFunction : LVMeterFunction
    {
        /// <summary>
        /// The mode set depends on the function type. For example, GridTiedInverter gets a mode
        /// object holding two modes, Q1 then Q4, while each other case gets a single mode.
        /// </summary>
        public
        LVHomeEnergyDutyCycleFunction(LVEmsHomeEnergy.FunctionType fctType)
        {
            switch (fctType)
            {
                // Only this case passes 1 as the second AddFunction argument; the other cases in
                // this constructor pass 0.
                case LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                    AddFunction("D", 1, new MeterModeDutyCycleQ4());
                    CurrentFunctionIndex = 0;
                    break;
                case LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    // Grid-tied shows both Q1 and Q4 modes in one function.
                    AddFunction("D", 0, new MeterModeDutyCycleQ1Q4());
                    CurrentFunctionIndex = 0;
                    break;
                case LVEmsHomeEnergy.FunctionType.MPPTHighFrequency:
                    AddFunction("D", 0, new MeterModeDutyCycleQ7());
                    CurrentFunctionIndex = 0;
                    break;
                // Any function type not listed above, including values added to the enum later,
                // falls back to the Q1 duty-cycle mode.
                default:
                    AddFunction("D", 0, new MeterModeDutyCycleQ1());
                    CurrentFunctionIndex = 0;
                    break;
            }
        }
    }

    public class LVHomeEnergyVoltageFunction : LVMeterFunction
    {
        /// <summary>
        /// AC and DC get their own mode classes. Any other selector value falls through to the last
        /// branch.
        /// </summary>
        public LVHomeEnergyVoltageFunction(VoltageModeSel modeSel)
        {
            if (modeSel == VoltageModeSel.AC)
            {
                AddFunction("C", 0, new MeterModeVoltageAC());
                CurrentFunctionIndex = 0;
            }
            else if (modeSel == VoltageModeSel.DC)
            {
                AddFunction("C", 1, new MeterModeVoltageDC());
                CurrentFunctionIndex = 0;
            }
            else
            {
                // The fallback mode registers only the DC label, the same as MeterModeVoltageDC,
                // and passes 1 like the DC branch.
                AddFunction("C", 1, new MeterModeVoltage());
                CurrentFunctionIndex = 0;
            }
        }
    }

    public class LVHomeEnergyCurrentFunction : LVMeterFunction
    {
        /// <summary>
        /// Unlike voltage, the fallback here registers both the AC and the DC label, and it passes
        /// 0 like the AC branch.
        /// </summary>
        public LVHomeEnergyCurrentFunction(CurrentModeSel modeSel)
        {
            if (modeSel == CurrentModeSel.AC)
            {
                AddFunction("D", 0, new MeterModeCurrentAC());
                CurrentFunctionIndex = 0;
            }
            else if (modeSel == CurrentModeSel.DC)
            {
                AddFunction("D", 1, new MeterModeCurrentDC());
                CurrentFunctionIndex = 0;
            }
            else
            {
                AddFunction("D", 0, new MeterModeCurrent());
                CurrentFunctionIndex = 0;
            }
        }
    }

    public class LVHomeEnergyPowerFunction : LVMeterFunction
    {
        /// <summary>
        /// Power and energy take no selector, so each always registers the same single mode.
        /// </summary>
        public LVHomeEnergyPowerFunction()
        {
            AddFunction("D", 0, new MeterModePower());
            CurrentFunctionIndex = 0;
        }
    }

    public class LVHomeEnergyEnergyFunction : LVMeterFunction
    {
        public LVHomeEnergyEnergyFunction()
        {
            AddFunction("W", 0, new MeterModeEnergy());
            CurrentFunctionIndex = 0;
        }
    }


    //=========================================================
    // Internal use: MeterMode classes
    //=========================================================
    public class MeterModeDutyCycleQ1 : MeterMode
    {
        /// <summary>
        /// Calling the InitMode override from the constructor registers the modes as soon as the
        /// object exists, so callers never see an empty mode list.
        /// </summary>
        public MeterModeDutyCycleQ1()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode(Strings.ModeQ1, new MeterUnitsDutyCycle(), true);
        }
    }

    public class MeterModeDutyCycleQ4 : MeterMode
    {
        public MeterModeDutyCycleQ4()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode(Strings.ModeQ4, new MeterUnitsDutyCycle(), true);
        }
    }

    public class MeterModeDutyCycleQ1Q4 : MeterMode
    {
        public MeterModeDutyCycleQ1Q4()
        {
            InitMode();
        }

        /// <summary>
        /// Modes are listed in AddMode call order, so Q1 comes before Q4.
        /// </summary>
        protected override void InitMode()
        {
            AddMode(Strings.ModeQ1, new MeterUnitsDutyCycle(), true);
            AddMode(Strings.ModeQ4, new MeterUnitsDutyCycle(), true);
        }
    }

    /// <summary>
    /// This mode set registers four modes in the order Q1, Q4, Q2, Q5, each with its own units
    /// object.
    /// </summary>
    public class MeterModeDutyCycleQ1Q4Q2Q5 : MeterMode
    {
        public MeterModeDutyCycleQ1Q4Q2Q5()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode(Strings.ModeQ1, new MeterUnitsDutyCycle(), true);
            AddMode(Strings.ModeQ4, new MeterUnitsDutyCycle(), true);
            AddMode(Strings.ModeQ2, new MeterUnitsDutyCycle(), true);
            AddMode(Strings.ModeQ5, new MeterUnitsDutyCycle(), true);
        }
    }

    public class MeterModeDutyCycleQ7 : MeterMode
    {
        public MeterModeDutyCycleQ7()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode(Strings.ModeQ7, new MeterUnitsDutyCycle(), true);
        }
    }

    public class MeterModeVoltageAC : MeterMode
    {
        public MeterModeVoltageAC()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode(Strings.ModeAC, new MeterUnitsVoltage(), true);
        }
    }

    public class MeterModeVoltageDC : MeterMode
    {
        public MeterModeVoltageDC()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode(Strings.ModeDC, new MeterUnitsVoltage(), true);
        }
    }

    public class MeterModeVoltage : MeterMode
    {
        public MeterModeVoltage()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode(Strings.ModeDC, new MeterUnitsVoltage(), true);
        }
    }

    public class MeterModeCurrentAC : MeterMode
    {
        public MeterModeCurrentAC()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode(Strings.ModeAC, new MeterUnitsCurrent(), true);
        }
    }

    public class MeterModeCurrentDC : MeterMode
    {
        public MeterModeCurrentDC()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode(Strings.ModeDC, new MeterUnitsCurrent(), true);
        }
    }

    public class MeterModeCurrent : MeterMode
    {
        public MeterModeCurrent()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            // AC is added before DC, so AC is the first mode listed.
            AddMode(Strings.ModeAC, new MeterUnitsCurrent(), true);
            AddMode(Strings.ModeDC, new MeterUnitsCurrent(), true);
        }
    }

    public class MeterModePower : MeterMode
    {
        public MeterModePower()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            AddMode(Strings.ModeP, new MeterUnitsPower(), true);
        }
    }

    public class MeterModeEnergy : MeterMode
    {
        public MeterModeEnergy()
        {
            InitMode();
        }

        protected override void InitMode()
        {
            // The energy mode is labelled with the Reset string rather than a measurement label.
            AddMode(Strings.ModeReset, new MeterUnitsEnergy(), true);
        }
    }

    //=========================================================
    // Internal use: MeterUnits classes
    //=========================================================
    public class MeterUnitsDutyCycle : MeterUnits
    {
        /// <summary>
        /// The acquisition unit gets an empty first string, and the source unit gets "100.0".
        /// </summary>
        public
        MeterUnitsDutyCycle()
        {
            AddUnit("", "%", DeviceType.Acquisition, true);
            AddUnit("100.0", "%", DeviceType.Source, true);
        }

        // INTERFACE IMPLEMENTATIONS (virtuals have become abstracts)
        public override
        double Convert(double val, int unitFrom, int unitTo)
        {
            // This returns 0 for every value and unit pair, so any conversion through these units
            // yields 0. The same holds for each Convert below.
            return 0;
        }
    }

    public class MeterUnitsVoltage : MeterUnits
    {
        public
        MeterUnitsVoltage()
        {
            AddUnit("", "V", DeviceType.Acquisition, true);
            AddUnit("100.0", "V", DeviceType.Source, true);
        }

        // INTERFACE IMPLEMENTATIONS (virtuals have become abstracts)
        public override
        double Convert(double val, int unitFrom, int unitTo)
        {
            return 0;
        }
    }

    public class MeterUnitsCurrent : MeterUnits
    {
        public
        MeterUnitsCurrent()
        {
            AddUnit("", "A", DeviceType.Acquisition, true);
            // Current and power use "2.0" for the source unit in place of "100.0".
            AddUnit("2.0", "A", DeviceType.Source, true);
        }

        // INTERFACE IMPLEMENTATIONS (virtuals have become abstracts)
        public override
        double Convert(double val, int unitFrom, int unitTo)
        {
            return 0;
        }
    }
   
    public class MeterUnitsPower : MeterUnits
    {
        public
        MeterUnitsPower()
        {
            AddUnit("", "W", DeviceType.Acquisition, true);
            AddUnit("2.0", "W", DeviceType.Source, true);
        }

        // INTERFACE IMPLEMENTATIONS (virtuals have become abstracts)
        public override
        double Convert(double val, int unitFrom, int unitTo)
        {
            return 0;
        }
    }

    public class MeterUnitsEnergy : MeterUnits
    {
        public
        MeterUnitsEnergy()
        {
            // The unit symbol contains a non-ASCII bullet character, so this file's encoding must
            // keep that character intact.
            AddUnit("", "W•h", DeviceType.Acquisition, true);
            AddUnit("1000.0", "W•h", DeviceType.Source, true);
        }

        // INTERFACE IMPLEMENTATIONS (virtuals have become abstracts)
        public override
        double Convert(double val, int unitFrom, int unitTo)
        {
            return 0;
        }
    }
}
