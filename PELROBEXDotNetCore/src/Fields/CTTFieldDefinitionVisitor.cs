/*
 * Each field class's Accept calls exactly one of these overloads, chosen by its own type, so a
 * subclass overrides just the kinds it needs.
 */
namespace PELROBEXDotNetCore.Fields;

/// <summary>
/// A visitor that answers DefaultReturn for every kind; subclasses override the kinds they handle
/// and set DefaultReturn in their constructors.
/// </summary>
public class CTTFieldDefinitionVisitor<TRETURN> : ITTFieldDefinitionVisitor<TRETURN>
{
    /// <summary>
    /// Holds default(TRETURN) until a subclass constructor sets it.
    /// </summary>
    public TRETURN DefaultReturn { get; protected set; }

    public virtual TRETURN Visit(CTTFieldDefinitionBoolean booleanField) => DefaultReturn;
    public virtual TRETURN Visit(CTTFieldDefinitionCalculated calculatedField) => DefaultReturn;
    public virtual TRETURN Visit(CTTFieldDefinitionDate dateField) => DefaultReturn;
    public virtual TRETURN Visit(CTTFieldDefinitionInteger integerField) => DefaultReturn;
    public virtual TRETURN Visit(CTTFieldDefinitionMenu menuField) => DefaultReturn;
    public virtual TRETURN Visit(CTTFieldDefinitionUserCustomerMenu userCustomerField) => DefaultReturn;
    public virtual TRETURN Visit(CTTFieldDefinitionReal realField) => DefaultReturn;
    public virtual TRETURN Visit(CTTFieldDefinitionMultiLineString stringField) => DefaultReturn;
    /// <summary>
    /// Reached only by single-line text fields proper; integer and real fields go to their own
    /// overloads, so overriding this alone misses them.
    /// </summary>
    public virtual TRETURN Visit(CTTFieldDefinitionSingleLineString stringField) => DefaultReturn;
    public virtual TRETURN Visit(CTTFieldDefinitionStateAttribute stateField) => DefaultReturn;
}
