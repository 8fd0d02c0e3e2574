/*
 * Defines field definitions added by the ReqIF exchange. Each one reports the field type name it
 * was built with and accepts only visitors that handle ReqIF special fields.
 */
using System;
using PELROBEXDotNetCore.Fields;

namespace ReqIFExchange.Fields;

public class CTTReqIFSpecialFieldDefinition : CTTFieldDefinition
{
	public static readonly CTTFieldTypeName Attachments = new CTTFieldTypeName( "attachments", "Attachments" );
	public static readonly CTTFieldTypeName LinkComment = new CTTFieldTypeName( "link comment", "Link comment" );
	readonly CTTFieldTypeName fieldTypeName;

	public CTTReqIFSpecialFieldDefinition( CTTCompositeFieldIdentifier id, CTTFieldCode fieldCode, string label, string longName, bool isCustom,
		bool isEditable, CTTFieldTypeName typeName )
		: base( id, fieldCode, label, longName, isCustom, false /* isNotDisplayable */, isEditable )
	{
		// Returned by GetFieldTypeName. The base call above always passes false for
		// isNotDisplayable.
		fieldTypeName = typeName;
	}

	public override CTTFieldTypeName GetFieldTypeName() => fieldTypeName;

	public override TRETURN_TYPE Accept<TRETURN_TYPE>( ITTFieldDefinitionVisitor<TRETURN_TYPE> fieldVisitor )
	{
		TRETURN_TYPE returnVal = fieldVisitor.DefaultReturn;
		// Any other visitor makes this throw InvalidOperationException rather than fall back to
		// DefaultReturn.
		if ( fieldVisitor is ITTReqIFSpecialFieldDefinitionVisitor<TRETURN_TYPE> visitor )
			returnVal = visitor.Visit( this );
		else
			throw new InvalidOperationException( "Expected fieldVisitor to be of type ITTReqIFSpecialFieldDefinitionVisitor" );

		return returnVal;
	}
}
