/*
 * Holds one session's per-client data: the ReqIF directory and file name, the auth token, the user
 * name, localization, and session security. The context is created empty and filled once by
 * InitializeContext under a lock, and a second call throws CTTReqIFException. The locale and
 * time-zone properties forward to ClientLocalization, so reading them before initialization throws
 * NullReferenceException.
 */
using System;
using ReqIFExchange.Controllers.Params;
using ReqIFExchange.RPC;
using ReqIFExchange.Helpers;
using System.Security;
using BelveNor.Utility;
using System.Globalization;
using PELROBEXDotNetCore.Helpers;
using Microsoft.Extensions.Logging;

namespace ReqIFExchange.Session
{
   public class CTTClientContext
   {
      public string ReqIFDirectoryPath { get; private set; }
      public CTTRPCToken PELROBEXAuthToken{get; private set; }
      public String Username { get; private set; }
      public String ReqIFFileName { get; private set; }
      public CTTClientLocalization ClientLocalization { get; private set; }
      public CultureInfo UserLocale
      {
         get { return ClientLocalization.Locale; }
      }
      public TimeZoneInfo ClientTimeZone
      {
         get { return ClientLocalization.TimeZone; }
      }
      public string InvalidUserProvidedLocale
      {
         get { return ClientLocalization.InvalidUserProvidedLocale; }
      }
      public bool WasProvidedValidLocale
      {
         get { return ClientLocalization.WasProvidedValidLocale; }
      }

      public CTTSessionSecurity SessionSecurity { get; private set; }

      readonly object initializationLock = new object();
      bool isInitialized = false;

      public void InitializeContext(CTTSpawnSessionParams sessionParams, ILogger logger)
      {
         lock (initializationLock)
         {
            if (isInitialized)
            {
               throw new CTTReqIFException("ClientContext cannot be re-initialized once it is initialized.");
            }

            ReqIFDirectoryPath = sessionParams.reqIFDirectory;
            // If this cast or any later step throws, isInitialized stays false, and the properties
            // already assigned keep their values.
            PELROBEXAuthToken = (CTTRPCToken)sessionParams.pelrobexAuthToken;
            Username = sessionParams.username;
            ReqIFFileName = sessionParams.reqIFFileName;
            ClientLocalization = new CTTClientLocalization(sessionParams.localeName, sessionParams.timeZoneID, sessionParams.secondsFromGMTOffset, logger);
            SessionSecurity = new CTTSessionSecurity(sessionParams.security);
            // Set last, so only a run that completes every assignment counts as initialized.
            isInitialized = true;
         }
      }

      public CTTClientContext()
      {
      }
   }

}
