/*
 * Checks what the panel's meters, LED and knobs show for each function, and how app.Dai reacts.
 * Some tests start a function and wait for readings to arrive. Others stop it and hand
 * SetMeterData a seven-float frame whose first value is the function index, then read the meters
 * rounded. The fixture is shared through the "app" collection, so the constructor puts the Dai
 * inputs and the AC network back to known values before each test.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;
using RaltaLia.Settings;
using RaltaLia.Windows.Forms;
using Xunit;

namespace RaltaLia.Instruments.LVHomeEnergy.Tests
{
    /// <summary>
    /// The module stand-in's frames through LVAcqClient, UpdateData, GetAllChannels and
    /// SetMeterData to the meters; the knobs; refresh and continuous refresh.
    /// </summary>
    [Collection("app")]
    public class LiveTests
    {
        private readonly AppFixture app;

        public LiveTests(AppFixture app)
        {
            this.app = app;
            // These three inputs produce the 48 V battery and 50 V / 2 A panel readings that later
            // assertions expect.
            this.app.Dai.BatteryVoltage = 48f;
            this.app.Dai.PvVoltage = 50f;
            this.app.Dai.PvCurrent = 2f;
            this.app.Ui(() => this.app.Form.SetACNetwork(RaltaLia.LVDacEms.LVEmsCommon.LVEmsGlobal.ACNetwork.Net_120V_60Hz));
            // Discards messages left by earlier tests, so that message assertions see only this
            // test's output.
            this.app.TakeMessages();
        }

        private LVHomeEnergyGraphicPanel Panel
        {
            get { return this.app.Form.HomeEnergyGraphicPanel; }
        }

        [Fact]
        public void StandAlone_ShowsDutyBusAndBatteryThenWarnsAndStopsOnALowBattery()
        {
            // Starting turns continuous refresh on, so the meters follow the Dai values without a
            // manual refresh.
            this.StartIn(FunctionType.StandAloneInverter);

            this.AssertMeters(76, 200, 48);

            // Dropping to 45 V moves the battery meter and puts it in Warning without stopping the
            // converter; 40 V below goes far enough to stop it.
            this.app.Dai.BatteryVoltage = 45f;
            this.AssertMeters(77.5, 200, 45);
            Assert.Equal(DisplayState.Warning, this.app.Ui(() => this.Panel.Meter3.DisplayState));

            this.app.Dai.BatteryVoltage = 40f;
            // The stop comes from a later reading rather than from this call, so both the
            // power-off and the message are awaited.
            Assert.True(AppFixture.WaitFor(() => !this.app.Dai.PowerOn));
            Assert.True(AppFixture.WaitFor(() => this.app.TakeMessages().Any(m => m.Contains("Battery is under its minimum voltage"))));
            this.AssertMeters(0, 40, 40);
            // A frame that arrives after the stop must not raise another low-battery message.
            this.app.Ui(() => this.Panel.SetMeterData(new float[] { 0, 0, 8400, 1200, 2, 0, 0 }));
            Assert.Empty(this.app.TakeMessages());
        }

        [Fact]
        public void GridTied_ShowsTheNetworkInTheFirstMetersTwoModesAndTheBus()
        {
            this.StartIn(FunctionType.GridTiedInverter);

            // In grid-tied mode the first meter shows the network's 120 V. Selecting index 1 of
            // its combo box switches the same meter to the 60 Hz frequency.
            this.AssertMeters(120, 200);
            this.app.Ui(() => ((ComboBox)this.Panel.Meter1.Controls[0]).SelectedIndex = 1);
            Assert.Equal(60, this.app.Ui(() => this.Panel.Meter1.Value));
        }

        [Fact]
        public void TheKnobs_WriteTheCurrentsAndFollowTheSettingsWithoutWritingBack()
        {
            // Selected but not started, so the knobs are checked without any readings changing
            // them.
            this.app.SelectFunction(FunctionType.GridTiedInverter);

            this.app.Ui(() => this.Panel.FirstKnobButton.Value = 1.5f);
            this.app.Ui(() => this.Panel.SecondKnobButton.Value = -0.5f);
            Assert.Equal(1.5f, this.app.Dai.ActiveCurrentCommand);
            Assert.Equal(-0.5f, this.app.Dai.ReactiveCurrentCommand);

            // Drains earlier writes. A settings change must then reach the knob and be written
            // once to the Dai, and moving the knob must not write the value a second time.
            this.app.TakeWrites();
            this.app.Ui(() => this.app.Settings["ActiveCurrentCommand"].Value = 0.7f);
            Assert.Equal(0.7f, this.app.Ui(() => this.Panel.FirstKnobButton.Value));
            Assert.Equal(new[] { "DAI 0: ActiveCurrentCommand 0.7" }, this.app.TakeWrites());
        }

        [Fact]
        public void MpptLowFrequency_ShowsThePanelAndAnEnergyThatStartsAtZeroAfterHighFrequencyGrowsAndResets()
        {
            // Runs high frequency first so that meter 4 accumulates energy above 1. Switching to
            // low frequency must then show it at 0.
            this.app.SelectFunction(FunctionType.MPPTHighFrequency);
            this.app.Ui(() => this.app.Settings["StartStop"].Value = StartStopStatus.Start);
            Assert.True(AppFixture.WaitFor(() => this.app.Ui(() => this.Panel.Meter4.Value) > 1));
            this.app.SelectFunction(FunctionType.MPPTLowFrequency);
            Assert.Equal(0, this.app.Ui(() => this.Panel.Meter4.Value));
            this.app.Ui(() => this.app.Settings["StartStop"].Value = StartStopStatus.Start);

            this.AssertMeters(50, 2, 100);
            Assert.True(AppFixture.WaitFor(() => this.app.Ui(() => this.Panel.Meter4.Value) > 0.01));
            Assert.True(this.app.Ui(() => this.LedOn()));

            // Stopping and turning continuous refresh off keeps new readings away, so the reset
            // button on meter 4 is the only thing that brings it to 0.
            this.app.Ui(delegate
            {
                this.app.Form.StopHomeEnergy();
                this.app.Form.OnMeterToolbarButton("View.ContinuousRefresh");
                this.app.Click(this.Panel.Meter4.Controls.OfType<Button>().Single());
            });
            Assert.Equal(0, this.app.Ui(() => this.Panel.Meter4.Value));

            this.app.SelectFunction(FunctionType.StandAloneInverter);
            // Sets the range and the HomeEnergyType property directly, without going through
            // SelectFunction. A low-frequency frame with zero in the fourth value must then leave
            // the energy near 0.
            this.app.Dai.ApplyRangeSelection(RaltaLia.LVDacEms.LVEmsCommon.LVEmsGlobal.RangeSelection.HomeEnergyMPPTLowFrequency);
            this.app.Ui(delegate
            {
                System.ComponentModel.TypeDescriptor.GetProperties(this.app.Settings)["HomeEnergyType"].SetValue(this.app.Settings, FunctionType.MPPTLowFrequency);
                this.Panel.SetMeterData(new float[] { 2, 1300, 1300, 0, 0, 0, 0 });
            });
            Assert.InRange(this.app.Ui(() => this.Panel.Meter4.Value), 0, 0.01);
        }

        [Fact]
        public void MpptHighFrequency_ShowsItsFiveMetersAndItsLed()
        {
            this.app.SelectFunction(FunctionType.MPPTHighFrequency);
            this.app.Ui(() => this.app.Settings["MPPTrackerType"].Value = MPPTrackerEnum.MaximumPower);
            this.app.Ui(() => this.app.Settings["StartStop"].Value = StartStopStatus.Start);

            this.AssertMeters(50, 2, 100, 75, 200);
            Assert.True(this.app.Ui(() => this.LedOn()));
        }

        [Fact]
        public void RefreshAndContinuousRefresh_TakeOneReadingOrFollowTheModule()
        {
            this.StartIn(FunctionType.StandAloneInverter);
            // The second top-level menu holds the refresh entries: item 5 for a single refresh and
            // item 6 for continuous refresh, whose check mark mirrors ContRefreshButton.
            MenuItem view = this.app.Ui(() => this.app.Form.Menu.MenuItems[1]);
            this.AssertMeters(76, 200, 48);

            // Clicking the single-refresh item is expected to turn continuous refresh off, which
            // this assertion checks.
            this.app.Ui(() => view.MenuItems[5].PerformClick());
            Assert.False(this.app.Ui(() => view.MenuItems[6].Checked || this.Panel.ContRefreshButton.Checked));
            this.app.Dai.BatteryVoltage = 46f;
            // Waits long enough for a live update to have arrived. The meters must still show the
            // 48 V reading.
            System.Threading.Thread.Sleep(1500);
            this.AssertMeters(76, 200, 48);

            // One refresh takes one reading, so the 46 V set above appears as 77 % and 46 V.
            this.app.Click(this.Panel.RefreshButton);
            this.AssertMeters(77, 200, 46);

            this.app.Ui(() => view.MenuItems[6].PerformClick());
            Assert.True(this.app.Ui(() => view.MenuItems[6].Checked && this.Panel.ContRefreshButton.Checked));
            this.app.Dai.BatteryVoltage = 48f;
            this.AssertMeters(76, 200, 48);

            // The toolbar button turns continuous refresh off in both places. The second click
            // turns it back on, so later tests find the default state.
            this.app.Click(this.Panel.ContRefreshButton);
            Assert.False(this.app.Ui(() => view.MenuItems[6].Checked || this.Panel.ContRefreshButton.Checked));
            this.app.Click(this.Panel.ContRefreshButton);
        }

        /// <summary>
        /// Each frame starts with the function index 0 to 3. The rest are raw values, which the
        /// panel scales and offsets into the expected meter readings; for example, 455 shows as
        /// 45.5 in the stand-alone row.
        /// </summary>
        [Theory]
        [InlineData(FunctionType.StandAloneInverter, new float[] { 0, 455, 11800, 1280, 0, 0, 0 }, new double[] { 45.5, 380, 48 })]
        [InlineData(FunctionType.GridTiedInverter, new float[] { 1, 2200, 500, 11660, 0, 0, 0 }, new double[] { 220, 366 })]
        [InlineData(FunctionType.MPPTLowFrequency, new float[] { 2, 1300, 1300, 0, 0, 0, 0 }, new double[] { 50, 5, 250 })]
        [InlineData(FunctionType.MPPTHighFrequency, new float[] { 3, 1200, 1000, 650, 12000, 0, 0 }, new double[] { 40, 2, 80, 65, 400 })]
        public void EachFunctionsFrame_IsDecodedWithItsScalesAndOffsets(FunctionType function, float[] frame, double[] meters)
        {
            // Stopped, so that only the frame handed in below sets the meters.
            this.StopIn(function);

            this.app.Ui(() => this.Panel.SetMeterData(frame));

            // Compares only as many meters as the row lists, rounded to two decimals.
            Assert.Equal(meters, this.app.Ui(() => this.Meters().Take(meters.Length).Select(m => Math.Round(m.Value, 2)).ToArray()));
        }

        [Fact]
        public void AFrameOfAnotherFunctionOrAnEmptyDelivery_LeavesTheMetersAsTheyAre()
        {
            this.StopIn(FunctionType.StandAloneInverter);
            this.app.Ui(() => this.Panel.SetMeterData(new float[] { 0, 455, 11800, 1280, 0, 0, 0 }));

            // The frame's index 1 belongs to grid-tied mode while stand-alone is selected. The
            // empty array goes to UpdateData through reflection because that method is not public.
            // Neither call may change the meters.
            this.app.Ui(() => this.Panel.SetMeterData(new float[] { 1, 2200, 500, 11660, 0, 0, 0 }));
            typeof(LVHomeEnergyModule).GetMethod("UpdateData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(this.app.Module, new object[] { new RaltaLia.Acq.LVAcqData[0] });

            Assert.Equal(new double[] { 45.5, 380, 48 }, this.app.Ui(() => this.Meters().Take(3).Select(m => Math.Round(m.Value, 2)).ToArray()));
        }

        /// <summary>
        /// The two raw battery values lie one count apart, on either side of the warning threshold.
        /// </summary>
        [Theory]
        [InlineData(1252f, DisplayState.Warning)]
        [InlineData(1253f, DisplayState.Normal)]
        public void TheBatteryMeter_WarnsAtOrBelowTheMinimumPlusOnePointTwoVolts(float raw, DisplayState state)
        {
            this.StopIn(FunctionType.StandAloneInverter);

            this.app.Ui(() => this.Panel.SetMeterData(new float[] { 0, 0, 8000, raw, 0, 0, 0 }));

            Assert.Equal(state, this.app.Ui(() => this.Panel.Meter3.DisplayState));
        }

        [Theory]
        [InlineData(FunctionType.StandAloneInverter, 4, "Battery has been disconnected")]
        [InlineData(FunctionType.MPPTLowFrequency, 3, "Low-frequency power supply")]
        [InlineData(FunctionType.MPPTHighFrequency, 5, "High-frequency power supply")]
        public void AFaultInTheFrame_StopsTheConverter(FunctionType function, int fault, string caption)
        {
            this.StopIn(function);
            this.app.Ui(() => this.app.Settings["StartStop"].Value = StartStopStatus.Start);
            // The frame carries the selected function's index, so it is not dropped as belonging
            // to another function.
            float[] frame = new float[] { (int)function, 1300, 1300, 0, 12000, 0, 0 };
            // Writing 2 into the fault's position signals that function's fault: index 4 for
            // stand-alone, 3 for low frequency and 5 for high frequency.
            frame[fault] = 2;

            this.app.Ui(() => this.Panel.SetMeterData(frame));

            // The stop is checked right after SetMeterData, with no waiting, so the converter
            // stops within the same call.
            Assert.False(this.app.Dai.PowerOn);
            Assert.Contains(this.app.TakeMessages(), m => m.StartsWith(caption));
        }

        /// <summary>
        /// Chooses the function, with continuous refresh off, and stopped.
        /// </summary>
        private void StopIn(FunctionType function)
        {
            this.app.SelectFunction(function);
            this.app.Ui(delegate
            {
                // The toolbar command toggles continuous refresh, so it is sent only when the
                // button shows it on.
                if (this.Panel.ContRefreshButton.Checked)
                {
                    this.app.Form.OnMeterToolbarButton("View.ContinuousRefresh");
                }
            });
        }

        /// <summary>
        /// Chooses the function, which turns continuous refresh on, and starts.
        /// </summary>
        private void StartIn(FunctionType function)
        {
            this.app.SelectFunction(function);
            this.app.Ui(() => this.app.Settings["StartStop"].Value = StartStopStatus.Start);
        }

        private Meter[] Meters()
        {
            // The five meters in panel order. Tests take a prefix of this array, matching the
            // length of the values they expect.
            return new Meter[] { this.Panel.Meter1, this.Panel.Meter2, this.Panel.Meter3, this.Panel.Meter4, this.Panel.Meter5 };
        }

        /// <summary>
        /// The meters come to these values within a few seconds.
        /// </summary>
        private void AssertMeters(params double[] values)
        {
            // Rounds to one decimal, so readings such as 77.5 compare exactly.
            Func<double[]> shown = () => this.app.Ui(() => this.Meters().Take(values.Length).Select(m => Math.Round(m.Value, 1)).ToArray());
            // The result of WaitFor is ignored. The Assert.Equal that follows then fails with the
            // values shown, instead of a bare false.
            AppFixture.WaitFor(() => shown().SequenceEqual(values));
            Assert.Equal(values, shown());
        }

        private bool LedOn()
        {
            // There must be exactly one picture box of that name; its visibility is the LED state.
            return this.Panel.Controls.OfType<PictureBox>().Single(p => p.Name == "pictureBoxLedOn").Visible;
        }
    }
}
