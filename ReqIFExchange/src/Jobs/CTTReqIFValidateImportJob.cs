/*
 * Runs the ReqIF import validation job. It fills the server data lookup from the PELROBEX server,
 * obtains a mapping, then generates import data from the ReqIF data and the mapping and stores it
 * in the session cache. Each of the three phases has its own try block, so a failure becomes an
 * error job result, and a cancellation a canceled result, with a message naming that phase.
 * Progress from the import generator is forwarded as running job status.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PELROBEXDotNetCore;
using BelveNor.Utility;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Jobs.Results;
using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.ReqIF.Import.Validation;
using ReqIFExchange.ReqIF.Mapping;
using ReqIFExchange.ReqIF.Mapping.PreviousPreMapping;
using ReqIFExchange.RPC;
using ReqIFExchange.Session;

namespace ReqIFExchange.Jobs;

public class CTTReqIFValidateImportJob : CTTJobBase
{
	readonly CTTReqIFValidateImportJobParams jobParams;

	public CTTReqIFValidateImportJob( CTTReqIFValidateImportJobParams jobParams ) : base( "validation" ) =>
		this.jobParams = jobParams;

	public override async Task<ITTJobResult> RunAsync()
	{
		try
		{
			// Runs first because later steps pass ServerDataLookup to the mapping and import code.
			// Any exception here, cancellation included, is reported as a communication failure.
			FetchPELROBEXData();
		}
		catch ( Exception ex )
		{
			string errMsg = $"{Properties.Resources.ReqIFServiceName} cannot communicate with the {Resources.PELROBEXProductName} Server.";
			jobParams.Logger.LogError( ex, errMsg );
			return new CTTErrorJobResult( errMsg, ex );
		}

		CTTReqIFMapping mapping;
		CTTReqIFImportLog? importLog;
		try
		{
			(mapping, importLog) = await LoadMapping();
		}
		catch ( OperationCanceledException )
		{
			const string opCancelledMsg = "Validating the ReqIF mapping file was canceled.";
			jobParams.Logger.LogInformation( opCancelledMsg );
			return new CTTCanceledJobResult( opCancelledMsg );
		}
		catch ( Exception ex )
		{
			const string loadErrorMessage = "Cannot load the ReqIF mapping data.";
			jobParams.Logger.LogError( ex, loadErrorMessage );
			return new CTTErrorJobResult( loadErrorMessage, ex );
		}

		try
		{
			var importData = new CTTReqIFImportData( jobParams.ReqIFCache.ServerDataLookup, jobParams.ReqIFData.RootReqIFDirectory,
				mapping, jobParams.ReqIFData, jobParams.ClientLocalization )
			{
				ReqIFMappingName = mapping.OriginalFilename,
				ReqIFFileName = jobParams.OriginalReqIFFileName
			};
			// Messages from reading the ReqIF file, from the mapping loader and about the locale
			// all go into the validation log before generation starts.
			importData.ValidationLog.MergeImportLogs( jobParams.ReqIFData.FileMessages );
			importData.ValidationLog.MergeImportLogs( importLog );
			LogIfCultureWasInvalid( importData.ValidationLog );

			var mappingValidator = new CTTReqIFMappingValidator( jobParams.ReqIFCache.ServerDataLookup );
			var importDataTranslator = new CTTReqIFToPELROBEXDataTranslator( importData );
			var localImporter = new CTTReqIFImportGenerator( mappingValidator, importDataTranslator, importData );
			localImporter.ProgressChanged += Importer_ProgressChanged;


			// Generation runs on a thread pool thread with the job's cancellation token.
			// ImportData is set in the cache only if generation finishes without throwing.
			await Task.Run( () => { localImporter.GenerateImportData( jobParams.ReqIFData, CancellationToken ); } );
			jobParams.ReqIFCache.ImportData = importData;

			return new CTTReqIFValidateImportJobResult();
		}
		catch ( OperationCanceledException )
		{
			const string opCancelledMsg = "Validating the ReqIF mapping file was canceled.";
			jobParams.Logger.LogInformation( opCancelledMsg );
			return new CTTCanceledJobResult( opCancelledMsg );
		}
		catch ( Exception ex )
		{
			string errorMessage = $"Cannot generate {Resources.PELROBEXProductName} data from the selected ReqIF and mapping files.";
			jobParams.Logger.LogError( ex, errorMessage );
			return new CTTErrorJobResult( errorMessage, ex );
		}
	}

	/// <summary>
	/// A previous mapping ID takes priority over a mapping file path. Only the file path branch
	/// returns an import log; the other branch returns null for it. If neither is set,
	/// InvalidDataException is thrown, and RunAsync reports it as a load error.
	/// </summary>
	async Task<(CTTReqIFMapping Mapping, CTTReqIFImportLog? Import)> LoadMapping()
	{
		CTTReqIFMapping? mapping = null;
		CTTReqIFImportLog? importLog = null;
		if ( jobParams.PreviousMappingID != null )
		{
			var mappingLookup = await CTTPreviousMappingLookup.CreatePreviousMappingLookup( jobParams.ServiceConfiguration,
				jobParams.ReqIFCache.ServerDataLookup,
				jobParams.AuthToken.GetProjectUUID(),
				jobParams.PreviousMappingID ?? throw new ArgumentException( "Previous mapping identifier must not be null." ) );
			var mappingGenerator = new CTTReqIFMappingGenerator( mappingLookup, jobParams.ReqIFCache.ServerDataLookup );
			mapping = mappingGenerator.Generate( jobParams.ReqIFData, CancellationToken );
			// The generated mapping takes its original file name from the lookup, and RunAsync
			// later uses that name as ReqIFMappingName.
			mapping.OriginalFilename = mappingLookup.OriginalFilename;
		}
		else if ( jobParams.MappingFilePath != null )
		{
			var mappingLoader = new CTTReqIFMappingLoader( jobParams.ReqIFData, jobParams.ReqIFCache.ServerDataLookup );
			mapping = mappingLoader.LoadMapping( jobParams.MappingFilePath, CancellationToken );
			importLog = mappingLoader.ImportLog;
		}
		else
			throw new InvalidDataException( "Cannot load mapping, need to have either a PreviousMappingID or a MappingFilePath." );

		return new ValueTuple<CTTReqIFMapping, CTTReqIFImportLog?>( mapping, importLog );
	}

	void Importer_ProgressChanged( string message, uint itemsProcessed, uint totalItems )
	{
		// Every progress event is reported with status Running, and the processed and total item
		// counts are passed through unchanged.
		var status = new CTTJobStatus( message, itemsProcessed, totalItems, CTTJobStatus.RunStatus.Running );
		UpdateStatus( ref status );
	}

	void FetchPELROBEXData()
	{
		var comms = new CTTReqIFComms( jobParams.ServiceConfiguration.PELROBEXServerInfo )
			{ AuthToken = (string)jobParams.AuthToken };
		jobParams.ReqIFCache.ServerDataLookup.EnsureAllLookupsPopulated( comms );
	}

	void LogIfCultureWasInvalid( CTTReqIFImportLog log )
	{
		// When the user's locale was rejected, a warning marked auto-corrected tells them that the
		// client localization's locale is used for date and time strings instead.
		if ( !jobParams.WasProvidedValidLocale )
		{
			log.AddWarning(
				$"'{jobParams.InvalidUserProvidedLocale}' locale is not recognized. {Resources.PELROBEXProductName} computer locale is '{jobParams.ClientLocalization.Locale.DisplayName}' and will be used instead. " +
				"Date and Time values converted to strings will be converted to this locale.",
				MessageSource.HelixPELROBEX,
				MessageResolution.AutoCorrected );
		}
	}
}
