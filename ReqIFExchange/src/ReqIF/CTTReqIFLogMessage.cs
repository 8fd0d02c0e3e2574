using System;
using System.Collections.Generic;
using System.Linq;

namespace ReqIFExchange.ReqIF
{
    /// <summary>
    /// Log message for the CTTReqIFLog class.
    /// </summary>
    public class CTTReqIFLogMessage
    {
        public CTTReqIFLogMessage(CTTLogLevel messageType, string message)
        {
            this.MessageLevel = messageType;
            this.Message = message;
        }

        /// <summary>
        /// Members are ordered by rising severity; GetHighestSeverity and MaxMessageTypeSeverity
        /// compare the underlying values, so reordering them changes both.
        /// </summary>
        public enum CTTLogLevel
        {
            Information,
            Warning,
            Error,
            FatalError
        }

        /// <summary>
        /// Gets the maximum severity available for a log.
        /// </summary>
        public static readonly CTTLogLevel MaxMessageTypeSeverity =
            Enum.GetValues(typeof(CTTLogLevel)).Cast<CTTLogLevel>().Max();

        public CTTLogLevel MessageLevel { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// Gets the log level name.
        /// </summary>
        /// <param name = "level">The level.</param>
        /// <param name = "uppercase">
        /// If true, the first letter of the level name will be uppercase.
        /// </param>
        /// <param name = "plural">If true, the last letter of the level name will be 's' if plural.</param>
        public static string GetLogLevelName(CTTLogLevel level, bool uppercase, bool plural)
        {
            // A level outside the enum matches no case and yields an empty name, with no "s" added
            // even when plural is requested.
            string levelName = "";
            switch (level)
            {
                case CTTLogLevel.FatalError:
                    levelName = uppercase ? "Fatal error" : "fatal error";
                    break;
                case CTTLogLevel.Error:
                    levelName = uppercase ? "Error" : "error";
                    break;
                case CTTLogLevel.Warning:
                    levelName = uppercase ? "Warning" : "warning";
                    break;
                case CTTLogLevel.Information:
                    levelName = uppercase ? "Information" : "information";
                    break;
            }

            if (plural)
            {
                // Information is treated as uncountable, so it never takes "s"; for example,
                // plural Warning gives "warnings" and plural FatalError gives "fatal errors".
                if (level != CTTLogLevel.Information)
                {
                    levelName += "s";
                }
            }

            return levelName;
        }
    }

    /// <summary>
    /// Log for generic messages.
    ///
    /// The log works as an storage for log messages with a severity of type CTTLogLevel.
    /// </summary>
    public abstract class CTTAbstractReqIFLog<T> where T : CTTReqIFLogMessage
    {
        protected List<T> InternalMessages { get; } = new();

        /// <summary>
        /// Contains all the log messages stored in this instance.
        /// </summary>
        public IReadOnlyCollection<T> Messages
        {
            get
            {
                // This returns the live list as a read-only view, so later additions show through
                // to callers holding it.
                return this.InternalMessages;
            }
        }

        public void MergeImportLogs(CTTAbstractReqIFLog<T> otherLog)
        {
            if (otherLog != null)
            {
                // Messages are appended after the current ones and duplicates are kept. Merging a
                // log into itself would enumerate the list while changing it.
                this.InternalMessages.AddRange(otherLog.Messages);
            }
        }

        /// <summary>
        /// Returns the highest severity of the stored messages.
        /// </summary>
        public CTTReqIFLogMessage.CTTLogLevel GetHighestSeverity()
        {
            // An empty log reports Information, the lowest level, not "no messages".
            CTTReqIFLogMessage.CTTLogLevel severity = CTTReqIFLogMessage.CTTLogLevel.Information;
            foreach (T message in this.InternalMessages)
            {
                if (message.MessageLevel > severity)
                {
                    severity = message.MessageLevel;
                }

                // The loop stops early once the top level is reached, since nothing can rank
                // higher.
                if (severity == CTTReqIFLogMessage.MaxMessageTypeSeverity)
                {
                    break;
                }
            }

            return severity;
        }

        /// <summary>
        /// Returns all warning messages.
        /// </summary>
        public List<string> GetWarnings()
        {
            // Only an exact Warning match is returned. Errors, fatal errors and information are
            // left out.
            return new(this.InternalMessages.Where(message => message.MessageLevel == CTTReqIFLogMessage.CTTLogLevel.Warning).Select(message => message.Message));
        }

        /// <summary>
        /// Returns all error messages.
        /// </summary>
        public List<string> GetErrors()
        {
            // FatalError messages are not included here; only the exact Error level is returned.
            return new(this.InternalMessages.Where(message => message.MessageLevel == CTTReqIFLogMessage.CTTLogLevel.Error).Select(message => message.Message));
        }

        /// <summary>
        /// Clears all log messages in the log.
        /// </summary>
        public void ClearLog()
        {
            this.InternalMessages.Clear();
        }
    }

    /// <summary>
    /// Log for generic messages.
    ///
    /// The log works as an storage for log messages with a severity of type CTTLogLevel.
    /// </summary>
    public class CTTReqIFLog : CTTAbstractReqIFLog<CTTReqIFLogMessage>
    {
        /// <summary>
        /// Adds an information message to the log.
        /// </summary>
        /// <param name="info">The information.</param>
        public void AddInformation(string info)
        {
            this.InternalMessages.Add(new CTTReqIFLogMessage(CTTReqIFLogMessage.CTTLogLevel.Information, info));
        }

        /// <summary>
        /// Adds a warning to the message to the log.
        /// </summary>
        /// <param name="warning">The warning.</param>
        public void AddWarning(string warning)
        {
            this.InternalMessages.Add(new CTTReqIFLogMessage(CTTReqIFLogMessage.CTTLogLevel.Warning, warning));
        }

        /// <summary>
        /// Adds an error to the log.
        /// </summary>
        /// <param name="error">The error.</param>
        public void AddError(string error)
        {
            this.InternalMessages.Add(new CTTReqIFLogMessage(CTTReqIFLogMessage.CTTLogLevel.Error, error));
        }

        /// <summary>
        /// Adds a fatal error to the log.
        /// </summary>
        /// <param name="fatalError">The fatal error.</param>
        public void AddFatalError(string fatalError)
        {
            this.InternalMessages.Add(new CTTReqIFLogMessage(CTTReqIFLogMessage.CTTLogLevel.FatalError, fatalError));
        }
    }
}
