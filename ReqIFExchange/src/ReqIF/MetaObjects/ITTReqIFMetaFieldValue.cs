namespace ReqIFExchange.ReqIF.MetaObjects;

using ReqIFExchange.MetaObjects;
using ReqIFExchange.ReqIF.Types;
using ReqIFSharp;

/// <summary>
/// Class: ITTReqIFMetaFieldValue
/// This interface provides access to metadata related to a specified ReqIF metadata field value.
/// The source of this metadata is the PELROBEX field that was mapped from.
/// <SeeAlso>ReqIFExchange.ReqIF.ITTReqIFMetaObject</SeeAlso>
/// </summary>
public interface ITTReqIFMetaFieldValue : ITTMetaFieldValue
{
    /// <summary>
    /// Indicates whether or not the value is formatted as an X-HTML value.
    /// </summary>
    bool IsXHTMLValue { get; }

    /// <summary>
    /// Assuming IsValueXHTML == true, this indicates whether or not the value (formatted as an X-HTML value) contains X-HTML elements that, in turn,
    /// contains only an allowed subset of the X-HTML elements specified by the X-HTML DTD specifications.
    /// </summary>
    bool IsSimplified { get; }

    /// <summary>
    /// Assuming IsValueXHTML == true and IsValueXHTMLSimplified == true or IsValueXHTMLTrimmed == true, this indicates the original X-HTML value prior to simplification
    /// and/or felement-based trimming (thereby allowing a pseudo round-trip to happen).
    /// </summary>
    string OriginalXHTMLValue { get; }

    /// <summary>
    /// Get the AttributeDefinitionIdentifier that makes up this value, useful for maintaining Prev/Next links
    /// so that ReqIF assistants can export values in the form expected.
    /// </summary>
    CTTReqIFIdentifier AttributeDefinitionIdentifier { get; }

    /// <summary>
    /// Get the ReqIF attribute value an PELROBEX metadata field maps to.
    /// </summary>
    /// <returns>The ReqIF attribute value an PELROBEX metadata field maps to.</returns>
    AttributeValue? GetAttributeValue();

    /// <summary>
    /// Set the ReqIF attribute value an PELROBEX metadata field maps to.
    /// </summary>
    /// <param name="inValue">The new ReqIF attribute value.</param>
    void SetAttributeValue(AttributeValue inValue);

} // interface ITTReqIFMetaFieldValue
