namespace ReqIFExchange.ReqIF.Import.Validation
{
    /// <summary>
    /// Holds no state or behaviour yet.
    /// </summary>
    public class CTTReqIFRelationGroupValidator
    {
        /// <summary>
        /// Creates an instance of this object.
        /// </summary>
        public CTTReqIFRelationGroupValidator()
        {
        }

    }
}
