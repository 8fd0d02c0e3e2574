using System;
using HtmlAgilityPack;
using BelveNor.JsonTypes.RPC;
using BelveNor.JsonTypes.RPC.Fields;
using BelveNor.JsonTypes.RPC.RM;
using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Types;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.MetaObjects;

/// <summary>
/// Wraps an PELROBEX Core document object along with a reference to the source ReqIF
/// schema object for purposes of validation, error reporting and content mapping.
/// </summary>
public class CTTReqIFMetaDocument : CTTReqIFMetaCoreItem, ITTMetaDocument, ITTReqIFObjectHolder
{
    #region properties

    public override string ForeignID => specification?.ID;

    public override string ForeignTypeID => specification?.SpecificationType?.ID;

    public override PELROBEXDotNetCore.TableID HALMEntityType => PELROBEXDotNetCore.TableID.RequirementDocuments;

    public override string ForeignTypeName => "Specification";

    #endregion

    #region ITTReqIFObjectHolder Implementation

    public Document? GetDocument()
    {
        // Built lazily once; later calls return the same document until SetReqIFObject resets it.
        if (CoreItem == null &&
            specification != null)
        {
            CoreItem = new Document();

            // Needs FieldValues already filled by SetReqIFObject, otherwise the document gets an
            // empty field list.
            PopulateCoreItemFieldValues();
        }

        return CoreItem as Document;
    }

    public CTTReqIFObject? GetReqIFObject()
    {
        return specification;
    }

    /// <summary>
    /// Switches the holder to an PELROBEX-sourced document: the source specification and its field
    /// values are dropped.
    /// </summary>
    public void SetDocument(Document inDocument)
    {
        CoreItem = inDocument;
        specification = null;
        FieldValues?.Clear();
    }

    /// <summary>
    /// Resets the cached document so the next GetDocument rebuilds it from the new specification.
    /// </summary>
    public void SetReqIFObject(CTTReqIFObject value)
    {
        if (value is CTTReqIFSpecification validSpecification)
        {
            CoreItem = null;
            specification = validSpecification;
            // With no valid PELROBEX type mapping, FieldValues keep their previous contents and no
            // field values are created.
            if (typeMapping != null && typeMapping.IsMappedToValidPELROBEX())
            {
                // Handle specialized field mappings for the document type.
                CTTReqIFFieldMapping? specTypeFieldMapping =
                    this.typeMapping.FieldMappingLookup.GetMappingForReqIFDefinitionID("ReqIFSpecificationTypeAttributeDefinition");
                if (specTypeFieldMapping != null &&
                    specTypeFieldMapping.IsMappedToValidFieldDefinition() )
                {
                    // The specification type is injected as an extra attribute value so it maps
                    // like any other attribute; it must be added before CreateFieldValues reads
                    // the values.
                    AttributeValue attValue = CTTReqIFAttributeDefinitionSpecTypeEnum.CreateAttributeValue(
                        specification.SpecificationType!,
                        specTypeFieldMapping.ReqIFAttribute);
                    specification.ExtraAttributeValues.Add(attValue);
                }

                FieldValues = CTTReqIFMetaFieldValue.CreateFieldValues(ImportData, specification, this, typeMapping.FieldMappingLookup);
            }
        }
        else
        {
            throw new ArgumentException( "Expected parameter to be a CTTReqIFSpecification.", "value" );
        }
    }

    #endregion

    #region constructor

    public CTTReqIFMetaDocument(CTTReqIFSpecification specification, CTTReqIFDocumentTypeMapping typeMapping, CTTReqIFImportData importData) : base(importData)
    {
        // Must be set before SetReqIFObject, which reads the mapping.
        this.typeMapping = typeMapping;

        SetReqIFObject(specification);
    }

    #endregion

    #region private properties

    private readonly CTTReqIFDocumentTypeMapping? typeMapping;
    private CTTReqIFSpecification? specification;

    #endregion
}
