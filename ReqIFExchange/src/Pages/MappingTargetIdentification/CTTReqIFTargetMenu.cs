/*
 * Describes one menu as a mapping target. Its name and safe identifier are taken from the menu
 * itself, while the type references and allowed values are supplied by the caller.
 */
using System.Web;

using PELROBEXDotNetCore.Fields.Menus;

namespace ReqIFExchange.Pages.MappingTargetIdentification;

public class CTTReqIFTargetMenu
{
   public CTTReqIFTargetMenu(CTTMenu menu, IReadOnlyCollection<CTTReqIFTargetTypeReference> typeReferences,
      IReadOnlyCollection<string> menuValues)
   {
      Name = menu.Name;
      TypeReferences = typeReferences;
      Values = menuValues;
      // Built by CTTMenuExtensions, which writes the menu ID and HTML-attribute-encodes the name;
      // for example, menu 7 named X gives pelrobex-menu-id-7-X.
      SafeMenuIdentifier = menu.CreateSafeAttributeIdentifier();
   }

   public string Name { get; private set; }

   public IReadOnlyCollection<CTTReqIFTargetTypeReference> TypeReferences { get; private set; }

   public IReadOnlyCollection<string> Values { get; private set; }

   public string SafeMenuIdentifier { get; private set; }
}
