using System;
using System.Windows.Forms;
using System.Collections;

using RaltaLia.Localization;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.Windows.Forms;


namespace RaltaLia.Instruments.LVHomeEnergy
{
    /// <summary>
    /// This class provide proxy for the accessibility between your module form and
    /// the application framework. This class must redefine the virtual methods to
    /// implements methods which are going to use it in your module form.
    /// </summary>
    class LVHomeEnergyFormProxy : LVAppFormProxy
    {
        #region Constructors
        /// <summary>
        /// The constructor of this class
        /// This initialise the attribute to the given value.
        /// </summary>
        /// <param name="f">The form of your module</param>
        public LVHomeEnergyFormProxy(Form f)
            : base(f)
        {
        }
#endregion

        #region Virtual Methods
        /// <summary>
        /// This method will tries to close the form.
        /// </summary>
        public override void Close()
        {
            ((LVHomeEnergyModuleForm)mInstrumentMainForm).releaseParent();
            // The parent is released before the form is closed, and that order is kept. This call
            // does not check InvokeRequired, so it runs on the caller's thread.
            mInstrumentMainForm.Close();
        }

        /// <summary>
        /// This method will tries to set a language in thread-safe mode.
        /// </summary>
        /// <param name="language">The language to set</param>
        public override void SetLanguage(string language)
        {
            //If the main form is from another thread
            if (mInstrumentMainForm.InvokeRequired)
                mInstrumentMainForm.Invoke(new SetLanguageGoodThread(SetLanguage), new object[] { language });
            else
            {
                // While the instrument is closing, a language request is dropped: it is neither
                // applied nor stored in the application settings.
                if (!mInstrumentIsClosing)
                {
                    //Tries to change the current language
                    LVLanguage.SetLanguage(language);

                    //Sets settings
                    LVHomeEnergy.GetApp().Settings[(int)LVHomeEnergy.Setting.Language].Value = language;
                }
            }
        }

        /// <summary>
        /// This method tries to get the table settings for the module in thread-safe mode.
        /// </summary>
        /// <param name="instrument">The instrument of the module</param>
        /// <param name="instrumentName">The name of the instrument of the module</param>
        /// <param name="setting">The settings returned</param>
        public override void GetTableSetting(ref string instrument, ref string instrumentName, ref ArrayList setting)
        {
            //If the main form is from another thread
            if (mInstrumentMainForm.InvokeRequired)
            {
                // Invoke hands the arguments over in this array, and the ref parameters of the
                // marshalled call are written back into the same slots, so the results must be
                // read from the array afterwards rather than from the locals.
                object[] objs = new object[3];
                objs[0] = instrument;
                objs[1] = instrumentName;
                objs[2] = setting;

                //Calls the concerned method
                mInstrumentMainForm.Invoke(new GetTableSettingThreadSafe(GetTableSetting), objs);

                //Gets out parameters
                instrument = (string)objs[0];
                // The casts assume the UI-thread call left a string in each of the first two slots
                // and an ArrayList in the last one; a null value passes through these casts
                // unchanged.
                instrumentName = (string)objs[1];
                setting = (ArrayList)objs[2];
            }
            else
            {
                ((LVHomeEnergyModuleForm)mInstrumentMainForm).GetTableSetting(ref instrument, ref instrumentName, ref setting);
            }
        }

        /// <summary>
        /// This method tries to get the module data in thread-safe mode.
        /// </summary>
        /// <param name="data">The result of the data setting</param>
        public override void GetTableData(ref ArrayList data)
        {
            //If the main form is from another thread
            if (mInstrumentMainForm.InvokeRequired)
            {
                // This uses the same array round trip as GetTableSetting: the ref result comes
                // back only through objs[0].
                object[] objs = new object[1];
                objs[0] = data;

                //Calls the concerned method
                mInstrumentMainForm.Invoke(new GetTableDataThreadSafe(GetTableData), objs);

                //Gets out parameters
                data = (ArrayList)objs[0];
            }
            else
            {
                ((LVHomeEnergyModuleForm)mInstrumentMainForm).GetTableData(ref data);
            }
        }

