using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Types;
using ReqIFSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReqIFExchange.ReqIF {
	/// <summary>
	/// Aggregates a list of <see cref="CTTReqIFDocument">ReqIF file containers</see> into one container.
	/// </summary>
	public class CTTReqIFDataAggregateSource : ITTReqIFDataSource {

		/// <summary>
		/// Order matters: where two documents share an ID, the object from the earlier document
		/// wins.
		/// </summary>
		private readonly List<ITTReqIFDataSource> documents;
		private CTTAggregatedReqIFHeader reqIFHeader = null;
		private List<CTTReqIFSpecObjectType> aggregateSpecObjectTypes = null;
		private List<CTTReqIFSpecificationType> aggregateSpecificationTypes = null;
		private List<CTTReqIFSpecRelationType> aggregateSpecRelationTypes = null;
		private List<CTTReqIFSpecObject> specObjects = null;
		private List<CTTReqIFSpecification> specifications = null;
		private List<CTTReqIFSpecRelation> specRelations = null;
		private CTTReqIFImportLog fileMessages = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="documents">All documents that make up the aggregation.</param>
		/// <param name="originalReqIFFilename">Filename of the original file that was loaded into the ReqIF file container.</param>
		public CTTReqIFDataAggregateSource(List<ITTReqIFDataSource> documents, string originalReqIFFilename) {
			this.documents = documents ?? throw new ArgumentNullException(nameof(documents));
			OriginalReqIFFilename = originalReqIFFilename;
		}

		/// <summary>
		/// Rootmost directory where ReqIF files are.
		/// </summary>
		public string RootReqIFDirectory => documents?[0]?.RootReqIFDirectory;

		#region ITTReqIFDataSource Implementation
		/// <inheritdoc />
		public ITTReqIFHeader Header {
			get {
				// Built once on first access and cached; documents added later are not reflected.
				if ((null != documents) && (null == reqIFHeader)) {
					reqIFHeader = new CTTAggregatedReqIFHeader(documents);
				}
				return reqIFHeader;
			}
		}

		/// <inheritdoc />
		public IReadOnlyList<CTTReqIFSpecObjectType> SpecObjectTypes {
			get {
				// Each list is aggregated lazily on first read and cached, so later reads return
				// the same instance.
				PopulateAggregateListIfNeeded(ref aggregateSpecObjectTypes, dataSource => dataSource.SpecObjectTypes);
				return aggregateSpecObjectTypes;
			}
		}

		/// <inheritdoc />
		public IReadOnlyList<CTTReqIFSpecificationType> SpecificationTypes {
			get {
				PopulateAggregateListIfNeeded(ref aggregateSpecificationTypes, dataSource => dataSource.SpecificationTypes);
				return aggregateSpecificationTypes;
			}
		}

		/// <inheritdoc />
		public IReadOnlyList<CTTReqIFSpecRelationType> SpecRelationTypes {
			get {
				PopulateAggregateListIfNeeded(ref aggregateSpecRelationTypes, dataSource => dataSource.SpecRelationTypes);
				return aggregateSpecRelationTypes;
			}
		}
		/// <inheritdoc />
		public IReadOnlyList<CTTReqIFSpecObject> SpecObjects {
			get {
				PopulateAggregateListIfNeeded(ref specObjects, dataSource => dataSource.SpecObjects);
				return specObjects;
			}
		}

		/// <inheritdoc />
		public IReadOnlyList<CTTReqIFSpecification> Specifications {
			get {
				PopulateAggregateListIfNeeded(ref specifications, dataSource => dataSource.Specifications);
				return specifications;
			}
		}

		/// <inheritdoc />
		public IReadOnlyList<CTTReqIFSpecRelation> SpecRelations {
			get {
				PopulateAggregateListIfNeeded(ref specRelations, dataSource => dataSource.SpecRelations);
				return specRelations;
			}
		}

		/// <inheritdoc />
		public CTTReqIFImportLog FileMessages {
			get {
				// Logs are merged once and cached, in document order.
				if (null == fileMessages) {
					fileMessages = new CTTReqIFImportLog();
					foreach (var document in documents) {
						fileMessages.MergeImportLogs(document.FileMessages);
					}
				}
				return fileMessages;
			}
		}
		#endregion

		#region ITTReqIFDataAggregationSource Implementation

		/// <summary>
		/// Original ReqIF filename that was loaded into the document aggregator.
		/// </summary>
		public string OriginalReqIFFilename { get; private set; }

		/// <summary>
		/// <inheritdoc/>
		/// <para/>
		/// Only RFLP_* attribute names are returned.
		/// </summary>
		public IList<string> GetAllTypeIdentifiers() {
			List<string> allReqIFAttributes = new();
			// Each entry is cast to CTTReqIFDocument, so any other data source in the list throws
			// InvalidCastException here. Duplicates across documents are kept.
			foreach (CTTReqIFDocument document in documents) {
				allReqIFAttributes.AddRange(document.GetAllTypeIdentifiers());
			}
			return allReqIFAttributes;
		}

		/// <summary>
		/// Gets all <see cref="ReqIFSharp.ReqIF"/> objects that make up the data source.
		/// </summary>
		public IEnumerable<ReqIFSharp.ReqIF> GetRawReqIF() {
			// Yields lazily, so documents are read only as the caller enumerates.
			foreach (ITTReqIFDataSource dataSource in documents) {
				foreach (ReqIFSharp.ReqIF reqIF in dataSource.GetRawReqIF()) {
					yield return reqIF;
				}
			}
		}

		#endregion

		/// <summary>
		/// Aggregate ReqIF objects from all the aggregated documents and remove duplicates.
		/// </summary>
		/// <param name="aggregateList">List of objects to populate from <paramref name="dataSourceAccessor"/></param>
		/// <param name="dataSourceAccessor">Function that gets a collection from a document, through an interface that both the document and the aggregation implement.</param>
		private void PopulateAggregateListIfNeeded<TReqIFType>(ref List<TReqIFType> aggregateList, Func<ITTReqIFDataSource, IReadOnlyList<TReqIFType>> dataSourceAccessor) where TReqIFType : CTTReqIFObject  {
			// The ref parameter lets one helper fill whichever cached field the caller passes.
			if (aggregateList == null && documents != null) {
				aggregateList = new List<TReqIFType>();
				HashSet<string> uniqueObjectIDs = new HashSet<string>();
				foreach (ITTReqIFDataSource document in documents) {
					IReadOnlyList<TReqIFType> additionalObjects = dataSourceAccessor(document);
					// A document that has no collection of this kind contributes nothing instead
					// of failing.
					if (null != additionalObjects) {
						foreach (TReqIFType additionalObject in additionalObjects) {
							// Deduplication is by ID only; a later object with the same ID is
							// dropped even if its content differs.
							if (!uniqueObjectIDs.Contains(additionalObject.ID)) {
								aggregateList.Add(additionalObject);
								uniqueObjectIDs.Add(additionalObject.ID);
							}
						}
					}
				}
			}
		}
	}
}
