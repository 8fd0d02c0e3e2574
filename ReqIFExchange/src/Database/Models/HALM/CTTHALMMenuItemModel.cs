/*
 * Stores a labelled menu item attached to one HALM type.
 */
using System.ComponentModel.DataAnnotations;

namespace ReqIFExchange.Database.Models.HALM
{
    public class CTTHALMMenuItemModel
    {
        public CTTHALMMenuItemModel()
        {
            
        }

        /// <summary>
        /// Only the foreign key id is set; the HALMType navigation stays null.
        /// </summary>
        public CTTHALMMenuItemModel(uint parentHALMTypeId, string menuItemLabel)
        {
            HALMTypeId = parentHALMTypeId;
            MenuItemLabel = menuItemLabel;
        }

        /// <summary>
        /// Copies halmTypeModel.Id, so a type still at Id 0 yields an item pointing at 0.
        /// </summary>
        public CTTHALMMenuItemModel(CTTHALMTypeModel halmTypeModel, string menuItemLabel) : 
            this(halmTypeModel.Id, menuItemLabel)
        {
        }


        [Key]
        public uint Id { get; set; }

        [Required]
        public string MenuItemLabel { get; set; }

        [Required]
        public CTTHALMTypeModel HALMType { get; set; }
        public uint HALMTypeId { get; set; }
    }
}
