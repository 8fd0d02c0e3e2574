/*
 * Wraps one ReqIF SpecObject as a pending system requirement. Setting the SpecObject clears any
 * built requirement and, when the type mapping targets a valid system type, creates field values
 * from its field mapping lookup. GetRequirement then builds the Requirement lazily with the mapped
 * requirement type and fills its fields. SetRequirement instead takes an existing requirement,
 * drops the SpecObject and clears the field values.
 */
using PELROBEXDotNetCore.Fields;
using BelveNor.JsonTypes.RPC.Base;
using BelveNor.JsonTypes.RPC.RM;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Types;
using System;
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;
using BelveNor.JsonTypes;

namespace ReqIFExchange.ReqIF.MetaObjects
{
    public class CTTReqIFMetaRequirement : CTTReqIFMetaCoreItem, ITTMetaRequirement, ITTReqIFObjectHolder
    {
        private readonly CTTReqIFRequirementTypeMapping typeMapping;
        private CTTReqIFSpecObject? specObject = null;

        public CTTReqIFMetaRequirement(CTTReqIFSpecObject specObject, CTTReqIFRequirementTypeMapping typeMapping, CTTReqIFImportData importData) : base(importData)
        {
            this.typeMapping = typeMapping;
            SetReqIFObject(specObject);
        }
        public override string? ForeignID => specObject?.ID;

        public override string? ForeignTypeID => specObject?.SpecObjectType?.ID;

        public override TableID HALMEntityType => TableID.Requirements;

        public override CTTItemIdentifier PELROBEXIdentifier
        {
            // Built from the type mapping's type identifier rather than from HALMEntityType.
            get => new CTTItemIdentifier(typeMapping.PELROBEXTypeIdentifier, this.ALMID);
        }

        public override string ForeignTypeName { get => "SpecObject"; }

        public CTTReqIFObject? GetReqIFObject()
        {
            return specObject;
        }

        public Requirement? GetRequirement()
        {
            // Built once and cached in CoreItem. Returns null while there is no SpecObject and no
            // CoreItem, or while the mapping is invalid.
            if(null == CoreItem && null != specObject && typeMapping.IsMappedToValidPELROBEX())
            {
                CoreItem = new Requirement()
                {
                    requirementType = new RequirementTypeStub()
                    {
                        id = (uint?)typeMapping.PELROBEXType.SubtypeID
                    },
                };
                PopulateCoreItemFieldValues();
            }

            return CoreItem as Requirement;
        }

        public void SetReqIFObject(CTTReqIFObject value)
        {
            if(value is CTTReqIFSpecObject validSpecObject)
            {
                CoreItem = null;
                specObject = validSpecObject;

                // With an invalid mapping, FieldValues is not rebuilt and keeps its previous
                // contents.
                if(null != typeMapping && typeMapping.IsMappedToValidPELROBEX())
                {
                    FieldValues = CTTReqIFMetaFieldValue.CreateFieldValues(ImportData, specObject, this, typeMapping.FieldMappingLookup);
                }
            }
            else
            {
                throw new ArgumentException("Expected parameter to be a CTTReqIFSpecObject.", nameof(value));
            }
        }

        public void SetRequirement(Requirement inRequirement)
        {
            CoreItem = inRequirement;
            specObject = null;
            // The null-conditional call leaves a null FieldValues as it is.
            FieldValues?.Clear();
        }
    }
}
