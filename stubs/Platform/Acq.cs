// Stand-in for the maker's acquisition library (namespace RaltaLia.Acq): the data objects, the
// provider that brings a module's frames from the manager, and the client thread that hands them on.
using System;
using System.Diagnostics;
using System.Threading;

namespace RaltaLia.Acq
{
    public enum LVAcqDataType
    {
        LVHomeEnergy = 0,
    }

    /// <summary>
    /// One reading of a module: its raw bytes, decoded by the derived class.
    /// </summary>
    [Serializable]
    public abstract class LVAcqData : ICloneable
    {
        protected byte[] mData;

        protected LVAcqData(LVAcqDataType dataType, int nbBytes)
        {
            this.mData = new byte[nbBytes];
        }

        public abstract object Clone();

        /// <summary>
        /// Copies a frame's bytes in, as many as both hold.
        /// </summary>
        internal void SetRawData(byte[] raw)
        {
            Array.Copy(raw, this.mData, Math.Min(raw.Length, this.mData.Length));
        }
    }

    /// <summary>
    /// Gives the readings that came since the last call.
    /// </summary>
    public interface IAcqDataProvider
    {
        LVAcqData[] GetNewData();
    }

    /// <summary>
    /// The manager's side of a module's frames: the newest frame not read yet, or null.
    /// </summary>
    public interface IAcqFrameSource
    {
        byte[] ReadNewFrame(int moduleIndex);
    }

    public interface IAcqClient
    {
    }

    public delegate IAcqDataProvider InitializeAcq();

    public delegate void UpdateData(LVAcqData[] aData);

    /// <summary>
    /// Crosses to the instrument by value; only raw bytes come from the manager, the data objects
    /// are made here, of the type given to InitDataReception.
    /// </summary>
    [Serializable]
    public class LVBasicAcqDataProvider : IAcqDataProvider
    {
        // Kept as object: under Mono a remote proxy reached through a field typed as an interface
        // crashes unless it is cast to the interface on use.
        private object source;
        private Type dataType;
        private int moduleIndex;
        private int count = 1;

        public LVBasicAcqDataProvider(IAcqFrameSource source)
        {
            this.source = source;
        }

        public void InitDataReception(Type dataType, int moduleIndex, int count)
        {
            this.dataType = dataType;
            this.moduleIndex = moduleIndex;
            this.count = count;
        }

        /// <summary>
        /// At most count readings, each from a new frame; none when no frame came.
        /// </summary>
        public LVAcqData[] GetNewData()
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            while (this.dataType != null && list.Count < this.count)
            {
                byte[] frame = ((IAcqFrameSource)this.source).ReadNewFrame(this.moduleIndex);
                if (frame == null)
                {
                    break;
                }
                LVAcqData data = (LVAcqData)Activator.CreateInstance(this.dataType, true);
                data.SetRawData(frame);
                list.Add(data);
            }
            return (LVAcqData[])list.ToArray(typeof(LVAcqData));
        }
    }

    /// <summary>
    /// A background thread: initializes the acquisition once, then a few times a second hands the
    /// provider's new readings to the update method, until StopThread.
    /// </summary>
    public class LVAcqClient : IAcqClient
    {
        private const int PERIOD_MS = 200;
        private InitializeAcq initialize;
        private UpdateData update;
        private Thread thread;
        private volatile bool running;

        public LVAcqClient(InitializeAcq initialize, UpdateData update)
        {
            this.initialize = initialize;
            this.update = update;
        }

        public void ResumeThread()
        {
            if (this.thread == null)
            {
                this.running = true;
                this.thread = new Thread(new ThreadStart(this.Run));
                this.thread.IsBackground = true;
                this.thread.Name = "LVAcqClient";
                this.thread.Start();
            }
        }

        public void StopThread()
        {
            this.running = false;
        }

        private void Run()
        {
            IAcqDataProvider provider = null;
            while (this.running)
            {
                try
                {
                    if (provider == null)
                    {
                        provider = this.initialize();
                    }
                    this.update(provider.GetNewData());
                }
                catch (Exception e)
                {
                    Trace.WriteLine("LVAcqClient: " + e.Message);
                }
                Thread.Sleep(PERIOD_MS);
            }
        }
    }
}
