using Microsoft.AspNetCore.Mvc;

namespace ReqIFExchange.Jobs.Results;

/// <summary>
/// The result of a successful CTTReqIFValidateImportJob run
/// </summary>
public class CTTReqIFValidateImportJobResult : ITTJobResult
{
	/// <summary>
	/// Success carries no data, so the response body is an empty JSON object.
	/// </summary>
	public IActionResult CreateResponse() => new JsonResult( new { } );
}
