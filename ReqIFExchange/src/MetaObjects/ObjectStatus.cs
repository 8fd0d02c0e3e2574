/*
 * Per-object state with explicit values; Pending is 0, so a default ObjectStatus is Pending.
 */
namespace ReqIFExchange.MetaObjects
{
    public enum ObjectStatus
    {
        Pending = 0,
        Finished = 1,
        Failed = 2,
    }
}
