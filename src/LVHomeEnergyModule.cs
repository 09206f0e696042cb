using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Windows.Forms;

using RaltaLia;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Instruments.LVHomeEnergy
{
	/// <summary>
	/// The LVHomeEnergyModule class inherits from the LVModule class,	
	/// and does all the work relaying to the module form.
	/// As you can see, most of the methods of this class are empty.
	/// They will be called by the instrument system when needed.
	/// </summary>
	public class LVHomeEnergyModule : LVModule, IInitializable
	{
		// The instance of the module form.
		protected LVHomeEnergyModuleForm moduleForm;
		// parent window ( the_LVDataAcquisitionManager )
		protected IntPtr mParentWindow;

        private IAcqClient acqClient;
        private LVHomeEnergyData homeEnergyData;
        private int module9063Index = -1;

		/// <summary>
		/// Module constructor
		/// </summary>
        public LVHomeEnergyModule(IntPtr hParent, LVHomeEnergySettings settings, int port)
		{
			// Initialize parent handle
			mParentWindow = hParent;

			// Get remoting object
            mAcqFactory = (IFactory)Activator.GetObject(typeof(IFactory), "tcp://localhost:" + port + "/LVDacEmsAcq.rem");
		}

		/// <summary>
		/// The dispose method is called when the instrument module is
		/// terminated. You may use this method to release the resources
		/// occupied by your module. Make sure to call the corresponding
		/// method of your parent class !
		/// </summary>
		public override void Dispose() 
		{
            ((LVAcqClient)acqClient).StopThread();

			// Call the parent's method to cleanup all resources
			base.Dispose();
		}


		/// <summary>
		/// Initializes the module.
		/// This is where you should add your controls to the module's user interface.
		/// </summary>
		/// <returns> 0 if the initialization raised no error; non-0 otherwise.</returns>
		public virtual int Initialize() 
		{
			// The form receives the parent window handle so it can relate to the data acquisition
			// manager window.
			moduleForm = new LVHomeEnergyModuleForm(mParentWindow);
			Controls.Add(moduleForm);
			return 0;
		}

		/// <summary>
		/// This is the method you may use to update your user interface.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="args">Event arguments.</param>
		public virtual void OnSettingsChanged(Object sender, EventArgs args) 
		{
		}

		/// <summary>
		/// Get a serializable object from repository.
		/// </summary>
		/// <param name="homeEnergySerialize">LVHomeEnergy serializable getter</param>
		public void GetSettings(ref LVHomeEnergySerializable homeEnergySerialize, LVHomeEnergySettings settings)
		{
            // assignation of module settings to Serializable object see LVHomeEnergyHelper class
            new LVHomeEnergyHelper(ref homeEnergySerialize, settings);
		}

		/// <summary>
		/// Set a serializable object in repository.
		/// </summary>
		/// <param name="homeEnergyDeserialize">LVHomeEnergy serializable object</param>
        public void SetSettings(LVHomeEnergySerializable homeEnergyDeserialize, LVHomeEnergySettings settings)
		{
            // assignation of Serializable object to module settings see LVHomeEnergyHelper class
            new LVHomeEnergyHelper(homeEnergyDeserialize, settings);
		}

		/// <summary>
		/// You can return a settings panel here, and it will be displayed
		/// to the left of the measurement customization list.
		/// Alternatively, you may return null, in which case no settings
		/// panel will be displayed.
		/// </summary>
        public LVHomeEnergySettingsPanel SettingsPanel
		{
			get 
			{
                return moduleForm.HomeEnergySettingsPanel;
			}
		}

		public override void StartInstrument (Type instrument)
		{
		}

        /// <summary>
        /// Dispose casts acqClient to stop the thread, so this must have run before the module is
        /// disposed or Dispose fails on a null client.
        /// </summary>
        public void StartThreads()
        {
            // On démarre notre thread d'acquisition
            acqClient = new LVAcqClient(new InitializeAcq(InitializeData), new UpdateData(UpdateData));
            ((LVAcqClient) acqClient).ResumeThread();
        }

        /// <summary>
        /// Must be called before StartThreads, since InitializeData reads this index when the
        /// acquisition thread initializes.
        /// </summary>
        public void SetModule9063Index(int index)
        {
            module9063Index = index;
        }

        protected override void InitializeAcq()
        {
        }

        protected IAcqDataProvider InitializeData()
        {
            // The factory comes from the LVHomeEnergy application object, not from the one this
            // module obtained in its constructor.
            LVHomeEnergy app = (LVHomeEnergy) LVApp.GetApp(typeof(LVHomeEnergy));

            IFactory factory = app.AcqFactory;

            // module9063Index must be set through SetModule9063Index before StartThreads;
            // otherwise the provider is created for index -1.
            LVBasicAcqDataProvider provider = (LVBasicAcqDataProvider) factory.CreateMultiInstance(typeof(LVBasicAcqDataProvider), module9063Index, null);
            provider.InitDataReception(typeof(LVHomeEnergyData), module9063Index, 1);

            return provider;
        }

        protected void UpdateData(LVAcqData[] aData)
        {
            // The acquisition thread may deliver null or an empty batch; those calls leave the
            // last stored reading and the form unchanged.
            if (aData == null || aData.Length == 0)
            {
                return;
            }

            // Only the first reading is used; InitializeData asks the provider for one data item
            // per delivery, so later entries are not expected.
            homeEnergyData = (LVHomeEnergyData) aData[0];
            ArrayList results = homeEnergyData.GetAllChannels();

            try
            {
                // Only the first entry of GetAllChannels is read, and it must be a float array;
                // any cast or index failure is caught below and the refresh is skipped.
                float[] allChannels = (float[]) results[0];

                ((LVHomeEnergyModuleForm) ModuleForm).UpdateData(allChannels);

            }
            catch (Exception)
            {
                // Any error while refreshing the form is traced and swallowed so the acquisition
                // thread keeps running.
                Trace.Write("Erreur dans le refresh des données");
            }
        }

        protected override void InitRemotingRelationship(Type[] types, string knownInstrumentName, string channelUri)
        {
        }

        protected override void OnInstrumentClosing(LVInstrumentEventArgs e)
        {
        }

        protected override void OnInstrumentLoaded(LVInstrumentEventArgs e)
        {
        }
	}
}
