// Stand-in for the data acquisition manager (LVDacEmsAcq), a host program: it serves its factory,
// starts LVHomeEnergy.exe with its five arguments, prints the instrument's events and makes the
// manager's calls from typed commands.
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using RaltaLia;
using RaltaLia.AcqInterfaces;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace LVDacEmsAcq
{
    public class Program
    {
        private const string USAGE = "commands: network NAME | packages [none] | language CODE | table | save FILE | open FILE"
            + " | stop | reconnect | dai-open N | dai-close | connection SERIAL STATE | state | ask | close"
            + " | ranges E1 I1 E2 I2 E3 I3 (Low/High) | battery VOLTS | pv VOLTS AMPS | quit";

        private readonly AcqFactory factory = new AcqFactory(Print);
        private readonly LVInstrumentEventRelay relay = new LVInstrumentEventRelay();
        private readonly Queue work = new Queue();
        private readonly int moduleIndex = 0;
        private IInstrument instrument;
        private IWindowsFormProxy proxy;
        private LVEmsGlobal.ACNetwork network = LVEmsGlobal.ACNetwork.Net_120V_60Hz;

        /// <summary>
        /// Arguments: the instrument's exe (default: the one built beside this repository's
        /// src/) and its client port (default 9301).
        /// </summary>
        public static int Main(string[] args)
        {
            string exe = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../src/bin/Debug/net48/LVHomeEnergy.exe");
            int clientPort = args.Length > 1 ? int.Parse(args[1]) : 9301;
            return new Program().Run(Path.GetFullPath(exe), clientPort);
        }

        private static void Print(string line)
        {
            Console.WriteLine(line);
        }

        private int Run(string exe, int clientPort)
        {
            this.factory.Serve(9165, 9225);
            this.relay.Loaded += delegate(LVInstrumentEventArgs e) { this.OnEvent("Loaded", e); this.Post(this.AfterLoaded); };
            this.relay.Closing += delegate(LVInstrumentEventArgs e) { this.OnEvent("Closing", e); };
            this.relay.AskingData += delegate(LVInstrumentEventArgs e) { this.OnEvent("AskingData", e); };
            this.relay.SettingsForDataTableChanged += delegate { Print("event SettingsForDataTableChanged"); };
            this.relay.SavingState += this.OnSavingState;
            this.relay.RangeUpdateNeeded += this.OnRangeUpdateNeeded;
            new Thread(this.Work) { IsBackground = true }.Start();

            Process process = this.Launch(exe, clientPort);
            this.Connect(clientPort);
            Print(USAGE);
            new Thread(this.ReadCommands) { IsBackground = true }.Start();
            process.WaitForExit();
            Print("instrument ended");
            return 0;
        }

        /// <summary>
        /// Typed commands, until quit or the end of the input; quit closes the instrument.
        /// </summary>
        private void ReadCommands()
        {
            for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
            {
                if (line.Trim() == "quit")
                {
                    this.Post(delegate { this.proxy.Close(); });
                    return;
                }
                string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                this.Post(delegate { this.Command(words); });
            }
        }

        /// <summary>
        /// Starts the instrument with URI, parent window, client port, module index and instance;
        /// the manager ends with it.
        /// </summary>
        private Process Launch(string exe, int clientPort)
        {
            string arguments = string.Format("tcp://localhost:9165/{0} 0 {1} {2} 0", AcqFactory.ObjectUri, clientPort, this.moduleIndex);
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments);
            start.UseShellExecute = false;
            Process process = Process.Start(start);
            Print("started " + exe + " " + arguments);
            return process;
        }

        /// <summary>
        /// Takes the instrument's factory, its interfaces, and subscribes to its events.
        /// </summary>
        private void Connect(int clientPort)
        {
            string url = "tcp://localhost:" + clientPort + "/LVHomeEnergyFactory.rem";
            for (int attempt = 0; this.proxy == null; attempt++)
            {
                try
                {
                    LVAppFactory instrumentFactory = (LVAppFactory)Activator.GetObject(typeof(LVAppFactory), url);
                    this.instrument = (IInstrument)instrumentFactory.CreateInstance(typeof(IInstrument), null);
                    this.proxy = (IWindowsFormProxy)instrumentFactory.CreateInstance(typeof(IWindowsFormProxy), null);
                }
                catch (Exception e)
                {
                    if (attempt == 600)
                    {
                        throw;
                    }
                    Trace.WriteLine(e.Message);
                    Thread.Sleep(50);
                }
            }
            this.instrument.Loaded += new InstrumentLoadedHandler(this.relay.OnLoaded);
            this.instrument.Closing += new InstrumentClosingHandler(this.relay.OnClosing);
            this.instrument.AskingData += new InstrumentAskingHandler(this.relay.OnAskingData);
            ((ISavingStateInstrument)this.instrument).SavingState += new InstrumentSavingStateHandler(this.relay.OnSavingState);
            ((IDataTableEms)this.instrument).SettingsForDataTableChanged += new InstrumentSettingsForDataTableChangedHandler(this.relay.OnSettingsForDataTableChanged);
            ((IRangeEI)this.instrument).RangeUpdateNeeded += new InstrumentRangeUpdateNeededHandler(this.relay.OnRangeUpdateNeeded);
            Print("connected to " + url);
        }

        /// <summary>
        /// What the manager does once the instrument is loaded.
        /// </summary>
        private void AfterLoaded()
        {
            DaiModule module = this.factory.Module(this.moduleIndex);
            module.Network = this.network;
            this.proxy.AvailablePackages(new int[] { Module9063Packages.HomeProductionPackage }, 0);
            this.proxy.SetACNetwork(this.network);
            this.proxy.SetConnectionState(module.GetModuleSerialNumber(), LVEmsGlobal.ConnectionState.Connected);
        }

        private void OnEvent(string name, LVInstrumentEventArgs e)
        {
            Print(string.Format("event {0} ({1}, instance {2})", name, e.InstrumentName, e.Instance));
        }

        private void OnSavingState(LVSavedStateEventArgs e)
        {
            LVHomeEnergySerializable state = (LVHomeEnergySerializable)e.State;
            Print(string.Format("event SavingState ({0}: function {1}, DC bus {2}, Kp1 {3}, Ki1 {4}, peak {5}, power limit {6}, frequency {7},"
                + " battery min {8}, active {9}, reactive {10}, Kp {11}, Ki {12}, tracker {13}, Q1-Q6 {14}{15}{16}{17}{18}{19}, window {20} {21})",
                e.StateType.Name, state.HomeEnergyType, state.DCBusVoltageCmd, state.DCVoltageKp, state.DCVoltageKi, state.PeakOutputVoltage,
                state.OutputPowerLimit, state.OutputFrequency, state.BatteryMinimumVoltage, state.ActiveCurrentCommand,
                state.ReactiveCurrentCommand, state.Kp, state.Ki, state.MPPTrackerType, state.Q1, state.Q2, state.Q3, state.Q4,
                state.Q5, state.Q6, state.WindowLocation, state.WindowSize));
        }

        /// <summary>
        /// Applies the input ranges the instrument asks for.
        /// </summary>
        private void OnRangeUpdateNeeded(int rangeSelection, int index)
        {
            LVEmsGlobal.RangeSelection selection = (LVEmsGlobal.RangeSelection)rangeSelection;
            Print(string.Format("event RangeUpdateNeeded ({0}, module {1})", selection, index));
            this.factory.Module(index).ApplyRangeSelection(selection);
        }

        private void Command(string[] words)
        {
            DaiModule module = this.factory.Module(this.moduleIndex);
            try
            {
                switch (words.Length == 0 ? "" : words[0])
                {
                    case "network":
                        this.network = (LVEmsGlobal.ACNetwork)Enum.Parse(typeof(LVEmsGlobal.ACNetwork), words[1], true);
                        module.Network = this.network;
                        this.proxy.SetACNetwork(this.network);
                        break;
                    case "packages":
                        bool none = words.Length > 1 && words[1] == "none";
                        this.proxy.AvailablePackages(none ? new int[0] : new int[] { Module9063Packages.HomeProductionPackage }, 0);
                        break;
                    case "language":
                        this.proxy.SetLanguage(words[1]);
                        break;
                    case "table":
                        this.PrintTable();
                        break;
                    case "save":
                        using (FileStream file = File.Create(words[1]))
                        {
                            new BinaryFormatter().Serialize(file, this.proxy.GetSettings());
                        }
                        Print("saved " + words[1]);
                        break;
                    case "open":
                        this.Open(words[1]);
                        break;
                    case "stop":
                        this.proxy.StopHomeEnergy();
                        break;
                    case "reconnect":
                        this.proxy.ReconnectHomeEnergy();
                        break;
                    case "dai-open":
                        this.proxy.SetDAIOpened(int.Parse(words[1]));
                        break;
                    case "dai-close":
                        this.proxy.SetDAIClosed();
                        break;
                    case "connection":
                        this.proxy.SetConnectionState(words[1], (LVEmsGlobal.ConnectionState)Enum.Parse(typeof(LVEmsGlobal.ConnectionState), words[2], true));
                        break;
                    case "state":
                        Print("connection state " + this.proxy.GetConnectionState());
                        break;
                    case "ask":
                        this.instrument.AskData();
                        break;
                    case "close":
                        this.proxy.Close();
                        break;
                    case "ranges":
                        module.SetRanges(ParseE(words[1]), (LVEmsGlobal.InputRangeI)ParseE(words[2]), ParseE(words[3]),
                            (LVEmsGlobal.InputRangeI)ParseE(words[4]), ParseE(words[5]), (LVEmsGlobal.InputRangeI)ParseE(words[6]));
                        break;
                    case "battery":
                        module.BatteryVoltage = float.Parse(words[1], CultureInfo.InvariantCulture);
                        break;
                    case "pv":
                        module.PvVoltage = float.Parse(words[1], CultureInfo.InvariantCulture);
                        module.PvCurrent = float.Parse(words[2], CultureInfo.InvariantCulture);
                        break;
                    default:
                        Print(USAGE);
                        break;
                }
            }
            catch (Exception e)
            {
                if (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is OverflowException)
                {
                    Print(USAGE);
                }
                else
                {
                    Print("error: " + e.Message);
                }
            }
        }

        private static LVEmsGlobal.InputRangeE ParseE(string text)
        {
            return (LVEmsGlobal.InputRangeE)Enum.Parse(typeof(LVEmsGlobal.InputRangeE), text, true);
        }

        private void PrintTable()
        {
            string instrumentType = "";
            string instrumentName = "";
            ArrayList settings = new ArrayList();
            ArrayList data = new ArrayList();
            this.proxy.GetTableSetting(ref instrumentType, ref instrumentName, ref settings);
            this.proxy.GetTableData(ref data);
            Print("table of " + instrumentName + " (" + instrumentType + ")");
            for (int i = 0; i < Math.Max(settings.Count, data.Count); i++)
            {
                LVRecordSetting setting = i < settings.Count ? (LVRecordSetting)settings[i] : new LVRecordSetting();
                LVRecordData value = i < data.Count ? (LVRecordData)data[i] : new LVRecordData();
                Print(string.Format("  {0} | {1} | {2} | {3} = {4}", setting.Instrument, setting.Name, setting.Unit, value.Name, value.Value));
            }
        }

        /// <summary>
        /// Opens a workspace file; a missing file or one that holds no workspace changes nothing.
        /// </summary>
        private void Open(string path)
        {
            if (!File.Exists(path))
            {
                Print("error: no file " + path);
                return;
            }
            object state;
            try
            {
                using (FileStream file = File.OpenRead(path))
                {
                    state = new BinaryFormatter().Deserialize(file);
                }
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                state = null;
            }
            if (!(state is LVHomeEnergySerializable))
            {
                Print("error: " + path + " is not a workspace");
                return;
            }
            this.proxy.SetSettings((IEmsSerializable)state, "9063");
            Print("opened " + path);
        }

        /// <summary>
        /// Calls to the instrument run one after another on the work thread, never inside one of
        /// its events.
        /// </summary>
        private void Post(ThreadStart action)
        {
            lock (this.work)
            {
                this.work.Enqueue(action);
                Monitor.Pulse(this.work);
            }
        }

        private void Work()
        {
            while (true)
            {
                ThreadStart action;
                lock (this.work)
                {
                    while (this.work.Count == 0)
                    {
                        Monitor.Wait(this.work);
                    }
                    action = (ThreadStart)this.work.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Print("error: " + e.Message);
                }
            }
        }
    }
}
