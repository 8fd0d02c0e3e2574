/*
 * Captures a menu-typed field by its label and a safe identifier built from the field's ID and its
 * encoded field code.
 */
using System.Web;

using PELROBEXDotNetCore.Fields;

namespace ReqIFExchange.Pages.MappingTargetIdentification;

public class CTTReqIFTargetMenuFieldReference
{
   public CTTReqIFTargetMenuFieldReference(CTTFieldDefinitionMenu menuField)
   {
      FieldName = menuField.Label;
      SafeFieldIdentifier = menuField.CreateSafeAttributeIdentifier();
   }

   public string FieldName { get; private set; }

   public string SafeFieldIdentifier { get; private set; }
}
