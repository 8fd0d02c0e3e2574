namespace ReqIFExchange.ReqIF.Mapping
{
    using System.Collections.Generic;
    using System.Linq;

    using PELROBEXDotNetCore;
    using PELROBEXDotNetCore.Fields;

    using ReqIFExchange.ReqIF.Types;

    /// <summary>
    /// The <c>CTTReqIFTypeMapping</c> class associates a ReqIF type (such as SpecObjectType, SpecificationType, and SpecRelationType) 
    /// to a set of value and item types in HALM and records the corresponding log data about that mapping, such as warnings and errors.
    /// </summary>
    public abstract class CTTReqIFTypeMapping<T_HALM_OBJECT> : ITTReqIFTypeMapping
    {
        public CTTReqIFLog TypeMappingLog { get; } = new CTTReqIFLog();

        /// <summary>
        /// A set, so recording the same object ID twice counts it once in ObjectInstanceCount.
        /// </summary>
        private readonly HashSet<string> objectIDs = new HashSet<string>();

        public CTTReqIFTypeMapping(CTTReqIFObject reqIFtype, T_HALM_OBJECT pelrobexType, string mappingText)
        {
            this.ReqIFType = reqIFtype;
            this.PELROBEXType = pelrobexType;
            this.ProvidedMappingText = mappingText;
        }

        public CTTReqIFObject ReqIFType { get; set; }

        /// <summary>
        /// The <c>PELROBEXType</c> is the HALM object that corresponds to the <seealso cref="ReqIFType"/>.  This could be a HALM item type, value, or one or more
        /// HALM fields.  This field is <c>null</c> if this there is no PELROBEX type mapping, such as if the data has been loaded from an XML file.
        /// </summary>
        public T_HALM_OBJECT PELROBEXType { get; set; }

        /// <summary>
        /// The original mapping text provided in the yaml file, if any.
        /// </summary>
        public string ProvidedMappingText { get; private set; }

        public abstract CTTTypeIdentifier PELROBEXTypeIdentifier { get; }
        public abstract ITTReqIFFieldMappingLookup FieldMappingLookup { get; }
        public TableID PELROBEXFieldType => this.FieldMappingLookup.PELROBEXFieldType;

        /// <summary>
        /// The count of distinct object IDs recorded through RecordObjectInstance.
        /// </summary>
        public uint ObjectInstanceCount => (uint)this.objectIDs.Count;

        public bool IsMappedToPELROBEX()
        {
            return this.PELROBEXType != null;
        }

        /// <summary>
        /// True only when mapped and the type log holds nothing worse than warnings; one error
        /// makes the mapping invalid. Field-level logs are not considered.
        /// </summary>
        public bool IsMappedToValidPELROBEX()
        {
            return this.IsMappedToPELROBEX() && this.TypeMappingLog.GetHighestSeverity() <= CTTReqIFLogMessage.CTTLogLevel.Warning;
        }

        public void RecordObjectInstance(CTTReqIFSpecDataObject reqIFObject)
        {
            this.objectIDs.Add(reqIFObject.ID);
        }
    }
}
