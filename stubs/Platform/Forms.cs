// Stand-in for the maker's Windows Forms library (namespace RaltaLia.Windows.Forms): the module
// and connections form bases, the form proxy the manager calls, thread-safe helpers, the language
// provider and the plain controls.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using RaltaLia.Localization;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// Base of a module's main window: its menu commands, its help and its translation.
    /// </summary>
    public abstract class LVModuleForm : Form
    {
        protected HelpProvider mHelpProvider = new HelpProvider();

        /// <summary>
        /// Makes the window follow the application language.
        /// </summary>
        protected virtual void Initialize()
        {
            LVLanguage.Follow(this, new EventHandler(this.OnTranslate));
        }

        /// <summary>
        /// Applies the window's translation keys.
        /// </summary>
        public virtual void OnTranslate(object sender, EventArgs e)
        {
            LVLanguage.ApplyTranslationIDs(this);
        }

        protected abstract void OnMenuItemClick(object sender, EventArgs e);

        protected abstract void OnMenuPopUp(object sender, EventArgs e);

        /// <summary>
        /// Translates the window once it is loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.OnTranslate(this, e);
        }

        internal void RaiseMenuItemClick(object sender, EventArgs e)
        {
            this.OnMenuItemClick(sender, e);
        }

        internal void RaiseMenuPopUp(object sender, EventArgs e)
        {
            this.OnMenuPopUp(sender, e);
        }
    }

    /// <summary>
    /// Base of a window that shows the connections diagram of a module.
    /// </summary>
    public class LVConnectionsForm : Form
    {
        protected HelpProvider mHelpProvider = new HelpProvider();
        private PictureBox pictureDiagram = new PictureBox();

        public LVConnectionsForm()
        {
            this.pictureDiagram.Dock = DockStyle.Fill;
            this.pictureDiagram.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureDiagram.BackColor = Color.White;
            this.Controls.Add(this.pictureDiagram);
            LVLanguage.Follow(this, new EventHandler(this.OnTranslate));
        }

        public PictureBox PictureDiagram
        {
            get { return this.pictureDiagram; }
        }

        public Image Picture
        {
            get { return this.pictureDiagram.Image; }
            set { this.pictureDiagram.Image = value; }
        }

        public virtual void OnTranslate(object sender, EventArgs e)
        {
            LVLanguage.ApplyTranslationIDs(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.OnTranslate(this, e);
        }
    }

    /// <summary>
    /// What the manager calls on an instrument's main window, over .NET Remoting.
    /// </summary>
    public abstract class LVAppFormProxy : MarshalByRefObject, IWindowsFormProxy
    {
        protected delegate void SetLanguageGoodThread(string language);

        protected delegate void GetTableSettingThreadSafe(ref string instrument, ref string instrumentName, ref ArrayList setting);

        protected delegate void GetTableDataThreadSafe(ref ArrayList data);

        protected delegate void AvailablePackagesThreadSafe(int[] packages9063, int packages8960);

        protected Form mInstrumentMainForm;

        /// <summary>
        /// Raised once the main window starts closing.
        /// </summary>
        protected bool mInstrumentIsClosing;

        protected LVAppFormProxy(Form mainForm)
        {
            this.mInstrumentMainForm = mainForm;
            this.mInstrumentMainForm.FormClosing += new FormClosingEventHandler(this.OnMainFormClosing);
        }

        public abstract void Close();

        public abstract void SetLanguage(string language);

        public abstract void GetTableSetting(ref string instrument, ref string instrumentName, ref ArrayList setting);

        public abstract void GetTableData(ref ArrayList data);

        public abstract IEmsSerializable GetSettings();

        public abstract void SetSettings(IEmsSerializable settings, string daiVersion);

        public abstract void AvailablePackages(int[] packages9063, int packages8960);

        public abstract void StopHomeEnergy();

        public abstract void ReconnectHomeEnergy();

        public abstract void SetACNetwork(LVEmsGlobal.ACNetwork network);

        public abstract void SetDAIOpened(Int32 moduleIndex);

        public abstract void SetDAIClosed();

        public abstract void SetConnectionState(String serialNumber, LVEmsGlobal.ConnectionState state);

        public abstract LVEmsGlobal.ConnectionState GetConnectionState();

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private void OnMainFormClosing(object sender, FormClosingEventArgs e)
        {
            this.mInstrumentIsClosing = true;
        }
    }

    /// <summary>
    /// Property changes done on the control's own thread.
    /// </summary>
    public class LVThreadSafe
    {
        /// <summary>
        /// Sets the property to the text of the key in the resource class, in the current language;
        /// leaves it as it is when the key is missing.
        /// </summary>
        public static void SetPropertyFromResKey(object target, Type resourceClass, string key, string propertyName, CultureInfo culture = null)
        {
            PropertyInfo managerProperty = resourceClass.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            ResourceManager manager = (ResourceManager)managerProperty.GetValue(null, null);
            string text = manager.GetString(key, culture == null ? LVLanguage.Culture : culture);
            if (text != null)
            {
                SetProperty(target as Control, target, propertyName, text);
            }
        }

        public static void SetText(Control control, string text)
        {
            SetProperty(control, control, "Text", text);
        }

        /// <summary>
        /// Redraws the control; a property grid reads its object again.
        /// </summary>
        public static void Refresh(Control control)
        {
            if (control.IsHandleCreated && control.InvokeRequired)
            {
                control.BeginInvoke(new MethodInvoker(control.Refresh));
            }
            else
            {
                control.Refresh();
            }
        }

        /// <summary>
        /// Sets a property of the target on the owner control's thread.
        /// </summary>
        internal static void SetProperty(Control owner, object target, string propertyName, object value)
        {
            PropertyInfo property = target.GetType().GetProperty(propertyName, value.GetType());
            MethodInvoker set = delegate { property.SetValue(target, value, null); };
            if (owner != null && owner.IsHandleCreated && owner.InvokeRequired)
            {
                owner.Invoke(set);
            }
            else
            {
                set();
            }
        }
    }

    /// <summary>
    /// Holds the translation key of each component of a window.
    /// </summary>
    public class LVLanguagePropertyProvider : Component
    {
        private Hashtable translationIDs = new Hashtable();

        public LVLanguagePropertyProvider(IContainer container)
        {
            container.Add(this);
        }

        public void SetTranslationID(object component, string key)
        {
            this.translationIDs[component] = key;
        }

        internal Hashtable TranslationIDs
        {
            get { return this.translationIDs; }
        }
    }

    /// <summary>
    /// A property grid whose splitter can be placed.
    /// </summary>
    public class LVPropertyGrid : PropertyGrid
    {
        private int splitter = -1;

        /// <summary>
        /// Puts the splitter this many pixels from the left of the grid, now and when the grid is
        /// laid out again.
        /// </summary>
        public void SetSpitterTo(int x)
        {
            this.splitter = x;
            foreach (Control view in this.Controls)
            {
                MethodInfo move = view.GetType().GetMethod("MoveSplitterTo", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                PropertyInfo percent = view.GetType().GetProperty("SplitterPercent", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (move != null)
                {
                    move.Invoke(view, new object[] { x });
                }
                else if (percent != null && view.Width > 0)
                {
                    percent.SetValue(view, Math.Min(0.9, (double)x / view.Width), null);
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.splitter >= 0)
            {
                this.SetSpitterTo(this.splitter);
            }
        }
    }

    public class LVCheckBox : CheckBox
    {
    }

    public class LVGroupBox : GroupBox
    {
    }

    public class LVLabel : Label
    {
    }

    /// <summary>
    /// A picture drawn with smooth scaling.
    /// </summary>
    public class LVSmoothImage : PictureBox
    {
        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            base.OnPaint(pe);
        }
    }
}
