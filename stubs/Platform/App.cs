// Stand-in for the maker's application framework (namespace RaltaLia): the application registry,
// the instrument and module base classes, the acquisition factory base and the Win32 calls.
using System;
using System.Collections;
using System.Windows.Forms;
using RaltaLia.AcqInterfaces;

namespace RaltaLia
{
    /// <summary>
    /// Base of an application: registered by its type so that any part of the program can find it
    /// again through GetApp. It is reached by the manager over .NET Remoting.
    /// </summary>
    public abstract class LVApp : MarshalByRefObject, IDisposable
    {
        #region Fields
        private static Hashtable apps = Hashtable.Synchronized(new Hashtable());
        protected Form mMainForm;
        protected LVAppSettings mSettings;
        private IntPtr wndParent;
        #endregion

        #region Constructors
        /// <summary>
        /// Registers the application under its own type. The parent window handle is given as
        /// text; anything that is not a number means no parent.
        /// </summary>
        protected LVApp(string ahMainWnd)
        {
            int handle;
            this.wndParent = int.TryParse(ahMainWnd, out handle) ? new IntPtr(handle) : IntPtr.Zero;
            apps[this.GetType()] = this;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gives the application registered under this type, or null when there is none.
        /// </summary>
        public static LVApp GetApp(Type type)
        {
            return type == null ? null : (LVApp)apps[type];
        }

        public Form MainForm
        {
            get { return this.mMainForm; }
        }

        public LVAppSettings Settings
        {
            get { return this.mSettings; }
        }

        public IntPtr GetWndParent()
        {
            return this.wndParent;
        }

        /// <summary>
        /// Removes the application from the registry.
        /// </summary>
        public virtual void Dispose()
        {
            apps.Remove(this.GetType());
        }

        /// <summary>
        /// The application lives as long as its process, whoever holds a remote reference.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion
    }

    /// <summary>
    /// An application started by the data acquisition manager, which gives its acquisition
    /// factory.
    /// </summary>
    public abstract class LVInstrument : LVApp
    {
        protected IFactory mAcqFactory;

        protected LVInstrument(IFactory acqFactory, string ahMainWnd)
            : base(ahMainWnd)
        {
            this.mAcqFactory = acqFactory;
        }
    }

    /// <summary>
    /// The application settings, by number; a setting is made on first use.
    /// </summary>
    public class LVAppSettings
    {
        private Hashtable settings = Hashtable.Synchronized(new Hashtable());

        public LVAppSetting this[int index]
        {
            get
            {
                lock (this.settings.SyncRoot)
                {
                    if (!this.settings.ContainsKey(index))
                    {
                        this.settings[index] = new LVAppSetting();
                    }
                    return (LVAppSetting)this.settings[index];
                }
            }
        }
    }

    /// <summary>
    /// One application setting.
    /// </summary>
    public class LVAppSetting
    {
        public object Value { get; set; }
    }

    /// <summary>
    /// A module that can be initialized once it is built.
    /// </summary>
    public interface IInitializable
    {
        int Initialize();
    }

    /// <summary>
    /// Base of an instrument module: keeps the acquisition factory, the client port of the
    /// instrument and its forms, the first of which is the module form.
    /// </summary>
    public abstract class LVModule : IDisposable
    {
        protected IFactory mAcqFactory;
        private ArrayList controls = new ArrayList();

        public IList Controls
        {
            get { return this.controls; }
        }

        public Form ModuleForm
        {
            get
            {
                foreach (object control in this.controls)
                {
                    if (control is Form)
                    {
                        return (Form)control;
                    }
                }
                return null;
            }
        }

        public IFactory AcqFactory
        {
            get { return this.mAcqFactory; }
        }

        /// <summary>
        /// Port on which the instrument serves its factory; 0 lets the system choose one.
        /// </summary>
        public int ClientPort { get; set; }

        public virtual void Dispose()
        {
            this.controls.Clear();
        }

        public abstract void StartInstrument(Type instrument);

        protected abstract void InitializeAcq();

        protected abstract void InitRemotingRelationship(Type[] types, string knownInstrumentName, string channelUri);

        protected abstract void OnInstrumentClosing(LVInstrumentEventArgs e);

        protected abstract void OnInstrumentLoaded(LVInstrumentEventArgs e);
    }

    /// <summary>
    /// The factory an instrument serves to the manager; the manager asks it for the instrument's
    /// interfaces.
    /// </summary>
    public abstract class LVAppFactory : MarshalByRefObject
    {
        public abstract object CreateInstance(Type interfaceType, object[] args);

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// A bag of properties.
    /// </summary>
    public class PropertyBag
    {
    }

    /// <summary>
    /// The user32 calls for owner window, focus and topmost. Under X11 there is no user32: each
    /// call does nothing and answers 0.
    /// </summary>
    public class Win32
    {
        public const int GWW_HWNDPARENT = -8;

        public static int SetWindowLong(IntPtr hWnd, int index, IntPtr newLong)
        {
            return 0;
        }

        public static int SetActiveWindow(int hWnd)
        {
            return 0;
        }

        public static int SetFocus(int hWnd)
        {
            return 0;
        }

        public static bool SetWindowPos(uint hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint flags)
        {
            return false;
        }
    }
}
