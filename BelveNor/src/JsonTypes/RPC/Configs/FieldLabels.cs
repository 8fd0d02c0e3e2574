using System.Collections.Generic;

namespace BelveNor.JsonTypes.RPC.Configs
{
	/// <summary>
	/// Label texts keyed by label code (e.g. "RQUS") and by field code.
	/// </summary>
	public class FieldLabels
	{
		public Dictionary<string, string> labels { get; set; }
	}
}
