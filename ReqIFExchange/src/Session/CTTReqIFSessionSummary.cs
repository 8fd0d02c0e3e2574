using ReqIFExchange.ReqIF.Import;
using ReqIFExchange.Session;
using System;

namespace ReqIFExchange.Session
{
   /// <summary>
   /// Point-in-time snapshot of a session. Values are copied when it is built and do not follow
   /// later changes.
   /// </summary>
   public class CTTReqIFSessionSummary
   {
      public DateTimeOffset LastActive { get; }
      public int JobCount { get; }
      public string ProjectName { get; }
      public string Username { get; }

      public CTTReqIFSessionSummary(CTTReqIFSession session)
      {
         LastActive = session.LastActive;
         // A session whose context failed to initialize (a malformed token) has no project name.
         ProjectName = session.ClientContext.PELROBEXAuthToken?.GetProjectName();
         Username = session.ClientContext.Username;
         JobCount = session.GetActiveJobCount();
      }
   }
}
