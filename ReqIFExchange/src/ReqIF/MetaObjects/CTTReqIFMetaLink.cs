/*
 * Wraps one ReqIF SpecRelation as a pending system parent-child link between two imported
 * requirements. Setting the relation resolves both ends to meta requirements and logs validation
 * errors when an end is missing or was not imported. GetLink then builds the link lazily, only
 * once both ends have finished importing with valid record IDs, and copies the comment field from
 * FieldValues. FieldValues starts empty, so InitializeMetaFields has to run before the first
 * GetLink for the comment to be copied. SetLink swaps in an existing system link and drops the
 * ReqIF source.
 */
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Constants;
using PELROBEXDotNetCore.Fields;
using BelveNor.JsonTypes;
using BelveNor.JsonTypes.RPC.Base;
using BelveNor.JsonTypes.RPC.Fields;
using BelveNor.JsonTypes.RPC.Links;
using ReqIFExchange.Fields;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Types;
using Serilog;

namespace ReqIFExchange.ReqIF.MetaObjects
{
    public class CTTReqIFMetaLink : CTTReqIFBaseMetaObject, ITTMetaLink, ITTReqIFObjectHolder
    {
        /// <summary>
        /// Supplies the link definition ID and the field mapping lookup. A link is only built while
        /// this maps to a valid system type.
        /// </summary>
        private readonly CTTReqIFLinkTypeMapping typeMapping;
        /// <summary>
        /// Holds the cached result of GetLink or the value given to SetLink. It is reset to null
        /// whenever a new SpecRelation is set.
        /// </summary>
        private Link? link = null;
        private CTTReqIFSpecRelation? specRelation;
        /// <summary>
        /// The two ends are set together by ValidateAndSetReferencedParentAndChild, and only when
        /// both requirements were found.
        /// </summary>
        private ITTMetaCoreItem? parentItem = null;
        private ITTMetaCoreItem? childItem = null;

        /// <summary>
        /// Drawn from the shared counter at construction, so this ID exists before any record ID
        /// does.
        /// </summary>
        public uint MetaObjectID { get; private set; } = CTTReqIFMetaObjectIdentifier.GetNextID();

        public IList<ITTMetaFieldValue> FieldValues { get; set; } = new List<ITTMetaFieldValue>();

        public CTTReqIFMetaLink(CTTReqIFSpecRelation relation, CTTReqIFLinkTypeMapping typeMapping, CTTReqIFImportData importData) : base(importData)
        {
            this.typeMapping = typeMapping;
            SetReqIFObject(relation);
        }

        public RecordID ALMID
        {
            // Reads uint.MaxValue while there is no link or the link has no id.
            get => (RecordID)(link?.id ?? uint.MaxValue);

            set
            {
                // A value set before GetLink or SetLink has produced a link is ignored.
                if (null != link)
                {
                    link.id = (uint?)value;
                }
            }
        }

        public CTTItemIdentifier PELROBEXIdentifier
        {
            get => new CTTItemIdentifier(HALMEntityType, ALMID);
        }
        public string? ForeignID => specRelation?.ID;

        public string? ForeignTypeID => specRelation?.GetRelationType()?.ID;

        public override TableID HALMEntityType => TableID.Links;

        public override string ForeignTypeName { get => "SpecRelation"; }

        public bool HasParentAndChild()
        {
            return null != parentItem && null != childItem;
        }

