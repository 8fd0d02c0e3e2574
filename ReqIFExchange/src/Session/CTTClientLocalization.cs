using System;
using System.Globalization;
using PELROBEXDotNetCore.Helpers;
using Microsoft.Extensions.Logging;

namespace ReqIFExchange.Session {
   public class CTTClientLocalization {
      public CultureInfo Locale { get; }
      public TimeZoneInfo TimeZone { get; }

      /// <summary>
      /// Indicates the value provided by the user for request headers cultureName,
      /// when said user's provided culture cannot be loaded into memory for some reason.
      /// </summary>
      public string InvalidUserProvidedLocale { get; private set; }

      /// <summary>
      /// Indicates whether or not the user has provided a valid value
      /// for a culture name request header. In the case where the user
      /// has NOT provided a culture name, you can infer wether or not
      /// an empty string was provided by the user or a culture that was
      /// unable to be loaded into memory was provided by the user by looking
      /// at the value provoided by the 'InvalidUserProvidedLocale' property.
      /// </summary>
      public bool WasProvidedValidLocale => InvalidUserProvidedLocale == null;

      public CTTClientLocalization(string localeName, string timeZoneID, int secondsFromGMTOffset, ILogger logger) {
         Locale = BuildCultureInfo(localeName, logger);
         TimeZone = BuildTimeZoneInfoFromSessionParams(timeZoneID, secondsFromGMTOffset, logger);
      }

      CultureInfo BuildCultureInfo(string localeName, ILogger logger) {
         CultureInfo clientCultureInfo = null;

         try {
            // Null, unknown or malformed names throw here and fall back to the server's current
            // culture.
            clientCultureInfo = new CultureInfo(localeName);
         }
         catch (Exception e) {
            /*
            Well first log what happened and when
         */
            clientCultureInfo = CultureInfo.CurrentCulture;
            logger.LogError(e, "Provided locale '{localeName}' cannot be used to initialize a C# culture.", localeName);

            /*
               Now, this is important, and provides a record for remote controller API calls (by consumers of the endpoint)
               that are providing a crazy locale. It is possible in some odd scenarios that the PELROBEX will provide a locale
               that is invalid within our computing context. If we blow up here, the client gets a very hard to decipher error
               from the PELROBEX, since 'GetVAR' throws a STACK_OVERFLOW error, and the PELROBEX user is unable to get any information
               in their log files about what is going on. We also can't throw here because that would put us back to square one, where
               the error muddies the notification / log file landscape, being attached to the wrong, non-user facing service.
               
               What we want is for a record of this locale issue to be attached to whatever user interface the XML import wizard
               / XML export wizard is initiated from. This way they know that there was a locale issue that prevented the import / export,
               and they can see which locale was the offending one. This is the only way to ensure the PELROBEX support team is comfortable
               with being able to debug locale issues in their clients.
            */
            InvalidUserProvidedLocale = localeName;
         }

         return clientCultureInfo;
      }

      TimeZoneInfo BuildTimeZoneInfoFromSessionParams(string timeZoneID, int secondsFromGMTOffset, ILogger logger) {
         TimeZoneInfo sessionTimeZone = null;
         try {
            // A null, empty or unknown id throws, so the time zone is rebuilt from the numeric
            // offset instead.
            sessionTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneID);

         }
         catch (Exception e) {
            logger.LogError(e, "Session's time zone '{timeZoneID}' triggered an exception when looking up the relevant timezone.", timeZoneID ?? "No Timezone Provided");
            // Integer division drops leftover seconds. For example, -18030 seconds gives -300
            // minutes, that is -5:00.
            var offsetMinutes = (secondsFromGMTOffset / 60);
            var offsetTimespan = new TimeSpan(0, offsetMinutes, 0);
            var clientTimeZoneName = String.IsNullOrEmpty(timeZoneID) ? "ClientTimezone" : timeZoneID;

            // CreateCustomTimeZone throws for offsets beyond ±14 hours or with a seconds part.
            // Such offsets are not handled here.
            sessionTimeZone = TimeZoneInfo.CreateCustomTimeZone(clientTimeZoneName, offsetTimespan, clientTimeZoneName, clientTimeZoneName);
         }

         return sessionTimeZone;
      }
   }
}
