/*
 * Pairs one entity type name with the menu fields that refer to a menu; CTTReqIFTargetMenu holds a
 * collection of these.
 */
namespace ReqIFExchange.Pages.MappingTargetIdentification;

public class CTTReqIFTargetTypeReference
{
   public CTTReqIFTargetTypeReference(string entityTypeName,
      IReadOnlyCollection<CTTReqIFTargetMenuFieldReference> fieldReferences)
   {
      EntityName = entityTypeName;
      FieldReferences = fieldReferences;
   }

   public string EntityName { get; private set; }

   public IReadOnlyCollection<CTTReqIFTargetMenuFieldReference> FieldReferences { get; private set; }
}
