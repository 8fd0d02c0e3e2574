using PELROBEXDotNetCore.Fields;
using PELROBEXDotNetCore.Fields.Menus;
using PELROBEXDotNetCore.Links;
using PELROBEXDotNetCore.RM;
using BelveNor.JsonTypes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ReqIFExchange.RPC {
	/// <summary>
	/// Holds Communication and Info from the REDbox Server.
	/// </summary>
	public class CTTServerDataLookup {

		/// <summary>
		/// Serializes callers so two requests cannot both fetch the same missing lookup.
		/// </summary>
		private readonly object lookupObjectLock = new object();

		/// <summary>
		/// Fields Definitions from the REDbox Server.
		/// </summary>
		public ITTFieldDefinitionLookup FieldLookup { get; protected set; }

		/// <summary>
		/// RequirementType Definitions from the REDbox Server.
		/// </summary>
		public ITTRequirementTypeLookup RequirementTypeLookup { get; protected set; }

		/// <summary>
		/// Link Definitions from the REDbox Server.
		/// </summary>
		public ITTLinkDefinitionLookup LinkDefinitionLookup { get; protected set; }

		/// <summary>
		/// Menus for Menu Style fields from the REDbox Server.
		/// </summary>
		public ITTMenuLookup MenuLookup { get; protected set; }

		/// <summary>
		/// Field labels from the REDbox Server.
		/// </summary>
		public ITTFieldLabelLookup FieldLabelLookup { get; protected set; }

		/// <summary>
		/// Ensures that all data from REDbox Lookups is populated.
		/// </summary>
		/// <param name="comms">Comms to access the REDbox Server.</param>
		public void EnsureAllLookupsPopulated(CTTReqIFComms comms) {
			EnsureLookupsPopulated(comms, true, true, true, true, true);
		}

		/// <summary>
		/// Ensures that lookups are populated.
		/// </summary>
		/// <param name="rpcComms">Comms to access the REDbox Server.</param>
		/// <param name="fieldDefinitions">Retrieve Field Definitions.</param>
		/// <param name="requirementTypes">Retrieve RequirementType Definitions.</param>
		/// <param name="linkDefinitions">Retrieve Link Definitions.</param>
		/// <param name="menus">Retrieve Menu Data.</param>
		/// <param name="fieldLabels">Retrieve Field Labels.</param>
		public void EnsureLookupsPopulated(CTTReqIFComms rpcComms, bool fieldDefinitions = false, bool requirementTypes = false, bool linkDefinitions = false, bool menus = false, bool fieldLabels = false) {
			lock (lookupObjectLock) {
				List<Task> getLookupTasks = new();
				// Only lookups that were requested and are still null are fetched, so repeated
				// calls cost nothing once populated.
				if (fieldDefinitions && null == this.FieldLookup) {
					HashSet<SupportedFieldDefinitionTypes> fieldDefinitionsToGet = new() {
						SupportedFieldDefinitionTypes.StringAttribute, SupportedFieldDefinitionTypes.XHtmlAttribute
					};
					// Only string and XHTML field definitions are requested.
					getLookupTasks.Add(Task.Run(async () => { this.FieldLookup = await rpcComms.GetFieldDefinitionsAsync(fieldDefinitionsToGet); }));
				}
				if (requirementTypes && null == this.RequirementTypeLookup) {
					getLookupTasks.Add(Task.Run(async () => { this.RequirementTypeLookup = await rpcComms.GetRequirementTypesAsync(); }));
				}
				if (linkDefinitions && null == LinkDefinitionLookup) {
					getLookupTasks.Add(Task.Run(async () => { this.LinkDefinitionLookup = await rpcComms.GetLinkDefinitionsAsync(); }));
				}
				if (menus && null == this.MenuLookup) {
					getLookupTasks.Add(Task.Run(async () => { this.MenuLookup = await rpcComms.GetAllMenusWithItemsAsync(); }));
				}
				if (fieldLabels && null == this.FieldLabelLookup) {
					getLookupTasks.Add(Task.Run(async () => { this.FieldLabelLookup = await rpcComms.GetFieldLabelsAsync(); }));
				}
				// Blocks the caller until all fetches finish; a failure surfaces as
				// AggregateException and leaves that lookup null for a later retry.
				Task.WaitAll(getLookupTasks.ToArray());
			}
		}
	}
	
}
