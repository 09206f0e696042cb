/*
 * Drives the instrument through the IWindowsFormProxy that the fixture hands out, as the manager
 * would. The tests cover the data table, workspaces, packages, the AC network, the connection
 * state and DAI window notices. The last test starts a second LVHomeEnergy process over TCP
 * remoting, creates its instrument and form proxy through the factory, and checks the events and
 * DAI 1 writes of its close. Each test begins in stand-alone mode with messages drained.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using RaltaLia.AcqInterfaces;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;
using RaltaLia.Settings;
using Xunit;

namespace RaltaLia.Instruments.LVHomeEnergy.Tests
{
    /// <summary>
    /// The manager's calls through the form proxy, from the manager's side of the
    /// process border, and the close of a started instrument with its events.
    /// </summary>
    [Collection("app")]
    public class ManagerTests
    {
        private readonly AppFixture app;
        private readonly IWindowsFormProxy proxy;

        public ManagerTests(AppFixture app)
        {
            this.app = app;
            this.app.SelectFunction(FunctionType.StandAloneInverter);
            this.proxy = this.app.Proxy();
            this.app.TakeMessages();
        }

        [Fact]
        public void TheDataTable_HasASettingRowAndADataRowForEachVisibleMeterAndSetting()
        {
            float[] values;
            this.proxy.SetACNetwork(LVEmsGlobal.ACNetwork.Net_120V_60Hz);
            string[] standAlone = this.TableNames(out values);
            // Index 6 is the "Frequency" row, and the 120 V / 60 Hz network set just above gives
            // 60.
            Assert.Equal(60f, values[6]);
            this.app.SelectFunction(FunctionType.GridTiedInverter);
            string[] gridTied = this.TableNames(out values);

            // Stand-alone lists its three meters and then its settings. Grid-tied lists only two
            // meters, so hidden meters and settings produce no rows.
            Assert.Equal(new[] { "H1: Duty cycle", "H2: DC bus voltage", "H3: Battery voltage", "Battery minimum voltage power",
                "Output voltage (peak value)", "Limit the output power to 12 W when the power source or the load has its capacity limited to 12 W",
                "Frequency", "DC bus voltage command" }, standAlone);
            Assert.Equal(new[] { "H1: Duty cycle", "H2: DC bus voltage", "DC bus voltage command", "Kp1", "Ki1",
                "Active current command #I", "Reactive current command Iy", "Kp", "Ki" }, gridTied);
        }

        [Fact]
        public void AWorkspace_BringsBackEverySettingAndTheWindowPlacementStopped()
        {
            this.app.SelectFunction(FunctionType.GridTiedInverter);
            // The values line up with Names by index: saved[i] is written to the setting Names[i].
            object[] saved = new object[] { 250f, 3.5f, 40f, 90, 200f, LVHomeEnergySettings.OutputFrequencyEnum.Freq50, MPPTrackerEnum.MaximumPowerLF,
                45f, 0.5f, -0.3f, 4f, 300f, 1.5f, -2.5f, QState.PWM, QState.On, QState.Off, QState.Off, QState.Off, QState.PWM };
            this.app.Ui(delegate
            {
                for (int i = 0; i < saved.Length; i++)
                {
                    this.app.Settings[Names[i]].Value = saved[i];
                }
                this.app.Form.Bounds = new Rectangle(30, 40, 900, 600);
            });
            // Starts before saving, so the restore can be checked to come back stopped even though
            // the saved state was running.
            this.app.Ui(() => this.app.Settings["StartStop"].Value = StartStopStatus.Start);
            IEmsSerializable workspace = this.proxy.GetSettings();
            // Changes the function and the bounds so the restore has something to bring back.
            this.app.SelectFunction(FunctionType.MPPTHighFrequency);
            this.app.Ui(() => this.app.Form.Bounds = new Rectangle(22, 22, 1004, 653));

            this.proxy.SetSettings(workspace, "9063");

            // The restore may finish after SetSettings returns, so the test waits for the values
            // before asserting.
            AppFixture.WaitFor(() => this.app.Ui(() => Names.Select(n => this.app.Settings[n].Value).SequenceEqual(saved)));
            Assert.Equal(new Point(30, 40), this.app.Ui(() => this.app.Form.Location));
            Assert.Equal(FunctionType.GridTiedInverter, this.app.Ui(() => this.app.Settings["HomeEnergyType"].Value));
            Assert.Equal(saved, this.app.Ui(() => Names.Select(n => this.app.Settings[n].Value).ToArray()));
            Assert.Equal(new Size(900, 600), this.app.Ui(() => this.app.Form.Size));
            Assert.Equal(StartStopStatus.Stop, this.app.Ui(() => this.app.Settings["StartStop"].Value));
            // The FFCoeffSinCommand value is written through to the Dai, not only kept in the
            // settings.
            Assert.Equal(-2.5f, this.app.Dai.FFCoeffSin);
        }

        [Fact]
        public void AWorkspaceOfAnotherInstrument_IsRefusedAndChangesNothing()
        {
            // A workspace of a foreign IEmsSerializable type must raise InvalidCastException and
            // leave stand-alone selected.
            Assert.Throws<InvalidCastException>(() => this.proxy.SetSettings(new OtherWorkspace(), "9063"));

            Assert.Equal(FunctionType.StandAloneInverter, this.app.Ui(() => this.app.Settings["HomeEnergyType"].Value));
        }

        [Fact]
        public void AvailablePackages_OfferTheHomeProductionPackOrNothing()
        {
            this.app.SelectFunction(FunctionType.MPPTLowFrequency);

            // With no package, no function is allowed, yet the low-frequency selection stays as it
            // was.
            this.proxy.AvailablePackages(new int[0], 0);
            Assert.Empty(this.app.Settings["HomeEnergyType"].AllowedEnumValues);
            Assert.Equal(FunctionType.MPPTLowFrequency, this.app.Ui(() => this.app.Settings["HomeEnergyType"].Value));

            // Granting the home production package allows exactly that pack's functions. It resets
            // the selection to stand-alone and writes it to the Dai.
            this.proxy.AvailablePackages(new int[] { Module9063Packages.HomeProductionPackage }, 0);
            Assert.Equal(Module9063Packages.HomeProductionPack.Cast<object>(), this.app.Settings["HomeEnergyType"].AllowedEnumValues);
            Assert.Equal(FunctionType.StandAloneInverter, this.app.Ui(() => this.app.Settings["HomeEnergyType"].Value));
            Assert.Equal(FunctionType.StandAloneInverter, this.app.Dai.Function);
        }

        [Fact]
        public void TheNetwork_SetsTheStartValuesAndTheDiagrams()
        {
            // Opens the connections form first, so its picture exists to be compared after the
            // network changes.
            this.app.Click(this.app.Ui(() => (System.Windows.Forms.Control)this.app.Form.DiagramPanel.ShowConnectionsButton));
            Image diagram = this.app.Ui(() => this.app.Form.DiagramPanel.Diagram);
            Image connections = this.app.Ui(() => this.app.Form.ConnectionsForm.Picture);

            this.proxy.SetACNetwork(LVEmsGlobal.ACNetwork.Net_240V_50Hz);

            // A 240 V / 50 Hz network sets a 400 V DC bus command and a 50 Hz output on the Dai,
            // and replaces both images with new objects.
            Assert.Equal(new float[] { 400f, 50f }, new float[] { this.app.Dai.DCBusVoltageCmd, this.app.Dai.OutputFrequency });
            Assert.NotSame(diagram, this.app.Ui(() => this.app.Form.DiagramPanel.Diagram));
            Assert.NotSame(connections, this.app.Ui(() => this.app.Form.ConnectionsForm.Picture));
            // Puts back the 120 V / 60 Hz network and closes the form, so the shared app is left
            // as other tests expect.
            this.proxy.SetACNetwork(LVEmsGlobal.ACNetwork.Net_120V_60Hz);
            this.app.Ui(() => this.app.Form.ConnectionsForm.Close());
        }

        [Fact]
        public void TheConnectionState_FollowsThisModulesSerialOnly()
        {
            System.Windows.Forms.ToolStripItem label = this.app.Ui(() => ((System.Windows.Forms.StatusStrip)this.app.Form.Controls["statusStrip"]).Items[1]);

            // Only the serial 9063-1001 changes the state. A state sent for any other serial is
            // ignored.
            this.proxy.SetConnectionState("9063-9999", LVEmsGlobal.ConnectionState.Unconnected);
            Assert.Equal(LVEmsGlobal.ConnectionState.Connected, this.proxy.GetConnectionState());

            this.proxy.SetConnectionState("9063-1001", LVEmsGlobal.ConnectionState.Unconnected);
            Assert.Equal(LVEmsGlobal.ConnectionState.Unconnected, this.proxy.GetConnectionState());
            // The status strip's second item shows the state as text, red when unconnected and
            // black when connected.
            Assert.Equal(new object[] { "Unconnected", Color.Red }, this.app.Ui(() => new object[] { label.Text, label.ForeColor }));

            this.proxy.SetConnectionState("9063-1001", LVEmsGlobal.ConnectionState.Connected);
            Assert.Equal(new object[] { "Connected", Color.Black }, this.app.Ui(() => new object[] { label.Text, label.ForeColor }));
        }

        [Fact]
        public void TheDaiWindowOfAnotherModule_LeavesTheRangeRequestUnasked()
        {
            // Drains the writes after SetRanges, so the assertion below sees only the range event.
            this.app.Dai.SetRanges(LVEmsGlobal.InputRangeE.Low, LVEmsGlobal.InputRangeI.Low, LVEmsGlobal.InputRangeE.Low,
                LVEmsGlobal.InputRangeI.Low, LVEmsGlobal.InputRangeE.Low, LVEmsGlobal.InputRangeI.Low);
            this.app.TakeWrites();

            // Window 1 is opened by another module. Changing the function must still publish
            // RangeUpdateNeeded and must show no message asking the user.
            this.proxy.SetDAIOpened(1);
            this.app.Ui(() => this.app.Settings["HomeEnergyType"].Value = FunctionType.StandAloneInverter);

            Assert.True(AppFixture.WaitFor(() => this.app.TakeWrites().Contains("event RangeUpdateNeeded HomeEnergyStandAlone")));
            Assert.Empty(this.app.TakeMessages());
        }

        [Fact]
        public void AStartedInstrument_ReportsItsEventsAndOnCloseStopsWritesClosesTheModuleAndSavesItsState()
        {
            // Events are added from remoting threads while the test thread reads them, so every
            // access to the list goes through a lock.
            List<string> events = new List<string>();
            LVInstrumentEventRelay relay = new LVInstrumentEventRelay();
            relay.Loaded += e => Add(events, "Loaded " + e.InstrumentName);
            relay.AskingData += e => Add(events, "AskingData");
            relay.SettingsForDataTableChanged += () => Add(events, "SettingsForDataTableChanged");
            relay.SavingState += e => Add(events, "SavingState " + ((LVHomeEnergySerializable)e.State).HomeEnergyType);
            relay.Closing += e => Add(events, "Closing");
            string exe = Path.Combine(Path.GetDirectoryName(typeof(LVHomeEnergy).Assembly.Location), "LVHomeEnergy.exe");
            // The arguments give the fixture's manager endpoint, then 0, the port 9567 for this
            // process's factory, and 1.
            Process process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" tcp://localhost:" + AppFixture.ManagerPort + "/LVDacEmsAcq.rem 0 9567 1") { UseShellExecute = false });
            LVAppFactory factory = (LVAppFactory)Activator.GetObject(typeof(LVAppFactory), "tcp://localhost:9567/LVHomeEnergyFactory.rem");
            IInstrument instrument = null;
            IWindowsFormProxy remote = null;
            // The factory is not reachable until the new process has started. Creation is retried
            // for up to 60 seconds, with failures swallowed until both objects exist.
            Assert.True(AppFixture.WaitFor(delegate
            {
                try
                {
                    instrument = (IInstrument)factory.CreateInstance(typeof(IInstrument), null);
                    remote = (IWindowsFormProxy)factory.CreateInstance(typeof(IWindowsFormProxy), null);
                }
                catch (Exception)
                {
                }
                return remote != null;
            }, 60000));
            instrument.Loaded += relay.OnLoaded;
            instrument.AskingData += relay.OnAskingData;
            instrument.Closing += relay.OnClosing;
            ((IDataTableEms)instrument).SettingsForDataTableChanged += relay.OnSettingsForDataTableChanged;
            ((ISavingStateInstrument)instrument).SavingState += relay.OnSavingState;
            Assert.True(AppFixture.WaitFor(() => events.Contains("Loaded LVHomeEnergy"), 30000));
            // Drops the Loaded event, so the sequence asserted below starts with the calls this
            // test makes.
            lock (events)
            {
                events.Clear();
            }

            // Asking the factory for an interface it does not serve must throw an exception whose
            // message names that type.
            Exception unknown = Record.Exception(() => factory.CreateInstance(typeof(IFactory), null));
            remote.AvailablePackages(new int[] { Module9063Packages.HomeProductionPackage }, 0);
            instrument.AskData();
            remote.Close();

            Assert.True(process.WaitForExit(30000));
            Assert.Contains("RaltaLia.AcqInterfaces.IFactory", unknown.Message);
            // Events may repeat, but their first occurrences must come in this order, and Closing
            // must be raised exactly once.
            Assert.Equal(new[] { "SettingsForDataTableChanged", "AskingData", "SavingState 0", "Closing" }, events.Distinct());
            Assert.Single(events, e => e == "Closing");
            // Only writes for DAI window 1, the window of the launched process, count here. The
            // module must end closed, with a power-off after its last open.
            List<string> writes = this.app.TakeWrites().Where(w => w.StartsWith("DAI 1")).ToList();
            Assert.Equal("DAI 1: CloseHomeEnergy", writes.Last());
            Assert.Contains("DAI 1: Power Off", writes.Skip(writes.LastIndexOf("DAI 1: OpenHomeEnergy")));
        }

        /// <summary>
        /// Setting names used by the workspace test, in the order of its saved values.
        /// </summary>
        private static readonly string[] Names = new string[] { "DCBusVoltageCmd", "DCVoltageKp", "DCVoltageKi", "PeakOutputVoltage", "OutputPowerLimit",
            "OutputFrequency", "MPPTrackerType", "BatteryMinimumVoltage", "ActiveCurrentCommand", "ReactiveCurrentCommand", "Kp", "Ki",
            "FFCoeffCosCommand", "FFCoeffSinCommand", "Q1", "Q2", "Q3", "Q4", "Q5", "Q6" };

        private static void Add(List<string> events, string name)
        {
            lock (events)
            {
                events.Add(name);
            }
        }

        /// <summary>
        /// The names of the setting rows, each checked against its data row, and the data rows' values.
        /// </summary>
        private string[] TableNames(out float[] values)
        {
            // The proxy fills these through ref parameters.
            string instrument = "";
            string name = "";
            ArrayList settings = new ArrayList();
            ArrayList data = new ArrayList();
            this.proxy.GetTableSetting(ref instrument, ref name, ref settings);
            this.proxy.GetTableData(ref data);
            Assert.Equal("LVHomeEnergy", instrument);
            Assert.Equal("Home Energy", name);
            // Each setting row must be matched by a data row of the same name, in the same order.
            Assert.Equal(settings.Cast<LVRecordSetting>().Select(r => r.Name), data.Cast<LVRecordData>().Select(r => r.Name));
            values = data.Cast<LVRecordData>().Select(r => r.Value).ToArray();
            return settings.Cast<LVRecordSetting>().Select(r => r.Name).ToArray();
        }

        [Serializable]
        private class OtherWorkspace : IEmsSerializable
        {
        }
    }
}
