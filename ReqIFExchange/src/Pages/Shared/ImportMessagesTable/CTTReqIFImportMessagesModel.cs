/*
 * Exposes an import log's messages to a table view, turning each message's level, source and
 * resolution into display names through static helpers.
 */
using ReqIFExchange.ReqIF;
using ReqIFExchange.ReqIF.Import;

namespace ReqIFExchange.Pages.Shared.ImportMessagesTable;

public class CTTReqIFImportMessagesModel
{
   public CTTReqIFImportMessagesModel(CTTReqIFImportLog log)
   {
      Messages = log.Messages;
   }

   /// <summary>
   /// False for a log with no messages.
   /// </summary>
   public bool HaveData => Messages.Count > 0;

   public IReadOnlyCollection<CTTReqIFImportMessage> Messages { get; private set; }

   public string GetSeverity(CTTReqIFImportMessage message)
   {
      return CTTReqIFLogMessage.GetLogLevelName(message.MessageLevel, true, false);
   }

   public string GetSource(CTTReqIFImportMessage message)
   {
      return CTTReqIFImportMessage.GetSourceName(message.Source);
   }

   public string GetResolution(CTTReqIFImportMessage message)
   {
      return CTTReqIFImportMessage.GetResolutionName(message.Resolution);
   }
}
