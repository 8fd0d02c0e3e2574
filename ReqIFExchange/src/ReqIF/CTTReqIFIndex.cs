using ReqIFExchange.ReqIF.Types;
using ReqIFSharp;
using System;
using System.Collections.Generic;

namespace ReqIFExchange.ReqIF {
	/// <summary>
	/// Index for the ReqIF data model.
	/// </summary>
	public class CTTReqIFIndex {

		private readonly Dictionary<string, CTTReqIFSpecObjectType> specObjectTypeIDIndex = new();
		private readonly Dictionary<string, CTTReqIFSpecificationType> specificationTypeIDIndex = new ();
		private readonly Dictionary<string, CTTReqIFSpecRelationType> specRelationTypeIDIndex = new();
		private readonly Dictionary<(string typeID, string attributeID), CTTReqIFAttributeDefinition> attributeIndex = new();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dataSource">Data source to index. This could be a <see cref="CTTReqIFDocument"/> or a <see cref="CTTReqIFDataAggregateSource"/></param>
		public CTTReqIFIndex(ITTReqIFDataSource dataSource) {
			ReqIFDataSource = dataSource;

			// The Add calls throw ArgumentException on a duplicate ID, so the data source must
			// already be deduplicated, as the aggregate source is.
			if (dataSource.SpecObjectTypes != null) {
				foreach (CTTReqIFSpecObjectType reqIFType in dataSource.SpecObjectTypes) {
					this.specObjectTypeIDIndex.Add(reqIFType.ID, reqIFType);
					IndexAttributes(reqIFType.Attributes, reqIFType.ID);
				}
			}

			if (dataSource.SpecificationTypes != null) {
				foreach (CTTReqIFSpecificationType reqIFType in dataSource.SpecificationTypes) {
					this.specificationTypeIDIndex.Add(reqIFType.ID, reqIFType);
					IndexAttributes(reqIFType.Attributes, reqIFType.ID);
				}
			}

			if (dataSource.SpecRelationTypes != null) {
				foreach (CTTReqIFSpecRelationType reqIFType in dataSource.SpecRelationTypes) {
					this.specRelationTypeIDIndex.Add(reqIFType.ID, reqIFType);
					IndexAttributes(reqIFType.Attributes, reqIFType.ID);
				}
			}
		}
		/// <summary>
		/// Data Source that this index accounts for.
		/// </summary>
		public ITTReqIFDataSource ReqIFDataSource { get; }

		/// <summary>
		/// Find a <see cref="CTTReqIFSpecObjectType"/> with the specified ID.
		/// </summary>
		/// <param name="id">ID of the desired ReqIF Spec Object.</param>
		/// <returns>Object with the matching ID or <see langword="null"/> if it doesn't exist.</returns>
		public CTTReqIFSpecObjectType FindSpecObjectType(string id) {
			// A null ID throws ArgumentNullException from the dictionary rather than returning
			// null.
			specObjectTypeIDIndex.TryGetValue(id, out CTTReqIFSpecObjectType specObjectType);
			return specObjectType;
		}

		/// <summary>
		/// Find a <see cref="CTTReqIFSpecificationType"/> with the specified ID.
		/// </summary>
		/// <param name="id">ID of the desired ReqIF Specification.</param>
		/// <returns>Object with the matching ID or <see langword="null"/> if it doesn't exist.</returns>
		public CTTReqIFSpecificationType FindSpecificationType(string id) {
			specificationTypeIDIndex.TryGetValue(id, out CTTReqIFSpecificationType specificationType);
			return specificationType;
		}

		/// <summary>
		/// Find a <see cref="CTTReqIFSpecRelationType"/> with the specified ID.
		/// </summary>
		/// <param name="id">ID of the desired ReqIF Spec Relation.</param>
		/// <returns>Object with the matching ID or <see langword="null"/> if it doesn't exist.</returns>
		public CTTReqIFSpecRelationType FindRelationType(string id) {
			specRelationTypeIDIndex.TryGetValue(id, out CTTReqIFSpecRelationType specRelationType);
			return specRelationType;
		}

		/// <summary>
		/// Find a <see cref="CTTReqIFAttributeDefinition"/> with the specified ID.
		/// </summary>
		/// <param name="parentTypeID">ID of the type that parents the attribute definition.</param>
		/// <param name="attributeID">ID of the attribute definition.</param>
		/// <returns>Object with the matching ID or <see langword="null"/> if it doesn't exist.</returns>
		public CTTReqIFAttributeDefinition FindAttribute(string parentTypeID, string attributeID) {
			this.attributeIndex.TryGetValue((parentTypeID, attributeID), out CTTReqIFAttributeDefinition value);
			return value;
		}

		private void IndexAttributes(IReadOnlyCollection<CTTReqIFAttributeDefinition> attributes, string parentTypeID) {
			foreach (CTTReqIFAttributeDefinition attribute in attributes) {
				// Attributes are keyed by parent type too, because the same attribute ID may occur
				// under different types; a repeat within one type throws.
				this.attributeIndex.Add((parentTypeID, attribute.ID), attribute);
			}
		}
	}
}
