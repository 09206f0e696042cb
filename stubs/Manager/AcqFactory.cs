// Stand-in for the data acquisition manager's factory (IFactory): it hands out the DAI 9063 module
// stand-ins and the data providers that bring their frames to an instrument.
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace LVDacEmsAcq
{
    public class AcqFactory : MarshalByRefObject, IFactory, IAcqFrameSource
    {
        public const string ObjectUri = "LVDacEmsAcq.rem";
        private readonly Hashtable modules = new Hashtable();
        private readonly Action<string> log;

        public AcqFactory(Action<string> log)
        {
            this.log = log;
        }

        /// <summary>
        /// Serves this factory at tcp://localhost:PORT/LVDacEmsAcq.rem on each port.
        /// </summary>
        public void Serve(params int[] ports)
        {
            foreach (int port in ports)
            {
                IDictionary props = new Hashtable();
                props["name"] = "LVDacEmsAcq." + port;
                props["port"] = port;
                props["machineName"] = "localhost";
                BinaryServerFormatterSinkProvider formatter = new BinaryServerFormatterSinkProvider();
                formatter.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), formatter), false);
            }
            RemotingServices.Marshal(this, ObjectUri);
        }

        /// <summary>
        /// The module stand-in at this index, made on first use.
        /// </summary>
        public DaiModule Module(int index)
        {
            lock (this.modules)
            {
                DaiModule module = (DaiModule)this.modules[index];
                if (module == null)
                {
                    module = new DaiModule(index);
                    module.Log = this.log;
                    this.modules[index] = module;
                }
                return module;
            }
        }

        public object GetMultiInstanceOf(Type interfaceType, int index)
        {
            if (interfaceType != typeof(IEmsDaiController))
            {
                throw new ArgumentException("No instance of " + interfaceType.FullName);
            }
            return this.Module(index);
        }

        public object CreateMultiInstance(Type type, int index, object[] args)
        {
            if (type != typeof(LVBasicAcqDataProvider))
            {
                throw new ArgumentException("Cannot create " + type.FullName);
            }
            return new LVBasicAcqDataProvider(this);
        }

        public byte[] ReadNewFrame(int moduleIndex)
        {
            return this.Module(moduleIndex).TakeFrame();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
