/*
 * Shows a docked, zoomable and draggable wiring diagram for the currently selected home energy
 * function. UpdateDiagram reads the function type and the tracker type from the main form's
 * settings and combines them with the AC network passed to SetACNetwork. From these it picks a
 * diagram image and a localized title. A change to either setting redraws the diagram, and a
 * function type change also resets the zoom. The zoom buttons, the mouse wheel and left-button
 * dragging each compute a proposed picture rectangle and pass it to ValidateImagePosition, which
 * keeps the picture covering the area inside the margins.
 */
using System;
using RaltaLia.LVDacEms.LVEmsCommon;
using LVEmsHomeEnergy = RaltaLia.LVDacEms.LVEmsCommon.LVEmsHomeEnergy;
using System.Windows.Forms;
using RaltaLia.Settings;
using RaltaLia.Windows.GuiComponents;
using RaltaLia.Localization.WindowsForm;
using System.Drawing;
using RaltaLia.Instruments.LVHomeEnergy.Resources.Translation;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Instruments.LVHomeEnergy
{
    public partial class LVHomeEnergyDiagramPanel : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        private delegate void OnSettingsChangedThreadSafe(object obj, SettingEventArgs args);
        private LVHomeEnergySettings settings;
        /// <summary>
        /// The picture must cover the rectangle left inside these margins; ValidateImagePosition
        /// and the reset on a function type change both rely on them.
        /// </summary>
        private const int MARGIN_LEFT = 12;     // real committed margins
        private const int MARGIN_TOP = 33;
        private const int MARGIN_RIGHT = 28;
        private const int MARGIN_BOTTOM = 63;
        /// <summary>
        /// Set only by SetACNetwork; until that is called it holds the enum's default value.
        /// </summary>
        private LVEmsGlobal.ACNetwork acNetwork;
        
        public LVHomeEnergyDiagramPanel()
        {
			InitializeComponent();
        }

		public Image Diagram
		{
			get { return pictureDiagram.Image; }
			set { pictureDiagram.Image = value; }
		}
        public Button ShowConnectionsButton
        {
            get { return buttonShowConnections; }
        }
        public void SetACNetwork(LVEmsGlobal.ACNetwork network)
        {
            acNetwork = network;
            UpdateDiagram();
        }

        /// <summary>
        /// Reads the settings afresh from the main form instead of the field filled in OnLoad, so
        /// it can run before the panel has loaded. Does nothing when no application instance
        /// exists, and leaves the image and title unchanged for any function type not handled
        /// below.
        /// </summary>
        public void UpdateDiagram()
        {
            if (LVHomeEnergy.GetApp() != null)
            {
                LVHomeEnergySettings settings = ((LVHomeEnergyModuleForm)(
                    LVHomeEnergy.GetApp().MainForm)).
                    SettingsHomeEnergy;
                LVEmsHomeEnergy.MPPTrackerEnum mptType =
                    (LVEmsHomeEnergy.MPPTrackerEnum)settings["MPPTrackerType"].Value;
                Type stringsType = typeof(Strings);
                LVThreadSafe.SetPropertyFromResKey(buttonShowConnections, stringsType,
                    "ShowConnections", "Text");
                switch ((LVEmsHomeEnergy.FunctionType)settings["HomeEnergyType"].Value)
                {
                    case LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                        // The stand-alone inverter uses the same diagram for the 120 V 60 Hz and
                        // 100 V 50 Hz networks; every other network gets the _50 variant.
                        if (acNetwork == LVEmsGlobal.ACNetwork.Net_120V_60Hz ||
                            acNetwork == LVEmsGlobal.ACNetwork.Net_100V_50Hz)
                        {
                            this.Diagram =
                                     Images.Single_Phase_Stand_Alone_Inverter;
                        }
                        else
                        {
                            this.Diagram =
                                     Images.Single_Phase_Stand_Alone_Inverter_50;
                        }
                        LVThreadSafe.SetPropertyFromResKey(labelBigTitle, stringsType,
                            "TitleStandAloneInverter", "Text");
                        return;
                    case LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                        // Here and in both tracker cases only the 120 V 60 Hz network selects the
                        // first diagram, and every other network selects the 220 variant.
                        if (acNetwork == LVEmsGlobal.ACNetwork.Net_120V_60Hz)
                        {
                            this.Diagram =
                                Images.Single_Phase_Grid_Tied_Inverter;
                        }
                        else
                        {
                            this.Diagram =
                                Images.Single_Phase_Grid_Tied_Inverter_220;
                        }
                        LVThreadSafe.SetPropertyFromResKey(labelBigTitle, stringsType,
                            "TitleGridTiedInverter", "Text");
                        return;
                    case LVEmsHomeEnergy.FunctionType.MPPTLowFrequency:
                        if (acNetwork == LVEmsGlobal.ACNetwork.Net_120V_60Hz)
                        {
                            // A constant-current tracker setting shows the tracker-off diagram,
                            // and any other tracker type shows the tracker-on one.
                            if (mptType == LVEmsHomeEnergy.MPPTrackerEnum.CurrentConstant)
                            {
                                this.Diagram =
                                Images.Solar_Power_Inverter_LF_MPP_Off;
                            }
                            else
                            {
                                this.Diagram =
                                Images.Solar_Power_Inverter_LF_MPP_On;
                            }
                        }
                        else
                        {
                            if (mptType == LVEmsHomeEnergy.MPPTrackerEnum.CurrentConstant)
                            {
                                this.Diagram =
                                Images.Solar_Power_Inverter_LF_220_MPP_Off;
                            }
                            else
                            {
                                this.Diagram =
                                Images.Solar_Power_Inverter_LF_220_MPP_On;
                            }
                        }
                       LVThreadSafe.SetPropertyFromResKey(labelBigTitle, stringsType,
                            "TitleSolarPowerInverterLF", "Text");
                        return;
                    case LVEmsHomeEnergy.FunctionType.MPPTHighFrequency:
                        if (acNetwork == LVEmsGlobal.ACNetwork.Net_120V_60Hz)
                        {
                            this.Diagram =
                            Images.Solar_Wind_Power_Inverter_HF;
                       }
                        else
                        {
                            this.Diagram =
                            Images.Solar_Wind_Power_Inverter_HF_220;
                       }
                        LVThreadSafe.SetPropertyFromResKey(labelBigTitle, stringsType,
                            "TitleSolarWindPowerInverterHF", "Text");
                        return;
                }        
            }
        }
        /// <summary>
        /// UpdateDiagram refreshes the title in the new language, and the button text is set here
        /// as well.
        /// </summary>
        public override void OnTranslate(object paramSender, EventArgs paramEvent)
        {
            Type stringsType = typeof(Strings);
            UpdateDiagram();
            LVThreadSafe.SetPropertyFromResKey(buttonShowConnections, stringsType,
                "ShowConnections", "Text");
            base.OnTranslate(paramSender, paramEvent);
        }

        /// <summary>
        /// Grows the picture by 10 pixels in each dimension and moves it 5 up and 5 left, so it
        /// grows around its centre before clamping.
        /// </summary>
        public void ZoomIn()
        {
            int l = pictureDiagram.Left;
            int t = pictureDiagram.Top;
            int w2 = pictureDiagram.Width + 10;
            int h2 = pictureDiagram.Height + 10;
            ValidateImagePosition(l - 5, t - 5, w2, h2);
        }
        public void ZoomOut()
        {
            int l = pictureDiagram.Left;
            int t = pictureDiagram.Top;
            int w2 = pictureDiagram.Width - 10;
            int h2 = pictureDiagram.Height - 10;
            ValidateImagePosition(l + 5, t + 5, w2, h2);
        }

        /// <summary>
        /// Shows the connections form owned by the module form.
        /// </summary>
        private void OnButtonShowConnections(object sender, EventArgs e)
        {
            LVHomeEnergyModule module = LVHomeEnergy.GetApp().Module;
            LVHomeEnergyModuleForm moduleForm = (LVHomeEnergyModuleForm)(module.ModuleForm);
            moduleForm.ConnectionsForm.Show();
        }
        /// <summary>
        /// A change to either watched setting redraws the diagram, and a function type change also
        /// puts the picture back at its unzoomed fit between the margins.
        /// </summary>
        private void OnSettingsChanged(object obj, SettingEventArgs args)
        {
            UpdateDiagram();
            switch (args.Setting.Name)
            {
                case "HomeEnergyType":
                    pictureDiagram.Height = this.Height - MARGIN_TOP - MARGIN_BOTTOM;
                    pictureDiagram.Top = MARGIN_TOP;
                    pictureDiagram.Width = this.Width - MARGIN_LEFT - MARGIN_RIGHT;
                    pictureDiagram.Left = MARGIN_LEFT;
                    break;
            }
        }
        /// <summary>
        /// Caches the settings and subscribes to the two settings that decide which diagram is
        /// shown.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            settings = ((LVHomeEnergyModuleForm)(
                LVHomeEnergy.GetApp().MainForm)).
                SettingsHomeEnergy;
            settings["HomeEnergyType"].SettingsChanged +=
              new SettingsHandler(OnSettingsChanged);

            settings["MPPTrackerType"].SettingsChanged +=
             new SettingsHandler(OnSettingsChanged);
        }

        /// <summary>
        /// Zooms around the cursor: width and height both change by the wheel delta, and the left
        /// and top edges move so the point under the cursor stays in place. For example, with Left
        /// 12, Width 511, cursor X 200 and Delta 120, the new width is 631 and Left becomes 200 -
        /// (int)(188 / 511 * 631) = 200 - 232 = -32.
        /// </summary>
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
          int l = pictureDiagram.Left;
          int w = pictureDiagram.Width;
          int t = pictureDiagram.Top;
          int h = pictureDiagram.Height;
          int w2 = pictureDiagram.Width + e.Delta;
          int h2 = pictureDiagram.Height + e.Delta;
          l = e.X - (int)((float)(e.X - l) / w * w2);
          t = e.Y - (int)((float)(e.Y - t) / h * h2);
          ValidateImagePosition( l, t, w2, h2);
        }

        private int mouseDownX;
        private int mouseDownY;

        /// <summary>
        /// Remembers the grab point in picture coordinates.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            mouseDownX = e.X;
            mouseDownY = e.Y;
        }

        /// <summary>
        /// MouseMove coordinates are relative to the picture, which moves with the drag, so the
        /// grab point stays under the cursor without mouseDownX and mouseDownY being updated.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int l = pictureDiagram.Left;
                int t = pictureDiagram.Top;
                l += e.X - mouseDownX;
                t += e.Y - mouseDownY;
                ValidateImagePosition(l, t, pictureDiagram.Width, pictureDiagram.Height);
            }
        }
        /// <summary>
        /// If the proposed size is smaller than the margin area in its limiting dimension, the
        /// picture is reset to exactly fill that area. Otherwise the new size is kept and the
        /// position is clamped so that no gap opens inside the margins. The top edge may not go
        /// below MARGIN_TOP, and the bottom edge may not rise above Height - MARGIN_BOTTOM; the
        /// same applies horizontally.
        /// </summary>
        private void ValidateImagePosition(int l, int t, int w2, int h2)
        {
            double DrawingWidth = 2162;
            double DrawingHeight = 1200;
            // True when the margin area is wider than the 2162 by 1200 reference proportions,
            // which makes height the limiting dimension. For a 551 by 304 panel the area is 511 by
            // 208, a ratio of about 2.46 against 1.80, so any proposed height below 208 triggers
            // the reset.
            bool DrawingProportions = ((double)(this.Width - MARGIN_LEFT - MARGIN_RIGHT) / (this.Height - MARGIN_TOP - MARGIN_BOTTOM)) > (DrawingWidth / DrawingHeight);
            if ((DrawingProportions && (h2 < (this.Height - MARGIN_TOP - MARGIN_BOTTOM))) ||
                (!DrawingProportions && (w2 < (this.Width - MARGIN_LEFT - MARGIN_RIGHT))))
            {
                pictureDiagram.Height = this.Height - MARGIN_TOP - MARGIN_BOTTOM;
                pictureDiagram.Top = MARGIN_TOP;
                pictureDiagram.Width = this.Width - MARGIN_LEFT - MARGIN_RIGHT;
                pictureDiagram.Left = MARGIN_LEFT;
            }
            else
            {
            //Size control
            pictureDiagram.Height = h2;
            //Position top
            if (t > MARGIN_TOP)
            {
                pictureDiagram.Top = MARGIN_TOP;
            }
            else if (t < this.Height - MARGIN_BOTTOM - h2)	// h2 : height2
            {
                pictureDiagram.Top = this.Height - MARGIN_BOTTOM - h2;
            }
            else
            {
                pictureDiagram.Top = t;
            }
            pictureDiagram.Width = w2;
            if (l > MARGIN_LEFT)
            {
                pictureDiagram.Left = MARGIN_LEFT;
            }
            else if (l < this.Width - MARGIN_RIGHT - w2)
            {
                pictureDiagram.Left = this.Width - MARGIN_RIGHT - w2;
            }
            else
            {
                pictureDiagram.Left = l;
            }
            }
        }
    }
}
