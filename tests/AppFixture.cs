using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LVDacEmsAcq;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.Localization;
using Xunit;

namespace RaltaLia.Instruments.LVHomeEnergy.Tests
{
    /// <summary>
    /// Starts the program's own chain once, as Main does: the manager stand-in's factory served on
    /// loopback in this process, then LVHomeEnergyModule, LVHomeEnergy, SetModule9063Index and
    /// StartThreads, with the main window run on its own UI thread. Message boxes are answered
    /// and recorded.
    /// </summary>
    public class AppFixture : IDisposable
    {
        public const int ManagerPort = 9565;
        public const int ClientPort = 9566;
        private readonly List<string> writes = new List<string>();
        private readonly List<string> messages = new List<string>();
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private Thread uiThread;

        public AppFixture()
        {
            this.Answer = DialogResult.Yes;
            this.Factory = new AcqFactory(this.Record);
            this.Factory.Serve(ManagerPort);
            this.Dai = this.Factory.Module(0);
            this.Dai.ApplyRangeSelection(LVEmsGlobal.RangeSelection.HomeEnergyStandAlone);
            ManualResetEvent loaded = new ManualResetEvent(false);
            Thread ui = new Thread(delegate()
            {
                LVLanguage.InitializeResourceManager();
                this.Module = new LVHomeEnergyModule(IntPtr.Zero, new LVHomeEnergySettings(), ManagerPort);
                this.Module.ClientPort = ClientPort;
                this.Module.Initialize();
                this.Home = new LVHomeEnergy(this.Module, "tcp://localhost:" + ManagerPort + "/LVDacEmsAcq.rem", "0", 0);
                this.Form = (LVHomeEnergyModuleForm)this.Module.ModuleForm;
                this.Form.SetModule9063Index(0);
                this.Module.SetModule9063Index(0);
                this.Module.StartThreads();
                this.Home.RangeUpdateNeeded += delegate(int selection, int index)
                {
                    this.Record("event RangeUpdateNeeded " + (LVEmsGlobal.RangeSelection)selection);
                    this.Factory.Module(index).ApplyRangeSelection((LVEmsGlobal.RangeSelection)selection);
                };
                this.Home.SettingsForDataTableChanged += delegate { this.Record("event SettingsForDataTableChanged"); };
                this.Form.Shown += delegate { loaded.Set(); };
                System.Windows.Forms.Timer answering = new System.Windows.Forms.Timer();
                answering.Interval = 100;
                answering.Tick += this.AnswerMessageBoxes;
                answering.Start();
                this.Home.run();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(loaded.WaitOne(60000), "the main window did not open");
            this.uiThread = ui;
            this.StartupWrites = this.TakeWrites();
        }

        public AcqFactory Factory { get; private set; }

        /// <summary>
        /// What reached the module while the program started.
        /// </summary>
        public List<string> StartupWrites { get; private set; }

        public DaiModule Dai { get; private set; }

        public LVHomeEnergyModule Module { get; private set; }

        public LVHomeEnergy Home { get; private set; }

        public LVHomeEnergyModuleForm Form { get; private set; }

        public LVHomeEnergySettings Settings
        {
            get { return this.Form.SettingsHomeEnergy; }
        }

        /// <summary>
        /// How the next message boxes are answered.
        /// </summary>
        public DialogResult Answer { get; set; }

        /// <summary>
        /// Closes the main window, so that the UI thread ends before the process does.
        /// </summary>
        public void Dispose()
        {
            if (!this.Form.IsDisposed)
            {
                this.Form.BeginInvoke((MethodInvoker)this.Form.Close);
            }
            this.uiThread.Join(30000);
        }

        /// <summary>
        /// Chooses the function in the grid, stopped, with the module's input ranges right for it.
        /// A new function waits for the range check's next pass, so that a pass begun with the
        /// former function cannot stop the converter afterwards.
        /// </summary>
        public void SelectFunction(RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy.FunctionType function)
        {
            bool changed = !function.Equals(this.Ui(() => this.Settings["HomeEnergyType"].Value));
            this.Dai.ApplyRangeSelection((LVEmsGlobal.RangeSelection)(int)function);
            this.Ui(delegate
            {
                this.Form.SettingsHomeEnergy.SetDAIClosed();
                System.ComponentModel.TypeDescriptor.GetProperties(this.Settings)["HomeEnergyType"].SetValue(this.Settings, function);
            });
            if (changed)
            {
                Thread.Sleep(1100);
            }
        }

        /// <summary>
        /// A click of the user on the control, on the UI thread.
        /// </summary>
        public void Click(Control control)
        {
            this.Ui(() => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty }));
        }

        /// <summary>
        /// The form proxy as the manager takes it from the instrument's factory.
        /// </summary>
        public IWindowsFormProxy Proxy()
        {
            return (IWindowsFormProxy)new LVHomeEnergyFactory().CreateInstance(typeof(IWindowsFormProxy), null);
        }

        /// <summary>
        /// Runs on the UI thread.
        /// </summary>
        public void Ui(MethodInvoker action)
        {
            this.Form.Invoke(action);
        }

        public T Ui<T>(Func<T> read)
        {
            T result = default(T);
            this.Form.Invoke((MethodInvoker)delegate { result = read(); });
            return result;
        }

        /// <summary>
        /// What reached the module and the events, since the last call.
        /// </summary>
        public List<string> TakeWrites()
        {
            lock (this.writes)
            {
                List<string> taken = new List<string>(this.writes);
                this.writes.Clear();
                return taken;
            }
        }

        public List<string> TakeMessages()
        {
            lock (this.messages)
            {
                List<string> taken = new List<string>(this.messages);
                this.messages.Clear();
                return taken;
            }
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        private void Record(string line)
        {
            lock (this.writes)
            {
                this.writes.Add(line);
            }
        }

        private void AnswerMessageBoxes(object sender, EventArgs e)
        {
            foreach (Form open in new List<Form>(GetOpenForms()))
            {
                FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null && open.Visible && this.answered.Add(open))
                {
                    lock (this.messages)
                    {
                        this.messages.Add(open.Text + ": " + text.GetValue(open));
                    }
                    DialogResult answer = this.Answer;
                    open.BeginInvoke((MethodInvoker)delegate { open.DialogResult = answer; });
                }
            }
        }

        /// <summary>
        /// The open windows; none when another thread changes the list meanwhile (the next tick
        /// sees them).
        /// </summary>
        private static IEnumerable<Form> GetOpenForms()
        {
            List<Form> forms = new List<Form>();
            try
            {
                foreach (Form form in Application.OpenForms)
                {
                    forms.Add(form);
                }
            }
            catch (InvalidOperationException)
            {
                forms.Clear();
            }
            return forms;
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
