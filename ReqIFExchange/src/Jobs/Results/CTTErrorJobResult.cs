/*
 * Wraps one or more service errors as a job result whose response is always HTTP 500, whatever
 * command status each error holds.
 */
using System;
using PELROBEXDotNetCore;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ReqIFExchange.Controllers.Results;

namespace ReqIFExchange.Jobs.Results;

public class CTTErrorJobResult : ITTJobResult
{
	public CTTServiceErrorList Errors { get; set; } = new CTTServiceErrorList();

	/// <summary>
	/// The client text gets only the generic see-logs note appended, while the exception message
	/// goes into the server text.
	/// </summary>
	public CTTErrorJobResult( string message, Exception ex, CmdStatus cmdStat = CmdStatus.Failure ) :
		this( new CTTServiceError( $"{message} {CTTServiceError.SeeLogsMsg}", $"{message} {ex.Message}", cmdStat ) )
	{
	}

	public CTTErrorJobResult( string? clientMessage = null, string? serverMessage = null, CmdStatus cmdStat = CmdStatus.Failure ) :
		this( new CTTServiceError( clientMessage, serverMessage, cmdStat ) )
	{
	}

	public CTTErrorJobResult( CTTServiceError serviceError ) => Errors.Add( serviceError );

	public IActionResult CreateResponse() => new CTTServiceErrorResult( Errors.errors, StatusCodes.Status500InternalServerError );
}
