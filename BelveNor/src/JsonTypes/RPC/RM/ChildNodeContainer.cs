/*
 * Wraps a node's child entries under the member childNodesData.
 */
using System.Collections.Generic;

namespace BelveNor.JsonTypes.RPC.RM
{
	public class ChildNodeContainer
	{
		public List<Node> childNodesData { get; set; }
	}
}
