/*
 * Hosts a Windows Forms instrument process that is driven over .NET remoting. Main reads the
 * command line, builds and initializes the module, and constructs the instrument. The constructor
 * registers a TCP remoting channel serving a singleton factory and obtains a proxy to the caller's
 * factory. Main then starts the module threads and runs the main form's message loop. The form's
 * Load and Closed events are relayed as Loaded and Closing instrument events, and closing first
 * raises SavingState with the module's current settings before everything is disposed. A static
 * type and a static module index are shared between Main, GetApp and the range event.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Localization;

using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.Net;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using RaltaLia.AcqInterfaces;

namespace RaltaLia.Instruments.LVHomeEnergy
{
    public class LVHomeEnergy : LVInstrument, IInstrument,
        IDataTableEms, ISavingStateInstrument, IRangeEI
    {
        protected LVHomeEnergyModule module;
        protected LVAppSettings appSettings;
        /// <summary>
        /// Index handed to listeners in the Loaded and Closing event args; Main takes it from the
        /// optional fifth command-line argument.
        /// </summary>
        private int instance = 0;
        /// <summary>
        /// Recorded by the constructor so the static GetApp can find the running instance, so
        /// GetApp is only meaningful once an instance has been constructed.
        /// </summary>
        protected static Type homeEnergyType;

        /// <summary>
        /// Numbers of the application settings.
        /// </summary>
        public enum Setting
        {
            Language = 0,
        }

        /// <summary>
        /// The base class receives a remoting proxy to the factory at uri. The remote service for
        /// this process is registered first, on the module's client port, before the form events
        /// are hooked.
        /// </summary>
        public LVHomeEnergy(LVHomeEnergyModule homeEnergyModule, string uri, string ahMainWnd, int index)
            : base((IFactory)Activator.GetObject(typeof(IFactory), uri), ahMainWnd)
        {
            InitRemoteService(typeof(LVHomeEnergy), typeof(LVHomeEnergyFactory), homeEnergyModule.ClientPort);
            this.instance = index;
            this.mMainForm = homeEnergyModule.ModuleForm;
            this.module = homeEnergyModule;
            homeEnergyType = this.GetType();
            this.mSettings = new LVAppSettings();
            this.mMainForm.Closed += new EventHandler(OnMainFormClosing);
            this.mMainForm.Load += new EventHandler(OnMainFormLoading);
        }

        /// <summary>
        /// Undoes the event subscriptions made in the constructor and then disposes the module;
        /// OnMainFormClosing calls this after state has been saved.
        /// </summary>
        public override void Dispose()
        {
            this.mMainForm.Closed -= new EventHandler(OnMainFormClosing);
            this.mMainForm.Load -= new EventHandler(OnMainFormLoading);
            this.module.Dispose();
            base.Dispose();
        }

        public static LVHomeEnergy GetApp()
        {
            return ((LVHomeEnergy)LVApp.GetApp(homeEnergyType));
        }

        public IFactory AcqFactory
        {
            get
            {
                return mAcqFactory;
            }
        }

        public LVHomeEnergyModule Module
        {
            get
            {
                return this.module;
            }
        }

        public event InstrumentClosingHandler Closing;

        public event InstrumentLoadedHandler Loaded;

        public event InstrumentAskingHandler AskingData;

        public event InstrumentSavingStateHandler SavingState;

        public event InstrumentSettingsForDataTableChangedHandler SettingsForDataTableChanged;

        public event InstrumentRangeUpdateNeededHandler RangeUpdateNeeded;

        public void OnSettingsChanged(object sender, EventArgs e)
        {
        }
        public void run()
        {
            Application.Run(this.mMainForm);
        }

        public void AskData()
        {
            if (AskingData != null)
            {
                AskingData(new LVInstrumentEventArgs(this));
            }
        }

        public void SendSettingsForDataTableChanged()
        {
            if (SettingsForDataTableChanged != null)
            {
                SettingsForDataTableChanged();
            }
        }

        /// <summary>
        /// Raises RangeUpdateNeeded with the selection as an integer together with the static
        /// module index that Main sets from the command line.
        /// </summary>
        public void SendRangeUpdateNeeded(LVEmsGlobal.RangeSelection value)
        {
            if (RangeUpdateNeeded != null)
            {
                RangeUpdateNeeded((int)value, module9063Index);
            }
        }

        /// <summary>
        /// Registers a TCP channel named after the instrument type on portNumber and publishes the
        /// factory type as a singleton at the factory's name plus ".rem". rejectRemoteRequests
        /// limits the channel to connections from the local machine, and the full type filter level
        /// lets binary-serialized arguments of any type be deserialized.
        /// </summary>
        private static void InitRemoteService(Type instrumentType, Type instrumentFactoryType, int portNumber)
        {
            string name = instrumentType.FullName + ".Channel";
            IDictionary props = new Hashtable();
            props["name"] = name;
            props["port"] = portNumber;
            props["rejectRemoteRequests"] = true;

            BinaryServerFormatterSinkProvider formatter = new BinaryServerFormatterSinkProvider();
            formatter.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            IChannel channel = new TcpChannel(props, new BinaryClientFormatterSinkProvider(), formatter);


            ChannelServices.RegisterChannel(channel, false);
            RemotingConfiguration.RegisterWellKnownServiceType(instrumentFactoryType,
                instrumentFactoryType.Name + ".rem", WellKnownObjectMode.Singleton);
        }

        /// <summary>
        /// Polls for a Loaded subscriber for about one second, ten 100 ms sleeps with messages
        /// pumped between them; if none appears, the event is simply not raised.
        /// </summary>
        private void OnMainFormLoading(object sender, EventArgs e)
        {
            //Workaround, it seems EmsAcq load event is triggered before EMS.exe
            for (int i = 0; Loaded == null && i < 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            if (Loaded != null)
            {
                Loaded(new LVInstrumentEventArgs(this, instance));
            }
        }

        /// <summary>
        /// Order matters: state is saved and Closing is raised while the module is still alive, and
        /// only then is everything disposed.
        /// </summary>
        private void OnMainFormClosing(object sender, EventArgs e)
        {
            this.SaveState();
            if (Closing != null)
            {
                Closing(new LVInstrumentEventArgs(this, instance));
            }
            this.Dispose();
        }

        /// <summary>
        /// Builds a serializable snapshot of the module's current settings and hands it, with its
        /// type, to SavingState listeners; nothing is built when no one listens.
        /// </summary>
        private void SaveState()
        {
            if (SavingState != null)
            {
                LVHomeEnergyModule module = GetApp().Module;
				LVHomeEnergySettings settings = ((LVHomeEnergyModuleForm)module.ModuleForm).SettingsHomeEnergy;
				LVHomeEnergySerializable serializable = new LVHomeEnergySerializable();
				module.GetSettings(ref serializable, settings);
				this.SavingState(new LVSavedStateEventArgs(serializable, serializable.GetType()));
            }
        }

		[STAThread]
        static void Main(string[] args)
        {
            LVLanguage.InitializeResourceManager();
            Application.EnableVisualStyles();
            LVHomeEnergy home;
            LVHomeEnergyModule module;
            // With fewer than three arguments the process runs standalone on fixed local ports
            // with no parent window. Otherwise args[0] is the manager URI whose port is parsed,
            // args[1] is a window handle given as an integer, and args[2] is the client port for
            // the local channel. The optional args[3] and args[4] give the module index and the
            // instance index.
            if (args.Length < 3)
            {
                module = new LVHomeEnergyModule(IntPtr.Zero, new LVHomeEnergySettings(),
                    9225);
                module.Initialize();
                home = new LVHomeEnergy(module,
                    "tcp://localhost:" + 9165 + "/LVDacEmsAcq.rem",
                    "", 0);
            }
            else
            {
                int managerPort = LVTcpBase.ParseURIPort(args[0]);
                int clientPort = int.Parse(args[2]);
                module = new LVHomeEnergyModule(new IntPtr(Convert.ToInt32(args[1])),
                    new LVHomeEnergySettings(), managerPort);
                // Must be set before the LVHomeEnergy constructor runs, because the constructor
                // registers its channel on this port.
                module.ClientPort = clientPort;
                module.Initialize();
                home = new LVHomeEnergy(module, args[0], args[1], args.Length > 4 ? Convert.ToInt32(args[4]) : 0);
            }
            // The module index reaches the form, the static field read by SendRangeUpdateNeeded,
            // and the module, all before the threads start.
            int moduleIndex = args.Length > 3 ? Convert.ToInt32(args[3]) : 0;
            ((LVHomeEnergyModuleForm)module.ModuleForm).SetModule9063Index(moduleIndex);
            module9063Index = moduleIndex;
            module.SetModule9063Index(moduleIndex);
            module.StartThreads();
            // Blocks in the message loop until the main form closes.
            home.run();
        }
        static int module9063Index = 0;
    }
}
