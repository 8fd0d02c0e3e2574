namespace ReqIFExchange.ReqIF.Types
{
	using System.Collections.Generic;
	using ReqIFSharp;

	/// <summary>
	///     Base class for SpecObject. SpecReleation and Specification. It contains the attribute values
	///     for the entry
	/// </summary>
	public abstract class CTTReqIFSpecDataObject : CTTReqIFObject
	{
		/// <summary>
		/// Base for spec objects, relations and specifications. It exposes the attribute values of
		/// the wrapped element.
		/// </summary>
		private readonly SpecElementWithAttributes specDataObject;

		public CTTReqIFSpecDataObject(SpecElementWithAttributes specDataObject) : base(specDataObject)
		{
			this.specDataObject = specDataObject;
		}

		public abstract CTTReqIFIdentifier DataTypeID { get; }

		public virtual IList<AttributeValue> GetAttributeValues()
		{
			// Returns the library's own list, not a copy, so changes to it change the wrapped
			// element.
			return specDataObject.Values;
		}
	}
}
