// Stand-in for the maker's meter controls (namespace RaltaLia.Windows.Forms): a digital meter whose
// modes and units come from its meter type's function.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
    public enum DisplayState
    {
        Normal = 0,
        Warning,
    }

    public enum DeviceType
    {
        Acquisition = 0,
        Source,
        Digital,
    }

    public enum ButtonTypeEnum
    {
        Mode = 0,
        Start,
        Reset,
    }

    public class MeterEventArgs : EventArgs
    {
        private ButtonTypeEnum buttonType;

        public MeterEventArgs(ButtonTypeEnum buttonType)
        {
            this.buttonType = buttonType;
        }

        public ButtonTypeEnum ButtonType
        {
            get { return this.buttonType; }
        }
    }

    /// <summary>
    /// The units of a mode, by device type.
    /// </summary>
    public abstract class MeterUnits
    {
        private ArrayList units = new ArrayList();
        private ArrayList types = new ArrayList();

        protected void AddUnit(string range, string unit, DeviceType type, bool enabled)
        {
            this.units.Add(unit);
            this.types.Add(type);
        }

        /// <summary>
        /// The unit an acquisition shows.
        /// </summary>
        public string CurrentSingleUnit
        {
            get
            {
                int index = this.types.IndexOf(DeviceType.Acquisition);
                return (string)this.units[index < 0 ? 0 : index];
            }
        }

        public abstract double Convert(double val, int unitFrom, int unitTo);
    }

    /// <summary>
    /// The modes a meter can show, each with its units; one is current.
    /// </summary>
    public abstract class MeterMode
    {
        private ArrayList names = new ArrayList();
        private ArrayList units = new ArrayList();

        public int CurrentModeIndex { get; set; }

        public int Count
        {
            get { return this.names.Count; }
        }

        public MeterUnits CurrentUnits
        {
            get { return (MeterUnits)this.units[this.CurrentModeIndex]; }
        }

        public int GetCurrentModeInt()
        {
            return this.CurrentModeIndex;
        }

        public string GetModeName(int index)
        {
            return (string)this.names[index];
        }

        protected abstract void InitMode();

        protected void AddMode(string name, MeterUnits meterUnits, bool enabled)
        {
            this.names.Add(name);
            this.units.Add(meterUnits);
        }
    }

    /// <summary>
    /// The functions of a meter type, each a key and its modes; one is current.
    /// </summary>
    public class LVMeterFunction
    {
        private ArrayList keys = new ArrayList();
        private ArrayList modes = new ArrayList();

        public int CurrentFunctionIndex { get; set; }

        public string CurrentKey
        {
            get { return (string)this.keys[this.CurrentFunctionIndex]; }
        }

        public MeterMode CurrentMode
        {
            get { return (MeterMode)this.modes[this.CurrentFunctionIndex]; }
        }

        protected void AddFunction(string key, int number, MeterMode mode)
        {
            this.keys.Add(key);
            this.modes.Add(mode);
        }
    }

    public class LVMeterType
    {
        private LVMeterFunction function;

        public LVMeterType(string name, int number, LVMeterFunction function)
        {
            this.function = function;
        }

        public LVMeterFunction Function
        {
            get { return this.function; }
        }
    }

    /// <summary>
    /// A digital meter: name, description, the value in its Precision and the unit of its current
    /// mode, in the warning colour on DisplayState.Warning. A new meter type or mode starts it at 0.
    /// The user picks the mode; an energy meter (function key "W") has a Reset button. Both raise
    /// MeterSettingChanged.
    /// </summary>
    public class Meter : UserControl
    {
        public delegate void MeterSettingChangedHandler(object sender, MeterEventArgs e);

        public struct Range
        {
            public double Min;
            public double Max;
        }

        private const string ENERGY_KEY = "W";
        private ComboBox modeBox = new ComboBox();
        private Button resetButton = new Button();
        private LVMeterType meterType;
        private string description = "";
        private string meterName = "";
        private string precision = "#0.0";
        private double value;
        private DisplayState displayState;
        private bool resettable;

        public event MeterSettingChangedHandler MeterSettingChanged;

        public Meter()
        {
            this.modeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.modeBox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            this.modeBox.SelectedIndexChanged += new EventHandler(this.OnModeSelected);
            this.resetButton.Text = "Reset";
            this.resetButton.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.resetButton.Click += new EventHandler(this.OnReset);
            this.Controls.Add(this.modeBox);
            this.Controls.Add(this.resetButton);
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            this.LayoutButtons();
        }

        public bool Active { get; set; }

        public Range AnalogRange { get; set; }

        public bool Clipping { get; set; }

        public double DigitalValMax { get; set; }

        public double DigitalValMin { get; set; }

        public DeviceType DisplayType { get; set; }

        public bool IsEditable { get; set; }

        public bool IsMeteringEms { get; set; }

        public string MeterFunction { get; set; }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; this.Invalidate(); }
        }

        public string MeterName
        {
            get { return this.meterName; }
            set { this.meterName = value; this.Invalidate(); }
        }

        public string Precision
        {
            get { return this.precision; }
            set { this.precision = value; this.Invalidate(); }
        }

        public double Value
        {
            get { return this.value; }
            set { this.value = value; this.Invalidate(); }
        }

        public DisplayState DisplayState
        {
            get { return this.displayState; }
            set { this.displayState = value; this.Invalidate(); }
        }

        public LVMeterType MeterType
        {
            get { return this.meterType; }
            set { this.meterType = value; this.value = 0; this.UpdateMode(); }
        }

        /// <summary>
        /// The modes of the meter type's current function; null without a meter type.
        /// </summary>
        public MeterMode Modes
        {
            get { return this.meterType == null ? null : this.meterType.Function.CurrentMode; }
        }

        /// <summary>
        /// Shows the modes and the current one again.
        /// </summary>
        public void UpdateMode()
        {
            MeterMode modes = this.Modes;
            this.modeBox.SelectedIndexChanged -= new EventHandler(this.OnModeSelected);
            this.modeBox.Items.Clear();
            for (int i = 0; modes != null && i < modes.Count; i++)
            {
                this.modeBox.Items.Add(modes.GetModeName(i));
            }
            if (modes != null && modes.CurrentModeIndex < modes.Count)
            {
                this.modeBox.SelectedIndex = modes.CurrentModeIndex;
            }
            this.modeBox.Enabled = modes != null && modes.Count > 1;
            this.modeBox.SelectedIndexChanged += new EventHandler(this.OnModeSelected);
            this.resettable = this.meterType != null && this.meterType.Function.CurrentKey == ENERGY_KEY;
            this.resetButton.Visible = this.resettable;
            this.LayoutButtons();
            this.Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.LayoutButtons();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle area = this.ClientRectangle;
            bool warning = this.displayState == DisplayState.Warning;
            string unit = "";
            MeterMode modes = this.Modes;
            if (modes != null && modes.CurrentModeIndex < modes.Count)
            {
                unit = modes.CurrentUnits.CurrentSingleUnit;
            }
            using (Brush back = new SolidBrush(warning ? Color.Orange : Color.Black))
            using (Brush digits = new SolidBrush(warning ? Color.Black : Color.Lime))
            using (Font small = new Font(this.Font.FontFamily, 7.5f))
            using (Font large = new Font(FontFamily.GenericMonospace, 11f, FontStyle.Bold))
            {
                Rectangle display = new Rectangle(3, 30, area.Width - 6, 32);
                g.DrawString(this.meterName + ": " + this.description, small, SystemBrushes.ControlText,
                    new RectangleF(2, 1, area.Width - 4, 28));
                g.FillRectangle(back, display);
                StringFormat right = new StringFormat();
                right.Alignment = StringAlignment.Far;
                right.LineAlignment = StringAlignment.Center;
                g.DrawString(this.value.ToString(this.precision) + " " + unit, large, digits, new RectangleF(display.X, display.Y, display.Width - 6, display.Height), right);
            }
        }

        private void LayoutButtons()
        {
            int top = this.ClientSize.Height - 26;
            int width = this.ClientSize.Width - 6;
            if (this.resettable)
            {
                this.resetButton.SetBounds(this.ClientSize.Width - 51, top - 1, 48, 23);
                width -= 51;
            }
            this.modeBox.SetBounds(3, top, width, 21);
        }

        private void OnModeSelected(object sender, EventArgs e)
        {
            MeterMode modes = this.Modes;
            if (modes != null && this.modeBox.SelectedIndex >= 0)
            {
                modes.CurrentModeIndex = this.modeBox.SelectedIndex;
                this.value = 0;
                this.Invalidate();
                this.RaiseMeterSettingChanged(ButtonTypeEnum.Mode);
            }
        }

        private void OnReset(object sender, EventArgs e)
        {
            this.RaiseMeterSettingChanged(ButtonTypeEnum.Reset);
        }

        private void RaiseMeterSettingChanged(ButtonTypeEnum buttonType)
        {
            if (this.MeterSettingChanged != null)
            {
                this.MeterSettingChanged(this, new MeterEventArgs(buttonType));
            }
        }
    }
}
