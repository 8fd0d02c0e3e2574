/*
 * Pairs one ReqIF enumeration value with a menu item label and records how that value was mapped.
 * The status is write-once: it can leave NotSet a single time, and any later change to a different
 * status throws. The Mark methods are named shortcuts for each status. IsMappingValid counts only
 * the two invalid statuses as failures, so NotSet and every mapped-to-nothing case pass.
 */
using ReqIFExchange.ReqIF.Types.DataTypes;

namespace ReqIFExchange.ReqIF.Mapping
{
    public class CTTReqIFEnumValueMapping
    {
        private EnumValueMappingStatus status = EnumValueMappingStatus.NotSet;

        public CTTReqIFEnumValueMapping(CTTReqIFDataTypeDefinitionEnumerationValue enumValue, string menuItemLabel)
        {
            EnumValue = enumValue;
            MenuItemLabel = menuItemLabel;
        }

        public CTTReqIFDataTypeDefinitionEnumerationValue EnumValue { get; private set; }
        public string MenuItemLabel { get; private set; }
        public EnumValueMappingStatus  Status
        {
            get => status;
            // Example: after MarkAsAutoMappedToNew, calling it again is ignored, but
            // MarkAsManuallyMappedToValid throws CTTReqIFException naming both statuses. Setting
            // NotSet after any other status also throws.
            set
            {
                if(EnumValueMappingStatus.NotSet == status)
                {
                    status = value;
                } else if(status != value)
                {
                    throw new CTTReqIFException($"An error occurred when mapping ReqIF '{EnumValue.DisplayName}'. Attempted to set a '{value}' status when the status was already '{status}'");
                }
            }
        }

        public bool IsMappingValid()
        {
            // Example: AutoMappedToNew and ManuallyMappedToNothing return true, while
            // AutoMappedToInvalid returns false.
            return EnumValueMappingStatus.AutoMappedToInvalid != Status && EnumValueMappingStatus.ManuallyMappedToInvalid != Status;
        }

        public void MarkAsManuallyMappedToNothing()
        {
            Status = EnumValueMappingStatus.ManuallyMappedToNothing;
        }

        public void MarkAsManuallyMappedToValid()
        {
            Status = EnumValueMappingStatus.ManuallyMappedToValid;
        }

        public void MarkAsManuallyMappedToInvalid()
        {
            Status = EnumValueMappingStatus.ManuallyMappedToInvalid;
        }
        public void MarkAsAutoMappedToExisting()
        {
            Status = EnumValueMappingStatus.AutoMappedToExisting;
        }

        public void MarkAsAutoMappedToNew()
        {
            Status = EnumValueMappingStatus.AutoMappedToNew;
        }

        public void MarkAsAutoMappedToInvalid()
        {
            Status = EnumValueMappingStatus.AutoMappedToInvalid;
        }

        public enum EnumValueMappingStatus
        {
            NotSet,
            ManuallyMappedToNothing,
            ManuallyMappedToValid,
            ManuallyMappedToInvalid,
            AutoMappedToExisting,
            AutoMappedToNew,
            AutoMappedToInvalid,
        }
    }
}
