/*
 * Covers the input-range check that locks Start, and the prompt asked when the DAI window is open.
 * It also tests the diagram's zoom and drag, the connections window, the View and Help menus, and
 * the language set by the manager. The tests share one AppFixture through the "app" collection.
 * Each one starts from the Stand-Alone Inverter function with the dialog answer set to Yes. Range
 * states go in through Dai.SetRanges, and the effect is read back with StartEnabled. That needs
 * both the start button enabled and the StartStop setting writable. Range checks complete on their
 * own schedule, so tests poll with AppFixture.WaitFor or sleep before asserting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;
using RaltaLia.Settings;
using Xunit;

namespace RaltaLia.Instruments.LVHomeEnergy.Tests
{
    /// <summary>
    /// The input-range check, the diagram and the connections window, the menus and
    /// the language.
    /// </summary>
    [Collection("app")]
    public class WindowTests
    {
        /// <summary>
        /// Short names that keep the range rows of the theory readable.
        /// </summary>
        private const LVEmsGlobal.InputRangeE L = LVEmsGlobal.InputRangeE.Low;
        private const LVEmsGlobal.InputRangeE H = LVEmsGlobal.InputRangeE.High;
        private readonly AppFixture app;

        public WindowTests(AppFixture app)
        {
            this.app = app;
            // Answer is the reply the fixture gives to dialogs; the prompt test switches it to No
            // and back.
            this.app.Answer = DialogResult.Yes;
            this.app.SelectFunction(FunctionType.StandAloneInverter);
            this.app.TakeWrites();
            this.app.TakeMessages();
        }

        [Fact]
        public void WrongRanges_StopAndLockStartUntilTheManagerAppliesTheFunctionsRanges()
        {
            this.app.Ui(() => this.app.Settings["StartStop"].Value = StartStopStatus.Start);
            // FctChanged is cleared, so the range step that follows is not paired with a function
            // change.
            this.app.Ui(() => this.app.Settings.FctChanged = false);

            this.SetRanges(L, L, L, L, L, L);

            // With all ranges Low, the running converter must be stopped and Start locked, without
            // any RangeUpdateNeeded event.
            Assert.True(AppFixture.WaitFor(() => !this.app.Dai.PowerOn && !this.StartEnabled()));
            Assert.True(this.app.Settings["StartStop"].ReadOnly);
            Assert.DoesNotContain(this.app.TakeWrites(), w => w.StartsWith("event RangeUpdateNeeded"));

            // Only the manager's reconnect is expected to raise the event that applies the
            // function's ranges and unlocks Start.
            this.app.Form.ReconnectHomeEnergy();

            Assert.True(AppFixture.WaitFor(() => this.StartEnabled()));
            Assert.Contains("event RangeUpdateNeeded HomeEnergyStandAlone", this.app.TakeWrites());
            Assert.Empty(this.app.TakeMessages());
        }

        [Fact]
        public void WithTheDaiWindowOpen_TheUserIsAskedOncePerFunctionChange()
        {
            this.SetRanges(L, L, L, L, L, L);
            this.app.Answer = DialogResult.No;
            // Marks DAI 0 as open, which makes the function change ask the user before applying
            // ranges.
            this.app.Ui(() => this.app.Settings.SetDAIOpened(0));

            this.app.Ui(() => this.app.Settings["HomeEnergyType"].Value = FunctionType.GridTiedInverter);
            // Gives the prompt time to appear; Assert.Single then checks it was asked only once
            // for this one change.
            System.Threading.Thread.Sleep(3000);

            Assert.Single(this.app.TakeMessages(), m => m.StartsWith("Home Energy: ") && m.Contains("Checking this option"));
            Assert.DoesNotContain(this.app.TakeWrites(), w => w.StartsWith("event RangeUpdateNeeded"));
            Assert.False(this.StartEnabled());

            this.app.Answer = DialogResult.Yes;
            // Asking a second time with Yes applies the grid-tied ranges and unlocks Start.
            this.app.Ui(() => this.app.Settings["HomeEnergyType"].Value = FunctionType.GridTiedInverter);

            Assert.True(AppFixture.WaitFor(() => this.StartEnabled()));
            Assert.Contains("event RangeUpdateNeeded HomeEnergyGridTied", this.app.TakeWrites());
            Assert.Single(this.app.TakeMessages());
            // Closes the DAI window again so later tests in the shared fixture do not see it open.
            this.app.Ui(() => this.app.Settings.SetDAIClosed());
        }

        [Theory]
        [InlineData(FunctionType.StandAloneInverter, H, H, L, H, H, H, true)]
        [InlineData(FunctionType.StandAloneInverter, L, L, H, L, H, H, false)]
        [InlineData(FunctionType.GridTiedInverter, H, H, H, H, H, L, true)]
        [InlineData(FunctionType.GridTiedInverter, L, L, H, L, H, H, false)]
        [InlineData(FunctionType.MPPTLowFrequency, H, L, L, L, H, H, true)]
        [InlineData(FunctionType.MPPTLowFrequency, L, H, L, L, H, H, false)]
        [InlineData(FunctionType.MPPTHighFrequency, L, L, H, L, H, L, true)]
        [InlineData(FunctionType.MPPTHighFrequency, H, L, H, L, H, L, false)]
        public void EachFunction_AcceptsOnlyItsInputRanges(FunctionType function, LVEmsGlobal.InputRangeE e1, LVEmsGlobal.InputRangeE i1,
            LVEmsGlobal.InputRangeE e2, LVEmsGlobal.InputRangeE i2, LVEmsGlobal.InputRangeE e3, LVEmsGlobal.InputRangeE i3, bool valid)
        {
            this.app.SelectFunction(function);
            // The sleeps let the checks set off by the function and range changes run before the
            // next step.
            System.Threading.Thread.Sleep(1200);
            this.app.Ui(() => this.app.Settings.FctChanged = false);

            this.SetRanges(e1, i1, e2, i2, e3, i3);
            System.Threading.Thread.Sleep(1200);

            // WaitFor returns false once 1500 passes without Start enabled; that is how a refused
            // row shows.
            Assert.Equal(valid, AppFixture.WaitFor(() => this.StartEnabled(), 1500));
        }

        [Fact]
        public void TheDiagram_ShowsTheFunctionsTitleAndZoomsAndMovesWithinItsMargins()
        {
            string[] titles = new string[4];
            foreach (FunctionType function in Enum.GetValues(typeof(FunctionType)))
            {
                this.app.SelectFunction(function);
                // The array is indexed by the enum value, so the expected titles follow the enum's
                // order.
                titles[(int)function] = this.app.Ui(() => this.app.Form.DiagramPanel.Controls["labelBigTitle"].Text);
            }
            this.app.SelectFunction(FunctionType.StandAloneInverter);
            Control picture = this.app.Ui(() => this.app.Form.DiagramPanel.Controls["pictureDiagram"]);
            Rectangle fitted = this.app.Ui(() => picture.Bounds);

            this.app.Ui(() => this.Menu(1, 2).PerformClick());
            // Two clicks on View item 2 grow the picture by 10 on every side, so the 20 added to
            // width and height is checked below.
            this.app.Ui(() => this.Menu(1, 2).PerformClick());
            Rectangle zoomed = this.app.Ui(() => picture.Bounds);
            this.Mouse(picture, "OnMouseDown", MouseButtons.Left, 100, 100, 0);
            // A drag from (100, 100) to (95, 90) moves the picture by (-5, -10).
            this.Mouse(picture, "OnMouseMove", MouseButtons.Left, 95, 90, 0);
            Rectangle moved = this.app.Ui(() => picture.Bounds);
            // A wheel delta of -400 over the panel must bring the picture back to exactly its
            // fitted bounds.
            this.Mouse(this.app.Form.DiagramPanel, "OnMouseWheel", MouseButtons.None, 50, 50, -400);

            Assert.Equal(new[] { "Stand-Alone Inverter", "Grid-Tied Inverter", "Solar Power Inverter LF", "Solar-Wind Power Inverter HF" }, titles);
            Assert.Equal(new Rectangle(fitted.X - 10, fitted.Y - 10, fitted.Width + 20, fitted.Height + 20), zoomed);
            Assert.Equal(new Point(zoomed.X - 5, zoomed.Y - 10), moved.Location);
            Assert.Equal(fitted, this.app.Ui(() => picture.Bounds));
        }

        [Fact]
        public void ShowConnections_OpensTheFrontPanelThatFollowsTheFunctionAndOnlyHidesOnClose()
        {
            this.app.Click(this.app.Ui(() => (Control)this.app.Form.DiagramPanel.ShowConnectionsButton));
            // The form's ConnectionsForm is read once, so the later checks can show that the same
            // instance is shown again after closing.
            LVHomeEnergyConnectionsForm connections = this.app.Form.ConnectionsForm;
            Assert.True(this.app.Ui(() => connections.Visible));
            Assert.Equal("Connections", this.app.Ui(() => connections.Text));
            Image standAlone = this.app.Ui(() => connections.Picture);

            this.app.SelectFunction(FunctionType.MPPTLowFrequency);
            // Changing the function must swap the picture the open window shows.
            Assert.NotSame(standAlone, this.app.Ui(() => connections.Picture));

            this.app.Ui(() => connections.Close());
            // Closing only hides the window; it must be neither visible nor disposed.
            Assert.False(this.app.Ui(() => connections.Visible || connections.IsDisposed));
            this.app.Click(this.app.Ui(() => (Control)this.app.Form.DiagramPanel.ShowConnectionsButton));
            Assert.True(this.app.Ui(() => connections.Visible));
            this.app.Ui(() => connections.Close());
        }

        [Fact]
        public void ViewSettings_HidesAndShowsThePanelAndItsCheckFollowsThePanel()
        {
            MenuItem view = this.app.Ui(() => this.app.Form.Menu.MenuItems[1]);

            // View item 0 toggles the settings panel.
            this.app.Ui(() => this.PopUpAndClick(view, 0));
            Assert.True(this.app.Ui(() => this.app.Form.HomeEnergySettingsPanel.IsHidden));
            // The check marks are refreshed when the menu pops up, so PopUp runs before reading
            // Checked.
            this.app.Ui(() => this.PopUp(view));
            Assert.False(this.app.Ui(() => view.MenuItems[0].Checked));
            // With the panel hidden, View items 5 and 6 must be enabled.
            Assert.True(this.app.Ui(() => view.MenuItems[5].Enabled && view.MenuItems[6].Enabled));

            this.app.Ui(() => this.PopUpAndClick(view, 0));
            Assert.False(this.app.Ui(() => this.app.Form.HomeEnergySettingsPanel.IsHidden));
            this.app.Ui(() => this.PopUp(view));
            Assert.True(this.app.Ui(() => view.MenuItems[0].Checked));
        }

        [Fact]
        public void HelpContents_ShowsItsMessage()
        {
            this.app.Ui(() => this.Menu(2, 0).PerformClick());

            // Help item 0 shows exactly one message with this text.
            Assert.Equal(new[] { "Active Current (Q2): Reactive Current (Q2)" }, this.app.TakeMessages());
        }

        [Fact]
        public void TheManagersLanguage_IsKeptAndEveryWindowReadsItsTextsAgain()
        {
            RaltaLia.LVDacEms.LVEmsCommon.IWindowsFormProxy proxy = this.app.Proxy();
            this.app.Ui(delegate
            {
                // Each text is overwritten with "x", so the asserts can only pass if the language
                // change reads every text again.
                this.app.Form.Text = "x";
                this.Menu(0, 0).Text = "x";
                this.app.Form.HomeEnergySettingsPanel.TabText = "x";
                this.app.Form.HomeEnergyGraphicPanel.Meter1.Description = "x";
                this.app.Form.DiagramPanel.ShowConnectionsButton.Text = "x";
                this.app.Settings["DCBusVoltageCmd"].SetDisplayName("x");
            });

            proxy.SetLanguage("fr");

            // The chosen language is saved in the Home settings.
            Assert.Equal("fr", this.app.Home.Settings[(int)LVHomeEnergy.Setting.Language].Value);
            // The expected texts are the English ones, so the check is that each "x" was replaced
            // by a text read again.
            Assert.Equal(new[] { "Home Energy", "&Close", "Grid-tied inverter - 9063-1001", "Duty cycle", "Show connections", "DC bus voltage command" },
                this.app.Ui(() => new[] { this.app.Form.Text, this.Menu(0, 0).Text, this.app.Form.HomeEnergySettingsPanel.TabText,
                    this.app.Form.HomeEnergyGraphicPanel.Meter1.Description, this.app.Form.DiagramPanel.ShowConnectionsButton.Text,
                    this.app.Settings["DCBusVoltageCmd"].DisplayName }));
            // Restores English for the tests that follow in the shared fixture.
            proxy.SetLanguage("en");
        }

        [Fact]
        public void ALanguageRequestWhileTheInstrumentCloses_IsDropped()
        {
            RaltaLia.LVDacEms.LVEmsCommon.IWindowsFormProxy proxy = this.app.Proxy();
            // Calls OnFormClosing directly with Cancel set to true. The form's closing handling
            // runs, but the form stays in place for later tests.
            this.app.Ui(() => typeof(Form).GetMethod("OnFormClosing", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(this.app.Form, new object[] { new FormClosingEventArgs(CloseReason.None, true) }));

            proxy.SetLanguage("de");

            // After the closing step, the request for "de" must not reach the saved language.
            Assert.NotEqual("de", this.app.Home.Settings[(int)LVHomeEnergy.Setting.Language].Value);
        }

        private bool StartEnabled()
        {
            return this.app.Ui(() => this.app.Form.HomeEnergyGraphicPanel.ButtonStartStop.Enabled && !this.app.Settings["StartStop"].ReadOnly);
        }

        private void SetRanges(LVEmsGlobal.InputRangeE e1, LVEmsGlobal.InputRangeE i1, LVEmsGlobal.InputRangeE e2,
            LVEmsGlobal.InputRangeE i2, LVEmsGlobal.InputRangeE e3, LVEmsGlobal.InputRangeE i3)
        {
            // The data rows give every range as InputRangeE, so the current ranges are cast to
            // InputRangeI by numeric value.
            this.app.Dai.SetRanges(e1, (LVEmsGlobal.InputRangeI)i1, e2, (LVEmsGlobal.InputRangeI)i2, e3, (LVEmsGlobal.InputRangeI)i3);
        }

        /// <summary>
        /// top picks the menu bar entry, where 0, 1 and 2 are used here as File, View and Help, and
        /// item picks the entry inside it.
        /// </summary>
        private MenuItem Menu(int top, int item)
        {
            return this.app.Form.Menu.MenuItems[top].MenuItems[item];
        }

        /// <summary>
        /// The user opens the menu.
        /// </summary>
        private void PopUp(MenuItem top)
        {
            // OnPopup is protected, so reflection is used to raise Popup as opening the menu
            // would.
            typeof(MenuItem).GetMethod("OnPopup", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(top, new object[] { EventArgs.Empty });
        }

        private void PopUpAndClick(MenuItem top, int item)
        {
            this.PopUp(top);
            top.MenuItems[item].PerformClick();
        }

        /// <summary>
        /// Calls a protected mouse handler by name with a click count of 1. Wheel events use delta,
        /// and drags use button and position.
        /// </summary>
        private void Mouse(Control control, string handler, MouseButtons button, int x, int y, int delta)
        {
            this.app.Ui(() => typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, delta) }));
        }
    }
}
