namespace ReqIFExchange.ReqIF.Import
{
   /// <summary>
   /// An import log with one method for each level. Every method appends its message to
   /// InternalMessages in the order it is called.
   /// </summary>
   public class CTTReqIFImportLog : CTTAbstractReqIFLog<CTTReqIFImportMessage>
   {
      /// <summary>
      /// Logs the specified informational message, which is intentionally plain text
      /// </summary>
      /// <param name="info">The information.</param>
      /// <param name="source">The source.</param>
      /// <param name="resolution">The resolution.</param>
      public void AddInformation(string info, MessageSource source, MessageResolution resolution)
      {
         InternalMessages.Add(new CTTReqIFImportMessage(CTTReqIFLogMessage.CTTLogLevel.Information, info, source, resolution));
      }

      /// <summary>
      /// Logs the specified warning message, which is intentionally plain text
      /// </summary>
      /// <param name="warning">The warning.</param>
      /// <param name="source">The source.</param>
      /// <param name="resolution">The resolution.</param>
      public void AddWarning(string warning, MessageSource source, MessageResolution resolution)
      {
         InternalMessages.Add(new CTTReqIFImportMessage(CTTReqIFLogMessage.CTTLogLevel.Warning, warning, source, resolution));
      }

      /// <summary>
      /// Logs the specified error message, which is intentionally plain text
      /// </summary>
      /// <param name="error">The error.</param>
      /// <param name="source">The source.</param>
      /// <param name="resolution">The resolution.</param>
      public void AddError(string error, MessageSource source, MessageResolution resolution)
      {
         InternalMessages.Add(new CTTReqIFImportMessage(CTTReqIFLogMessage.CTTLogLevel.Error, error, source, resolution));
      }

      /// <summary>
      /// Logs the specified fatal error, which is intentionally plain text
      /// </summary>
      /// <param name="fatalError">The fatal error.</param>
      /// <param name="source">The source.</param>
      /// <param name="resolution">The resolution.</param>
      public void AddFatalError(string fatalError, MessageSource source, MessageResolution resolution)
      {
         InternalMessages.Add(new CTTReqIFImportMessage(CTTReqIFLogMessage.CTTLogLevel.FatalError, fatalError, source, resolution));
      }
   }
}
