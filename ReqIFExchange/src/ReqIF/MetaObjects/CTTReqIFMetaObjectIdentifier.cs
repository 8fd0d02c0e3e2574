/*
 * Issues IDs from one static counter, incremented atomically and offset by int.MaxValue.
 */
namespace ReqIFExchange.ReqIF.MetaObjects
{
    public class CTTReqIFMetaObjectIdentifier
    {
        private static int nextID = 1;

        public static uint GetNextID()
        {
            return (uint)(Interlocked.Increment(ref nextID) + int.MaxValue);
        }
    }
}
