/*
 * Builds and drives a docked control panel for a home-energy module: two command knobs, a
 * start/stop toggle, a status LED and up to five meters whose number, types and labels depend on
 * the selected HomeEnergyType setting. Knob moves and the start/stop button write values into
 * moduleForm.SettingsHomeEnergy, and changes to HomeEnergyType, StartStop and MPPTrackerType come
 * back through OnSettingsChanged to refresh texts, meters and LED. Incoming frames enter through
 * SetMeterData, which marshals onto the UI thread, scales the raw floats into per-meter arrays,
 * may force StartStop to Stop, and then pushes the values to the meters. moduleForm is assigned
 * only in OnLoad, so SetMeterData and every handler that reads settings need Load to have run
 * first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using RaltaLia;
using RaltaLia.Acq;
using RaltaLia.Settings;
using RaltaLia.Localization;
using RaltaLia.Windows.Forms;
using RaltaLia.Instruments.LVHomeEnergy;
using RaltaLia.Instruments.LVHomeEnergy.Resources.Translation;
using RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;
using WeifenLuo.WinFormsUI.Docking;
using System.Resources;



namespace RaltaLia.Instruments.LVHomeEnergy
{
    /// <summary>
    /// Docked panel holding the command knobs, the start/stop button, the LED and the meters.
    /// </summary>
    public class LVHomeEnergyGraphicPanel : WeifenLuo.WinFormsUI.Docking.DockContent, ITranslatableContainer
    {
        /// <summary>
        /// Each meter has seven slots, one per meter mode index; DisplayMeterN shows the slot
        /// picked by that meter's current mode, and SetMeterData only writes slot 0, plus slot 1 of
        /// meter1 in grid-tied mode.
        /// </summary>
        float[] meter1Data = new float[7];
        float[] meter2Data = new float[7];
        float[] meter3Data = new float[7];
        float[] meter4Data = new float[7];
        float[] meter5Data = new float[7];

        /// <summary>
        /// The language provider of the labels and texts used in the panel.
        /// </summary>
        LVLanguagePropertyProvider languageProvider;

        /// <summary>
        /// Knob button.
        /// </summary>
        LVKnobBtn firstKnobButton; //The knob button

        /// <summary>
        /// The group box that contains the first knob button.
        /// </summary>
        LVGroupBox firstKnobGrpBox; //The Group Box around the Knob button

        /// <summary>
        /// The second knob group box.
        /// </summary>
        LVGroupBox secondKnobGrpBox;

        /// <summary>
        /// The second knob button.
        /// </summary>
        LVKnobBtn secondKnobButton;

        /// <summary>
        /// Button-style check box; its Checked state is driven from the StartStop setting in
        /// OnSettingsChanged, not directly by the click.
        /// </summary>
        LVCheckBox buttonStartStop;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The start/stop label.
        /// </summary>
        LVLabel labelStartStop;


        /// <summary>
        /// The meter group box.
        /// </summary>
        LVGroupBox metersGroupBox;

        /// <summary>
        /// The continuous refresh button.
        /// </summary>
        LVCheckBox contRefreshButton;

        /// <summary>
        /// The refresh button.
        /// </summary>
        LVCheckBox refreshButton;

        /// <summary>
        /// The associated LVHomeEnergyModuleForm.
        /// </summary>
        LVHomeEnergyModuleForm moduleForm;

        /// <summary>
        /// Shown when the LED is off; the LED is drawn by toggling the Visible flags of this box
        /// and pictureBoxLedOn, which sit at the same horizontal position after layout.
        /// </summary>
        private PictureBox pictureBoxLedOff;

        /// <summary>
        /// Caption of the LED; UpdateText sets it to the MPPT searching text for both MPPT modes
        /// and to the overload text otherwise.
        /// </summary>
        private LVLabel labelLed;
        private PictureBox pictureBoxLedOn;
        private Meter meter1;
        private Meter meter2;
        private Meter meter3;
        private Meter meter4;
        private Meter meter5;

        /// <summary>
        /// Tick count of the previous MPPT LF frame, used to work out the time step for energy
        /// accumulation; reset in the constructor and whenever UpdateMeters sets up MPPT LF.
        /// </summary>
        long lastTime;
        /// <summary>
        /// True while the MPPT LF input voltage has stayed outside its window since
        /// lastTimeForVoltage; any in-range or zero reading clears it.
        /// </summary>
        bool voltageInvalid;
        /// <summary>
        /// Tick count of the first out-of-window voltage reading in the current run of such
        /// readings.
        /// </summary>
        long lastTimeForVoltage;

        /// <summary>
        /// Lets SetMeterData call itself again through Control.Invoke when it is reached from a
        /// thread other than the UI thread.
        /// </summary>
        private delegate void SetMeterDataDelegate(float[] data);

        /// <summary>
        /// Initialize a new instance of the LVHomeEnergyGraphicPanel.
        /// </summary>
        public LVHomeEnergyGraphicPanel()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Transparency handling for the LED PictureBoxes
            //
            ((Bitmap)pictureBoxLedOff.Image).MakeTransparent(Color.White);
            ((Bitmap)pictureBoxLedOn.Image).MakeTransparent(Color.White);

            //
            // Add entry in hashtable.
            //
            LVLanguage.LanguagePropertyProviderHashtable.Add(this, this.languageProvider);

            // Starts the energy interval clock so the first MPPT LF frame has a reference time
            // even before UpdateMeters has set up that mode.
            lastTime = DateTime.Now.Ticks;

        }

        #region ITranslatableContainer Members
        /// <summary>
        /// Part of ITranslatableContainer: hands the translation resource manager for this assembly
        /// to the localization code.
        /// </summary>
        public System.Resources.ResourceManager GetRessMgr()
        {
            // Looks up by the executing assembly, so the resources come from the assembly that
            // holds this panel.
            return LVLanguage.GetTranslateResManager(Assembly.GetExecutingAssembly());
        }
        #endregion

        

        /// <summary>
        /// Gets the FirstKnobGrpBox used to display knob button.
        /// </summary>
        public LVGroupBox FirstKnobGrpBox
        {
            get { return this.firstKnobGrpBox; }
        }

        /// <summary>
        /// Gets the SecondKnobGrpBox.
        /// </summary>
        public LVGroupBox SecondKnobGrpBox
        {
            get { return this.secondKnobGrpBox; }
        }

        /// <summary>
        /// Write-only; the text goes through LVThreadSafe.SetText rather than a direct Text
        /// assignment, like the other text setters here.
        /// </summary>
        public string FirstKnobGrpBoxText
        {
            set
            {
                LVThreadSafe.SetText(this.firstKnobGrpBox, value);
            }
        }

        /// <summary>
        /// Same as FirstKnobGrpBoxText, for the second knob's group box.
        /// </summary>
        public string SecondKnobGrpBoxText
        {
            set
            {
                LVThreadSafe.SetText(this.secondKnobGrpBox, value);
            }
        }

        /// <summary>
        /// Gets the knob button.
        /// </summary>
        public LVKnobBtn FirstKnobButton
        {
            get { return this.firstKnobButton; }
        }

        /// <summary>
        /// Gets the knob button.
        /// </summary>
        public LVKnobBtn SecondKnobButton
        {
            get { return this.secondKnobButton; }
        }

        /// <summary>
        /// Gets the Start/Stop button used to perform start and stop.
        /// </summary>
        public LVCheckBox ButtonStartStop
        {
            get { return this.buttonStartStop; }
        }

        /// <summary>
        /// Start/stop label contents set accessor.
        /// </summary>
        public string StartStopLabelText
        {
            // Write-only; passes the text to LVThreadSafe.SetText for the start/stop label.
            set
            {
                LVThreadSafe.SetText(this.labelStartStop, value);
            }
        }

        /// <summary>
        /// Gets the meter group box.
        /// </summary>
        public LVGroupBox MetersGroupBox
        {
            get
            {
                return this.metersGroupBox;
            }
        }

        /// <summary>
        /// Gets the first meter.
        /// </summary>
        public Meter Meter1
        {
            get
            {
                return this.meter1;
            }
        }

        /// <summary>
        /// Gets the second meter.
        /// </summary>
        public Meter Meter2
        {
            get
            {
                return this.meter2;
            }
        }

        /// <summary>
        /// Gets the third meter.
        /// </summary>
        public Meter Meter3
        {
            get
            {
                return this.meter3;
            }
        }

        /// <summary>
        /// Gets the fourth meter.
        /// </summary>
        public Meter Meter4
        {
            get
            {
                return this.meter4;
            }
        }

        /// <summary>
        /// Gets the fifth meter.
        /// </summary>
        public Meter Meter5
        {
            get
            {
                return this.meter5;
            }
        }

        /// <summary>
        /// Gets the refresh button.
        /// </summary>
        public CheckBox RefreshButton
        {
            // Exposed as a plain CheckBox; the underlying control is the LVCheckBox whose Tag
            // names the toolbar command.
            get
            {
                return this.refreshButton;
            }
        }

        /// <summary>
        /// Gets the continuous refresh button.
        /// </summary>
        public CheckBox ContRefreshButton
        {
            get
            {
                return this.contRefreshButton;
            }
        }

        /// <summary>
        /// Receives acquisition data; the panel itself does nothing with it.
        /// </summary>
        /// <param name="inputData">An LVAcqData containing acquisition data.</param>
        public virtual void UpdateData(LVAcqData inputData)
        {
        }

        /// <summary>
        /// Sets the meter data.
        /// </summary>
        /// <param name="data">The values received from the module.</param>
        public void SetMeterData(float[] data)
        {
            // The function type and tracker type are read on the calling thread; when the call is
            // marshaled, the Invoke call reads them again on the UI thread before any data is
            // used.
            FunctionType function = (FunctionType)moduleForm.SettingsHomeEnergy["HomeEnergyType"].Value;
            MPPTrackerEnum mppt = (MPPTrackerEnum)moduleForm.SettingsHomeEnergy["MPPTrackerType"].Value;

            // Every control write below must happen on the UI thread, so a background caller
            // blocks in Invoke until the UI thread has run the whole method with the same array.
            if (this.InvokeRequired)
            {
                SetMeterDataDelegate oDelegate = new SetMeterDataDelegate(this.SetMeterData);
                this.Invoke(oDelegate, new object[] { data }); 
                return;
            }

            // data[0] carries the function code of the frame; a frame is applied only when that
            // code matches the selected HomeEnergyType, and a type with no case here ignores all
            // frames.
            switch (function)
            {
                case FunctionType.StandAloneInverter:
                    if ((int)data[0] == (int)FunctionType.StandAloneInverter)
                    {
                        // Stand-alone frame layout: data[1] duty cycle, data[2] bus voltage,
                        // data[3] battery voltage, data[4] status bits.
                        meter1Data[0] = data[1] / 10.0F; // Duty cycle
                        // Worked example: a raw 8500 gives (8500 - 8000) / 10 = 50.0 on meter2.
                        meter2Data[0] = (data[2] - 8000.0F) / 10.0F; // DC Bus Voltage
                        // Worked example: a raw 1280 gives (1280 - 800) / 10 = 48.0; DisplayMeter3
                        // compares this against the battery minimum.
                        meter3Data[0] = (data[3] - 800.0F) / 10.0F; // Battery Voltage
                        // Captured before the stop below, so the warning test further down still
                        // sees the state the frame arrived in.
                        bool running = (StartStopStatus)moduleForm.SettingsHomeEnergy["StartStop"].Value != StartStopStatus.Stop;
                        // Any non-zero status while running forces StartStop to Stop; for example
                        // data[4] = 3 stops the module, turns the LED on and shows the battery
                        // warning.
                        if (data[4]!=0 && running)
                        {
                            moduleForm.SettingsHomeEnergy["StartStop"].Value = StartStopStatus.Stop;
                        }
                        // Bit 0 only turns the LED on; it is turned back off when a new Start is
                        // issued in stand-alone mode, in OnSettingsChanged.
                        if (((int)data[4] & 0x1) != 0) // Status bit 0 ON : Light ON
                        {
                            pictureBoxLedOff.Visible = false;
                            pictureBoxLedOn.Visible = true;
                        }
                        // Bit 1 shows a modal warning once per fault: only the frame that stops
                        // the module shows it.
                        if (((int)data[4] & 0x2) != 0 && running) 
                            MessageBox.Show(Strings.MsgBatteryLow, Strings.MsgBatteryLowCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Displayed after the status handling, so meter3 gets its warning state
                        // from the new battery value in the same pass.
                        DisplayMeter1();
                        DisplayMeter2();
                        DisplayMeter3();
                    }
                    break;
                case FunctionType.GridTiedInverter:
                    if ((int)data[0] == (int)FunctionType.GridTiedInverter)
                    {
                        // Grid-tied frame: data[1] output voltage, data[2] output frequency,
                        // data[3] bus voltage; frequency goes to meter1's slot 1 and is shown only
                        // when meter1 is in mode 1.
                        meter1Data[0] = data[1] / 10.0F; // Output Voltage
                        meter1Data[1] = data[2] / 10.0F; // Output Frequency
                        // Same offset and scale as the stand-alone bus voltage, read from data[3]
                        // here.
                        meter2Data[0] = (data[3] - 8000.0F) / 10.0F; // DC Bus Voltage
                        DisplayMeter1();
                        DisplayMeter2();
                    }
                    break;
                case FunctionType.MPPTLowFrequency:
                    if ((int)data[0] == (int)FunctionType.MPPTLowFrequency)
                    {
                        // MPPT LF frame: data[1] voltage and data[2] current with an offset of
                        // 800, data[3] fault flag, data[4] LED flag.
                        meter1Data[0] = (data[1] - 800.0F) / 10.0F; // PV Voltage
                        // Current uses a divisor of 100, so a raw 1050 gives (1050 - 800) / 100 =
                        // 2.50.
                        meter2Data[0] = (data[2] - 800.0F) / 100.0F; // PV Current
                        // Power is the product of the two already scaled values, for example 48.0
                        // * 2.50 = 120.0.
                        meter3Data[0] = (meter1Data[0]  * meter2Data[0]);  // Input Power
                        // The running total is taken back from what meter4 currently shows, so
                        // zeroing the shown value in OnMeter4SettingsChanged restarts the sum.
                        double energy = meter4.Value; // Energy (Accumulate value)
                        double power = meter3Data[0];
                        DateTime now = DateTime.Now;
                        long currentTime = now.Ticks;
                        // The elapsed time is measured since the previous MPPT LF frame, or since
                        // MPPT LF was chosen for the first one.
                        double diffTime = currentTime - this.lastTime;
                        // Stored before the conversion so the next frame measures its interval
                        // from this frame's arrival.
                        this.lastTime = currentTime; // Keep value for next loop
                        // Ticks are converted to seconds as a double; for example 5,000,000 ticks
                        // become 0.5 s.
                        diffTime = diffTime/TimeSpan.TicksPerSecond; //Convert to time in seconds
                        power = power * diffTime; //Energy in Watt*s
                        // Worked example: 120 W over 0.5 s is 60 W*s, and 60 / 3600 adds about
                        // 0.0167 Wh to the total.
                        energy += power/3600; //Energy in Watt*h
                        meter4Data[0] = (float)energy; // Energy (Accumulate value)
                        
                        // A non-zero fault flag while running stops the module and shows one
                        // warning; later frames with the flag set find it already stopped and stay
                        // silent.
                        if (data[3] != 0 && (StartStopStatus)moduleForm.SettingsHomeEnergy["StartStop"].Value != StartStopStatus.Stop)
                        {
                            moduleForm.SettingsHomeEnergy["StartStop"].Value = StartStopStatus.Stop;
                            MessageBox.Show(Strings.MsgLF, Strings.MsgLFCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        // The voltage window check only runs while the module is running with
                        // the constant-current tracker.
                        if ( mppt == MPPTrackerEnum.CurrentConstant && 
                            (StartStopStatus)moduleForm.SettingsHomeEnergy["StartStop"].Value != StartStopStatus.Stop)
                        {
                            // The window is 44 to 58 on the scaled voltage; a reading of exactly 0
                            // counts as in range and resets the timer.
                            if ((meter1Data[0] < 44 || meter1Data[0] > 58) && meter1Data[0] != 0) // Input voltage out of range for more than 5 seconds stops the module
                            {
                                // Worked example: an out-of-window reading at 0 s starts the
                                // timer, one at 3 s does nothing, and one at 6 s (more than 5 s
                                // later) stops the module and clears the flag.
                                if (this.voltageInvalid)
                                {
                                    currentTime = DateTime.Now.Ticks;
                                    diffTime = currentTime - this.lastTimeForVoltage;
                                    diffTime  = diffTime / TimeSpan.TicksPerSecond;
                                    if (diffTime > 5)
                                    {
                                        this.voltageInvalid = false;
                                        moduleForm.SettingsHomeEnergy["StartStop"].Value = StartStopStatus.Stop;
                                        MessageBox.Show(Strings.MsgLimitLF, Strings.MsgLimitLFCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                }
                                else
                                {
                                    // First out-of-window reading of a run: remember when it
                                    // started and wait for later frames to measure the duration.
                                    this.voltageInvalid = true;
                                    this.lastTimeForVoltage = DateTime.Now.Ticks;
                                }
                            }
                            else
                                this.voltageInvalid = false;
                        }
                        
                        // With the MPP search the LED follows data[4] directly and is both set
                        // and cleared on every frame.
                        if (mppt == MPPTrackerEnum.MaximumPowerLF)
                        {
                            // Any non-zero data[4] turns the LED on and zero turns it off, so the
                            // LED follows each frame.
                            if (data[4] != 0)
                            {
                                this.pictureBoxLedOff.Visible = false;
                                this.pictureBoxLedOn.Visible = true;
                            }
                            else
                            {
                                this.pictureBoxLedOff.Visible = true;
                                this.pictureBoxLedOn.Visible = false;
                            }
                        }
                        
                        DisplayMeter1();
                        DisplayMeter2();
                        DisplayMeter3();
                        DisplayMeter4();
                    }
                    break;

                case FunctionType.MPPTHighFrequency:
                    if ((int)data[0] == (int)FunctionType.MPPTHighFrequency)
                    {
                        // MPPT HF frame: data[1] and data[2] as in MPPT LF, data[3] duty cycle,
                        // data[4] bus voltage, data[5] fault flag, data[6] LED flag.
                        meter1Data[0] = (data[1] - 800.0F) / 10.0F; // Input Voltage
                        meter2Data[0] = (data[2] - 800.0F) / 100.0F; // Input Current
                        meter3Data[0] = (meter1Data[0]  * meter2Data[0]);  // Input Power
                        // The duty cycle is only divided by 10, with no offset; a raw 455 gives
                        // 45.5.
                        meter4Data[0] = data[3] / 10.0F; // Duty Cycle
                        meter5Data[0] = (data[4] - 8000.0F) / 10.0F; // DC Bus Voltage
                        // As in MPPT LF, the fault stops the module and warns only when StartStop
                        // is not already Stop.
                        if (data[5] != 0 && (StartStopStatus)moduleForm.SettingsHomeEnergy["StartStop"].Value != StartStopStatus.Stop)
                        {
                            moduleForm.SettingsHomeEnergy["StartStop"].Value = StartStopStatus.Stop;
                            MessageBox.Show(Strings.MsgHF, Strings.MsgHFCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        // The LED follows data[6] on every frame, with no dependence on the
                        // tracker type.
                        if (data[6] != 0)
                        {
                            this.pictureBoxLedOff.Visible = false;
                            this.pictureBoxLedOn.Visible = true;
                        }
                        else
                        {
                            this.pictureBoxLedOff.Visible = true;
                            this.pictureBoxLedOn.Visible = false;
                        }
                        DisplayMeter1();
                        DisplayMeter2();
                        DisplayMeter3();
                        DisplayMeter4();
                        DisplayMeter5();

                    }
                    break;
            }
        }

        /// <summary>
        /// Updates knobs and meters position.
        /// </summary>
        public void UpdateKnobsAndMetersPosition()
        {
            // Lays the controls out left to right from x = 12; the first knob box is never moved,
            // only counted, and each visible box takes its 105 width plus 6 padding.
            int x = 12;
            if (firstKnobGrpBox.Visible)
            {
                // With both boxes visible, x goes 12, 123, 234: the second box lands at 123, the
                // start/stop label at 228, the button at 242 and the meters at 304.
                x += 105 + 6; // Knob group box width and padding
            }
            if (secondKnobGrpBox.Visible)
            {
                secondKnobGrpBox.Left = x;
                x += 105 + 6; // Knob group box width and padding
            }

            labelStartStop.Left = x - 6; // Label button paddings
            buttonStartStop.Left = x + 8;
            // Centres the LED caption under the start/stop label's centre.
            labelLed.Left = x - 6 + labelStartStop.Width/2 - labelLed.Width/2; // OverLoad Label Left position 
            // Centres the LED images under the button's centre; both images are 20 wide in the
            // designer.
            pictureBoxLedOff.Left = buttonStartStop.Left + buttonStartStop.Width/2 - pictureBoxLedOff.Width/2; // Overload Picture Location - Same as button along the x-axis
            pictureBoxLedOn.Left = buttonStartStop.Left + buttonStartStop.Width / 2 - pictureBoxLedOff.Width / 2; // Overload Picture Location - Same as button along the x-axis

            // Reserves the width of the start/stop column before the meters group box.
            x += 70 ; // Button paddings

            metersGroupBox.Left = x;
        }

        /// <summary>
        /// Runs the base translation first, then reapplies the mode-dependent texts and meter
        /// descriptions that the base step does not know about.
        /// </summary>
        public override void OnTranslate(object paramSender, EventArgs paramEvent)
        {
            base.OnTranslate(paramSender, paramEvent);
            UpdateText();
            UpdateMeters();
        }

        /// <summary>
        /// Wired to Load in InitializeComponent; this is the first point where moduleForm is set,
        /// so settings access elsewhere needs it to have run.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            moduleForm = (LVHomeEnergyModuleForm)LVHomeEnergy.GetApp().MainForm;
            // One handler serves all three settings and tells them apart by args.Setting.Name.
            moduleForm.SettingsHomeEnergy["HomeEnergyType"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
            moduleForm.SettingsHomeEnergy["StartStop"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
            moduleForm.SettingsHomeEnergy["MPPTrackerType"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
            // Only the meters are set up here; texts and LED visibility are refreshed by
            // OnTranslate or when HomeEnergyType changes.
            UpdateMeters();
        }

        /// <summary>
        /// The first knob sets the DC bus voltage command in stand-alone mode and the active
        /// current command in the other modes.
        /// </summary>
        private void OnFirstKnobButtonMovement(KnobButtonEventArgs e)
        {
            // The knob value is written as a float; the designer range is 0 to 100 with a fine
            // step of 1.
            FunctionType function = (FunctionType)moduleForm.SettingsHomeEnergy["HomeEnergyType"].Value;
            switch (function)
            {
                case FunctionType.StandAloneInverter:
                    moduleForm.SettingsHomeEnergy["DCBusVoltageCmd"].Value = (float)this.firstKnobButton.Value;
                    break;
                case FunctionType.GridTiedInverter:
                case FunctionType.MPPTLowFrequency:
                case FunctionType.MPPTHighFrequency:
                    // Grid-tied and both MPPT modes share the active current command; any other
                    // type leaves the settings alone.
                    moduleForm.SettingsHomeEnergy["ActiveCurrentCommand"].Value = (float)this.firstKnobButton.Value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only grid-tied uses the second knob; in the other modes its movement is ignored.
        /// </summary>
        private void OnSecondKnobButtonMovement(KnobButtonEventArgs e)
        {
            FunctionType function = (FunctionType)moduleForm.SettingsHomeEnergy["HomeEnergyType"].Value;
            switch (function)
            {
                case FunctionType.GridTiedInverter:
                    // The designer range for this knob is 100 to 20000 with a fine step of 100,
                    // and its value is written unchanged.
                    moduleForm.SettingsHomeEnergy["ReactiveCurrentCommand"].Value = (float)this.secondKnobButton.Value;
                    break;
                case FunctionType.StandAloneInverter:
                case FunctionType.MPPTLowFrequency:
                case FunctionType.MPPTHighFrequency:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Toggles the StartStop setting; any value other than Start, not only Stop, is turned into
        /// Start.
        /// </summary>
        private void OnButtonStartStop(object sender, System.EventArgs e)
        {
            if ((StartStopStatus)moduleForm.SettingsHomeEnergy["StartStop"].Value == StartStopStatus.Start)
            {
                moduleForm.SettingsHomeEnergy["StartStop"].Value = StartStopStatus.Stop;
            }
            else
            {
                moduleForm.SettingsHomeEnergy["StartStop"].Value = StartStopStatus.Start;
            }
        }

        /// <summary>
        /// Reaches the module form through the application's Module rather than the moduleForm
        /// field, then shows its connections form.
        /// </summary>
        private void OnButtonShowConnections(object sender, System.EventArgs e)
        {
            LVHomeEnergyModule module = LVHomeEnergy.GetApp().Module;
            LVHomeEnergyModuleForm form = (LVHomeEnergyModuleForm)module.ModuleForm;

            form.ConnectionsForm.Show();
        }

        /// <summary>
        /// Called for HomeEnergyType, StartStop and MPPTrackerType; functionType is read up front
        /// because the StartStop case needs the current mode.
        /// </summary>
        private void OnSettingsChanged(object obj, SettingEventArgs args)
        {
            LVHomeEnergy homeenergy = (LVHomeEnergy)LVApp.GetApp(typeof(LVHomeEnergy));

            FunctionType functionType = (FunctionType)moduleForm.SettingsHomeEnergy["HomeEnergyType"].Value;
            switch (args.Setting.Name)
            {
                case "HomeEnergyType":
                    UpdateText();
                    UpdateMeters();
                    UpdateLeds();
                    // Sent after the panel has been rebuilt, so the application is told of the new
                    // type once texts, meters and LED match it.
                    homeenergy.SendSettingsForDataTableChanged();
                    break;
                case "MPPTrackerType":
                    // The tracker type only changes whether MPPT LF shows the LED.
                    UpdateLeds();
                    break;
                case "StartStop": //Go for starting the Updating of the graph.

                    // Keeps the check box in step with the setting even when the change came from
                    // SetMeterData stopping the module.
                    this.buttonStartStop.Checked = (StartStopStatus)moduleForm.SettingsHomeEnergy["StartStop"].Value == StartStopStatus.Start; //For Change the Checked ON/OFF.
                    // Starting in stand-alone mode clears the LED that a previous status bit may
                    // have latched on.
                    if (((StartStopStatus)args.Setting.Value == StartStopStatus.Start) && (functionType == FunctionType.StandAloneInverter))
                    {
                        this.pictureBoxLedOff.Visible = true;
                        this.pictureBoxLedOn.Visible = false;
                    }
                    break;
            }
        }



        /// <summary>
        /// The control's Tag ("View.Refresh" in the designer) names the toolbar command passed to
        /// the module form.
        /// </summary>
        private void OnRefreshClick(object sender, System.EventArgs e)
        {
            Control control = (Control)sender;
            string buttonName = (string)control.Tag;
            moduleForm.OnMeterToolbarButton(buttonName);

            //Reset the value.
            this.refreshButton.Checked = false;
        }

        /// <summary>
        /// Same routing as OnRefreshClick, but the Checked state is kept, so continuous refresh
        /// stays shown as on.
        /// </summary>
        private void OnContRefreshClick(object sender, System.EventArgs e)
        {
            Control control = (Control)sender;
            string buttonName = (string)control.Tag;
            moduleForm.OnMeterToolbarButton(buttonName);
        }

       

        /// <summary>
        /// Meter setting changes, such as a new mode, re-show the slot that matches the new mode.
        /// </summary>
        private void OnMeter1SettingsChanged(System.Object sender, MeterEventArgs e)
        {
            DisplayMeter1();
        }

        private void OnMeter2SettingsChanged(System.Object sender, MeterEventArgs e)
        {
            DisplayMeter2();
        }

        private void OnMeter3SettingsChanged(System.Object sender, MeterEventArgs e)
        {
            DisplayMeter3();
        }

        private void OnMeter4SettingsChanged(System.Object sender, MeterEventArgs e)
        {
            FunctionType function = (FunctionType)moduleForm.SettingsHomeEnergy["HomeEnergyType"].Value;

            // In MPPT LF mode meter4 is the energy meter; its Start and Reset buttons zero the
            // stored value of the current mode, which restarts the accumulation.
            if (function == FunctionType.MPPTLowFrequency)
            {
                if (e.ButtonType == ButtonTypeEnum.Start || e.ButtonType == ButtonTypeEnum.Reset)
                {
                    // The mode index picks the slot to zero, so only the slot of the mode being
                    // shown is reset.
                    int mode = this.meter4.Modes.GetCurrentModeInt(); // Track mode
                    this.meter4Data[mode] = 0;
                }
                
            }
            // Runs for every mode and button, so the meter always shows the slot for its current
            // mode afterwards.
            DisplayMeter4();
        }

        private void OnMeter5SettingsChanged(System.Object sender, MeterEventArgs e)
        {
            DisplayMeter5();
        }

        private void DisplayMeter1()
        {
            // The current mode index chooses one of the seven slots of meter1Data.
            this.meter1.Value = meter1Data[this.meter1.Modes.GetCurrentModeInt()];
        }

        private void DisplayMeter2()
        {
            this.meter2.Value = meter2Data[this.meter2.Modes.GetCurrentModeInt()];
        }

        private void DisplayMeter3()
        {
            FunctionType function = (FunctionType)moduleForm.SettingsHomeEnergy["HomeEnergyType"].Value;
            // The slot is read first so the warning test and the shown value use the same number.
            double value = meter3Data[this.meter3.Modes.GetCurrentModeInt()];
            if (function == FunctionType.StandAloneInverter)
            {
                // In stand-alone mode meter3 is the battery voltage; it is shown as a warning
                // at or below the minimum voltage plus 1.2, for example at or below 43.2 with a
                // minimum of 42.
                float minVoltage = (float)moduleForm.SettingsHomeEnergy["BatteryMinimumVoltage"].Value;
                // The 1.2 margin is added in float; the comparison itself is done in double
                // because value is double.
                if (value <= minVoltage + 1.2F)
                {
                    this.meter3.DisplayState = DisplayState.Warning;
                }
                else
                {
                    this.meter3.DisplayState = DisplayState.Normal;
                }
            }
            else
            {
                // Every other mode clears any warning left over from stand-alone mode.
                this.meter3.DisplayState = DisplayState.Normal;
            }
            // The display state is set before the value, so the new value is drawn with the state
            // chosen for it.
            this.meter3.Value = value;
        }

        private void DisplayMeter4()
        {
            // In MPPT LF this slot is the accumulated energy, read back by SetMeterData as the
            // base for the next step.
            this.meter4.Value = meter4Data[this.meter4.Modes.GetCurrentModeInt()];
        }

        private void DisplayMeter5()
        {
            // Only MPPT HF fills meter5Data.
            this.meter5.Value = meter5Data[this.meter5.Modes.GetCurrentModeInt()];
        }

        /// <summary>
        /// Hides the caption and both images first, then shows the caption and the off image for
        /// modes that have an LED; grid-tied shows none.
        /// </summary>
        private void UpdateLeds()
        {
            FunctionType function = (FunctionType)moduleForm.SettingsHomeEnergy["HomeEnergyType"].Value;
            MPPTrackerEnum mppt = (MPPTrackerEnum)moduleForm.SettingsHomeEnergy["MPPTrackerType"].Value;

            this.labelLed.Visible = false;
            this.pictureBoxLedOff.Visible = false;
            // The on image stays hidden after every call, so the LED shows off until a frame turns
            // it on.
            this.pictureBoxLedOn.Visible = false;

            switch (function)
            {
                case FunctionType.StandAloneInverter:
                    this.labelLed.Visible = true;
                    this.pictureBoxLedOff.Visible = true;
                    break;
                case FunctionType.MPPTLowFrequency:
                    // With any other tracker, MPPT LF shows no LED at all, matching SetMeterData,
                    // which only drives the LED for this tracker.
                    if (mppt == MPPTrackerEnum.MaximumPowerLF) // The mode that searches the MPP
                    {
                        this.labelLed.Visible = true;
                        this.pictureBoxLedOff.Visible = true;
                    }
                    break;
                case FunctionType.MPPTHighFrequency:
                    this.labelLed.Visible = true;
                    this.pictureBoxLedOff.Visible = true;
                    break;
                default:
                    break;  
            }
        }

        /// <summary>
        /// Sets all captions from resource keys in Strings; the knob captions use the same keys in
        /// every mode.
        /// </summary>
        private void UpdateText()
        {
            Type resClass = typeof(Strings);
            FunctionType function = (FunctionType)moduleForm.SettingsHomeEnergy["HomeEnergyType"].Value;

            LVThreadSafe.SetPropertyFromResKey(this.metersGroupBox, resClass, "Meters", "Text", null);
            LVThreadSafe.SetPropertyFromResKey(this.labelStartStop, resClass, "StartStop", "Text", null);
            LVThreadSafe.SetPropertyFromResKey(this.firstKnobGrpBox, resClass, "ActiveCurrentCommand", "Text", null);
            LVThreadSafe.SetPropertyFromResKey(this.secondKnobGrpBox, resClass, "ReactiveCurrentCommand", "Text", null);
            
            if (function == FunctionType.MPPTLowFrequency || function == FunctionType.MPPTHighFrequency)
            {
                // The LED text is the MPPT searching label for MPPT LF and HF, and the overload
                // label otherwise.
                LVThreadSafe.SetPropertyFromResKey(this.labelLed, resClass, "MpptSearching", "Text", null);
            }
            else
            {
                LVThreadSafe.SetPropertyFromResKey(this.labelLed, resClass, "Overload", "Text", null);
            }
        }

        /// <summary>
        /// Rebuilds the meter row for the selected type; the group box and meters 2 to 5 are hidden
        /// first and only the meters the mode uses are shown again.
        /// </summary>
        private void UpdateMeters()
        {
            Type resClass = typeof(Strings);
            this.metersGroupBox.Visible = false;

            // meter1 is not hidden here because every handled mode uses it.
            this.meter2.Visible = false;
            this.meter3.Visible = false;
            this.meter4.Visible = false;
            this.meter5.Visible = false;

            FunctionType function = (FunctionType)moduleForm.SettingsHomeEnergy["HomeEnergyType"].Value;
            switch (function)
            {
                case FunctionType.StandAloneInverter:
                    // Widths follow the designer spacing of 6 plus 123 per meter: 3 meters give
                    // 375, 2 give 252, 4 give 498 and 5 give 621.
                    this.metersGroupBox.Width = 375;
                    this.metersGroupBox.Height = 170;
                    this.metersGroupBox.Visible = true;
                    
                    // Each meter gets a new type, precision and description, then goes back to
                    // mode index 0 so it shows slot 0, the slot SetMeterData fills.
                    this.meter1.MeterType = new LVMeterType("DutyCycle", 0, new LVHomeEnergyDutyCycleFunction(FunctionType.StandAloneInverter));
                    this.meter1.Precision = "#0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter1, resClass, "DutyCycle", "Description", null);                 
                    this.meter1.Modes.CurrentModeIndex = 0;
                    // UpdateMode is called after the index is set so the meter takes on the new
                    // mode.
                    meter1.UpdateMode();

                    this.meter2.MeterType = new LVMeterType("DCBusVoltage", 0, new LVHomeEnergyVoltageFunction(VoltageModeSel.DC));
                    this.meter2.Precision = "#0.0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter2, resClass, "DCBusVoltage", "Description", null);
                    this.meter2.Modes.CurrentModeIndex = 0;
                    meter2.UpdateMode();
                    this.meter2.Visible = true;

                    this.meter3.MeterType = new LVMeterType("BatteryVoltage", 0, new LVHomeEnergyVoltageFunction(VoltageModeSel.DC));
                    this.meter3.Precision = "#0.0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter3, resClass, "BatteryVoltage", "Description", null);
                    this.meter3.Modes.CurrentModeIndex = 0;
                    meter3.UpdateMode();
                    this.meter3.Visible = true;
                    break;

                case FunctionType.GridTiedInverter:
                    this.metersGroupBox.Width = 252;
                    this.metersGroupBox.Height = 170;
                    this.metersGroupBox.Visible = true;

                    // Grid-tied reuses the duty cycle type and description for meter1 even though
                    // SetMeterData puts the output voltage and frequency in its slots.
                    this.meter1.MeterType = new LVMeterType("DutyCycle", 0, new LVHomeEnergyDutyCycleFunction(FunctionType.GridTiedInverter));
                    this.meter1.Precision = "#0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter1, resClass, "DutyCycle", "Description", null);
                    this.meter1.Modes.CurrentModeIndex = 0;
                    meter1.UpdateMode();
                    
                    this.meter2.MeterType = new LVMeterType("DCBusVoltage", 0, new LVHomeEnergyVoltageFunction(VoltageModeSel.DC));
                    this.meter2.Precision = "#0.0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter2, resClass, "DCBusVoltage", "Description", null);
                    this.meter2.Modes.CurrentModeIndex = 0;
                    meter2.UpdateMode();
                    this.meter2.Visible = true;
                    break;

                case FunctionType.MPPTLowFrequency:
                    this.metersGroupBox.Width = 498;
                    this.metersGroupBox.Height = 170;
                    this.metersGroupBox.Visible = true;

                    this.meter1.MeterType = new LVMeterType("Input Voltage", 0, new LVHomeEnergyVoltageFunction(VoltageModeSel.DC));
                    this.meter1.Precision = "#0.0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter1, resClass, "InputVoltage", "Description", null);
                    this.meter1.Modes.CurrentModeIndex = 0;
                    meter1.UpdateMode();
                    this.meter1.Visible = true;

                    this.meter2.MeterType = new LVMeterType("Input Current", 0, new LVHomeEnergyCurrentFunction(CurrentModeSel.DC));
                    this.meter2.Precision = "#0.00";
                    LVThreadSafe.SetPropertyFromResKey(this.meter2, resClass, "InputCurrent", "Description", null);
                    this.meter2.Modes.CurrentModeIndex = 0;
                    meter2.UpdateMode();
                    this.meter2.Visible = true;

                    this.meter3.MeterType = new LVMeterType("Input Power", 0, new LVHomeEnergyPowerFunction());
                    this.meter3.Precision = "#0.0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter3, resClass, "InputPower", "Description", null);
                    this.meter3.Modes.CurrentModeIndex = 0;
                    meter3.UpdateMode();
                    this.meter3.Visible = true;

                    this.meter4.MeterType = new LVMeterType("Energy", 0, new LVHomeEnergyEnergyFunction());
                    // Restarts the energy interval clock, so the first energy step after choosing
                    // MPPT LF is measured from this moment.
                    this.lastTime = DateTime.Now.Ticks;
                    this.meter4.Precision = "#0.0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter4, resClass, "InputEnergy", "Description", null);
                    this.meter4.Modes.CurrentModeIndex = 0;
                    meter4.UpdateMode();
                    this.meter4.Visible = true;
                    break;

                case FunctionType.MPPTHighFrequency:
                    this.metersGroupBox.Width = 621;
                    this.metersGroupBox.Height = 170;
                    this.metersGroupBox.Visible = true;

                    this.meter1.MeterType = new LVMeterType("Input Voltage", 0, new LVHomeEnergyVoltageFunction(VoltageModeSel.DC));
                    this.meter1.Precision = "#0.0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter1, resClass, "InputVoltage", "Description", null);
                    this.meter1.Modes.CurrentModeIndex = 0;
                    meter1.UpdateMode();
                    this.meter1.Visible = true;

                    this.meter2.MeterType = new LVMeterType("Input Current", 0, new LVHomeEnergyCurrentFunction(CurrentModeSel.DC));
                    this.meter2.Precision = "#0.00";
                    LVThreadSafe.SetPropertyFromResKey(this.meter2, resClass, "InputCurrent", "Description", null);
                    this.meter2.Modes.CurrentModeIndex = 0;
                    meter2.UpdateMode();
                    this.meter2.Visible = true;

                    this.meter3.MeterType = new LVMeterType("Input Power", 0, new LVHomeEnergyPowerFunction());
                    this.meter3.Precision = "#0.0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter3, resClass, "InputPower", "Description", null);
                    this.meter3.Modes.CurrentModeIndex = 0;
                    meter3.UpdateMode();
                    this.meter3.Visible = true;

                    // The duty cycle meter in MPPT HF uses its own description key and a
                    // whole-number format.
                    this.meter4.MeterType = new LVMeterType("DutyCycle", 0, new LVHomeEnergyDutyCycleFunction(FunctionType.MPPTHighFrequency));
                    this.meter4.Precision = "#0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter4, resClass, "Q7Q8DutyCycle", "Description", null);
                    this.meter4.Modes.CurrentModeIndex = 0;
                    meter4.UpdateMode();
                    this.meter4.Visible = true;

                    this.meter5.MeterType = new LVMeterType("DCBusVoltage", 0, new LVHomeEnergyVoltageFunction(VoltageModeSel.DC));
                    this.meter5.Precision = "#0.0";
                    LVThreadSafe.SetPropertyFromResKey(this.meter5, resClass, "DCBusVoltage", "Description", null);
                    this.meter5.Modes.CurrentModeIndex = 0;
                    meter5.UpdateMode();
                    this.meter5.Visible = true;
                    break;

                // Any other type leaves the group box and meters 2 to 5 hidden.
                default:
                    break;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LVHomeEnergyGraphicPanel));
            this.languageProvider = new RaltaLia.Windows.Forms.LVLanguagePropertyProvider(this.components);
            this.metersGroupBox = new RaltaLia.Windows.Forms.LVGroupBox();
            this.meter5 = new RaltaLia.Windows.Forms.Meter();
            this.meter4 = new RaltaLia.Windows.Forms.Meter();
            this.meter3 = new RaltaLia.Windows.Forms.Meter();
            this.meter2 = new RaltaLia.Windows.Forms.Meter();
            this.meter1 = new RaltaLia.Windows.Forms.Meter();
            this.contRefreshButton = new RaltaLia.Windows.Forms.LVCheckBox();
            this.refreshButton = new RaltaLia.Windows.Forms.LVCheckBox();
            this.firstKnobButton = new RaltaLia.Windows.Forms.LVKnobBtn();
            this.firstKnobGrpBox = new RaltaLia.Windows.Forms.LVGroupBox();
            this.secondKnobGrpBox = new RaltaLia.Windows.Forms.LVGroupBox();
            this.secondKnobButton = new RaltaLia.Windows.Forms.LVKnobBtn();
            this.buttonStartStop = new RaltaLia.Windows.Forms.LVCheckBox();
            this.labelStartStop = new RaltaLia.Windows.Forms.LVLabel();
            this.pictureBoxLedOff = new System.Windows.Forms.PictureBox();
            this.labelLed = new RaltaLia.Windows.Forms.LVLabel();
            this.pictureBoxLedOn = new System.Windows.Forms.PictureBox();
            this.metersGroupBox.SuspendLayout();
            this.firstKnobGrpBox.SuspendLayout();
            this.secondKnobGrpBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLedOff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLedOn)).BeginInit();
            this.SuspendLayout();
            // 
            // metersGroupBox
            // 
            this.metersGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.metersGroupBox.Controls.Add(this.meter5);
            this.metersGroupBox.Controls.Add(this.meter4);
            this.metersGroupBox.Controls.Add(this.meter3);
            this.metersGroupBox.Controls.Add(this.meter2);
            this.metersGroupBox.Controls.Add(this.meter1);
            this.metersGroupBox.Controls.Add(this.contRefreshButton);
            this.metersGroupBox.Controls.Add(this.refreshButton);
            this.metersGroupBox.Location = new System.Drawing.Point(323, 6);
            this.metersGroupBox.Name = "metersGroupBox";
            this.metersGroupBox.Size = new System.Drawing.Size(661, 170);
            this.metersGroupBox.TabIndex = 11;
            this.metersGroupBox.TabStop = false;
            this.metersGroupBox.UseCompatibleTextRendering = true;
            // 
            // meter5
            // 
            this.meter5.Active = true;
            this.meter5.AllowDrop = true;
            this.meter5.AnalogRange = default(RaltaLia.Windows.Forms.Meter.Range);
            this.meter5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.meter5.Clipping = false;
            this.meter5.Description = "PQS1 (E1,I1)";
            this.meter5.DigitalValMax = 9999D;
            this.meter5.DigitalValMin = -9999D;
            this.meter5.DisplayState = RaltaLia.Windows.Forms.DisplayState.Normal;
            this.meter5.DisplayType = RaltaLia.Windows.Forms.DeviceType.Digital;
            this.meter5.IsEditable = true;
            this.meter5.IsMeteringEms = false;
            this.meter5.Location = new System.Drawing.Point(498, 50);
            this.meter5.MeterFunction = "lvButton1";
            this.meter5.MeterName = "H5";
            this.meter5.MeterType = null;
            this.meter5.Name = "meter5";
            this.meter5.Precision = "#0.0";
            this.meter5.Size = new System.Drawing.Size(117, 109);
            this.meter5.TabIndex = 6;
            this.meter5.Value = 0D;
            this.meter5.MeterSettingChanged += new RaltaLia.Windows.Forms.Meter.MeterSettingChangedHandler(this.OnMeter5SettingsChanged);
            // 
            // meter4
            // 
            this.meter4.Active = true;
            this.meter4.AllowDrop = true;
            this.meter4.AnalogRange = default(RaltaLia.Windows.Forms.Meter.Range);
            this.meter4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.meter4.Clipping = false;
            this.meter4.Description = "PQS1 (E1,I1)";
            this.meter4.DigitalValMax = 9999D;
            this.meter4.DigitalValMin = -9999D;
            this.meter4.DisplayState = RaltaLia.Windows.Forms.DisplayState.Normal;
            this.meter4.DisplayType = RaltaLia.Windows.Forms.DeviceType.Digital;
            this.meter4.IsEditable = true;
            this.meter4.IsMeteringEms = false;
            this.meter4.Location = new System.Drawing.Point(375, 50);
            this.meter4.MeterFunction = "lvButton1";
            this.meter4.MeterName = "H4";
            this.meter4.MeterType = null;
            this.meter4.Name = "meter4";
            this.meter4.Precision = "#0.0";
            this.meter4.Size = new System.Drawing.Size(117, 109);
            this.meter4.TabIndex = 5;
            this.meter4.Value = 0D;
            this.meter4.MeterSettingChanged += new RaltaLia.Windows.Forms.Meter.MeterSettingChangedHandler(this.OnMeter4SettingsChanged);
            // 
            // meter3
            // 
            this.meter3.Active = true;
            this.meter3.AllowDrop = true;
            this.meter3.AnalogRange = default(RaltaLia.Windows.Forms.Meter.Range);
            this.meter3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.meter3.Clipping = false;
            this.meter3.Description = "PQS1 (E1,I1)";
            this.meter3.DigitalValMax = 9999D;
            this.meter3.DigitalValMin = -9999D;
            this.meter3.DisplayState = RaltaLia.Windows.Forms.DisplayState.Normal;
            this.meter3.DisplayType = RaltaLia.Windows.Forms.DeviceType.Digital;
            this.meter3.IsEditable = true;
            this.meter3.IsMeteringEms = false;
            this.meter3.Location = new System.Drawing.Point(252, 50);
            this.meter3.MeterFunction = "lvButton1";
            this.meter3.MeterName = "H3";
            this.meter3.MeterType = null;
            this.meter3.Name = "meter3";
            this.meter3.Precision = "#0.0";
            this.meter3.Size = new System.Drawing.Size(117, 109);
            this.meter3.TabIndex = 4;
            this.meter3.Value = 0D;
            this.meter3.MeterSettingChanged += new RaltaLia.Windows.Forms.Meter.MeterSettingChangedHandler(this.OnMeter3SettingsChanged);
            // 
            // meter2
            // 
            this.meter2.Active = true;
            this.meter2.AllowDrop = true;
            this.meter2.AnalogRange = default(RaltaLia.Windows.Forms.Meter.Range);
            this.meter2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.meter2.Clipping = false;
            this.meter2.Description = "PQS1 (E1,I1)";
            this.meter2.DigitalValMax = 9999D;
            this.meter2.DigitalValMin = -9999D;
            this.meter2.DisplayState = RaltaLia.Windows.Forms.DisplayState.Normal;
            this.meter2.DisplayType = RaltaLia.Windows.Forms.DeviceType.Digital;
            this.meter2.IsEditable = true;
            this.meter2.IsMeteringEms = false;
            this.meter2.Location = new System.Drawing.Point(129, 50);
            this.meter2.MeterFunction = "lvButton1";
            this.meter2.MeterName = "H2";
            this.meter2.MeterType = null;
            this.meter2.Name = "meter2";
            this.meter2.Precision = "#0.0";
            this.meter2.Size = new System.Drawing.Size(117, 109);
            this.meter2.TabIndex = 3;
            this.meter2.Value = 0D;
            this.meter2.MeterSettingChanged += new RaltaLia.Windows.Forms.Meter.MeterSettingChangedHandler(this.OnMeter2SettingsChanged);
            // 
            // meter1
            // 
            this.meter1.Active = true;
            this.meter1.AllowDrop = true;
            this.meter1.AnalogRange = default(RaltaLia.Windows.Forms.Meter.Range);
            this.meter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.meter1.Clipping = false;
            this.meter1.Description = "PQS1 (E1,I1)";
            this.meter1.DigitalValMax = 9999D;
            this.meter1.DigitalValMin = -9999D;
            this.meter1.DisplayState = RaltaLia.Windows.Forms.DisplayState.Normal;
            this.meter1.DisplayType = RaltaLia.Windows.Forms.DeviceType.Digital;
            this.meter1.IsEditable = true;
            this.meter1.IsMeteringEms = false;
            this.meter1.Location = new System.Drawing.Point(6, 50);
            this.meter1.MeterFunction = "lvButton1";
            this.meter1.MeterName = "H1";
            this.meter1.MeterType = null;
            this.meter1.Name = "meter1";
            this.meter1.Precision = "#0.0";
            this.meter1.Size = new System.Drawing.Size(117, 109);
            this.meter1.TabIndex = 2;
            this.meter1.Value = 0D;
            this.meter1.MeterSettingChanged += new RaltaLia.Windows.Forms.Meter.MeterSettingChangedHandler(this.OnMeter1SettingsChanged);
            // 
            // contRefreshButton
            // 
            this.contRefreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.contRefreshButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.contRefreshButton.Image = ((System.Drawing.Image)(resources.GetObject("contRefreshButton.Image")));
            this.contRefreshButton.Location = new System.Drawing.Point(30, 20);
            this.contRefreshButton.Margin = new System.Windows.Forms.Padding(0);
            this.contRefreshButton.Name = "contRefreshButton";
            this.contRefreshButton.Size = new System.Drawing.Size(24, 23);
            this.contRefreshButton.TabIndex = 1;
            this.contRefreshButton.Tag = "View.ContinuousRefresh";
            this.contRefreshButton.UseVisualStyleBackColor = true;
            this.contRefreshButton.Click += new System.EventHandler(this.OnContRefreshClick);
            // 
            // refreshButton
            // 
            this.refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.refreshButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.refreshButton.Image = ((System.Drawing.Image)(resources.GetObject("refreshButton.Image")));
            this.refreshButton.Location = new System.Drawing.Point(6, 20);
            this.refreshButton.Margin = new System.Windows.Forms.Padding(0);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(24, 23);
            this.refreshButton.TabIndex = 0;
            this.refreshButton.Tag = "View.Refresh";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.OnRefreshClick);
            // 
            // firstKnobButton
            // 
            this.firstKnobButton.DragType = default(RaltaLia.Windows.Forms.DragType);
            this.firstKnobButton.FineStep = 1F;
            this.firstKnobButton.Invert = false;
            this.firstKnobButton.Location = new System.Drawing.Point(6, 28);
            this.firstKnobButton.MaxAngle = 330F;
            this.firstKnobButton.MaxText = "100";
            this.firstKnobButton.MaxValue = 100F;
            this.firstKnobButton.MinAngle = 30F;
            this.firstKnobButton.MinText = "0";
            this.firstKnobButton.MinValue = 0F;
            this.firstKnobButton.Name = "firstKnobButton";
            this.firstKnobButton.Radius = 50F;
            this.firstKnobButton.ShowArrows = true;
            this.firstKnobButton.Size = new System.Drawing.Size(95, 136);
            this.firstKnobButton.TabIndex = 3;
            this.firstKnobButton.TextFont = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.firstKnobButton.ThickMarkDegre = 30F;
            this.firstKnobButton.ThickMarkVisible = true;
            this.firstKnobButton.Value = 50F;
            this.firstKnobButton.ValueChanged += new RaltaLia.Windows.Forms.KnobButtonChanged(this.OnFirstKnobButtonMovement);
            // 
            // firstKnobGrpBox
            // 
            this.firstKnobGrpBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.firstKnobGrpBox.Controls.Add(this.firstKnobButton);
            this.firstKnobGrpBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.firstKnobGrpBox.Location = new System.Drawing.Point(12, 6);
            this.firstKnobGrpBox.Name = "firstKnobGrpBox";
            this.firstKnobGrpBox.Size = new System.Drawing.Size(105, 170);
            this.firstKnobGrpBox.TabIndex = 5;
            this.firstKnobGrpBox.TabStop = false;
            this.firstKnobGrpBox.Text = "Duty Cycle";
            // 
            // secondKnobGrpBox
            // 
            this.secondKnobGrpBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.secondKnobGrpBox.Controls.Add(this.secondKnobButton);
            this.secondKnobGrpBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.secondKnobGrpBox.Location = new System.Drawing.Point(123, 6);
            this.secondKnobGrpBox.Name = "secondKnobGrpBox";
            this.secondKnobGrpBox.Size = new System.Drawing.Size(105, 170);
            this.secondKnobGrpBox.TabIndex = 6;
            this.secondKnobGrpBox.TabStop = false;
            this.secondKnobGrpBox.Text = "Switching Frequency";
            // 
            // secondKnobButton
            // 
            this.secondKnobButton.DragType = default(RaltaLia.Windows.Forms.DragType);
            this.secondKnobButton.FineStep = 100F;
            this.secondKnobButton.ForeColor = System.Drawing.Color.White;
            this.secondKnobButton.Invert = false;
            this.secondKnobButton.Location = new System.Drawing.Point(6, 28);
            this.secondKnobButton.MaxAngle = 330F;
            this.secondKnobButton.MaxText = "20000";
            this.secondKnobButton.MaxValue = 20000F;
            this.secondKnobButton.MinAngle = 30F;
            this.secondKnobButton.MinText = "100";
            this.secondKnobButton.MinValue = 100F;
            this.secondKnobButton.Name = "secondKnobButton";
            this.secondKnobButton.Radius = 50F;
            this.secondKnobButton.ShowArrows = true;
            this.mHelpProvider.SetShowHelp(this.secondKnobButton, false);
            this.secondKnobButton.Size = new System.Drawing.Size(95, 136);
            this.secondKnobButton.TabIndex = 3;
            this.secondKnobButton.TextFont = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.secondKnobButton.ThickMarkDegre = 30F;
            this.secondKnobButton.ThickMarkVisible = true;
            this.secondKnobButton.Value = 10000F;
            this.secondKnobButton.ValueChanged += new RaltaLia.Windows.Forms.KnobButtonChanged(this.OnSecondKnobButtonMovement);
            // 
            // buttonStartStop
            // 
            this.buttonStartStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonStartStop.Appearance = System.Windows.Forms.Appearance.Button;
            this.buttonStartStop.Location = new System.Drawing.Point(255, 62);
            this.buttonStartStop.Name = "buttonStartStop";
            this.buttonStartStop.Size = new System.Drawing.Size(41, 41);
            this.buttonStartStop.TabIndex = 8;
            this.buttonStartStop.UseVisualStyleBackColor = true;
            this.buttonStartStop.Click += new System.EventHandler(this.OnButtonStartStop);
            // 
            // labelStartStop
            // 
            this.labelStartStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelStartStop.Location = new System.Drawing.Point(243, 31);
            this.labelStartStop.Name = "labelStartStop";
            this.labelStartStop.Size = new System.Drawing.Size(67, 26);
            this.labelStartStop.TabIndex = 10;
            this.labelStartStop.Text = "Start/Stop";
            this.labelStartStop.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // pictureBoxLedOff
            // 
            this.pictureBoxLedOff.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxLedOff.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLedOff.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLedOff.Image")));
            this.pictureBoxLedOff.Location = new System.Drawing.Point(268, 139);
            this.pictureBoxLedOff.Name = "pictureBoxLedOff";
            this.pictureBoxLedOff.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxLedOff.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxLedOff.TabIndex = 12;
            this.pictureBoxLedOff.TabStop = false;
            // 
            // labelLed
            // 
            this.labelLed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelLed.Location = new System.Drawing.Point(236, 104);
            this.labelLed.Name = "labelLed";
            this.labelLed.Size = new System.Drawing.Size(64, 32);
            this.labelLed.TabIndex = 13;
            this.labelLed.Text = "Overcurrent";
            this.labelLed.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // pictureBoxLedOn
            // 
            this.pictureBoxLedOn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxLedOn.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLedOn.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLedOn.Image")));
            this.pictureBoxLedOn.Location = new System.Drawing.Point(297, 139);
            this.pictureBoxLedOn.Name = "pictureBoxLedOn";
            this.pictureBoxLedOn.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxLedOn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxLedOn.TabIndex = 14;
            this.pictureBoxLedOn.TabStop = false;
            // 
            // LVHomeEnergyGraphicPanel
            // 
            this.AllowEndUserDocking = false;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(1012, 186);
            this.CloseButton = false;
            this.ControlBox = false;
            this.Controls.Add(this.pictureBoxLedOn);
            this.Controls.Add(this.labelLed);
            this.Controls.Add(this.pictureBoxLedOff);
            this.Controls.Add(this.metersGroupBox);
            this.Controls.Add(this.labelStartStop);
            this.Controls.Add(this.buttonStartStop);
            this.Controls.Add(this.secondKnobGrpBox);
            this.Controls.Add(this.firstKnobGrpBox);
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LVHomeEnergyGraphicPanel";
            this.mHelpProvider.SetShowHelp(this, true);
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockBottom;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.OnLoad);
            this.metersGroupBox.ResumeLayout(false);
            this.firstKnobGrpBox.ResumeLayout(false);
            this.secondKnobGrpBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLedOff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLedOn)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
