/*
 * Wraps a ReqIF spec object and exposes its type both as a spec object type wrapper and as the
 * identifier behind DataTypeID.
 */
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
	public class CTTReqIFSpecObject : CTTReqIFSpecDataObject
	{
		private readonly SpecObject specObject;

		public CTTReqIFSpecObject(SpecObject specObject) : base(specObject)
		{
			this.specObject = specObject;
		}

		/// <summary>
		/// A new wrapper is created on every access, which rebuilds the type's attribute list.
		/// </summary>
		public CTTReqIFSpecObjectType SpecObjectType => new CTTReqIFSpecObjectType(specObject.Type);

		public override CTTReqIFIdentifier DataTypeID => new CTTReqIFIdentifier(specObject.Type);
	}
}
