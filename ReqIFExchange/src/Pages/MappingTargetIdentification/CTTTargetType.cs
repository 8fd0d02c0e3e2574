/*
 * Wraps requirement types and parent-child link definitions as selectable target types, and groups
 * types and fields under a target entity. An entity's safe identifier joins its encoded display
 * name, the numeric entity type and the subtype ID with hyphens.
 */
using System.Web;

using PELROBEXDotNetCore;
using PELROBEXDotNetCore.Links;
using PELROBEXDotNetCore.RM;

namespace ReqIFExchange.Pages.MappingTargetIdentification;

public class CTTTargetType
{
   public CTTTargetType(CTTRequirementType requirementType)
   {
      Name = requirementType.Name;
      TypeIdentifier = requirementType.Identifier;
   }

   /// <summary>
   /// Only this constructor sets Description; for requirement types it stays null.
   /// </summary>
   public CTTTargetType(CTTParentChildLinkDefinition linkDefinition)
   {
      Name = linkDefinition.Name;
      Description = linkDefinition.Description;
      TypeIdentifier = linkDefinition.Identifier;
   }

   public string Name { get; private set; } = string.Empty;

   public string Description { get; private set; }

   public CTTTypeIdentifier TypeIdentifier { get; private set; }
}

public class CTTTargetEntity
{
   public CTTTargetEntity(CTTTypeIdentifier entityIdentifier, ICollection<CTTTargetType> targetTypes,
      ICollection<CTTTargetField> targetFields)
   {
      TypeIdentifier = entityIdentifier;
      EntityName = entityIdentifier.TypeDisplayName;
      // For example, name Spec, entity type 3 and subtype 5 give Spec-3-5; the uint cast writes
      // the enum as a number rather than its name.
      SafeEntityIdentifier =
         $"{HttpUtility.HtmlAttributeEncode(EntityName)}-{(uint)entityIdentifier.EntityType}-{entityIdentifier.SubtypeID}";
      TargetTypes = targetTypes;
      TargetFields = targetFields;
   }

   public string EntityName { get; private set; } = string.Empty;

   public string SafeEntityIdentifier { get; private set; } = string.Empty;

   /// <summary>
   /// Not set by the constructor, so it stays null until assigned from outside.
   /// </summary>
   public ICollection<string> TargetTypesHeadings { get; set; }

   public ICollection<CTTTargetType> TargetTypes { get; private set; }

   public ICollection<CTTTargetField> TargetFields { get; private set; }

    public CTTTypeIdentifier TypeIdentifier { get; }
}
