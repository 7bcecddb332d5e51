/*
 * Sends one email over SMTP from an EntityEmail, deciding the real recipient and whether to send
 * at all before the message goes out. SendAsync sets up the client and credentials, builds the
 * sender and reply-to addresses, and fills %N parameters through ServicesEmail.ReplaceParam.
 * Routing rules then run: placeholder addresses resolve to a member's calculated address, and
 * local requests or the internal-only setting can redirect or suppress delivery. The entity's To,
 * Subject and Body are overwritten in place, and any exception, including one from the send, is
 * logged rather than passed to the caller.
 */
using System;
using System.Linq;
using System.Web;
using System.Net.Mail;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Dal;
using Entities;
using kernel;
using log4net;

namespace Services
{
    /// <summary>
    /// Class with all email functions
    /// </summary>
    public class EmailServices
    {

        #region services

        /// <summary>
        /// Static, so every instance shares one logger, and each constructor call assigns it again.
        /// </summary>
        protected static ILog Logger;

        /// <summary>
        /// constructor
        /// </summary>
        public EmailServices()
        {
            //Logger
            Logger = LogManager.GetLogger("EmailServices");
        }

        /// <summary>
        /// Send mail
        /// </summary>
        /// <param name="email"></param>
        /// <param name="isBodyHtml"></param>
        /// <returns></returns>
        public async Task SendAsync(EntityEmail email, bool isBodyHtml)
        {
            try
            {
                // The using block disposes the client when sending ends or an exception leaves the
                // block.
                using (var smtp = new SmtpClient { Host = email.SmtpHost, Port = email.SmtpPort })
                {
                    #region configure

                    // This sets the protocol list for the whole process, so it affects every later
                    // HTTP or SMTP connection, not only this client.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                    //setup the transport method
                    if (email.UserName != null)
                    {
                        // Credentials are attached only when a user name is present, and SSL can
                        // be enabled only inside this branch, so an anonymous relay never gets SSL
                        // here.
                        var credentials = new NetworkCredential
                        {
                            UserName = email.UserName,
                            Password = email.Password
                        };

                        smtp.Credentials = credentials;
                        //apply secure at will
                        if (CfgVar.EMAIL_SSL_ENABLED)
                        {
                            smtp.EnableSsl = true;
                        }
                    }

                    #region object

                    // From and Sender use the same address and display name.
                    var mailMessage = new MailMessage
                    {
                        SubjectEncoding = Encoding.UTF8,
                        BodyEncoding = Encoding.UTF8,
                        From = new MailAddress(email.FromAddress, email.FromName, Encoding.UTF8),
                        Sender = new MailAddress(email.FromAddress, email.FromName, Encoding.UTF8)
                    };


                    // An explicit reply-to on the entity wins, and the configured default is used
                    // only when that is null.
                    if (email.ReplyToAddress != null)
                    {
                        mailMessage.ReplyToList.Add(new MailAddress(email.ReplyToAddress));
                    }
                    else if (!string.IsNullOrWhiteSpace(CfgVar.MAIL_SMTP_DEFAULT_REPLY_TO))
                    {
                        // The default is a semicolon-separated list, so "a@x;b@y" adds two
                        // reply-to entries; a malformed entry throws and ends up in the outer
                        // catch.
                        CfgVar.MAIL_SMTP_DEFAULT_REPLY_TO.Split(';').ToList().ForEach(x => mailMessage.ReplyToList.Add(new MailAddress(x)));
                    }
                    #endregion object
                    #endregion 

                    if (!string.IsNullOrWhiteSpace(email.Parameters))
                    {
                        // Example: Parameters "Ann;42" with DefaultSplit ";" turns "%1 has %2"
                        // into "Ann has 42"; indexes are replaced from highest to lowest so %12 is
                        // handled before %1.
                        email.Subject = ServicesEmail.ReplaceParam(email.Subject, email);
                        email.Body = ServicesEmail.ReplaceParam(email.Body, email);

                    }
                    //send email to the participant if the adress is not valid
                    //Should be to=*@nomail.com and the correct will be find from member.mem_email_calculated
                    var sendmail = false;
                    // Recipients containing the placeholder domain are looked up as members, and
                    // sending is allowed only if the member's calculated address is real.
                    if (email.To.Contains("@nomail.com"))
                    {
                        var member = ServicesMember.GetByEmail(email.To);

                        //email found, lets send automatically to the right address
                        if (member != null && member.MemberId > 0  && !member.EmailCalcultated.Contains("nomail.com"))
                        {                      
                            email.To = member.EmailCalcultated;
                            sendmail = true;
                        }
                       
                    }
                    else
                    {
                        sendmail = true;
                    }
                    // For a request from the local machine, mail to anyone outside the internal
                    // domain is dropped.
                    if (HttpContext.Current?.Request?.IsLocal == true && !email.To.Contains("@jaltarel.com"))
                    {
                        sendmail = false;
                    }
                    // With this setting on, an outside recipient is redirected to the forced
                    // address when one is configured, otherwise the mail is not sent.
                    if (CfgVar.SEND_EMAIL_JALTAREL_ONLY)
                    {
                       
                        if (!email.To.Contains("@jaltarel"))
                        {
                            if (!string.IsNullOrEmpty(CfgVar.SEND_EMAIL_FORCE_JALTAREL))
                            {
                                email.To = CfgVar.SEND_EMAIL_FORCE_JALTAREL;
                            }
                            else
                            {
                                sendmail = false;
                            }
                        }
                    }


                    if (sendmail)
                    {
                        //prevent internal error
                        mailMessage.To.Clear();

                        // The final To is parsed here, so an invalid address throws and is logged
                        // by the outer catch.
                        mailMessage.To.Add(new MailAddress(email.To));
                        mailMessage.Subject = email.Subject;
                        mailMessage.IsBodyHtml = isBodyHtml;
                        //replace email in body only with current
                        mailMessage.Body = email.Body.Replace("%__email__%", email.To);

                        // The single-attachment path uses CustomAttachmentFileName, when set, as
                        // the name shown to the recipient.
                        if (!string.IsNullOrWhiteSpace(email.Attachment))
                        {
                            Attachment att = new Attachment(email.Attachment);
                            if (!String.IsNullOrEmpty(email.CustomAttachmentFileName))
                            {
                                att.Name = email.CustomAttachmentFileName;
                            }
                            mailMessage.Attachments.Add(att);
                        }

                        // Each dictionary key is a file path and its value an optional display
                        // name.
                        if (email.Attachments != null && email.Attachments.Any())
                        {
                            foreach (var kvp in email.Attachments)
                            {
                                var a = new Attachment(kvp.Key);
                                if (!string.IsNullOrEmpty(kvp.Value))
                                {
                                    a.Name = kvp.Value;
                                }
                                mailMessage.Attachments.Add(a);
                            }
                        }

                        if (!string.IsNullOrEmpty(email.VCalendarContent))
                        {
                            // Calendar text is attached from memory as calendar.ics with a
                            // text/calendar type, base64-encoded.
                            Attachment att = new Attachment(new MemoryStream(Encoding.UTF8.GetBytes(email.VCalendarContent)), "calendar.ics", "text/calendar")
                            {
                                TransferEncoding = System.Net.Mime.TransferEncoding.Base64
                            };
                            mailMessage.Attachments.Add(att);
                        }

                        // These settings keep the subject and body in UTF-8.
                        mailMessage.SubjectEncoding = Encoding.UTF8;
                        mailMessage.BodyEncoding = Encoding.UTF8;

                        //Send email and release SmtpClient instance
                        try
                        {
                            await smtp.SendMailAsync(mailMessage).ConfigureAwait(false);
                        }
                        catch (Exception)
                        {
                            // Rethrowing sends the error to the outer catch, so it is logged and
                            // the attachments below stay undisposed.
                            throw;
                        }

                        // Disposing the attachments releases the file handles and memory streams
                        // opened above.
                        if (mailMessage.Attachments.Any())
                        {
                            mailMessage.Attachments.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller cannot tell a failed send from a successful one.
                Logger.Error(ex);
            }
        }
        #endregion
    }
}