        public Link? GetLink()
        {
            // Built at most once, so later calls return the cached link even if FieldValues
            // change. Returns null without logging when the mapping is invalid or the ends were
            // not resolved.
            if(null == link && null != specRelation && typeMapping.IsMappedToValidPELROBEX() && HasParentAndChild())
            {
                // Both ends must be Finished and hold a valid record ID, so a link can only be
                // built after its requirements have been imported.
                bool parentHasBeenSuccessfullyImported = (ObjectStatus.Finished == parentItem!.Status && parentItem!.ALMID.IsValidRecordID());

                bool childHasBeenSuccessfullyImported = (ObjectStatus.Finished == childItem!.Status && childItem!.ALMID.IsValidRecordID());

                if (!parentHasBeenSuccessfullyImported || !childHasBeenSuccessfullyImported)
                {
                    string errMsg = $"{ForeignName} '{specRelation.Identifier}' {ForeignTypeName} cannot be imported. The link from '{parentItem.ForeignID}' {parentItem.ForeignTypeName} to '{childItem.ForeignID}' {parentItem.ForeignTypeName} will not be created.";
                    ITTFieldLabelLookup labelLookup = ImportData.ExistingDataLookup.FieldLabelLookup;
                    if (!parentHasBeenSuccessfullyImported)
                    {
                        errMsg += $" The linked parent {labelLookup.GetLowerCaseSingular(parentItem.HALMEntityType)} import failed and has a status of {parentItem.Status}.";
                    }
                    if (!childHasBeenSuccessfullyImported)
                    {
                        errMsg += $" The linked child {labelLookup.GetLowerCaseSingular(childItem.HALMEntityType)} import failed and has a status of {childItem.Status}.";
                    }

                    // Logged to the import log, unlike the resolution errors, which go to the
                    // validation log. Because link stays null, each later call checks again and
                    // logs again.
                    ImportData.ImportLog.AddError(errMsg, MessageSource.HelixPELROBEX, MessageResolution.NotImported);
                    return null;
                }


                // Both ends are typed as requirements, and the link definition ID is the type
                // mapping's subtype ID.
                link = new ParentChildLink()
                {
                    parentChildren = new ParentChildLinkedItems()
                    {
                        parent = new LinkedItem()
                        {
                            itemID = (uint)parentItem!.ALMID,
                            itemType = ItemType.TYPE_REQUIREMENT
                        },

                        children = new List<LinkedItem>() { new LinkedItem()
                        {
                            itemID = (uint)childItem!.ALMID,
                            itemType = ItemType.TYPE_REQUIREMENT
                        }
                        }
                    },

                    linkDefinition = new LinkDefinitionStub()
                    {
                        id = (uint?)typeMapping.PELROBEXType.Identifier.SubtypeID,
                    },

                    type = LinkType.ParentChild,
                };

                // The comment is the only link property filled from the field values.
                PopulateLinkPropertiesBasedOnFields(link);
            }

            return link;
        }

        public void SetLink(Link inLink)
        {
            link = inLink;
            // Without a relation, ForeignID and ForeignTypeID read as null and GetLink cannot
            // rebuild. parentItem and childItem keep their earlier values.
            specRelation = null;
        }

        public CTTReqIFObject? GetReqIFObject()
        {
            return specRelation;
        }

        public void InitializeMetaFields()
        {
            // Reads the current specRelation, which is null after SetLink.
            FieldValues = CTTReqIFMetaFieldValue.CreateFieldValues(ImportData, specRelation, this, typeMapping.FieldMappingLookup);
        }

        public void SetReqIFObject(CTTReqIFObject value)
        {
            if(value is CTTReqIFSpecRelation validSpecRelation)
            {
                // Clears the cached link so the next GetLink builds from the new relation. The
                // ends are reassigned only on successful resolution, so earlier ends remain if it
                // fails.
                link = null;
                specRelation = validSpecRelation;
                ValidateAndSetReferencedParentAndChild();
            } else
            {
                throw new ArgumentException($"Expected parameter to be a CTTReqIFSpecRelation not {value.GetType()}", nameof(value));
            }
        }

        public CTTItemIdentifier? GetSourceIdentifier()
        {
            // Prefers the parent end, then the child, and returns null when neither is set.
            CTTItemIdentifier? rtnValue = null;
            if(null != parentItem)
            {
                rtnValue = new CTTItemIdentifier(parentItem.HALMEntityType, parentItem.ALMID);
            } 
            else if(null != childItem)
            {
                rtnValue = new CTTItemIdentifier(childItem.HALMEntityType, childItem.ALMID);
            }
            return rtnValue;
        }

