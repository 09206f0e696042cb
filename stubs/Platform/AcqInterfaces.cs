// Stand-in for the maker's acquisition interfaces (namespace RaltaLia.AcqInterfaces): the
// manager's factory, the instrument interface and its events as the manager receives them.
using System;

namespace RaltaLia.AcqInterfaces
{
    /// <summary>
    /// The data acquisition manager's factory, served over .NET Remoting.
    /// </summary>
    public interface IFactory
    {
        /// <summary>
        /// Gives the object of this interface for the module at this index.
        /// </summary>
        object GetMultiInstanceOf(Type interfaceType, int index);

        /// <summary>
        /// Makes a new object of this type for the module at this index.
        /// </summary>
        object CreateMultiInstance(Type type, int index, object[] args);
    }

    public delegate void InstrumentClosingHandler(LVInstrumentEventArgs e);

    public delegate void InstrumentLoadedHandler(LVInstrumentEventArgs e);

    public delegate void InstrumentAskingHandler(LVInstrumentEventArgs e);

    public delegate void InstrumentSavingStateHandler(LVSavedStateEventArgs e);

    public delegate void InstrumentSettingsForDataTableChangedHandler();

    public delegate void InstrumentRangeUpdateNeededHandler(int rangeSelection, int moduleIndex);

    /// <summary>
    /// An instrument as the manager sees it.
    /// </summary>
    public interface IInstrument
    {
        event InstrumentClosingHandler Closing;

        event InstrumentLoadedHandler Loaded;

        event InstrumentAskingHandler AskingData;

        void AskData();
    }

    /// <summary>
    /// Names the instrument (by its type name) and its instance; it crosses the process border
    /// by value.
    /// </summary>
    [Serializable]
    public class LVInstrumentEventArgs : EventArgs
    {
        private string instrumentName;
        private int instance;

        public LVInstrumentEventArgs(object instrument)
            : this(instrument, 0)
        {
        }

        public LVInstrumentEventArgs(object instrument, int instance)
        {
            this.instrumentName = instrument == null ? "" : instrument.GetType().Name;
            this.instance = instance;
        }

        public string InstrumentName
        {
            get { return this.instrumentName; }
        }

        public int Instance
        {
            get { return this.instance; }
        }
    }

    /// <summary>
    /// The state an instrument saves when it closes.
    /// </summary>
    [Serializable]
    public class LVSavedStateEventArgs : EventArgs
    {
        private object state;
        private Type stateType;

        public LVSavedStateEventArgs(object state, Type stateType)
        {
            this.state = state;
            this.stateType = stateType;
        }

        public object State
        {
            get { return this.state; }
        }

        public Type StateType
        {
            get { return this.stateType; }
        }
    }

    /// <summary>
    /// Lives in the manager's process and relays the instrument's events there: the instrument
    /// calls it back over .NET Remoting, and its type is one both processes can load.
    /// </summary>
    public class LVInstrumentEventRelay : MarshalByRefObject
    {
        public event InstrumentLoadedHandler Loaded;

        public event InstrumentClosingHandler Closing;

        public event InstrumentAskingHandler AskingData;

        public event InstrumentSavingStateHandler SavingState;

        public event InstrumentSettingsForDataTableChangedHandler SettingsForDataTableChanged;

        public event InstrumentRangeUpdateNeededHandler RangeUpdateNeeded;

        public void OnLoaded(LVInstrumentEventArgs e)
        {
            if (this.Loaded != null)
            {
                this.Loaded(e);
            }
        }

        public void OnClosing(LVInstrumentEventArgs e)
        {
            if (this.Closing != null)
            {
                this.Closing(e);
            }
        }

        public void OnAskingData(LVInstrumentEventArgs e)
        {
            if (this.AskingData != null)
            {
                this.AskingData(e);
            }
        }

        public void OnSavingState(LVSavedStateEventArgs e)
        {
            if (this.SavingState != null)
            {
                this.SavingState(e);
            }
        }

        public void OnSettingsForDataTableChanged()
        {
            if (this.SettingsForDataTableChanged != null)
            {
                this.SettingsForDataTableChanged();
            }
        }

        public void OnRangeUpdateNeeded(int rangeSelection, int moduleIndex)
        {
            if (this.RangeUpdateNeeded != null)
            {
                this.RangeUpdateNeeded(rangeSelection, moduleIndex);
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
