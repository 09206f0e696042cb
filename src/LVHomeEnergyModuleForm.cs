/*
 * Drives one home-energy module through an IEmsDaiController: it shows meters in a bottom dock
 * panel, shows a diagram and a settings grid in the main dock panel, and shows the connection
 * state in the status bar. The constructor builds the controls, the meter panel and the refresh
 * timer, and subscribes to setting changes. OnLoad then fetches the controller for
 * module9063Index, adds the diagram, opens the module and runs Initialize, which builds the
 * settings grid and writes every setting. While a refresh-capable function type is selected, a 500
 * ms timer writes the "Refresh" setting, and closing the window forces Stop, writes all settings
 * and closes the module. Menu and meter toolbar commands both go through ProcessCommand, while
 * connection and AC network updates may arrive on other threads and are moved onto the UI thread.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Timers;
using WeifenLuo.WinFormsUI.Docking;
// ----------------------
// -- Lien avec le Lab --
// ----------------------
using RaltaLia;
using RaltaLia.AcqInterfaces;
using RaltaLia.Settings;
// ----------------------
// ----------------------
using RaltaLia.Windows.GuiComponents;
using RaltaLia.Windows.Forms;
using RaltaLia.LVDacEms.LVEmsCommon;
using LVEmsHomeEnergy = RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;
using RaltaLia.Localization;
// ----------------------
using RaltaLia.Instruments.LVHomeEnergy.Resources.Translation;
// ----------------------

namespace RaltaLia.Instruments.LVHomeEnergy
{
    #region " Déclaration de la classe LVHomeEnergyModuleForm "
    /// <summary>
    /// moduleEms and module9063Index bind the window to one controller instance. settings is the
    /// single LVHomeEnergySettings object that the settings grid, the table exports, the refresh
    /// timer and the close sequence all read and write.
    /// </summary>
    public class LVHomeEnergyModuleForm : LVModuleForm, ITranslatableContainer
    {
        #region " Constantes "
        /// <summary>
        /// Special window handles for SetWindowPos that place a window in, or take it out of, the
        /// topmost band.
        /// </summary>
        private const int HWND_TOPMOST = -1;
        private const int HWND_NOTOPMOST = -2;
        /// <summary>
        /// SetWindowPos flags: keep size, keep position, show the window.
        /// </summary>
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_SHOWWINDOW = 0x0040;
	    #endregion

        #region " Structures, énumerations "
        /// <summary>
        /// These delegate types match the signatures of SetConnectionState, GetConnectionState and
        /// SetACNetwork, so each of those methods can pass itself to Control.Invoke when called off
        /// the UI thread.
        /// </summary>
        public delegate void SetConnectionStateThreadSafe(string sn, LVEmsGlobal.ConnectionState state);
        public delegate LVEmsGlobal.ConnectionState GetConnectionStateThreadSafe();
        public delegate void SetACNetworkThreadSafe(LVEmsGlobal.ACNetwork network);
        #endregion

        #region " Variables globales "
        protected LVHomeEnergySettingsPanel settingsPanel;
        protected LVHomeEnergyGraphicPanel homeEnergyGraphic;
        private LVHomeEnergySettings settings;
        private LVHomeEnergyConnectionsForm connectionsForm;
        private LVHomeEnergyDiagramPanel diagramPanel;
        /// <summary>
        /// This index is passed to GetMultiInstanceOf to pick the controller instance. It is only
        /// assigned in SetModule9063Index, so it is still 0 at load time unless that method ran
        /// first.
        /// </summary>
        private int module9063Index;
        private string serialNumber = "";
        /// <summary>
        /// Holds the last state accepted by SetConnectionState for this module's serial number.
        /// SetModule9063Index sets the label to connected but does not change this field.
        /// </summary>
        private LVEmsGlobal.ConnectionState connectionState;
        private System.Timers.Timer timerRefresh;               // For Continuous Refresh of data.
        private IEmsDaiController moduleEms;                    //To access the fonctionalities of the Module.
        private System.ComponentModel.IContainer components;
        private LVModuleMenu mainMenu;
        private System.Windows.Forms.MenuItem fileMenu;
        private System.Windows.Forms.MenuItem fileCloseMenu;
        private System.Windows.Forms.MenuItem viewMenu;
        private System.Windows.Forms.MenuItem settingsMenu;
        private System.Windows.Forms.MenuItem helpMenu;
        private System.Windows.Forms.MenuItem contentsMenu;
        private LVLanguagePropertyProvider languageProvider;
        private LVIdPropertyProvider idProvider;
        private System.Windows.Forms.MenuItem viewRefreshMenu;
        private System.Windows.Forms.MenuItem viewContinuousRefreshMenu;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelSerialNumber;
        /// <summary>
        /// dockPanelMeters is docked at the bottom, 190 px high, and holds the meter panel.
        /// dockPanel fills the space above it and holds the diagram and the settings grid.
        /// </summary>
        private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanelMeters;
        private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel;
        private MenuItem menuItem4;
        private MenuItem menuZoomIn;
        private MenuItem menuZoomOut;
        private MenuItem menuItem5;
        private MenuItem menuItem3;
        private ToolStripStatusLabel toolStripStatusLabelConnectState;

        #endregion

        #region " Constructeurs "
        /// <summary>
        /// Builds the window and makes it an owned window of hParent. The class's own Initialize is
        /// not run here but from OnLoad, because it needs moduleEms, which only exists once OnLoad
        /// has fetched it.
        /// </summary>
        public LVHomeEnergyModuleForm(IntPtr hParent)
        {
            // Must come first: languageProvider, mainMenu and the dock panels used below are
            // created there.
            InitializeComponent();
            // The settings object is created before the event subscriptions below, which look up
            // its entries by setting name.
            this.settings = new LVHomeEnergySettings();

            // The table is keyed by this form instance. Hashtable.Add throws if the key is already
            // present, so this registration happens once per form.
            LVLanguage.LanguagePropertyProviderHashtable.Add(this, this.languageProvider);
            this.mainMenu.EnableItemEvents();
            // Calls the base implementation directly, not the override in this class, so the
            // settings panel is not built yet.
            base.Initialize();

            // Sets the owner window through GWW_HWNDPARENT, so this form stays above hParent and
            // is minimized with it. releaseParent undoes this.
            RaltaLia.Win32.SetWindowLong(this.Handle, RaltaLia.Win32.GWW_HWNDPARENT, hParent);
            // Subscribed before Initialize sets HomeEnergyType, so that first assignment already
            // runs OnSettingsChanged and starts the continuous refresh.
            this.settings["HomeEnergyType"].SettingsChanged += new SettingsHandler(OnSettingsChanged);
            // Both settings share one handler, which tells them apart by the setting name carried
            // in the event arguments.
            this.settings["StartStop"].SettingsChanged += new SettingsHandler(OnSettingsChanged);

            //  Création de l'analogique
            this.homeEnergyGraphic = new LVHomeEnergyGraphicPanel();
            this.homeEnergyGraphic.DockAreas = DockAreas.Document;
            // The meter panel is shown here rather than in OnLoad, so it already exists when
            // Initialize calls Activate on it and when OnSettingsChanged sets its
            // ContRefreshButton.
            this.homeEnergyGraphic.Show(this.dockPanelMeters, DockState.Document);

            //  Création des timers
            this.timerRefresh = new System.Timers.Timer();
            // A 500 ms interval means two "Refresh" writes per second while continuous refresh
            // runs. A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI
            // thread.
            this.timerRefresh.Interval = 500;
            // OnRefreshTick only fires between StartContinuousRefresh and StopContinuousRefresh,
            // which start and stop this timer.
            this.timerRefresh.Elapsed += new System.Timers.ElapsedEventHandler(OnRefreshTick);

            // These two handlers change only the z-order, through SetWindowPos, each time the
            // window gains or loses activation.
            this.Activated += new EventHandler(LVHomeEnergyModuleForm_Activated);
            this.Deactivate += new EventHandler(LVHomeEnergyModuleForm_Deactivate);

        }
        #endregion

        #region " Accesseurs "
        /// <summary>
        /// Re-reads the window title from its resource key and refreshes the help text of the
        /// settings whenever the language changes.
        /// </summary>
        public override void OnTranslate(object sender, EventArgs e)
        {
            base.OnTranslate(sender, e);

            // LKEY_120 is the same key that InitializeComponent assigns to the form title through
            // languageProvider, so the title stays translated after a language change.
            Type resourceType = typeof(RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings);

            LVThreadSafe.SetPropertyFromResKey(this, resourceType, "LKEY_120", "Text", null);
            this.settings.UpdateHelp();
        }

        /// <summary>
        /// Returns the translation resource manager of the assembly that contains this form, not
        /// that of the calling assembly.
        /// </summary>
        public ResourceManager GetRessMgr()
        {
            return LVLanguage.GetTranslateResManager(Assembly.GetExecutingAssembly());
        }


        /// <summary>
        /// This is null until Initialize runs from OnLoad.
        /// </summary>
        public LVHomeEnergySettingsPanel HomeEnergySettingsPanel
        {
            get
            {
                return this.settingsPanel;
            }
        }

        public LVHomeEnergySettings SettingsHomeEnergy
        {
            get
            {
                return this.settings;
            }
        }

        public LVHomeEnergyGraphicPanel HomeEnergyGraphicPanel
        {
            get
            {
                return this.homeEnergyGraphic;
            }
        }

        /// <summary>
        /// This is null until the last step of OnLoad. The form is created there but not shown.
        /// </summary>
        public LVHomeEnergyConnectionsForm ConnectionsForm
        {
            get
            {
                return this.connectionsForm;
            }
        }

         /// <summary>
         /// This is null until OnLoad creates it, so zooming and SetACNetwork only work once
         /// loading has finished.
         /// </summary>
         public LVHomeEnergyDiagramPanel DiagramPanel
        {
            get
            {
                return this.diagramPanel;
            }
        }

        #endregion

        #region " Méthodes "
        /// <summary>
        /// Removes the owner window set in the constructor, so this form no longer follows the
        /// parent.
        /// </summary>
        public void releaseParent()
        {
            RaltaLia.Win32.SetWindowLong(this.Handle, RaltaLia.Win32.GWW_HWNDPARENT, IntPtr.Zero);
        }

        /// <summary>
        /// Rows are added in a fixed order: visible meters 1 to 5, then the visible settings.
        /// GetTableData uses the same order and the same visibility tests, so both tables line up
        /// row for row. Any change must be made in both methods.
        /// </summary>
        public void GetTableSetting(ref string instrument, ref string instrumentName, ref ArrayList setting)
        {
            LVRecordSetting record;
            setting.Clear();
            // instrument is the runtime type name of the application object. AddRecord stamps the
            // same name on every data record, so setting rows and data rows share one instrument
            // key.
            instrument = LVHomeEnergy.GetApp().GetType().Name;
            // LKEY_120 resolves in the current UI culture, so the exported instrument name matches
            // the translated window title.
            instrumentName = Strings.LKEY_120;

            // Settings of Meter Commands
            if (this.homeEnergyGraphic.Meter1.Visible == true)
            {
                // A meter row is labelled "MeterName: Description". For example "E1: Battery
                // voltage" with unit "V".
                record = new LVRecordSetting(instrument,
                    this.homeEnergyGraphic.Meter1.MeterName + ": " + this.homeEnergyGraphic.Meter1.Description,
                    this.homeEnergyGraphic.Meter1.Modes.CurrentUnits.CurrentSingleUnit,
                    "");
                setting.Add(record);
            }

            if (this.homeEnergyGraphic.Meter2.Visible == true)
            {
                record = new LVRecordSetting(instrument,
                    this.homeEnergyGraphic.Meter2.MeterName + ": " + this.homeEnergyGraphic.Meter2.Description,
                    this.homeEnergyGraphic.Meter2.Modes.CurrentUnits.CurrentSingleUnit,
                    "");
                setting.Add(record);
            }

            if (this.homeEnergyGraphic.Meter3.Visible == true)
            {
                record = new LVRecordSetting(instrument,
                    this.homeEnergyGraphic.Meter3.MeterName + ": " + this.homeEnergyGraphic.Meter3.Description,
                    this.homeEnergyGraphic.Meter3.Modes.CurrentUnits.CurrentSingleUnit,
                    "");
                setting.Add(record);
            }

            if (this.homeEnergyGraphic.Meter4.Visible == true)
            {
                record = new LVRecordSetting(instrument,
                    this.homeEnergyGraphic.Meter4.MeterName + ": " + this.homeEnergyGraphic.Meter4.Description,
                    this.homeEnergyGraphic.Meter4.Modes.CurrentUnits.CurrentSingleUnit,
                    "");
                setting.Add(record);
            }

            if (this.homeEnergyGraphic.Meter5.Visible == true)
            {
                record = new LVRecordSetting(instrument,
                    this.homeEnergyGraphic.Meter5.MeterName + ": " + this.homeEnergyGraphic.Meter5.Description,
                    this.homeEnergyGraphic.Meter5.Modes.CurrentUnits.CurrentSingleUnit,
                    "");
                setting.Add(record);
            }

            // Each setting row carries a fixed unit chosen here, not read from the setting. Only
            // settings whose Visible flag is set are included, so the number of rows changes with
            // the settings' visibility.
            if (this.settings["BatteryMinimumVoltage"].Visible == true)
            {
                record = new LVRecordSetting(instrument, this.settings["BatteryMinimumVoltage"].DisplayName, "V", "");
                setting.Add(record);
            }

            if (this.settings["PeakOutputVoltage"].Visible == true)
            {
                record = new LVRecordSetting(instrument, this.settings["PeakOutputVoltage"].DisplayName, "V", "");
                setting.Add(record);
            }

            if (this.settings["OutputPowerLimit"].Visible == true)
            {
                record = new LVRecordSetting(instrument, this.settings["OutputPowerLimit"].DisplayName, "W", "");
                setting.Add(record);
            }

            if (this.settings["OutputFrequency"].Visible == true)
            {
                record = new LVRecordSetting(instrument, this.settings["OutputFrequency"].DisplayName, "Hz", "");
                setting.Add(record);
            }

            if (this.settings["DCBusVoltageCmd"].Visible == true)
            {
                record = new LVRecordSetting(instrument, this.settings["DCBusVoltageCmd"].DisplayName, "V", "");
                setting.Add(record);
            }

            if (this.settings["DCVoltageKp"].Visible == true)
            {
                // Gains have no unit, so an empty unit string is stored.
                record = new LVRecordSetting(instrument, this.settings["DCVoltageKp"].DisplayName, "", "");
                setting.Add(record);
            }

            if (this.settings["DCVoltageKi"].Visible == true)
            {
                record = new LVRecordSetting(instrument, this.settings["DCVoltageKi"].DisplayName, "", "");
                setting.Add(record);
            }

            if (this.settings["ActiveCurrentCommand"].Visible == true)
            {
                record = new LVRecordSetting(instrument, this.settings["ActiveCurrentCommand"].DisplayName, "A", "");
                setting.Add(record);
            }

            if (this.settings["ReactiveCurrentCommand"].Visible == true)
            {
                record = new LVRecordSetting(instrument, this.settings["ReactiveCurrentCommand"].DisplayName, "A", "");
                setting.Add(record);
            }

            if (this.settings["Kp"].Visible == true)
            {
                record = new LVRecordSetting(instrument, this.settings["Kp"].DisplayName, "", "");
                setting.Add(record);
            }

            if (this.settings["Ki"].Visible == true)
            {
                record = new LVRecordSetting(instrument, this.settings["Ki"].DisplayName, "", "");
                setting.Add(record);
            }
        }

        /// <summary>
        /// Fills one value per row of GetTableSetting, in the same order. Meter values are
        /// formatted with each meter's own Precision string before being parsed back to float.
        /// </summary>
        public void GetTableData(ref ArrayList data)
        {
            // The list is cleared first, so a reused list holds only the rows from this call.
            data.Clear();
            Meter meter;
            string precision;

            // Data of Meter Commands
            if (this.homeEnergyGraphic.Meter1.Visible == true)
            {
                meter = this.homeEnergyGraphic.Meter1;
                // Precision is used as a numeric format string. For example, if Precision were
                // "0.00", a value of 12.345 would become "12.35", and AddRecord would parse that
                // back to 12.35.
                precision = meter.Precision;
                this.AddRecord(ref data, meter.MeterName + ": " + meter.Description, meter.Value.ToString(precision));
            }

            if (this.homeEnergyGraphic.Meter2.Visible == true)
            {
                meter = this.homeEnergyGraphic.Meter2;
                precision = meter.Precision;
                this.AddRecord(ref data, meter.MeterName + ": " + meter.Description, meter.Value.ToString(precision));
            }

            if (this.homeEnergyGraphic.Meter3.Visible == true)
            {
                meter = this.homeEnergyGraphic.Meter3;
                precision = meter.Precision;
                this.AddRecord(ref data, meter.MeterName + ": " + meter.Description, meter.Value.ToString(precision));
            }

            if (this.homeEnergyGraphic.Meter4.Visible == true)
            {
                meter = this.homeEnergyGraphic.Meter4;
                precision = meter.Precision;
                this.AddRecord(ref data, meter.MeterName + ": " + meter.Description, meter.Value.ToString(precision));
            }

            if (this.homeEnergyGraphic.Meter5.Visible == true)
            {
                meter = this.homeEnergyGraphic.Meter5;
                precision = meter.Precision;
                this.AddRecord(ref data, meter.MeterName + ": " + meter.Description, meter.Value.ToString(precision));
            }

            if (this.settings["BatteryMinimumVoltage"].Visible == true)
            {
                // Setting values use their default ToString with no format, so AddRecord receives
                // the full text rather than a rounded one.
                this.AddRecord(ref data, this.settings["BatteryMinimumVoltage"].DisplayName, this.settings["BatteryMinimumVoltage"].Value.ToString());
            }

            if (this.settings["PeakOutputVoltage"].Visible == true)
            {
                this.AddRecord(ref data, this.settings["PeakOutputVoltage"].DisplayName, this.settings["PeakOutputVoltage"].Value.ToString());
            }

            if (this.settings["OutputPowerLimit"].Visible == true)
            {
                this.AddRecord(ref data, this.settings["OutputPowerLimit"].DisplayName, this.settings["OutputPowerLimit"].Value.ToString());
            }

            if (this.settings["OutputFrequency"].Visible == true)
            {
                // OutputFrequency holds an enum value. ToString on an enum gives the member name,
                // which Convert.ToSingle cannot parse, so AddRecord would record 0. Casting to int
                // first records the member's numeric value instead.
                this.AddRecord(ref data, this.settings["OutputFrequency"].DisplayName, ((int)(LVHomeEnergySettings.OutputFrequencyEnum)this.settings["OutputFrequency"].Value).ToString());
            }

            if (this.settings["DCBusVoltageCmd"].Visible == true)
            {
                this.AddRecord(ref data, this.settings["DCBusVoltageCmd"].DisplayName, this.settings["DCBusVoltageCmd"].Value.ToString());
            }

            if (this.settings["DCVoltageKp"].Visible == true)
            {
                this.AddRecord(ref data, this.settings["DCVoltageKp"].DisplayName, this.settings["DCVoltageKp"].Value.ToString());
            }

            if (this.settings["DCVoltageKi"].Visible == true)
            {
                this.AddRecord(ref data, this.settings["DCVoltageKi"].DisplayName, this.settings["DCVoltageKi"].Value.ToString());
            }

            if (this.settings["ActiveCurrentCommand"].Visible == true)
            {
                this.AddRecord(ref data, this.settings["ActiveCurrentCommand"].DisplayName, this.settings["ActiveCurrentCommand"].Value.ToString());
            }

            if (this.settings["ReactiveCurrentCommand"].Visible == true)
            {
                this.AddRecord(ref data, this.settings["ReactiveCurrentCommand"].DisplayName, this.settings["ReactiveCurrentCommand"].Value.ToString());
            }

            if (this.settings["Kp"].Visible == true)
            {
                this.AddRecord(ref data, this.settings["Kp"].DisplayName, this.settings["Kp"].Value.ToString());
            }

             if (this.settings["Ki"].Visible == true)
            {
                this.AddRecord(ref data, this.settings["Ki"].DisplayName, this.settings["Ki"].Value.ToString());
            }
        }

        /// <summary>
        /// data is handed to the meter panel as is. How its entries map to meters is decided by
        /// SetMeterData.
        /// </summary>
        public void UpdateData(float[] data)
        {
            this.homeEnergyGraphic.SetMeterData(data);
        }

        public void OnMeterToolbarButton(string id)
        {
            // Toolbar IDs go through the same switch as menu IDs. An ID that has no case there is
            // only traced.
            this.ProcessCommand(id);
        }

        /// <summary>
        /// Changing StartStop raises SettingsChanged, and the "StartStop" case below takes no
        /// action on it.
        /// </summary>
        public void StopHomeEnergy()
        {
            this.settings["StartStop"].Value = StartStopStatus.Stop;
        }

        /// <summary>
        /// FctChanged is set before Stop, so the flag is already raised when the Stop value is
        /// applied.
        /// </summary>
        public void ReconnectHomeEnergy()
        {
            this.SettingsHomeEnergy.FctChanged = true;
            this.settings["StartStop"].Value = StartStopStatus.Stop;
        }

        public void AvailablePackages(int[] packages9063, int packages8960)
        {
            this.SettingsHomeEnergy.SetPackages(packages9063);
        }

        public void RaiseError(LVEmsGlobal.ErrorType error)
        {

        }

        /// <summary>
        /// Passes the AC network to the settings, the diagram and the connections window, then
        /// repaints this form. Calls from other threads are re-run on the UI thread.
        /// </summary>
        public void SetACNetwork(LVEmsGlobal.ACNetwork network)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until this method has run again on the UI
                // thread. The return then keeps the original call from running the body a second
                // time.
                this.Invoke(new SetACNetworkThreadSafe(SetACNetwork), new object[] { network });
                return;
            }
            this.settings.SetACNetwork(network);
            this.diagramPanel.SetACNetwork(network);
            this.connectionsForm.SetACNetwork(network);

            // Control.Refresh invalidates this form and its children and repaints them
            // immediately, instead of waiting for the next paint message.
            this.Refresh();
        }

        /// <summary>
        /// Binds this window to the module at the given index. It takes that module's serial number
        /// for the status bar and for filtering SetConnectionState. The window is marked connected
        /// right away, and the settings are then told the new index.
        /// </summary>
        public void SetModule9063Index(int index)
        {
            LVModule module = LVHomeEnergy.GetApp().Module;
            IFactory factory = module.AcqFactory;
            // This uses the same factory lookup as OnLoad and replaces moduleEms with the instance
            // for the new index.
            this.moduleEms = (IEmsDaiController)factory.GetMultiInstanceOf(typeof(IEmsDaiController), index);
            this.module9063Index = index;
            // The serial number read here becomes the filter that SetConnectionState compares
            // against. The status bar shows it after SerialNumberPrefix.
            this.serialNumber = this.moduleEms.GetModuleSerialNumber();
            this.toolStripStatusLabelSerialNumber.Text = Strings.SerialNumberPrefix + this.serialNumber;
            this.toolStripStatusLabelConnectState.Text = Strings.StateConnected;
            this.toolStripStatusLabelConnectState.ForeColor = Color.Black;

            this.settings.SetModule9063Index(this.module9063Index);
        }

        /// <summary>
        /// Can be called from any thread. Calls from other threads are re-run on the UI thread
        /// through Invoke, which blocks until the labels are updated. Notices for a serial number
        /// other than the current module's are ignored.
        /// </summary>
        public void SetConnectionState(string sn, LVEmsGlobal.ConnectionState state)
        {
            if (this.InvokeRequired)
            {
                SetConnectionStateThreadSafe d = new SetConnectionStateThreadSafe(SetConnectionState);
                // The body sits in the else branch, so once Invoke returns, this call has nothing
                // more to do.
                this.Invoke(d, new object[] { sn, state });
            }
            else
            {
                // serialNumber starts as an empty string and is only set by SetModule9063Index.
                if (this.serialNumber == sn)
                {
                    // The state is stored for every accepted notice, including non-Connected ones,
                    // so GetConnectionState reports the latest state.
                    this.connectionState = state;
                    // Every state other than Connected is shown as unconnected, in red.
                    if (state == LVEmsGlobal.ConnectionState.Connected)
                    {
                        this.toolStripStatusLabelConnectState.Text = Strings.StateConnected;
                        this.toolStripStatusLabelConnectState.ForeColor = Color.Black;
                    }
                    else
                    {
                        this.toolStripStatusLabelConnectState.Text = Strings.StateUnconnected;
                        this.toolStripStatusLabelConnectState.ForeColor = Color.Red;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the state on the UI thread. Invoke returns object, so the result is cast back to
        /// ConnectionState.
        /// </summary>
        public LVEmsGlobal.ConnectionState GetConnectionState()
        {
            if (this.InvokeRequired)
            {
                GetConnectionStateThreadSafe d = new GetConnectionStateThreadSafe(GetConnectionState);
                // Invoke blocks until the UI thread has read the field. The caller therefore gets
                // the value as the UI thread last set it.
                return ((LVEmsGlobal.ConnectionState)(this.Invoke(d)));                
            }
            else
            {
                return (this.connectionState);
            }
        }

        /// <summary>
        /// The designer components are disposed here, and the refresh timer, which is not part of
        /// components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // timerRefresh is created in the constructor, so it is never null here. Disposing
                // it also stops it, so no new ticks start after this point.
                this.timerRefresh.Dispose();
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the four function types below have live readings to refresh. Selecting any of them
        /// enables both refresh commands and starts continuous refresh. Any other type disables
        /// them and stops the timer.
        /// </summary>
        protected void OnSettingsChanged(object sender, SettingEventArgs args)
        {

            // This handler is subscribed only to HomeEnergyType and StartStop. Any other name
            // would fall through the switch with no action.
            switch (args.Setting.Name)
            {
                case "HomeEnergyType":

                    // For example, selecting GridTiedInverter enables F5 and F6 and starts the 500
                    // ms timer at once. Selecting a type not listed here stops the timer, even if
                    // the user had just turned continuous refresh on.
                    if ((LVEmsHomeEnergy.FunctionType)this.settings["HomeEnergyType"].Value == LVEmsHomeEnergy.FunctionType.StandAloneInverter||
                        (LVEmsHomeEnergy.FunctionType)this.settings["HomeEnergyType"].Value == LVEmsHomeEnergy.FunctionType.GridTiedInverter||
                        (LVEmsHomeEnergy.FunctionType)this.settings["HomeEnergyType"].Value == LVEmsHomeEnergy.FunctionType.MPPTLowFrequency||
                        (LVEmsHomeEnergy.FunctionType)this.settings["HomeEnergyType"].Value == LVEmsHomeEnergy.FunctionType.MPPTHighFrequency)
                    {
                        this.viewRefreshMenu.Enabled = true;
                        this.viewContinuousRefreshMenu.Enabled = true;
                        this.StartContinuousRefresh();
                    }
                    else
                    {
                        this.viewRefreshMenu.Enabled = false;
                        this.viewContinuousRefreshMenu.Enabled = false;
                        this.StopContinuousRefresh();
                    }

                    break;

                case "StartStop":

                    break;
            }
        }

        /// <summary>
        /// Builds the settings grid docked on the right, 390 px wide. It then selects
        /// StandAloneInverter, which fires OnSettingsChanged and enables refresh, and finally
        /// pushes every setting to the module.
        /// </summary>
        protected override void Initialize()
        {
            this.settingsPanel = new LVHomeEnergySettingsPanel();
            this.settingsPanel.SetSerialNumber(this.moduleEms.GetModuleSerialNumber());
            // The Document area is left out, so the grid can float or dock at any edge of
            // dockPanel but never becomes a tab beside the diagram.
            this.settingsPanel.DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom;
            this.settingsPanel.InitGrid(this.settings);
            this.settingsPanel.Show(this.dockPanel, DockState.DockRight);
            this.dockPanel.DockRightPortion = 390;

            this.homeEnergyGraphic.Activate();
            this.SettingsHomeEnergy["HomeEnergyType"].Value = LVEmsHomeEnergy.FunctionType.StandAloneInverter;

            // This runs after HomeEnergyType has been set, so the function type written to the
            // module is StandAloneInverter.
            this.SettingsHomeEnergy.WriteAllSettings();
        }

        protected override void OnMenuItemClick(object sender, EventArgs e)
        {
            // Menu events are expected to carry LVModuleMenuEventArgs. The direct cast throws if
            // any other EventArgs type arrives.
            string id = ((LVModuleMenuEventArgs)e).Id;
            this.ProcessCommand(id);
        }

        /// <summary>
        /// Sets the Settings check mark from the panel's real visibility each time the View menu
        /// opens, because the panel can also be closed from its own frame.
        /// </summary>
        protected override void OnMenuPopUp(object sender, EventArgs e)
        {
            string id = ((LVModuleMenuEventArgs)e).Id;
            switch (id)
            {
                case "View":
                    this.settingsMenu.Checked = !this.HomeEnergySettingsPanel.IsHidden;
                    break;
            }
        }

        /// <summary>
        /// Order matters here. moduleEms must be fetched before Initialize, which reads its serial
        /// number. diagramPanel must exist before SetACNetwork can be called. connectionsForm is
        /// only created after Initialize, so SetACNetwork must not run before loading is done.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            LVModule module = LVHomeEnergy.GetApp().Module;
            IFactory factory = module.AcqFactory;
            // The index is read as it stands at load time. It is 0 unless SetModule9063Index was
            // called before the Load event.
            this.moduleEms = (IEmsDaiController)factory.GetMultiInstanceOf(typeof(IEmsDaiController), this.module9063Index);

            this.diagramPanel = new LVHomeEnergyDiagramPanel();
            this.diagramPanel.DockAreas = DockAreas.Document;
            // The diagram takes the document area of the main dock panel. The settings grid added
            // later in Initialize docks to its right.
            this.diagramPanel.Show(this.dockPanel, DockState.Document);

            // Opening the module on the device side lets its connection state be tracked while
            // this window is open.
            this.moduleEms.OpenHomeEnergy(); //To manage the connectState of the module when it's opened
            this.Initialize();

            this.connectionsForm = new LVHomeEnergyConnectionsForm();
        }

        /// <summary>
        /// Any text that Convert.ToSingle cannot parse is recorded as 0 instead of throwing.
        /// Parsing uses the current culture, so a value formatted in the same culture round-trips.
        /// For example "12.5" becomes 12.5 with a dot decimal separator.
        /// </summary>
        private void AddRecord(ref ArrayList data, string text, string obj)
        {
            string instrument = LVHomeEnergy.GetApp().GetType().Name;

            float val;
            try
            {
                // A null string also yields 0, because Convert.ToSingle returns 0 for null rather
                // than throwing.
                val = Convert.ToSingle(obj);
            }
            catch
            {
                val = 0;
            }

            LVRecordData record = new LVRecordData(instrument, text, val);

            data.Add(record);
        }

        /// <summary>
        /// Gives activation and focus back to the parent window first, then forces Stop and writes
        /// all settings before closing the module. This way the module is left stopped whenever
        /// this window closes.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            LVModule module = LVHomeEnergy.GetApp().Module;
            IFactory factory = module.AcqFactory;
            // The controller is fetched again from the current module9063Index, and it replaces
            // moduleEms before the Stop write and CloseHomeEnergy.
            this.moduleEms = (IEmsDaiController)factory.GetMultiInstanceOf(typeof(IEmsDaiController), this.module9063Index);

            IntPtr ptParent = LVHomeEnergy.GetApp().GetWndParent();
            RaltaLia.Win32.SetActiveWindow(ptParent.ToInt32());
            RaltaLia.Win32.SetFocus(LVHomeEnergy.GetApp().GetWndParent().ToInt32());

            // Nothing here sets e.Cancel, so every close path runs the Stop write, the full
            // settings write and the module close in that order.
            this.settings["StartStop"].Value = StartStopStatus.Stop;
            this.settings.WriteAllSettings();

            this.moduleEms.CloseHomeEnergy(); //To manage the connectState of the module when it's closed
        }

        /// <summary>
        /// Runs on a timer thread, not the UI thread.
        /// </summary>
        private void OnRefreshTick(object sender, EventArgs e)
        {
            // Only the single setting named "Refresh" is written, not the full set that
            // WriteAllSettings sends.
            this.settings.WriteSetting("Refresh");
        }

        private void ProcessCommand(string id)
        {
            switch (id)
            {
                case "File.Close":
                    // Close raises the Closing event, so OnClosing stops and closes the module
                    // before the window goes away.
                    this.Close();
                    break;

                case "View.Settings":
                    this.ShowHomeEnergySettingsPanel();
                    break;

                case "View.ZoomIn":
                    // Ctrl+Ins and Ctrl+Del reach these cases through the menu shortcuts.
                    // diagramPanel only exists after OnLoad has run.
                    this.diagramPanel.ZoomIn();
                    break;

                case "View.ZoomOut":
                    this.diagramPanel.ZoomOut();
                    break;

                // A single refresh also ends continuous mode, so the timer does not overwrite the
                // one-time reading.
                case "View.Refresh":
                    this.StopContinuousRefresh();
                    this.settings.WriteSetting("Refresh");
                    break;

                // The menu check mark is the only record of whether continuous refresh is on.
                case "View.ContinuousRefresh":
                    if (this.viewContinuousRefreshMenu.Checked)
                        this.StopContinuousRefresh();
                    else
                        this.StartContinuousRefresh();
                    break;

                case "Help.Contents":
                    // Help shows a message box instead of opening a help file. LKEY_131 supplies
                    // the text and LKEY_130 the caption, both read in the current culture.
                    MessageBox.Show(Strings.LKEY_131, Strings.LKEY_130, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    break;

                default:
                    // Unknown IDs are only traced, so a new menu item or toolbar button needs its
                    // own case here before it does anything.
                    Trace.WriteLine("OnMenuItemClick - Id de menu invalide : " + id);
                    break;
            }
        }

        /// <summary>
        /// Uses the check mark set in OnMenuPopUp. A checked item means the panel is visible, so
        /// the click hides it.
        /// </summary>
        private void ShowHomeEnergySettingsPanel()
        {
            if (!this.settingsMenu.Checked)
            {
                if (this.settingsPanel == null)
                {
                    this.settingsPanel = new LVHomeEnergySettingsPanel();
                }
                else
                {
                    this.settingsPanel.Show();
                }
            }
            else
            {
                this.settingsPanel.Hide();
            }
        }

        /// <summary>
        /// The menu item and the meter toolbar button are kept checked together, so both show the
        /// same state.
        /// </summary>
        private void StartContinuousRefresh()
        {
            this.viewContinuousRefreshMenu.Checked = true;
            this.homeEnergyGraphic.ContRefreshButton.Checked = true;
            this.timerRefresh.Start();
        }

        /// <summary>
        /// The timer is stopped before the check marks are cleared. A tick already queued on a
        /// timer thread can still write one more "Refresh".
        /// </summary>
        private void StopContinuousRefresh()
        {
            this.timerRefresh.Stop();
            this.viewContinuousRefreshMenu.Checked = false;
            this.homeEnergyGraphic.ContRefreshButton.Checked = false;
        }

        /// <summary>
        /// Clears any topmost state when the user activates this window.
        /// </summary>
        private void LVHomeEnergyModuleForm_Activated(object sender, EventArgs e)
        {
            // This places the window just below all topmost windows, which undoes the topmost step
            // that Deactivate briefly applies. Because of SWP_NOMOVE and SWP_NOSIZE, only the
            // z-order and visibility change.
            RaltaLia.Win32.SetWindowPos((uint)(int)this.Handle, HWND_NOTOPMOST, 50, 50, 0, 0, SWP_SHOWWINDOW | SWP_NOMOVE | SWP_NOSIZE);
        }

        /// <summary>
        /// Making the window topmost and then at once not topmost brings it to the top of the
        /// z-order without leaving it permanently topmost. The 50, 50 position and the zero size
        /// are ignored because of SWP_NOMOVE and SWP_NOSIZE.
        /// </summary>
        private void LVHomeEnergyModuleForm_Deactivate(object sender, EventArgs e)
        {
            RaltaLia.Win32.SetWindowPos((uint)(int)this.Handle, HWND_TOPMOST, 50, 50, 0, 0, SWP_SHOWWINDOW | SWP_NOMOVE | SWP_NOSIZE);
            RaltaLia.Win32.SetWindowPos((uint)(int)this.Handle, HWND_NOTOPMOST, 50, 50, 0, 0, SWP_SHOWWINDOW | SWP_NOMOVE | SWP_NOSIZE);
        }
        #endregion


        #region " Code généré par le Concepteur Windows Form "

        /// <summary>
        /// Builds the File, View and Help menus, the status strip and the two dock panels. Each
        /// menu item gets a command ID from idProvider, which ProcessCommand and OnMenuPopUp match,
        /// and a translation key from languageProvider. The client area is 854 by 564: the status
        /// strip takes 22 px at the bottom, the meters panel the 190 px above it, and the main dock
        /// panel fills the rest. Both dock panels use their own skin objects with the same colors.
        /// Settings starts checked, and the shortcuts are F5, F6, Ctrl+Ins and Ctrl+Del. Load and
        /// Closing are wired to OnLoad and OnClosing last.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            WeifenLuo.WinFormsUI.Docking.DockPanelSkin dockPanelSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin autoHideStripSkin1 = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient1 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin dockPaneStripSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient dockPaneStripGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient2 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient3 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient4 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient5 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient3 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient6 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient7 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelSkin dockPanelSkin2 = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin autoHideStripSkin2 = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient4 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient8 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin dockPaneStripSkin2 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient dockPaneStripGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient9 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient5 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient10 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient11 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient12 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient6 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient13 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient14 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LVHomeEnergyModuleForm));
            this.mainMenu = new LVModuleMenu();
            this.idProvider = new LVIdPropertyProvider(this.components);
            this.fileCloseMenu = new System.Windows.Forms.MenuItem();
            this.settingsMenu = new System.Windows.Forms.MenuItem();
            this.contentsMenu = new System.Windows.Forms.MenuItem();
            this.viewMenu = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuZoomIn = new System.Windows.Forms.MenuItem();
            this.menuZoomOut = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.viewRefreshMenu = new System.Windows.Forms.MenuItem();
            this.viewContinuousRefreshMenu = new System.Windows.Forms.MenuItem();
            this.fileMenu = new System.Windows.Forms.MenuItem();
            this.helpMenu = new System.Windows.Forms.MenuItem();
            this.languageProvider = new LVLanguagePropertyProvider(this.components);
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelSerialNumber = new System.Windows.Forms.ToolStripStatusLabel();
            this.dockPanelMeters = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.toolStripStatusLabelConnectState = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.IdProvider = this.idProvider;
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.fileMenu,
            this.viewMenu,
            this.helpMenu});
            //
            // idProvider
            //
            this.idProvider.SetId(this.fileCloseMenu, "File.Close");
            // 
            // fileCloseMenu
            // 
            this.fileCloseMenu.Index = 0;
            this.fileCloseMenu.Text = "&Close";
            this.languageProvider.SetTranslationID(this.fileCloseMenu, "LKEY_111");
            // 
            // settingsMenu
            // 
            this.settingsMenu.Checked = true;
            this.idProvider.SetId(this.settingsMenu, "View.Settings");
            this.settingsMenu.Index = 0;
            this.settingsMenu.Text = "&Settings";
            this.languageProvider.SetTranslationID(this.settingsMenu, "LKEY_113");
            // 
            // contentsMenu
            // 
            this.idProvider.SetId(this.contentsMenu, "Help.Contents");
            this.contentsMenu.Index = 0;
            this.contentsMenu.Text = "&Contents and Index...";
            this.languageProvider.SetTranslationID(this.contentsMenu, "LKEY_115");
            // 
            // viewMenu
            // 
            this.idProvider.SetId(this.viewMenu, "View");
            this.viewMenu.Index = 1;
            this.viewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.settingsMenu,
            this.menuItem4,
            this.menuZoomIn,
            this.menuZoomOut,
            this.menuItem5,
            this.viewRefreshMenu,
            this.viewContinuousRefreshMenu});
            this.viewMenu.Text = "&View";
            this.languageProvider.SetTranslationID(this.viewMenu, "LKEY_112");
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "-";
            // 
            // menuZoomIn
            // 
            this.idProvider.SetId(this.menuZoomIn, "View.ZoomIn");
            this.menuZoomIn.Index = 2;
            this.menuZoomIn.Shortcut = System.Windows.Forms.Shortcut.CtrlIns;
            this.menuZoomIn.Text = "Zoom-In";
            this.languageProvider.SetTranslationID(this.menuZoomIn, "MenuZoomIn");
            // 
            // menuZoomOut
            // 
            this.idProvider.SetId(this.menuZoomOut, "View.ZoomOut");
            this.menuZoomOut.Index = 3;
            this.menuZoomOut.Shortcut = System.Windows.Forms.Shortcut.CtrlDel;
            this.menuZoomOut.Text = "Zoom-Out";
            this.languageProvider.SetTranslationID(this.menuZoomOut, "MenuZoomOut");
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 4;
            this.menuItem5.Text = "-";
            // 
            // viewRefreshMenu
            // 
            this.idProvider.SetId(this.viewRefreshMenu, "View.Refresh");
            this.viewRefreshMenu.Index = 5;
            this.viewRefreshMenu.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.viewRefreshMenu.Text = "&Refresh";
            this.languageProvider.SetTranslationID(this.viewRefreshMenu, "MenuRefresh");
            // 
            // viewContinuousRefreshMenu
            // 
            this.idProvider.SetId(this.viewContinuousRefreshMenu, "View.ContinuousRefresh");
            this.viewContinuousRefreshMenu.Index = 6;
            this.viewContinuousRefreshMenu.Shortcut = System.Windows.Forms.Shortcut.F6;
            this.viewContinuousRefreshMenu.Text = "&Continuous Refresh";
            this.languageProvider.SetTranslationID(this.viewContinuousRefreshMenu, "MenuContinuousRefresh");
            // 
            // fileMenu
            // 
            this.fileMenu.Index = 0;
            this.fileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.fileCloseMenu});
            this.fileMenu.Text = "&File";
            this.languageProvider.SetTranslationID(this.fileMenu, "LKEY_110");
            // 
            // helpMenu
            // 
            this.helpMenu.Index = 2;
            this.helpMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.contentsMenu});
            this.helpMenu.Text = "&Help";
            this.languageProvider.SetTranslationID(this.helpMenu, "LKEY_114");
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelSerialNumber,
            this.toolStripStatusLabelConnectState});
            this.statusStrip.Location = new System.Drawing.Point(0, 542);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(854, 22);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabelSerialNumber
            // 
            this.toolStripStatusLabelSerialNumber.Name = "toolStripStatusLabelSerialNumber";
            this.toolStripStatusLabelSerialNumber.Size = new System.Drawing.Size(118, 17);
            this.toolStripStatusLabelSerialNumber.Text = "toolStripStatusLabel1";
            // 
            // dockPanelMeters
            // 
            this.dockPanelMeters.ActiveAutoHideContent = null;
            this.dockPanelMeters.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dockPanelMeters.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockPanelMeters.DockBackColor = System.Drawing.SystemColors.Control;
            this.dockPanelMeters.DockTabStatusDocument = false;
            this.dockPanelMeters.DockTabStatusToolWindow = false;
            this.dockPanelMeters.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.dockPanelMeters.Location = new System.Drawing.Point(0, 352);
            this.dockPanelMeters.Name = "dockPanelMeters";
            this.dockPanelMeters.Size = new System.Drawing.Size(854, 190);
            dockPanelGradient1.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient1.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = System.Drawing.SystemColors.Control;
            tabGradient1.StartColor = System.Drawing.SystemColors.Control;
            tabGradient1.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = System.Drawing.SystemColors.Control;
            dockPanelGradient2.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            tabGradient4.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = System.Drawing.SystemColors.Control;
            tabGradient5.StartColor = System.Drawing.SystemColors.Control;
            tabGradient5.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = System.Drawing.Color.Transparent;
            tabGradient7.StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.dockPanelMeters.Skin = dockPanelSkin1;
            this.dockPanelMeters.TabIndex = 3;
            // 
            // dockPanel
            // 
            this.dockPanel.ActiveAutoHideContent = null;
            this.dockPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanel.DockBackColor = System.Drawing.SystemColors.Control;
            this.dockPanel.DockTabStatusDocument = false;
            this.dockPanel.DockTabStatusToolWindow = false;
            this.dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.dockPanel.Location = new System.Drawing.Point(0, 0);
            this.dockPanel.Name = "dockPanel";
            this.dockPanel.Size = new System.Drawing.Size(854, 352);
            dockPanelGradient4.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient4.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin2.DockStripGradient = dockPanelGradient4;
            tabGradient8.EndColor = System.Drawing.SystemColors.Control;
            tabGradient8.StartColor = System.Drawing.SystemColors.Control;
            tabGradient8.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin2.TabGradient = tabGradient8;
            dockPanelSkin2.AutoHideStripSkin = autoHideStripSkin2;
            tabGradient9.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient9.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient9.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient2.ActiveTabGradient = tabGradient9;
            dockPanelGradient5.EndColor = System.Drawing.SystemColors.Control;
            dockPanelGradient5.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient2.DockStripGradient = dockPanelGradient5;
            tabGradient10.EndColor = System.Drawing.SystemColors.ControlLight;
            tabGradient10.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient10.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient2.InactiveTabGradient = tabGradient10;
            dockPaneStripSkin2.DocumentGradient = dockPaneStripGradient2;
            tabGradient11.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tabGradient11.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient11.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient11.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient2.ActiveCaptionGradient = tabGradient11;
            tabGradient12.EndColor = System.Drawing.SystemColors.Control;
            tabGradient12.StartColor = System.Drawing.SystemColors.Control;
            tabGradient12.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient2.ActiveTabGradient = tabGradient12;
            dockPanelGradient6.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient6.StartColor = System.Drawing.SystemColors.ControlLight;
            dockPaneStripToolWindowGradient2.DockStripGradient = dockPanelGradient6;
            tabGradient13.EndColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient13.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient13.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient13.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient2.InactiveCaptionGradient = tabGradient13;
            tabGradient14.EndColor = System.Drawing.Color.Transparent;
            tabGradient14.StartColor = System.Drawing.Color.Transparent;
            tabGradient14.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient2.InactiveTabGradient = tabGradient14;
            dockPaneStripSkin2.ToolWindowGradient = dockPaneStripToolWindowGradient2;
            dockPanelSkin2.DockPaneStripSkin = dockPaneStripSkin2;
            this.dockPanel.Skin = dockPanelSkin2;
            this.dockPanel.TabIndex = 4;
            // 
            // menuItem3
            // 
            this.menuItem3.Index = -1;
            this.menuItem3.Text = "-";
            // 
            // toolStripStatusLabelConnectState
            // 
            this.toolStripStatusLabelConnectState.Name = "toolStripStatusLabelConnectState";
            this.toolStripStatusLabelConnectState.Size = new System.Drawing.Size(118, 17);
            this.toolStripStatusLabelConnectState.Text = "toolStripStatusLabel1";
            // 
            // LVHomeEnergyModuleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(854, 564);
            this.Controls.Add(this.dockPanel);
            this.Controls.Add(this.dockPanelMeters);
            this.Controls.Add(this.statusStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu;
            this.MinimumSize = new System.Drawing.Size(16, 415);
            this.Name = "LVHomeEnergyModuleForm";
            this.mHelpProvider.SetShowHelp(this, true);
            this.ShowInTaskbar = false;
            this.Text = "Home Energy";
            this.languageProvider.SetTranslationID(this, "LKEY_120");
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
            this.Load += new System.EventHandler(this.OnLoad);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
    #endregion
}
