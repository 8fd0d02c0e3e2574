/*
 * Returns the path of a generated mapping file to the client as a JSON body.
 */
using Microsoft.AspNetCore.Mvc;

namespace ReqIFExchange.Jobs.Results;

/// <summary>
/// The result of a successful CTTGenerateMappingJob run
/// </summary>
public class CTTGenerateMappingJobResult : ITTJobResult
{
	/// <summary>
	/// Private type used only as the object handed to JsonResult in CreateResponse.
	/// </summary>
	private struct GenerateMappingJsonResult
	{
		public string mappingFilePath;
	}

	public CTTGenerateMappingJobResult( string mappingFilePath ) => MappingFilePath = mappingFilePath;

	public string MappingFilePath { get; private set; }

	public IActionResult CreateResponse()
	{
		return new JsonResult( new GenerateMappingJsonResult { mappingFilePath = MappingFilePath } );
	}
}