        /// <summary>
        /// This method returns module settings. This method is used by
        /// saveworkspace method. If you need to save your module settings
        /// in the station, you have to return settings here.
        /// </summary>
        /// <returns>The settings of the form</returns>
        public override IEmsSerializable GetSettings()
        {
            LVHomeEnergyModule homeEnergy = LVHomeEnergy.GetApp().Module;
            LVHomeEnergySerializable homeEnergySer = new LVHomeEnergySerializable();

            // The values come from the form's settings object; the module copies them into a new
            // serializable for the workspace save.
            LVHomeEnergySettings settings = ((LVHomeEnergyModuleForm)mInstrumentMainForm).SettingsHomeEnergy;

            // homeEnergySer is passed by ref, so the module may replace the instance; whatever it
            // holds afterwards is what gets returned.
            homeEnergy.GetSettings(ref homeEnergySer, settings);

            return homeEnergySer;
        }

        /// <summary>
        /// This method is used to set the module settings. This method
        /// is used by OpenWorkspace method.
        /// </summary>
        /// <param name="homeEnergyDeserialize">The settings</param>
        public override void SetSettings(IEmsSerializable homeEnergyDeserialize, string daiVersion)
        {
            LVHomeEnergyModule homeEnergy = LVHomeEnergy.GetApp().Module;

            LVHomeEnergySettings settings = ((LVHomeEnergyModuleForm)mInstrumentMainForm).SettingsHomeEnergy;
            // The cast throws if the workspace holds a different IEmsSerializable type. daiVersion
            // is not used here.
            homeEnergy.SetSettings((LVHomeEnergySerializable)homeEnergyDeserialize, settings);
        }


        public override void AvailablePackages(int[] packages9063, int packages8960)
        {
            // When called from a worker thread, this re-enters itself on the form's thread, so the
            // form method only ever runs on the UI thread.
            if (mInstrumentMainForm.InvokeRequired)
                mInstrumentMainForm.Invoke(new AvailablePackagesThreadSafe(AvailablePackages), new Object[] { packages9063, packages8960 });
            else
                ((LVHomeEnergyModuleForm)mInstrumentMainForm).AvailablePackages(packages9063, packages8960);
        }


        /// <summary>
        /// Unlike the methods above, this and the following forwarders do not marshal to the UI
        /// thread; they run on whatever thread the host calls from.
        /// </summary>
        public override void StopHomeEnergy()
        {
            ((LVHomeEnergyModuleForm)mInstrumentMainForm).StopHomeEnergy();
        }


        public override void ReconnectHomeEnergy()
        {
            ((LVHomeEnergyModuleForm)mInstrumentMainForm).ReconnectHomeEnergy();
        }


        public override void SetACNetwork(LVEmsGlobal.ACNetwork network)
        {
            ((LVHomeEnergyModuleForm)mInstrumentMainForm).SetACNetwork(network);
        }


        /// <summary>
        /// The module index is passed to the form's settings object unchanged, with no range check
        /// here.
        /// </summary>
        public override void SetDAIOpened(Int32 moduleIndex)
        {
            ((LVHomeEnergyModuleForm)mInstrumentMainForm).SettingsHomeEnergy.SetDAIOpened(moduleIndex);
        }


        public override void SetDAIClosed()
        {
            ((LVHomeEnergyModuleForm)mInstrumentMainForm).SettingsHomeEnergy.SetDAIClosed();
        }


        public override void SetConnectionState(String serialNumber, LVEmsGlobal.ConnectionState state)
        {
            ((LVHomeEnergyModuleForm)mInstrumentMainForm).SetConnectionState(serialNumber, state);
        }


        /// <summary>
        /// The state is read on the caller's thread, without going through Invoke.
        /// </summary>
        public override LVEmsGlobal.ConnectionState GetConnectionState()
        {
            return ((LVHomeEnergyModuleForm)mInstrumentMainForm).GetConnectionState();
        }
#endregion
    }
}
