/*
 * Builds the fixed set of ReqIF-only field definitions: a link comment text field, plus an
 * attachments field for requirements and another for requirement documents. Each call returns a
 * new list holding new instances.
 */
using System.Collections.Generic;
using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Fields;

namespace ReqIFExchange.Fields;

public static class CTTReqIFSpecialFieldDefinitionFactory
{
	/// <summary>
	/// Negative IDs, one per special field, each used as the field ID of that field's composite
	/// identifier.
	/// </summary>
	public const int LinkCommentFieldID = -1;
	public const int RequirementAttachmentFieldID = -2;
	public const int DocumentAttachmentFieldID = -3;

	public static ICollection<CTTFieldDefinition> CreateSpecialFieldDefinitions() => new List<CTTFieldDefinition>
	{
		new CTTFieldDefinitionSingleLineString( new CTTCompositeFieldIdentifier( TableID.ReqIFLinkFields, LinkCommentFieldID, "Comment" ),
			"COMMENT", "Comment", "Link Comment", false, false, true ) { MaxLength = 255 },
		BuildFakeAttachmentField( TableID.Requirements, RequirementAttachmentFieldID, "Requirement" ),
		BuildFakeAttachmentField( TableID.RequirementDocuments, DocumentAttachmentFieldID, "Requirement Document" )
	};

	/// <summary>
	/// Example: (Requirements, -2, "Requirement") yields long name "Requirement Attachments", code
	/// ATTACHMENTS, not custom, editable, and typed as Attachments.
	/// </summary>
	static CTTReqIFSpecialFieldDefinition BuildFakeAttachmentField( TableID parentEntityType, int fieldID, string entityTypeName ) =>
		new CTTReqIFSpecialFieldDefinition( new CTTCompositeFieldIdentifier( parentEntityType, fieldID,
				CTTReqIFSpecialFieldDefinition.Attachments.UppercaseName ), "ATTACHMENTS", "Attachments", $"{entityTypeName} Attachments",
			false, true,
			CTTReqIFSpecialFieldDefinition.Attachments );
}
