/*
 * Contract for finding a field definition from a table plus some form of field key (a code, a
 * name, or either one), or from a composite identifier, and for listing the definitions that pass
 * a filter.
 */
using PELROBEXDotNetCore.Constants;
using System.Collections.Generic;

namespace PELROBEXDotNetCore.Fields;

public interface ITTFieldDefinitionLookup
{
    CTTFieldDefinition GetFieldDefinition(TableID entityType, CTTFieldCode fieldCode);
    CTTFieldDefinition GetFieldDefinition(TableID entityType, string fieldCode);
    CTTFieldDefinition GetFieldDefinitionByName(TableID entityType, string fieldName);
    CTTFieldDefinition GetFieldDefinitionByCodeOrName(TableID entityType, string fieldNameOrCode);
    CTTFieldDefinition GetFieldDefinition(CTTCompositeFieldIdentifier fieldIdentifier);
    IEnumerable<CTTFieldDefinition> GetFieldDefinitions(CTTFieldDefinitionFilter fieldFilter);
}
