/*
 * Declares an empty public class in the module's namespace.
 */
namespace RaltaLia.Instruments.LVHomeEnergy
{
    public class NAMESPACE
    {
        public NAMESPACE()
        {
        }
    }
}
