/*
 * Import log entry that adds where a problem came from and how it was resolved to the base log
 * message. Two static helpers turn those enum values into display text, and any value not listed
 * in a switch yields an empty string.
 */
using PELROBEXDotNetCore;
using PELROBEXNetworkDotNet;

namespace ReqIFExchange.ReqIF.Import
{
   public class CTTReqIFImportMessage : CTTReqIFLogMessage
   {
      /// <summary>
      /// Level and text go to the base class; source and resolution can only be set here.
      /// </summary>
      public CTTReqIFImportMessage(CTTLogLevel messageType, string message, MessageSource source, MessageResolution resolution)
          : base(messageType, message)
      {
         this.Source = source;
         this.Resolution = resolution;
      }

      public MessageSource Source { get; private set; }
      public MessageResolution Resolution { get; private set; }

      public static string GetSourceName(MessageSource source)
      {
         var sourceString = "";

         switch (source)
         {
            case MessageSource.HelixPELROBEX:
               // The product name comes from resources rather than fixed text.
               sourceString = Resources.PELROBEXProductName;
               break;
            case MessageSource.ReqIfFile:
               sourceString = "ReqIF file";
               break;
            case MessageSource.MappingFile:
               sourceString = "Mapping file";
               break;
         }

         return sourceString;
      }

      public static string GetResolutionName(MessageResolution resolution)
      {
         var resolutionString = "";

         switch (resolution)
         {
            case MessageResolution.AutoCorrected:
               resolutionString = "Auto-corrected";
               break;
            case MessageResolution.NotImported:
               resolutionString = "Not imported";
               break;
            case MessageResolution.NoChange:
               resolutionString = "No change";
               break;
         }

         return resolutionString;
      }
   }
}
