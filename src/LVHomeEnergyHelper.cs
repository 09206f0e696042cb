/*
 * Copies the inverter module's settings to and from a serializable object, together with the main
 * form's position and size. The first constructor fills the object from the settings, and the
 * second fills the settings from the object. Restoring has to touch the form, so when it is called
 * off the UI thread it re-queues itself onto that thread with BeginInvoke. Once on the UI thread,
 * it applies the window geometry first and then writes every setting while holding a lock on the
 * settings instance. Saving reads the form's location and size and each setting by its string key,
 * with no thread check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Settings;
using RaltaLia.LVDacEms.LVEmsCommon;

using RaltaLia.Instruments.LVHomeEnergy;

namespace RaltaLia.Instruments.LVHomeEnergy
{
    //=========================================================
    // Helper class to serialize / de-serialize the settings
    //---------------------------------------------------------
    // One Helper is declared per Module, by its ModuleInfo. 
    // It is used to serialize / de-serialize the Settings
    // and to update the GUI Controllers with the de-serialized 
    //  values.
    //=========================================================
    public class LVHomeEnergyHelper
    {
        //=========================================================
        // Constructors
        //=========================================================
        public LVHomeEnergyHelper(
            ref LVDacEms.LVEmsCommon.LVHomeEnergySerializable homeEnergySerialize,
            LVHomeEnergySettings settings)
        {
            // Save direction: because the object is passed by ref, the fields assigned here reach
            // the caller even if the serializable type is a value type.
            AssignSettingsToValues(settings, ref homeEnergySerialize);
        }

        /// <summary>
        /// Restore direction: if this runs off the UI thread, the settings are applied later by the
        /// queued call, so they may not be set yet when the constructor returns.
        /// </summary>
        public LVHomeEnergyHelper(
            LVDacEms.LVEmsCommon.LVHomeEnergySerializable homeEnergyDeserialize,
            LVHomeEnergySettings settings)
        {
            AssignValuesToSettings(settings, homeEnergyDeserialize);
        }

        //=========================================================
        // PUBLIC METHODS
        //=========================================================
        //----------------------------------------------------------
        // AssignValuesToSettings
        //      Assign each value of a De-serializable object (type
        //      Serializable) to settings of the correct type.
        //
        //      To be called with Application in ApplicationSettings Mode
        //----------------------------------------------------------
        //delegate to use @BeginInvoke@.
        private delegate void MethodInvoker_AssignValuesToSettings(
            LVHomeEnergySettings settings,
            LVDacEms.LVEmsCommon.LVHomeEnergySerializable homeEnergyDeserialize);

        /// <summary>
        /// On the UI thread the work runs synchronously; from any other thread the call returns at
        /// once and the same method runs again later on the UI thread.
        /// </summary>
        public void AssignValuesToSettings(LVHomeEnergySettings settings,
            LVDacEms.LVEmsCommon.LVHomeEnergySerializable homeEnergyDeserialize)
        {
            // InvokeRequired is true when the caller's thread is not the one that created the main
            // form, and form properties must not be set from such a thread.
            if(LVHomeEnergy.GetApp().MainForm.InvokeRequired)
            {
                //Reinvoke the method asynchronously on the UI thread
                LVHomeEnergyModuleForm mainForm = (LVHomeEnergyModuleForm)LVHomeEnergy.GetApp().MainForm;

                // The queued call re-enters this method on the UI thread, where InvokeRequired is
                // false, so the else branch runs exactly once. The object array must match the
                // delegate's parameter order (settings, then the serializable object).
                mainForm.BeginInvoke(new MethodInvoker_AssignValuesToSettings(AssignValuesToSettings),
                    new
                    object[2]{settings,
                        homeEnergyDeserialize});
                
            }
            else
		    {
			    //Get the main form
			    LVHomeEnergyModuleForm mainForm = (LVHomeEnergyModuleForm)LVHomeEnergy.GetApp().MainForm;

			    //Forms location and size
			    mainForm.Location = homeEnergyDeserialize.WindowLocation;
			    // The window geometry is applied outside the lock, before any setting changes.
			    mainForm.Size = homeEnergyDeserialize.WindowSize;

                // The lock only keeps out other code that locks this same settings instance, so
                // that code cannot see a half-restored set.
                lock (settings)
                {
                    //Settings
                    settings["HomeEnergyType"].Value =
                        (LVDacEms.LVEmsCommon.LVEmsHomeEnergy.FunctionType)homeEnergyDeserialize.HomeEnergyType;

                    // Float fields are cast to Single so that the boxed value is a float, which is
                    // the type the save path unboxes with (Single).
                    settings["DCBusVoltageCmd"].Value =
                        (Single)homeEnergyDeserialize.DCBusVoltageCmd;

                    settings["DCVoltageKp"].Value =
                        (Single)homeEnergyDeserialize.DCVoltageKp;
                    
                    settings["DCVoltageKi"].Value =
                        (Single)homeEnergyDeserialize.DCVoltageKi;

                    // This value has no cast, so the setting holds the field's own type. The save
                    // path unboxes it with (int), which succeeds only if the boxed value is an
                    // int.
                    settings["PeakOutputVoltage"].Value =
                        homeEnergyDeserialize.PeakOutputVoltage;

                    settings["OutputPowerLimit"].Value =
                        (Single)homeEnergyDeserialize.OutputPowerLimit;

                    // An int cast to an enum is not range-checked, so an undefined stored number
                    // such as 7 is kept as-is rather than rejected.
                    settings["OutputFrequency"].Value =
                        (LVHomeEnergySettings.OutputFrequencyEnum)homeEnergyDeserialize.OutputFrequency;

                    // The order of assignments does not matter, because each setting is addressed
                    // by its key. The save path writes MPPTrackerType later than this path reads
                    // it.
                    settings["MPPTrackerType"].Value =
                        (LVDacEms.LVEmsCommon.LVEmsHomeEnergy.MPPTrackerEnum)homeEnergyDeserialize.MPPTrackerType;

                    settings["BatteryMinimumVoltage"].Value =
                        (Single)homeEnergyDeserialize.BatteryMinimumVoltage;
                    
                    settings["ActiveCurrentCommand"].Value =
                        (Single)homeEnergyDeserialize.ActiveCurrentCommand;
                    
                    settings["ReactiveCurrentCommand"].Value =
                        (Single)homeEnergyDeserialize.ReactiveCurrentCommand;

                    settings["Kp"].Value =
                        (Single)homeEnergyDeserialize.Kp;

                    settings["Ki"].Value =
                        (Single)homeEnergyDeserialize.Ki;

                    settings["FFCoeffCosCommand"].Value =
                        (Single)homeEnergyDeserialize.FFCoeffCosCommand;

                    settings["FFCoeffSinCommand"].Value =
                        (Single)homeEnergyDeserialize.FFCoeffSinCommand;

                    // Q1 to Q6 are each converted from a stored int to the QState enum in the same
                    // way.
                    settings["Q1"].Value =
                        (LVDacEms.LVEmsCommon.LVEmsHomeEnergy.QState)homeEnergyDeserialize.Q1;

                    settings["Q2"].Value =
                        (LVDacEms.LVEmsCommon.LVEmsHomeEnergy.QState)homeEnergyDeserialize.Q2;

                    settings["Q3"].Value =
                        (LVDacEms.LVEmsCommon.LVEmsHomeEnergy.QState)homeEnergyDeserialize.Q3;

                    settings["Q4"].Value =
                        (LVDacEms.LVEmsCommon.LVEmsHomeEnergy.QState)homeEnergyDeserialize.Q4;

                    settings["Q5"].Value =
                        (LVDacEms.LVEmsCommon.LVEmsHomeEnergy.QState)homeEnergyDeserialize.Q5;

                    settings["Q6"].Value =
                        (LVDacEms.LVEmsCommon.LVEmsHomeEnergy.QState)homeEnergyDeserialize.Q6;

                    // StartStop is always reset to Stop instead of the saved value, so
                    // a restored session never begins running.
                    settings["StartStop"].Value = 
                        RaltaLia.Settings.StartStopStatus.Stop;

                }
            }
        }

        //----------------------------------------------------------
        // AssignSettingsToValues
        //      Assign each setting (type Setting) to a value of the a
        //      Serializable object (type Serializable).
        //
        //      To be called with Application in ApplicationSettings Mode
        //----------------------------------------------------------
        public void AssignSettingsToValues(
            LVHomeEnergySettings settings,
            ref LVDacEms.LVEmsCommon.LVHomeEnergySerializable homeEnergySerialize)
        {
            //Get the main form
            LVHomeEnergyModuleForm mainForm =
                (LVHomeEnergyModuleForm)LVHomeEnergy.GetApp().MainForm;

            // Each (int) or (Single) here is an unboxing conversion. It throws
            // InvalidCastException unless the boxed value has exactly that type or, for an enum,
            // an int underlying type.
            homeEnergySerialize.HomeEnergyType = 
                (int)settings["HomeEnergyType"].Value;

            // The restore path stores these as Single, so a save that follows a restore unboxes
            // them without error.
            homeEnergySerialize.DCBusVoltageCmd =
                (Single)settings["DCBusVoltageCmd"].Value;
            
            homeEnergySerialize.DCVoltageKp =
                (Single)settings["DCVoltageKp"].Value;

            homeEnergySerialize.DCVoltageKi =
                (Single)settings["DCVoltageKi"].Value;

            // This pairs with the uncast restore of PeakOutputVoltage, and the round trip works
            // only while that field is an int.
            homeEnergySerialize.PeakOutputVoltage =
                (int)settings["PeakOutputVoltage"].Value;

            homeEnergySerialize.OutputPowerLimit =
                (Single)settings["OutputPowerLimit"].Value;

            homeEnergySerialize.OutputFrequency =
                (int)settings["OutputFrequency"].Value;

            homeEnergySerialize.BatteryMinimumVoltage =
                (Single)settings["BatteryMinimumVoltage"].Value;

            homeEnergySerialize.ActiveCurrentCommand =
                (Single)settings["ActiveCurrentCommand"].Value;
            
            homeEnergySerialize.ReactiveCurrentCommand =
                (Single)settings["ReactiveCurrentCommand"].Value;
            
            homeEnergySerialize.Kp =
                (Single)settings["Kp"].Value;
            
            homeEnergySerialize.Ki =
                (Single)settings["Ki"].Value;

            homeEnergySerialize.FFCoeffCosCommand =
                (Single)settings["FFCoeffCosCommand"].Value;

            homeEnergySerialize.FFCoeffSinCommand =
                (Single)settings["FFCoeffSinCommand"].Value;

            // The enum settings for type, frequency, tracker and Q1 to Q6 are stored back as their
            // int values.
            homeEnergySerialize.MPPTrackerType =
                (int)settings["MPPTrackerType"].Value;

            // The six Q values are saved individually, and the restore path casts each one back to
            // QState.
            homeEnergySerialize.Q1 =
                (int)settings["Q1"].Value;
            homeEnergySerialize.Q2 =
                (int)settings["Q2"].Value;
            homeEnergySerialize.Q3 =
                (int)settings["Q3"].Value;
            homeEnergySerialize.Q4 =
                (int)settings["Q4"].Value;
            homeEnergySerialize.Q5 =
                (int)settings["Q5"].Value;
            homeEnergySerialize.Q6 =
                (int)settings["Q6"].Value;

            // StartStop is saved but the restore path ignores it and writes Stop.
            homeEnergySerialize.StartStop =
                (int)settings["StartStop"].Value;

            // The form geometry is captured last, and the restore path applies it to the form
            // before it writes any setting.
            homeEnergySerialize.WindowLocation = mainForm.Location;
            homeEnergySerialize.WindowSize = mainForm.Size;

        }
    }
}
