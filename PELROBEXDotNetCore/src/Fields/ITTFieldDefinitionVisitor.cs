/*
 * Visitor contract with one Visit overload for each field definition class, each returning a
 * TRETURN. A DefaultReturn property lets an implementer supply a value of that same type without
 * visiting anything.
 */
namespace PELROBEXDotNetCore.Fields;

public interface ITTFieldDefinitionVisitor<TRETURN>
{
    TRETURN DefaultReturn
    {
        get;
    }
    TRETURN Visit(CTTFieldDefinitionBoolean booleanField);
    TRETURN Visit(CTTFieldDefinitionCalculated calculatedField);
    TRETURN Visit(CTTFieldDefinitionDate dateField);
    TRETURN Visit(CTTFieldDefinitionInteger integerField);
    TRETURN Visit(CTTFieldDefinitionMenu menuField);
    TRETURN Visit(CTTFieldDefinitionUserCustomerMenu userCustomerField);
    TRETURN Visit(CTTFieldDefinitionReal realField);
    TRETURN Visit(CTTFieldDefinitionMultiLineString stringField);
    TRETURN Visit(CTTFieldDefinitionSingleLineString stringField);
    TRETURN Visit(CTTFieldDefinitionStateAttribute stateField);
}
