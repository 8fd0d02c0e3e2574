/*
 * Builds HTML-attribute-safe identifiers for fields and menus and wraps field definitions as
 * mapping targets. Both extensions write a kind tag and a numeric ID before the encoded code or
 * name, so two items with equal names still get distinct identifiers. CTTTargetMenuField adds its
 * menu's identifier alongside the field's own.
 */
using System.Web;

using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Fields.Menus;

namespace ReqIFExchange.Pages.MappingTargetIdentification;

public static class CTTFieldDefinitionExtensions
{
   public static string CreateSafeAttributeIdentifier(this CTTFieldDefinition fieldDefinition)
   {
      // For field ID 12 with code ABC this gives pelrobex-field-id-12-ABC; only the code is
      // encoded, while the ID is written as is.
      return $"pelrobex-field-id-{fieldDefinition.FieldID.Id}-{HttpUtility.HtmlAttributeEncode(fieldDefinition.FieldCode.FieldCodeWithoutDelimiters)}";
   }
}

public static class CTTMenuExtensions
{
   public static string CreateSafeAttributeIdentifier(this CTTMenu menu)
   {
      return $"pelrobex-menu-id-{menu.Id}-{HttpUtility.HtmlAttributeEncode(menu.Name)}";
   }
}

public class CTTTargetField
{
    public CTTTargetField(CTTFieldDefinition fieldDefinition)
    {
        Name = fieldDefinition.Label;
        FieldTypeName = fieldDefinition.GetFieldTypeName().UppercaseName;
        FieldCode = fieldDefinition.FieldCode;
        SafeIdentifier = fieldDefinition.CreateSafeAttributeIdentifier();
    }

    public string Name { get; private set; }

    /// <summary>
    /// Starts empty, and because it is getter-only, the list can only be filled in place and never
    /// replaced.
    /// </summary>
    public List<CTTTargetType> AllowedForSubtypes { get; } = [ ];

    public string FieldTypeName { get; private set; }
    public CTTFieldCode FieldCode { get; private set; }

    public string SafeIdentifier { get; private set; }
}

public class CTTTargetMenuField : CTTTargetField
{
    public CTTTargetMenuField(CTTFieldDefinitionMenu fieldDefinition, CTTMenu menu) : base(fieldDefinition)
    {
        SafeMenuIdentifier = menu.CreateSafeAttributeIdentifier();
    }

    public string SafeMenuIdentifier { get; private set; }
}
