/*
 * Drives the settings object through TypeDescriptor, the way a PropertyGrid does, and checks what
 * the fixture's Dai receives. Because the "app" collection shares one AppFixture, state left by
 * one test is still there for the next. Each test therefore starts from the Stand-Alone Inverter
 * function, and tests that change the network or language restore it afterwards. Grid reads the
 * properties the settings expose at that moment. SetInGrid sets one property through its
 * descriptor, and Wheel selects a row in the real PropertyGrid and sends it a wheel event. Every
 * touch of the form or the settings goes through app.Ui, which hands back the lambda's result.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;
using RaltaLia.Settings;
using Xunit;

namespace RaltaLia.Instruments.LVHomeEnergy.Tests
{
    /// <summary>
    /// The function, the settings, the switch interlock, start and stop, through the
    /// settings grid's view of the settings.
    /// </summary>
    [Collection("app")]
    public class SettingsTests
    {
        private readonly AppFixture app;

        public SettingsTests(AppFixture app)
        {
            // xUnit builds a new instance for each test, so this constructor runs before every
            // test.
            this.app = app;
            this.app.SelectFunction(FunctionType.StandAloneInverter);
            // The writes and messages taken here are ignored, so the later TakeWrites and
            // TakeMessages asserts judge only what the test's own steps produced.
            this.app.TakeWrites();
            this.app.TakeMessages();
        }

        [Theory]
        [InlineData(FunctionType.StandAloneInverter, "BatteryMinimumVoltage DCBusVoltageCmd OutputFrequency OutputPowerLimit PeakOutputVoltage")]
        [InlineData(FunctionType.GridTiedInverter, "ActiveCurrentCommand DCBusVoltageCmd DCVoltageKi DCVoltageKp Ki Kp ReactiveCurrentCommand")]
        [InlineData(FunctionType.MPPTLowFrequency, "Ki Kp MPPTrackerType ReactiveCurrentCommand")]
        [InlineData(FunctionType.MPPTHighFrequency, "MPPTrackerType")]
        public void ChoosingAFunction_ShowsItsSettingsAndWritesItToTheModule(FunctionType function, string settings)
        {
            this.app.SelectFunction(function);

            // The names listed first appear for every function; the row adds the function's own
            // settings. For MPPTHighFrequency that gives nine names.
            string[] expected = ("HomeEnergyType Q1 Q2 Q3 Q4 Q5 Q6 StartStop " + settings).Split(' ');
            // Both sides are sorted, so only the set of names counts, not the order the grid
            // reports them in.
            Assert.Equal(expected.OrderBy(n => n), this.Grid().Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n));
            Assert.Equal(function, this.app.Dai.Function);
        }

        [Fact]
        public void StandAlone_SortsTheFunctionFirstAndTheSwitchesIntoTheirCircuits()
        {
            PropertyDescriptorCollection grid = this.Grid();

            string[] categories = new string[] { "HomeEnergyType", "Q1", "Q2", "DCBusVoltageCmd", "Q4" }
                .Select(n => grid[n].Category).ToArray();

            // The five categories are listed in on-screen order, so this passes only if their raw
            // strings already sort ordinally in that same order.
            Assert.Equal(categories.OrderBy(c => c, StringComparer.Ordinal), categories);
            // Trim('\t') compares only the visible text, whatever tab characters the category
            // string carries at either end.
            Assert.Equal("Boost Chopper Circuit Function", grid["Q4"].Category.Trim('\t'));
            Assert.Equal("PWM Inverter", grid["Q2"].Category.Trim('\t'));
            Assert.True(grid["Q1"].IsReadOnly);
            Assert.Equal("Output voltage (peak value)", grid["PeakOutputVoltage"].DisplayName);
        }

        [Theory]
        [InlineData(LVEmsGlobal.ACNetwork.Net_120V_60Hz, 200f, 60)]
        [InlineData(LVEmsGlobal.ACNetwork.Net_220V_50Hz, 366f, 50)]
        [InlineData(LVEmsGlobal.ACNetwork.Net_240V_50Hz, 400f, 50)]
        [InlineData(LVEmsGlobal.ACNetwork.Net_220V_60Hz, 366f, 60)]
        public void StandAloneStartValues_FollowTheNetwork(LVEmsGlobal.ACNetwork network, float bus, int frequency)
        {
            this.app.Ui(() => this.app.Form.SetACNetwork(network));

            Assert.Equal(bus, this.app.Dai.DCBusVoltageCmd);
            Assert.Equal(frequency, this.app.Dai.OutputFrequency);
            // Restores 120 V 60 Hz, whose 200 bus value the wheel test and the start checks count
            // on.
            this.app.Ui(() => this.app.Form.SetACNetwork(LVEmsGlobal.ACNetwork.Net_120V_60Hz));
        }

        [Fact]
        public void EditingASetting_WritesItToTheModule()
        {
            this.app.SelectFunction(FunctionType.GridTiedInverter);

            this.SetInGrid("DCVoltageKp", 3.5f);
            this.SetInGrid("ReactiveCurrentCommand", -1.25f);

            Assert.Equal(3.5f, this.app.Dai.DCVoltageKp);
            Assert.Equal(-1.25f, this.app.Dai.ReactiveCurrentCommand);
        }

        [Theory]
        [InlineData("DCBusVoltageCmd", 500f)]
        [InlineData("DCBusVoltageCmd", 50f)]
        [InlineData("PeakOutputVoltage", 120)]
        public void AValueOutOfItsRange_IsRefusedAndNothingIsWritten(string name, object value)
        {
            // The value is read before the edit, so the refusal can be shown to leave it
            // unchanged.
            object before = this.app.Ui(() => this.app.Settings[name].Value);

            this.SetInGrid(name, value);

            Assert.Equal(before, this.app.Ui(() => this.app.Settings[name].Value));
            Assert.DoesNotContain(this.app.TakeWrites(), w => w.Contains(name));
            // The refusal is reported to the user as a message, not as an exception from SetValue.
            Assert.Contains(this.app.TakeMessages(), m => m.Contains("must be between"));
        }

        [Fact]
        public void TheMouseWheel_StepsANumericSettingButNotAReadOnlyOne()
        {
            // With the 120 V 60 Hz start value of 200, two notches (delta 240) bring the bus
            // command to 210.
            this.Wheel("DCBusVoltageCmd", 2);
            Assert.Equal(210f, this.app.Dai.DCBusVoltageCmd);

            // Once the converter is started, DCBusVoltageCmd becomes read-only, so the second
            // wheel turn must leave it at 210.
            this.app.Ui(() => this.app.Settings["StartStop"].Value = StartStopStatus.Start);
            this.Wheel("DCBusVoltageCmd", 2);
            Assert.Equal(210f, this.app.Dai.DCBusVoltageCmd);
        }

        [Theory]
        [InlineData("Q2", "Q5", QState.On, QState.On, QState.Off)]
        [InlineData("Q5", "Q2", QState.On, QState.PWM, QState.Off)]
        [InlineData("Q3", "Q6", QState.PWM, QState.On, QState.Off)]
        [InlineData("Q6", "Q3", QState.PWM, QState.PWM, QState.PWM)]
        [InlineData("Q1", "Q4", QState.On, QState.Off, QState.Off)]
        public void TheLegInterlock_ForcesTheOppositeSwitchOffWhenBothWouldConduct(string name, string opposite, QState state, QState before, QState after)
        {
            this.app.SelectFunction(FunctionType.GridTiedInverter);
            // The partner is set first and its writes are taken away, so the later Switches
            // asserts reflect only the interlock step.
            this.app.Ui(() => this.app.Settings[opposite].Value = before);
            this.app.TakeWrites();

            this.SetInGrid(name, state);

            Assert.Equal(after, this.app.Ui(() => this.app.Settings[opposite].Value));
            // A message starting ": Q7-Q8" must appear exactly when the partner's state was
            // changed.
            Assert.Equal(after != before, this.app.TakeMessages().Any(m => m.StartsWith(": Q7-Q8")));
            // The switch index comes from the name's digits: "Q5".Substring(1) parses to 5.
            Assert.Equal(state, this.app.Dai.Switches[int.Parse(name.Substring(1))]);
            Assert.Equal(after, this.app.Dai.Switches[int.Parse(opposite.Substring(1))]);
        }

        [Fact]
        public void StartAndStop_WriteThePowerAndLockTheBusTrackerAndPowerLimit()
        {
            // Clicking the start button goes the same way as setting StartStop in the grid below;
            // both must keep the button's Checked state and the module's power in step.
            this.app.Click(this.app.Form.HomeEnergyGraphicPanel.ButtonStartStop);

            Assert.True(this.app.Dai.PowerOn);
            Assert.True(this.app.Ui(() => this.app.Form.HomeEnergyGraphicPanel.ButtonStartStop.Checked));
            Assert.True(this.Grid()["DCBusVoltageCmd"].IsReadOnly && this.Grid()["OutputPowerLimit"].IsReadOnly && this.app.Settings["MPPTrackerType"].ReadOnly);

            this.SetInGrid("StartStop", StartStopStatus.Stop);

            Assert.False(this.app.Dai.PowerOn);
            Assert.False(this.app.Ui(() => this.app.Form.HomeEnergyGraphicPanel.ButtonStartStop.Checked));
            Assert.False(this.Grid()["DCBusVoltageCmd"].IsReadOnly || this.Grid()["OutputPowerLimit"].IsReadOnly || this.app.Settings["MPPTrackerType"].ReadOnly);
        }

        [Fact]
        public void TheManagersStopAndReconnect_StopTheConverter()
        {
            // Both manager calls get the same check. The converter is started again before each
            // one, so each call must stop a running converter on its own.
            foreach (Action<LVHomeEnergyModuleForm> call in new Action<LVHomeEnergyModuleForm>[] { f => f.StopHomeEnergy(), f => f.ReconnectHomeEnergy() })
            {
                this.app.Ui(() => this.app.Settings["StartStop"].Value = StartStopStatus.Start);
                Assert.True(this.app.Dai.PowerOn);

                call(this.app.Form);

                Assert.False(this.app.Dai.PowerOn);
            }
        }

        [Fact]
        public void TheLowFrequencyTracker_SetsTheCurrentLoopGainsAndShowsTheActiveCurrent()
        {
            this.app.SelectFunction(FunctionType.MPPTLowFrequency);
            // The low-frequency function offers only these two trackers, in this order.
            Assert.Equal(new object[] { MPPTrackerEnum.CurrentConstant, MPPTrackerEnum.MaximumPowerLF }, this.app.Settings["MPPTrackerType"].AllowedEnumValues);

            this.SetInGrid("MPPTrackerType", MPPTrackerEnum.CurrentConstant);
            // Constant current sets the gains to Kp 15 and Ki 500 and adds ActiveCurrentCommand to
            // the grid. Maximum power sets 6 and 250 and removes it.
            Assert.Equal(new float[] { 15f, 500f }, new float[] { this.app.Dai.Kp, this.app.Dai.Ki });
            Assert.NotNull(this.Grid()["ActiveCurrentCommand"]);

            this.SetInGrid("MPPTrackerType", MPPTrackerEnum.MaximumPowerLF);
            Assert.Equal(new float[] { 6f, 250f }, new float[] { this.app.Dai.Kp, this.app.Dai.Ki });
            Assert.Null(this.Grid()["ActiveCurrentCommand"]);
        }

        /// <summary>
        /// Uses TypeDescriptor, so the result is the filtered set of properties with their
        /// read-only flags, as a PropertyGrid would show them.
        /// </summary>
        private PropertyDescriptorCollection Grid()
        {
            return this.app.Ui(() => TypeDescriptor.GetProperties(this.app.Settings));
        }

        /// <summary>
        /// As the property grid sets a value.
        /// </summary>
        private void SetInGrid(string name, object value)
        {
            // Going through PropertyDescriptor.SetValue runs the same range checks, interlock and
            // module writes as an edit typed into the grid.
            this.app.Ui(() => TypeDescriptor.GetProperties(this.app.Settings)[name].SetValue(this.app.Settings, value));
        }

        /// <summary>
        /// Wheel notches over the grid with this setting selected.
        /// </summary>
        private void Wheel(string name, int notches)
        {
            this.app.Ui(delegate
            {
                // The PropertyGrid is taken to be the first control of the settings panel.
                PropertyGrid grid = (PropertyGrid)this.app.Form.HomeEnergySettingsPanel.Controls[0];
                GridItem root = grid.SelectedGridItem;
                // Climbs from the current selection to the root. Properties sit two levels below
                // it, under their category items.
                while (root.Parent != null)
                {
                    root = root.Parent;
                }
                // First throws if no visible row carries that name, for instance a setting the
                // current function hides.
                grid.SelectedGridItem = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).First(i => i.PropertyDescriptor.Name == name);
                // OnMouseWheel is protected, so it is called by reflection. Each notch is 120
                // units of wheel delta, the standard Windows step.
                typeof(Control).GetMethod("OnMouseWheel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.None, 0, 0, 0, notches * 120) });
            });
        }
    }
}
