using PELROBEXDotNetCore.Constants;
using PELROBEXDotNetCore.Fields;

namespace PELROBEXDotNetCore.Security
{
	/// <summary>
	/// Contract for field-level view and edit checks against the current user. The AnySubtype
	/// members and GetLowestRestrictionOverSubtypes combine every subtype into one answer for
	/// callers that have no single subtype, such as recalculation. The other members take an
	/// optional subtype and fall back to the field's general security, the null-subtype entry, when
	/// that subtype has no entry of its own. Passing a null subtype is therefore not the same as
	/// asking across all subtypes: the null-subtype path checks general security and, where a
	/// secondary subtype is byID, the first one found. Only the AnySubtype members give false when
	/// any one subtype denies access. Under SecurityModeEditProps a missing editability prop can
	/// surface as NoEditPermission, so a false edit answer does not always mean an explicit denial.
	/// </summary>
	public interface ITTFieldSecurityLookup
	{
		/// <summary>
		/// Check if the current user can view a given field, returning false if in any subtype the user
		/// lacks permission.
		/// </summary>
		bool CanUserViewFieldAnySubtype(CTTFieldSecurityMode securityMode,
			CTTCompositeFieldIdentifier fieldIdentifier);

		/// <summary>
		/// Check if the current user can edit a given field, returning false if in any subtype the user
		/// lacks permission.
		/// </summary>
		bool CanUserEditFieldAnySubtype(CTTFieldSecurityMode securityMode,
			CTTCompositeFieldIdentifier fieldIdentifier);

		/// <summary>
		/// Check if the current user can view a given field. Checks will only consider general security
		/// permissions, entity-specific permissions (for the given subtype, if provided), and Parent_Entity
		/// permissions (Test set entities, for example).
		///
		/// If subtype is not set, and a secondary subtype is byID and not byName, the first found secondary
		/// subtype will be used for the PARENT_ENTITY security lookup. 
		/// </summary>
		bool CanUserViewField(CTTFieldSecurityMode securityMode,
			CTTCompositeFieldIdentifier fieldIdentifier,
			RecordID subType = null);

		/// <summary>
		/// Check if the current user can edit a given field. Checks will only consider general security
		/// permissions, entity-specific permissions (for the given subtype, if provided), and Parent_Entity
		/// permissions (Test set entities, for example).
		///
		/// If subtype is not set, and a secondary subtype is byID and not byName, the first found secondary
		/// subtype will be used for the PARENT_ENTITY security lookup. 
		/// </summary>
		bool CanUserEditField(CTTFieldSecurityMode securityMode,
			CTTCompositeFieldIdentifier fieldIdentifier,
			RecordID subType = null);

		/// <summary>
		/// Returns the FieldSecurity object for a given field.
		///
		/// if subType is set but the given field does not have a subtlevel permission for it, it returns
		/// the security for the null subtype (general security for the field).
		///
		/// If subType is not set, and a secondary subtype is byID and not byName, the first found secondary
		/// subtype will be used for the PARENT_ENTITY security lookup. 
		/// </summary>
		CTTFieldSecurity GetFieldSecurity(CTTCompositeFieldIdentifier fieldIdentifier,
			RecordID subType = null);

		/// <summary>
		/// Returns the FieldSecurity object for a given field.
		///
		/// if subType is set but the given field does not have a subtype permission for it, it returns
		/// the security for the null subtype (general security for the field).
		///
		/// If subType is not set, and a secondary subtype is byID and not byName, the first found secondary
		/// subtype will be used for the PARENT_ENTITY security lookup.
		/// </summary>
		CTTFieldSecurity GetFieldSecurity(TableID entityType,
			int fieldID,
			RecordID subType = null);

		/// <summary>
		/// Returns the restriction for a given field.
		///
		/// Checks will only consider general security permissions, entity-specific permissions (for the given
		/// subtype, if provided), and Parent_Entity permissions (Test set entities, for example).
		///
		/// if subType is set but the given field does not have a subtlevel permission for it, it returns
		/// the security for the null subtype (general security for the field).
		///
		/// If subType is not set, and a secondary subtype is byID and not byName, the first found secondary
		/// subtype will be used for the PARENT_ENTITY security lookup.
		///
		/// Note that mode SecurityModeEditProps may return CTTFieldSecurityRestriction.NoEditPermission when
		/// the editability prop is not set. 
		/// </summary>
		CTTFieldSecurityRestriction GetRestriction(CTTFieldSecurityMode securityMode,
			CTTCompositeFieldIdentifier fieldIdentifier,
			RecordID subType = null);

		/// <summary>
		/// Like GetRestriction(securityMode, entityType, fieldID, subType), but instead of returning one
		/// restriction at a particular subtype, returns a lowest among all subtype restrictions. That is,
		/// it will return NoEditPermission if at least one subtype gives NoEditPermission, otherwise will
		/// return NoViewPermission if at least one subtype gives NoViewPermission, etc. This is used in
		/// subtype-unaware contexts, particularly recalculation.
		///
		/// Note that mode SecurityModeEditProps may return CTTFieldSecurityRestriction.NoEditPermission when
		/// the editability prop is not set. 
		/// </summary>
		CTTFieldSecurityRestriction GetLowestRestrictionOverSubtypes(CTTFieldSecurityMode securityMode,
			CTTCompositeFieldIdentifier fieldIdentifier);
	}
}
