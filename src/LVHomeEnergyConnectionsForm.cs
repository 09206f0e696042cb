/*
 * Shows the home energy connections diagram and keeps its picture matched to the selected home
 * energy function type and the AC network. The constructor takes the shared settings object from
 * the module's main form and subscribes to changes of the HomeEnergyType setting. That event, each
 * translation pass and SetACNetwork all lead into SelectImageFromHomeEnergyType, which picks one
 * of two images for each function type. Closing the window only hides it, so the same instance
 * stays alive to be shown again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using RaltaLia.Localization;
using RaltaLia.LVDacEms.LVEmsCommon;
using LVEmsHomeEnergy = RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;
using RaltaLia.Windows.Forms;
using RaltaLia.Settings;

namespace RaltaLia.Instruments.LVHomeEnergy
{
    /// <summary>
    /// Connections diagram form of the home energy module.
    /// </summary>
    public class LVHomeEnergyConnectionsForm : LVConnectionsForm
    {
        #region Variables
        /// <summary>
        /// Shared with the module main form and read on every image choice, so it must be assigned
        /// before any selection runs, which the constructor does.
        /// </summary>
        private LVHomeEnergySettings settings;

        /// <summary>
        /// Holds the enum's default value until SetACNetwork is called; any value other than
        /// Net_120V_60Hz selects the alternate image of each function type.
        /// </summary>
        private LVEmsGlobal.ACNetwork acNetwork;
        #endregion


        #region Constructor
        /// <summary>
		/// LVConnectionForm constructor
		/// </summary>
		public LVHomeEnergyConnectionsForm()
        {
            InitializeComponent();
            
			// Starting image, shown before any setting or network has been applied.
			PictureDiagram.Image = Resources.Translation.Images.Single_Phase_Stand_Alone_Inverter_Facade;

            //Get settings
            settings = ((LVHomeEnergyModuleForm)LVHomeEnergy.GetApp().MainForm).SettingsHomeEnergy;
            // The handler stays attached for the form's lifetime; without it, a change of function
            // type would leave a stale diagram until the next translation or network change.
            settings["HomeEnergyType"].SettingsChanged += new SettingsHandler(OnSettingsChanged);            
        }
        #endregion


        #region Overridden methods
        public override void OnTranslate(Object paramSender, EventArgs paramEvent)
        {
            LVThreadSafe.SetPropertyFromResKey(this,
                typeof(Resources.Translation.Strings), "FormConnections",
                "Text", null);
            
            // Reselects the picture on each translation pass, before the base class does its own
            // handling.
            SelectImageFromHomeEnergyType();

            base.OnTranslate(paramSender, paramEvent);
        }
        #endregion


        #region public methods
        /// <summary>
        /// This method changes the diagram image depending on the 
        /// network type.
        /// </summary>
        /// <param name="network">The network in use</param>
        public void SetACNetwork(LVEmsGlobal.ACNetwork network)
        {
            acNetwork = network;
            SelectImageFromHomeEnergyType();
        }
#endregion


        #region Protected Methods
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancelling and hiding keeps the form and its settings subscription alive; otherwise
            // the closed form would be disposed while still subscribed.
            e.Cancel = true;
            this.Hide();
        }
#endregion


        #region Private methods
        private void OnSettingsChanged(object obj, SettingEventArgs args)
        {
            switch (args.Setting.Name)
            {
                case "HomeEnergyType":
                    SelectImageFromHomeEnergyType();
                    break;
            }
        }


        private void SelectImageFromHomeEnergyType()
        {
            // Example: GridTiedInverter with a network other than Net_120V_60Hz shows the 220
            // grid-tied image; a function type outside these four cases leaves Picture unchanged.
            switch ((LVEmsHomeEnergy.FunctionType)settings["HomeEnergyType"].Value)
            {
                case LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                    if (acNetwork == LVEmsGlobal.ACNetwork.Net_120V_60Hz)
                        Picture = Resources.Translation.Images.Single_Phase_Stand_Alone_Inverter_Facade;
                    else
                        Picture = Resources.Translation.Images.Single_Phase_Stand_Alone_Inverter_50_Facade;


                    break;

                case LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    if (acNetwork == LVEmsGlobal.ACNetwork.Net_120V_60Hz)
                        Picture = Resources.Translation.Images.Single_Phase_Grid_Tied_Inverter_Facade;
                    else
                        Picture = Resources.Translation.Images.Single_Phase_Grid_Tied_Inverter_220_Facade;
                    break;

                case LVEmsHomeEnergy.FunctionType.MPPTLowFrequency:
                    if (acNetwork == LVEmsGlobal.ACNetwork.Net_120V_60Hz)
                        Picture = Resources.Translation.Images.Solar_Power_Inverter_LF_Facade;
                    else
                        Picture = Resources.Translation.Images.Solar_Power_Inverter_LF_220_Facade;
                    break;

                case LVEmsHomeEnergy.FunctionType.MPPTHighFrequency:
                    if (acNetwork == LVEmsGlobal.ACNetwork.Net_120V_60Hz)
                        Picture = Resources.Translation.Images.Solar_Wind_Power_Inverter_HF_Facade;
                    else
                        Picture = Resources.Translation.Images.Solar_Wind_Power_Inverter_HF_220_Facade;
                    break;
            }
        }
#endregion


        #region Dispose Functions
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are freed only when called through Dispose, not from a finalizer.
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion


		#region Component designer generated code
		private IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			
			// 
			// LVHomeEnergyConnectionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 340);
			this.mHelpProvider.SetShowHelp(this, true);
			this.Name = "LVHomeEnergyConnectionsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "LVHomeEnergyConnectionsForm";
			this.TopMost = true;
				
			this.ResumeLayout(false);
			
		}
		#endregion

        
    }
}