        private void ValidateAndSetReferencedParentAndChild()
        {
            CTTReqIFIdentifier? parentIdentifier = specRelation?.ParentIdentifier;
            CTTReqIFIdentifier? childIdentifier = specRelation?.ChildIdentifier;

            // A missing source is reported before a missing destination, so a relation with
            // neither end gets only the source error.
            if (null == parentIdentifier)
            {
                string errMsg = $"ReqIF '{specRelation?.ID ?? "<unknown>"}' SpecRelation cannot be imported. The link from source SpecObject to child '{childIdentifier}' SpecObject will not be created. The source SpecObject was not set in the ReqIF file.";
                ImportData.ValidationLog.AddError(errMsg, MessageSource.ReqIfFile, MessageResolution.NotImported);
                Log.Error("ReqIF '{SpecRelationID}' SpecRelation cannot be imported. The link from source SpecObject to child '{childIdentifier}' SpecObject will not be created. The source SpecObject was not set in the ReqIF file.",
                    specRelation?.ID, childIdentifier);
            }
            else if (null == childIdentifier)
            {
                string errMsg = $"ReqIF '{specRelation?.ID ?? "<unknown>"}' SpecRelation cannot be imported. The link from '{parentIdentifier}' SpecObject to the destination SpecObject will not be created. The destination SpecObject was not set in the ReqIF file.";
                ImportData.ValidationLog.AddError(errMsg, MessageSource.ReqIfFile, MessageResolution.NotImported);
                Log.Error("ReqIF '{SpecRelationID}' SpecRelation cannot be imported. The link from '{parentIdentifier}' SpecObject to the destination SpecObject will not be created. The destinatino SpecObject was not set in the ReqIF file.",
                    specRelation?.ID, parentIdentifier);
            }
            else
            {
                ITTMetaRequirement? parentRequirement = ImportData.MetaObjects.GetRequirement(parentIdentifier.ReqIFID);
                ITTMetaRequirement? childRequirement = ImportData.MetaObjects.GetRequirement(childIdentifier.ReqIFID);

                // If neither end was imported, nothing is logged and both ends stay unset. Only a
                // half-resolved relation is reported.
                if (null != parentRequirement || null != childRequirement)
                {
                    if (null == parentRequirement || null == childRequirement)
                    {

                        string errMsg = $"ReqIF '{specRelation!.ID}' SpecRelation that is a '[{specRelation.GetRelationType()?.DisplayName ?? "<unknown>"}]' type cannot be imported.";
                        if (null == parentRequirement)
                        {
                            errMsg += $" Source SpecObject 'Name: {parentIdentifier.DisplayText}, ID: {parentIdentifier.ReqIFID}' was not imported.";
                        }

                        if (null == childRequirement)
                        {
                            errMsg += $" Destination SpecObject [Name: {childIdentifier.DisplayText}, ID: {childIdentifier.ReqIFID}' was not imported.";
                        }

                        ImportData.ValidationLog.AddError(errMsg, MessageSource.ReqIfFile, MessageResolution.NotImported);

                    }
                    else
                    {
                        // Both ends are assigned together, so parentItem and childItem are either
                        // both resolved or both left as before.
                        parentItem = ImportData.MetaObjects.GetRequirement(parentIdentifier.ReqIFID);
                        childItem = ImportData.MetaObjects.GetRequirement(childIdentifier.ReqIFID);
                    }
                }
            }
        }



        private void PopulateLinkPropertiesBasedOnFields(Link linkReference)
        {
            foreach (ITTMetaFieldValue fieldValue in FieldValues)
            {
                IField? field = fieldValue.GetField();

                // Only a string field carrying the special link-comment ID is used. If several
                // match, the last one in FieldValues wins.
                if(field is StringField sField && sField.id == CTTReqIFSpecialFieldDefinitionFactory.LinkCommentFieldID)
                {
                    linkReference.comment = sField.@string;
                }
            }
        }
    }
}
