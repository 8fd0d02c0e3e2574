using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using PELROBEXDotNetCore.Extensions;

using Microsoft.Extensions.Logging;

using ReqIFExchange.ReqIF;

using ReqIFSharp;

namespace ReqIFExchange.Database.Models.ReqIF;

/// <summary>
/// Persistent model for a ReqIF document and its serialized XML payload.
/// </summary>
public class CTTReqIFDocumentModel
{
    /// <summary>
    /// Gets or sets the SHA-256 string built from input data.
    /// </summary>
    [Key]
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets the serialized ReqIF XML content.
    /// </summary>
    public string? ReqIFData { get; set; }

    /// <summary>
    /// Creates a document model from the data source.
    /// </summary>
    /// <param name="reqIFDataSource">The source that provides raw ReqIF.</param>
    public static CTTReqIFDocumentModel CreateDocumentModel( ITTReqIFDataSource reqIFDataSource )
    {
        // Only header, tool extension, language and the data and spec types are kept; the stored
        // copy holds type definitions, not objects or hierarchies.
        var strippedDocuments = StripReqIFData( reqIFDataSource.GetRawReqIF() );

        var result = new CTTReqIFDocumentModel
        {
            ReqIFData = ConvertDocumentToXML( strippedDocuments )
        };
        // The key is the SHA-256 of the serialized XML, so identical trimmed documents share one
        // row and a changed type definition gives a new key.
        result.Id = result.ReqIFData.ToSHA256();
        return result;
    }

    /// <summary>
    /// Converts the data into an object.
    /// </summary>
    public IEnumerable<ReqIFSharp.ReqIF>? GetReqIFDocuments( ILogger logger )
    {
        var reqIFDocuments = ConvertXMLToDocument( ReqIFData, logger );
        if ( reqIFDocuments is null)
        {
            // Null here means neither stored format could be read; callers must handle a null
            // result.
            logger.LogError( "Failed to read ReqIF type information from the database for ReqIF document {document.Id}", Id );
        }
        return reqIFDocuments;
    }

    /// <summary>
    /// Lazy iterator: nothing is copied until enumerated, which ConvertDocumentToXML does once
    /// through ToList.
    /// </summary>
    private static IEnumerable<ReqIFSharp.ReqIF> StripReqIFData( IEnumerable<ReqIFSharp.ReqIF> documents )
    {
        foreach ( var document in documents )
        {
            var newDocument =
                new ReqIFSharp.ReqIF() {
                    TheHeader = document.TheHeader,
                    ToolExtension = document.ToolExtension,
                    Lang = document.Lang ?? string.Empty
                };
            // The new content points back at the new document, not the source, so the copy is
            // self-contained.
            newDocument.CoreContent =
                new ReqIFContent() {
                    DocumentRoot = newDocument
                };
            newDocument.CoreContent.DataTypes.AddRange( document.CoreContent.DataTypes );
            newDocument.CoreContent.SpecTypes.AddRange( document.CoreContent.SpecTypes );
            yield return newDocument;
        }
    }

    private static string ConvertDocumentToXML( IEnumerable<ReqIFSharp.ReqIF> documents )
    {
        // Serialized as a list so that several documents fit in one payload.
        var xmlSerializer = new XmlSerializer( typeof( List<ReqIFSharp.ReqIF> ) );
        var resultReqIFDocumentSB = new StringBuilder();
        using ( var resultReqIFDocumentXW = XmlWriter.Create( resultReqIFDocumentSB ) )
        {
            xmlSerializer.Serialize( resultReqIFDocumentXW, documents.ToList() );
        }
        return resultReqIFDocumentSB.ToString();
    }

    /// <summary>
    /// Converts the xml to a documents collection in multiple formats and tries that.
    /// </summary>
    private static IEnumerable<ReqIFSharp.ReqIF>? ConvertXMLToDocument( string? xml, ILogger logger )
    {
        // The list format is tried first; the single-document format is the fallback for older
        // rows, and each failure only logs a warning.
        return
            ConvertXMLToDocument_20200200( xml, logger ) ??
            ConvertXMLToDocument_20200100( xml, logger );
    }


    /// <summary>
    /// Converts the xml to a documents collection.
    /// </summary>
    private static IEnumerable<ReqIFSharp.ReqIF>? ConvertXMLToDocument_20200200( string? xml, ILogger logger )
    {
        List<ReqIFSharp.ReqIF>? resultReqIFDocuments = null;
        try
        {
            resultReqIFDocuments = xml.XmlDeserialize<List<ReqIFSharp.ReqIF>>();
        }
        catch ( Exception ex )
        {
            logger.LogWarning( ex, $"Cannot deserialize ReqIF type information in the 2020.2.0 format." );
        }
        return resultReqIFDocuments;
    }

    /// <summary>
    /// Converts the xml to a documents collection.
    /// </summary>
    private static IEnumerable<ReqIFSharp.ReqIF>? ConvertXMLToDocument_20200100( string? xml, ILogger logger )
    {
        IEnumerable<ReqIFSharp.ReqIF>? resultReqIFDocuments = null;
        try
        {
            var newResultReqIFDocument = xml.XmlDeserialize<ReqIFSharp.ReqIF>();
            if ( newResultReqIFDocument is not null )
            {
                // A single stored document is wrapped so both formats return the same shape.
                resultReqIFDocuments = new[] { newResultReqIFDocument };
            }
        }
        catch ( Exception ex )
        {
            logger.LogWarning( ex, $"Cannot deserialize ReqIF type information in the 2020.1.0 format." );
        }
        return resultReqIFDocuments;
    }
}
