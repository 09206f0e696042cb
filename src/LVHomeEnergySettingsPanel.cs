/*
 * Provides a dockable window that hosts a property grid bound to a Setting object. InitGrid
 * subscribes to the setting's refresh notifications, translates it, binds it and redraws the grid.
 * A mouse wheel over the form or the grid steps the selected property through its step converter.
 * Closing the window only hides it, and a translation updates the tab title with the serial
 * number.
 */
using System;
using WeifenLuo.WinFormsUI.Docking;
using RaltaLia.Settings;
using LVThread = RaltaLia.Windows.Forms.LVThreadSafe;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Instruments.LVHomeEnergy
{
    /// <summary>
    /// Summary description for LVHomeEnergySettingsPanel.
    /// </summary>
    public partial class LVHomeEnergySettingsPanel : DockContent
    {
        #region Constants ###########################################################

        #endregion
        #region Fields & Constructors ###############################################

        protected string strRes = "";
        protected string strKey = "";

        /// <summary>
        /// Chaining to this() builds the grid before the title is set. The title comes from
        /// resources only when both the resource name and the key are non-empty; otherwise the
        /// designer text is kept.
        /// </summary>
        public LVHomeEnergySettingsPanel(System.Reflection.Assembly assembly, string resources, string key) : this()
        {
            strRes = resources;
            strKey = key;

            if ((strRes != "") && (strKey != ""))
            {
                Text = RaltaLia.Settings.Setting.GetText(assembly, strRes, strKey);
            }
        }

        /// <summary>
        /// Required designer constructor.
        /// </summary>
        public LVHomeEnergySettingsPanel()
        {
            InitializeComponent();

            MouseWheel += new System.Windows.Forms.MouseEventHandler(OnMouseWheel);
            // The grid raises its own wheel events when it has focus, so both sources feed the
            // same handler.
            this.propertyGrid.MouseWheel += new System.Windows.Forms.MouseEventHandler(OnMouseWheel);
        }
        #endregion
        #region Public Methods ######################################################
        /// <summary>
        /// Each call adds another handler, so calling it twice on the same setting makes every
        /// notification refresh the grid twice.
        /// </summary>
        public void InitGrid(RaltaLia.Settings.Setting setting)
        {
            // Traduit le Setting et recupere sur les modifications de proprietes
            setting.RefreshNotification += new EventHandler(OnRefreshNotification);
            setting.Translate();

            // Rafraichit le grid
            propertyGrid.SelectedObject = setting;
            RefreshGrid();
        }
        
        public void SetSerialNumber(string value)
        { 
            // The new value only appears in the tab title at the next OnTranslate.
            serialNumber = value; 
        }

        public override void OnTranslate(object paramSender, EventArgs paramEvent)
        {
            base.OnTranslate(paramSender, paramEvent);

            // Based title
            TabText = RaltaLia.Instruments.LVHomeEnergy.Resources.Translation.Strings.LKEY_126 + " - " + serialNumber;

            // Traduit le Gui actif
            Translate();

            // Traduit le Setting pour mettre a jour les DisplayName
            if (Settings != null)
            {
                Settings.UpdateDisplayName();
            }
        }

        public void Translate()
        {
            // Translate Gui
            if ((strRes != "") && (strKey != ""))
            {
                // This uses the panel's own assembly, not the one given to the resource
                // constructor.
                Text = RaltaLia.Settings.Setting.GetText(this.GetType().Assembly, strRes, strKey);
            }

            // Update grid
            if (propertyGrid.SelectedObject is RaltaLia.Settings.Setting)
            {
                ((RaltaLia.Settings.Setting)propertyGrid.SelectedObject).Translate();
            }
        }

        public void RefreshGrid()
        {
            LVThread.Refresh(propertyGrid);
        }

        #endregion
        #region Public Specialized Properties #######################################

        public LVHomeEnergySettings Settings
        {
            get
            {
                // The cast throws if the main form is of another type, and a null main form gives
                // a null result.
                LVHomeEnergyModuleForm mainForm = (LVHomeEnergyModuleForm)LVHomeEnergy.GetApp().MainForm;
                if (mainForm != null)
                {
                    return mainForm.SettingsHomeEnergy;
                }
                return null;
            }
        }
        #endregion
        #region Events ##############################################################


        private void OnClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Cache la fenetre plutot que de la detruire
            Hide();
            // Cancelling keeps the panel and its state alive, so it can be shown again.
            e.Cancel = true;
        }

        private void OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int delta = 0;
            int x = 0;
            int y = 0;
            bool logarithmic = false;

            if ((!IsDisposed) && (this.propertyGrid.SelectedObject != null))
            {
                if ((propertyGrid.SelectedGridItem.PropertyDescriptor != null) &&
                    (typeof(RaltaLia.Settings.Setting).IsInstanceOfType(this.propertyGrid.SelectedObject)))
                {
                    RaltaLia.Settings.SettingModifier _modifier = 
                        ((RaltaLia.Settings.Setting)this.propertyGrid.SelectedObject)[propertyGrid.SelectedGridItem.PropertyDescriptor.Name];
                    if (_modifier.TypeConverter.GetInterface("IStepConverter") != null)
                    {
                        // One wheel notch is 120, so a Delta of 240 steps by 2 and anything under
                        // 120 gives 0.
                        delta = e.Delta / 120;
                        x = e.X;
                        y = e.Y;

                        if (!_modifier.ReadOnly)
                        {
                            // The equality test is true only when Control is the sole modifier, so
                            // Ctrl+Shift gives a linear step.
                            logarithmic = (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control);
                            ((RaltaLia.Settings.IStepConverter)_modifier.Converter).MouseWheel(delta, x, y, logarithmic, _modifier);
                            // The grid is redrawn so it shows the value the converter just
                            // changed.
                            this.RefreshGrid();
                        }
                    }
                }
            }
        }

        private void OnRefreshNotification(object sender, EventArgs e)
        {
            this.RefreshGrid();
        }


        /// <summary>
        /// Cas particulier : Forcer le splitter a cette position
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            // The splitter is set on Shown, after layout, to a fixed position of 200.
            this.propertyGrid.SetSpitterTo(200);
        }
        #endregion
    }
}
