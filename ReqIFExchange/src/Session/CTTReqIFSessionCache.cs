/*
 * Holds per-session data: ReqIF documents keyed by their session identifier, a server-data lookup
 * created with the cache, and the current import data. Adding a document under an existing
 * identifier replaces the stored one. Looking up an unknown identifier returns null.
 */
using System.Collections.Generic;
using ReqIFExchange.RPC;
using ReqIFExchange.ReqIF;
using ReqIFExchange.ReqIF.Import;

namespace ReqIFExchange.Session
{
   public class CTTReqIFSessionCache : ITTReqIFSessionCache
   {
      readonly Dictionary<CTTReqIFDocumentSessionIdentifier,CTTReqIFDocument> documentMap 
         = new Dictionary<CTTReqIFDocumentSessionIdentifier,CTTReqIFDocument>();
      public CTTServerDataLookup ServerDataLookup { get; } = new CTTServerDataLookup();
      public ITTReqIFImportData ImportData {get; set;}
      
      public void AddReqIFDocument(CTTReqIFDocument document)
      {
         documentMap[document.DocumentIdentifier] = document;
      }
      public CTTReqIFDocument GetReqIFDocument(CTTReqIFDocumentSessionIdentifier identifier)
      {
         CTTReqIFDocument document;
         documentMap.TryGetValue(identifier, out document);
         return document;
      }

   }
}
