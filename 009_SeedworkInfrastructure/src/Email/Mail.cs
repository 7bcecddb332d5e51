/*
 * Composes and sends one email through an SMTP host named in application configuration. Recipients
 * are given as comma-separated strings and attachments as file paths. Envoi calls PrepareEmail to
 * turn the properties into a MailMessage and then sends it. On a send failure it logs the details
 * with log4net, alerts the webmasters by a separate mail when the failure has an inner exception,
 * and rethrows. The three configuration values are static, shared by every instance and by the
 * static AlerteWebMasters. Each instance owns an SmtpClient, which Dispose releases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Mail;
using System.Text;
using log4net;

namespace Seedwork.Infrastructure.Email
{
    public class Mail : IDisposable
    {
        /// <summary>
        /// These values are read once, when the type is first used, so later configuration changes
        /// are not seen; the constructor refuses to build a Mail while any of them is missing.
        /// </summary>
        private static readonly string DefaultFromMailAddress = ConfigurationManager.AppSettings["DefaultFromMailAddress"];
        private static readonly string WebMastersMailAddresses = ConfigurationManager.AppSettings["WebMastersMailAddresses"];
        private static readonly string SmtpHost = ConfigurationManager.AppSettings["SmtpHost"];
        private static readonly ILog _log = LogManager.GetLogger(typeof(Mail));

        private readonly SmtpClient _clientSmtp;

        /// <summary>
        /// When null, PrepareEmail falls back to DefaultFromMailAddress.
        /// </summary>
        public string From { get; set; }

        /// <summary>
        /// Required. It is split on commas without trimming, so each piece goes to MailAddress as
        /// it is.
        /// </summary>
        public string To { get; set; }

        public string CC { get; set; }

        /// <summary>
        /// Blind-copy recipients, comma-separated like To; null or whitespace means none.
        /// </summary>
        public string CCI { get; set; }

        public string Sujet { get; set; }

        public string Corps { get; set; }

        public bool IsHtml { get; set; } = true;

        public MailPriority? Priority { get; set; }

        /// <summary>
        /// A null list is treated as empty, but a blank entry makes PrepareEmail throw.
        /// </summary>
        public List<String> FichiersJoints { get; set; } = new List<string>();

        /// <summary>
        /// Checks all three configuration values before creating the SMTP client, so a partly
        /// configured application fails here rather than at send time.
        /// </summary>
        public Mail()
        {
            if (DefaultFromMailAddress == null)
            {
                throw new ArgumentNullException("DefaultFromMailAddress n'est pas renseigné dans le fichier de configuration");
            }
            if (WebMastersMailAddresses == null)
            {
                throw new ArgumentNullException("WebMastersMailAddresses n'est pas renseigné dans le fichier de configuration");
            }
            if (SmtpHost == null)
            {
                throw new ArgumentNullException("SmtpHost n'est pas renseigné dans le fichier de configuration");
            }

            _clientSmtp = new SmtpClient(SmtpHost);
        }

        public void Dispose()
        {
            _clientSmtp.Dispose();
        }

        /// <summary>
        /// Throws ArgumentException before anything is sent when To is null or an attachment path
        /// is blank. An empty To passes the null check but still fails, because splitting it yields
        /// one empty address that MailAddress rejects.
        /// </summary>
        private MailMessage PrepareEmail()
        {
            if (To == null)
            {
                throw new ArgumentException("Erreur lors de l'envoi de mail. La liste des destinataires doit être non null et comporter au moins une occurence");
            }

            MailMessage message = new MailMessage();
            message.From = new MailAddress(From ?? DefaultFromMailAddress);
            message.Subject = Sujet;
            message.IsBodyHtml = IsHtml;
            message.Body = Corps;
            // A null Priority becomes MailPriority.Normal, the enum's default value.
            message.Priority = Priority.GetValueOrDefault();

            foreach (string element in To.Split(','))
            {
                message.To.Add(new MailAddress(element));
            }

            if (!string.IsNullOrWhiteSpace(CC))
            {
                foreach (string element in CC.Split(','))
                {
                    message.CC.Add(new MailAddress(element));
                }
            }

            if (!string.IsNullOrWhiteSpace(CCI))
            {
                foreach (string element in CCI.Split(','))
                {
                    message.Bcc.Add(new MailAddress(element));
                }
            }

            foreach (string attachment in FichiersJoints ?? new List<string>())
            {
                if (string.IsNullOrWhiteSpace(attachment))
                {
                    throw new ArgumentException("Erreur lors de l'envoi de mail. Le nom du fichier à envoyer en pièce jointe est null ou correspond à une chaîne vide");
                }
                message.Attachments.Add(new Attachment(attachment));
            }

            return message;
        }

        /// <summary>
        /// Sends synchronously through this instance's SMTP client and disposes the message,
        /// attachments included, whether or not the send succeeds.
        /// </summary>
        public void Envoi()
        {
            // Preparation errors are thrown to the caller; failures of Send itself are logged below,
            // then thrown to the caller too.
            MailMessage mes = PrepareEmail();
            try
            {
                // Logs the ToString summary, meaning the subject and recipients but not the body.
                _log.DebugFormat("Envoi de l'email : {0}", this);
                _clientSmtp.Send(mes);
            }
            catch (Exception ex)
            {
                _log.WarnFormat("InvalidOperationException : erreur lors de l'envoi d'un email {0}", ex.Message);
                // Writes every entry of ex.Data so that extra context attached to the exception
                // reaches the log.
                if (ex.Data != null)
                {
                    foreach (DictionaryEntry entry in ex.Data)
                    {
                        _log.Warn("   " + entry.Key?.ToString() + " " + entry.Value?.ToString());
                    }
                }

                _log.Warn("Stacktrace");
                _log.Warn(ex.StackTrace);

                // Webmasters are alerted only when the failure carries an inner exception; the
                // caller is told of every failure.
                if (ex.InnerException != null)
                {
                    _log.Warn("Stacktrace inner exception");
                    _log.Warn(ex.InnerException.StackTrace);

                    AlerteWebMasters(ex, "Erreur lors d'une tentaive d'envoie de mail");
                }
                throw;
            }
            finally
            {
                mes.Dispose();
            }
        }

        /// <summary>
        /// Static, so it can alert without a Mail instance. It mails the exception message and
        /// stack trace to each comma-separated address in WebMastersMailAddresses through its own
        /// short-lived SMTP client. A failure of Send is logged together with the original error
        /// rather than thrown, so Envoi still rethrows the original exception.
        /// </summary>
        public static void AlerteWebMasters(Exception ex, string message)
        {
            using (var client = new SmtpClient(SmtpHost))
            {
                using (var mes = new MailMessage())
                {
                    mes.From = new MailAddress(DefaultFromMailAddress); //l'adresse mail qui alerte les webmestres
                    mes.Subject = "ALERTE SUR ANOMALIE " + message; //le message minimaliste résumant l'anomalie
                    mes.Body = "\n" + ex.Message + "\n" + ex.StackTrace;  //le message minimaliste complet résumant l'anomalie
                                                                         // le webmastersMailAddresses est une clé de confifugaraiton qui contient la lsite des mails des webmestres separé
                                                                         // par une virgule
                    foreach (string element in WebMastersMailAddresses.Split(','))
                    {
                        mes.To.Add(element);
                    }

                    try
                    {   //on envoi le mail
                        client.Send(mes);
                    }
                    catch (Exception ex2)
                    {  //ici c'est un gros probléme en essayant d'envoyer le mail d'alerte il y a eu une erreur levé...
                       // on log la première erreur Message et StackTrace
                       // puis les messages de l'erreur qui a été levé en essaynat d'envoyé le mail
                        _log.Warn("Erreur lors de l'envoi d'un email d'alerte");
                        _log.Warn("Erreur initiale : " + message + "\n" + ex.Message + "\n" + ex.StackTrace);
                        _log.Warn("Erreur qui a provoqué l'échec de l'envoi du mail : \n" + ex2.Message + "\n" + ex2.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Example: Sujet "Hi" and To "p,q" give "Hi Destinataire(s) : p q". The CC and CCI parts
        /// follow in the same form, only when those fields are not blank.
        /// </summary>
        public override string ToString()
        {
            StringBuilder toString = new StringBuilder();
            if (Sujet != null)
            {
                toString.Append(Sujet);
            }
            if (To != null)
            {
                toString.Append(" Destinataire(s) :");
                foreach (string element in To.Split(','))
                {
                    toString.Append(" " + element);
                }
            }
            if (!string.IsNullOrWhiteSpace(CC))
            {
                toString.Append(" Destinataire(s) CC:");
                foreach (string element in CC.Split(','))
                {
                    toString.Append(" " + element);
                }
            }
            if (!string.IsNullOrWhiteSpace(CCI))
            {
                toString.Append(" Destinataire(s) CCI:");
                foreach (string element in CCI.Split(','))
                {
                    toString.Append(" " + element);
                }
            }

            return toString.ToString();
        }
    }
}
