/*
 * Bundles target entities and target menus into one view model; both collections are stored as
 * passed in the constructor and cannot be reassigned afterwards.
 */
namespace ReqIFExchange.Pages.MappingTargetIdentification;

public class CTTReqIFMappingTargetModel
{
   public CTTReqIFMappingTargetModel(IReadOnlyCollection<CTTTargetEntity> targetEntities,
      IReadOnlyCollection<CTTReqIFTargetMenu> targetMenus)
   {
      TargetEntities = targetEntities;
      TargetMenus = targetMenus;
   }

   public IReadOnlyCollection<CTTTargetEntity> TargetEntities { get; private set; }

   public IReadOnlyCollection<CTTReqIFTargetMenu> TargetMenus { get; private set; }
}
