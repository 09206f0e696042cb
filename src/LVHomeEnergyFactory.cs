/*
 * Resolves objects requested through the remoting factory by the simple name of the requested
 * interface. IInstrument yields the running instrument. IWindowsFormProxy wraps the running
 * instrument's main form in a new proxy, or yields null when there is no form. Any other interface
 * name throws with a message naming the requested type and this factory.
 */
using System;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.Instruments.LVHomeEnergy
{
    public class LVHomeEnergyFactory : LVAppFactory
    {
        public LVHomeEnergyFactory()
        {
        }

        public override object CreateInstance(Type interfaceType, object[] args)
        {
            string className = interfaceType.Name;
            object obj = null;
            switch (className)
            {
                case "IInstrument":
                    obj = LVApp.GetApp(typeof(LVHomeEnergy));
                    break;
                case "IWindowsFormProxy":
                    {
                        System.Windows.Forms.Form mainForm =
                            LVHomeEnergy.GetApp().MainForm;
                        if (mainForm != null)
                        {
                            obj = new LVHomeEnergyFormProxy(mainForm);
                        }
                        break;
                    }
                default:
                    throw new
                        Exception("Le type " + interfaceType.FullName +
                            " n'est pas connu de " + this.GetType().FullName);
            }
            return obj;
        }
    }
}
