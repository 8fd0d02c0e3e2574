/*
 * Carries the inputs of a validation import job. Values passed in are stored as given. The file
 * name, auth token, localization and locale flags are read from the initiating session's client
 * context on each access, while the session cache is captured once at construction.
 */
using BelveNor.Utility;
using Microsoft.Extensions.Logging;
using ReqIFExchange.ReqIF;
using ReqIFExchange.Session;

namespace ReqIFExchange.Jobs;

public class CTTReqIFValidateImportJobParams
{
	readonly CTTClientContext clientContext;

	public CTTReqIFValidateImportJobParams( string? mappingFilePath,
		ITTReqIFDataSource reqIFData,
		CTTReqIFSession initiatingSession,
		ITTReqIFServiceConfiguration serviceConfiguration,
		uint? previousMappingID,
		ILogger logger )
	{
		MappingFilePath = mappingFilePath;
		ReqIFData = reqIFData;
		ServiceConfiguration = serviceConfiguration;
		Logger = logger;
		PreviousMappingID = previousMappingID;

		clientContext = initiatingSession.ClientContext;
		ReqIFCache = initiatingSession.SessionCache;
	}

	/// <summary>
	/// The job needs either MappingFilePath or PreviousMappingID; when both are set, the previous
	/// mapping is used.
	/// </summary>
	public string? MappingFilePath { get; }
	public uint? PreviousMappingID { get; }
	public string? OriginalReqIFFileName => clientContext.ReqIFFileName;
	public ITTReqIFDataSource ReqIFData { get; }
	public CTTRPCToken AuthToken => clientContext.PELROBEXAuthToken;
	public ITTReqIFServiceConfiguration ServiceConfiguration { get; }
	public ITTReqIFSessionCache ReqIFCache { get; }
	public ILogger Logger { get; }
	public CTTClientLocalization ClientLocalization => clientContext.ClientLocalization;
	public string InvalidUserProvidedLocale => clientContext.InvalidUserProvidedLocale;
	public bool WasProvidedValidLocale => clientContext.WasProvidedValidLocale;
}
