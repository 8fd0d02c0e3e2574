/*
 * Checks that the server is reachable by requesting its product version on each loop iteration. A
 * success resets a consecutive-failure counter; a failure increments it and logs how many seconds
 * remain before shutdown. Two RPC error statuses also set the shared configuration's RSA
 * encryption flag. Once the counter reaches the limit, the host application is stopped.
 */
using BelveNor;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ReqIFExchange.Properties;
using System;

namespace ReqIFExchange.RPC {
	/// <summary>
	/// Communication handler for the REDbox Server. Handles basic connections.
	/// </summary>
	public class CTTRPCServerHeartbeat : CTTBackgroundServiceBase {

		/// <summary>
		/// Consecutive failed iterations tolerated; with a 10-second loop interval, shutdown comes
		/// after 50 seconds without contact.
		/// </summary>
		private const uint HeartbeatFailureLimit = 5;
		private readonly ILogger<CTTRPCServerHeartbeat> log;
		private readonly ITTReqIFServiceConfiguration serviceConfiguration;
		private uint HeartBeatFailureCount { get; set; } = 0;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serviceLog">Logs to logger file.</param>
		/// <param name="applicationLifetime">Object used to control the lifetime of the background service.</param>
		/// <param name="serviceConfiguration">Service configuration information.</param>
		public CTTRPCServerHeartbeat(ILogger<CTTRPCServerHeartbeat> serviceLog, IHostApplicationLifetime applicationLifetime, ITTReqIFServiceConfiguration serviceConfiguration) : base(applicationLifetime) {
			log = serviceLog;
			this.serviceConfiguration = serviceConfiguration;
		}

		/// <summary>
		/// Runs the loop iteration for the background service.
		/// </summary>
		protected override void RunServiceLoopIteration() {
			CTTReqIFComms comms = new(serviceConfiguration.PELROBEXServerInfo);
			try {
				// The returned version is discarded; only whether the call succeeds matters.
				_ = comms.GetProductVersion();
				HeartBeatFailureCount = 0;
			} catch (Exception e) {
				if (e is CTTRPCRequestException rpcException) {
					if (rpcException.ResultStatus == PELROBEXDotNetCore.CmdStatus.ERR_USE_RSA_ENCRYPTION) {
						// The flag is stored in the shared configuration, but this iteration still
						// counts as a failure.
						serviceConfiguration.UseRSAEncryption = true;
					} else if (rpcException.ResultStatus == PELROBEXDotNetCore.CmdStatus.ERR_USE_BASE64_ENCODING) {
						serviceConfiguration.UseRSAEncryption = false;
					}
				}
				HeartBeatFailureCount++;
				// Duration() keeps the interval non-negative. For example, after the 2nd failure
				// with a 10-second interval, (5 - 2) * 10 = 30 seconds remain.
				double timeoutInSeconds = (HeartbeatFailureLimit - HeartBeatFailureCount)*(ServiceLoopInterval.Duration().TotalSeconds);
				log.LogError(e, $"Failed to communicate with the {PELROBEXDotNetCore.Resources.PELROBEXProductName} Server. If communication is not re-established in {timeoutInSeconds} seconds, the {Resources.ReqIFServiceName} will shut down.");
			} finally {
				// This runs in finally after both paths; after a success the counter is 0, so it
				// cannot trip.
				if (HeartBeatFailureCount >= HeartbeatFailureLimit) {
					long timeoutLimit = HeartbeatFailureLimit * (long)ServiceLoopInterval.Duration().TotalSeconds;
					log.LogCritical($"Failed to communicate with the {PELROBEXDotNetCore.Resources.PELROBEXProductName} Server for {timeoutLimit} seconds. Shutting down the {Resources.ReqIFServiceName} Service.");
					applicationLifetime.StopApplication();
				}
			}
		}
	}
}
