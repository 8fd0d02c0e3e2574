/*
 * Reports a canceled job as an error result with status AuthUserCancelled, so its response is also
 * HTTP 500.
 */
using PELROBEXDotNetCore;
using ReqIFExchange.Controllers.Results;

namespace ReqIFExchange.Jobs.Results;

public class CTTCanceledJobResult : CTTErrorJobResult
{
	public CTTCanceledJobResult( string cancellationMessage ) : base( new CTTServiceError(
		cancellationMessage, cmdStat: CmdStatus.AuthUserCancelled ) )
	{
	}
}
