using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;
using log4net;

namespace Socle.DistributedService.Exceptions
{
    /// <summary>
    /// Gestionnaire des exceptions
    /// </summary>
    public static class ManagerException
    {
        #region Constants

        private const string _separator = "---------------------------------------------------------------------------------------------------";
        private const string _securityError = "Security error, check login, password and access rights.";
        private const string _unexpectedError = "Unexpected error, check with your administrator. Provide the incident number if any.";
        private const string _businessError = "Business error";

        #endregion

        #region Static methods

        /// <summary>
        /// Throws the exception.
        /// </summary>
        /// <param name="log">The log.</param>
        /// <param name="exception">The exception.</param>
        public static void ThrowException(ILog log, System.Security.SecurityException exception)
        {
            // The client only gets a generic security message; the details stay in the server log,
            // linked through the incident number.
            FaultException faultException = new FaultException(_securityError, new FaultCode("Security"));

            StringBuilder logMessage = new StringBuilder();
            logMessage.AppendLine(_separator);
            logMessage.AppendLine(string.Empty);
            // A fresh GUID per failure lets an administrator match a report to its log entry, but
            // this number is not put into the fault sent to the client.
            String incident = Guid.NewGuid().ToString();
            logMessage.AppendLine(String.Format("INCIDENT {0} - ERREUR DE SECURITE", incident));
            logMessage.AppendLine(string.Empty);

            logMessage.AppendLine("Erreur : ");
            logMessage.AppendLine(exception.ToString());
            logMessage.AppendLine(string.Empty);
            logMessage.AppendLine(_separator);
            log.Error(logMessage.ToString());

            // The method always throws, so callers never continue after calling it.
            throw faultException;
        }

        /// <summary>
        /// Throws the exception.
        /// </summary>
        /// <param name="log">The log.</param>
        /// <param name="exception">The exception.</param>
        public static void ThrowException(ILog log, Exception exception)
        {
            FaultException faultException = null;
            String logMessage = null;

            // Data entries that all map string keys to string arrays mark a business error; any
            // other exception takes the unexpected-error path.
            if (IsBusinessError(exception))
            {
                var errorDictionary = new Dictionary<string, string[]>();
                var sb = new StringBuilder();
                foreach (Object key in exception.Data.Keys)
                {
                    // Keys and values are known here to be strings and string arrays.
                    errorDictionary.Add(key as String, exception.Data[key] as string[]);
                    sb.AppendLine(key as String);
                }

                // For business errors only the keys are logged, so for example Data {"Name":
                // ["required"]} logs "Name" alone, without its messages or stack trace.
                logMessage = sb.ToString();
                // The typed fault carries the key-to-messages dictionary so the client can show
                // errors per field.
                faultException = new FaultException<Dictionary<String, string[]>>(errorDictionary, _businessError);
            }
            else
            {
                logMessage = exception.ToString();
                // The client only gets the generic unexpected-error message; the details stay in
                // the server log.
                faultException = new FaultException(_unexpectedError, new FaultCode("Unexpected"));
            }

            log.Error(logMessage);

            throw faultException;
        }

        private static bool IsBusinessError(Exception exception)
        {
            if (exception.Data == null || exception.Data.Count == 0)
                return false;
            foreach (System.Collections.DictionaryEntry entry in exception.Data)
            {
                if (!(entry.Key is string) || !(entry.Value is string[]))
                    return false;
            }
            return true;
        }

        #endregion
    }
}
