/*
 * Exposes the application's settings as static read-only properties whose getters pass their own
 * name, through CallerMemberName, to one of four private readers. Text fetches the raw appSettings
 * value. Number, Decimal and Flag each pass the key on to Text explicitly and convert its result
 * with invariant culture, so none of the conversions throws. No value is stored in a field, so
 * every property access goes back to ConfigurationManager. Because the key is the property name,
 * renaming a property changes which setting it reads.
 */
using System.Configuration;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace kernel
{
    /// <summary>
    /// The application's settings, each read from the appSettings key of its own name. A missing
    /// or unreadable number is 0, a missing flag false (flags are "true" or "1"), a missing text null.
    /// </summary>
    public static class CfgVar
    {
        /// <summary>
        /// Text settings are returned exactly as written, with no trimming, and are null when the
        /// key is absent, so a caller using one must handle null.
        /// </summary>
        public static string AVATAR_STORAGE_PATH => Text();
        public static string AVATAR_URL => Text();
        public static string COMPANY_ADDRESS => Text();
        public static string COMPANY_DECLARATION_NUMBERID => Text();
        public static string COMPANY_EMAIL => Text();
        public static string COMPANY_NAF => Text();
        public static string COMPANY_NAME => Text();
        public static string COMPANY_PHONE => Text();
        public static string COMPANY_SIRET => Text();
        public static string CONFIRMATION_URL => Text();
        public static string DEFAULT_CULTURE => Text();
        public static string DEFAULT_SKIN => Text();
        public static string DEFAULT_THEME_COLOR => Text();
        public static string DIRECT_URL => Text();
        public static string DOC_STORAGE_PATH => Text();
        public static string DOC_STORAGE_TEMPDIR => Text();
        public static string DOMAIN => Text();
        public static string ENC_TWITTER_PASSWORD_PHRASE => Text();
        public static string EXCLUDE_SYSTAG => Text();
        public static string GRAVATE_DEFAULTICON_LIB => Text();
        public static string GUESTMODE_IPRANGE_FROM => Text();
        public static string GUESTMODE_IPRANGE_TO => Text();
        public static string INVITATION_URL => Text();
        public static string LOGIN_PATH => Text();
        public static string LOGO_URL => Text();
        public static string LUCENE_INDEX_PATH => Text();
        public static string MAIL_SMTP_DEFAULT_REPLY_TO => Text();
        public static string MAIL_SMTP_HOST => Text();
        public static string MAIL_SMTP_PASSWORD => Text();
        /// <summary>
        /// The port stays text here, so a caller that needs a number must parse it itself; a
        /// missing key gives null, not 0.
        /// </summary>
        public static string MAIL_SMTP_PORT => Text();
        public static string MAIL_SMTP_USERNAME => Text();
        public static string MAIN_URL => Text();
        public static string MEDIA_STORAGE_PATH => Text();
        public static string MESSAGE_URL => Text();
        public static string POP3_CATCHALL_EXTENSION => Text();
        public static string POSTMASTER_EMAIL => Text();
        public static string POSTMASTER_NAME => Text();
        public static string SCORM_CONNECTOR_URL => Text();
        public static string SEND_EMAIL_FORCE_JALTAREL => Text();
        public static string SHARE_PATH => Text();
        public static string SPOCMEDIA_STORAGE_PATH => Text();
        public static string THUMBNAIL_STORAGE_PATH => Text();
        public static string THUMBNAIL_URL => Text();
        /// <summary>
        /// This setting is read as text, so unlike the Flag settings a value of "true" or "1" is
        /// not interpreted here and the caller decides what it means.
        /// </summary>
        public static string WEBAPI_DISABLE_CHECK_TOKEN => Text();
        public static string WEBAPI_LOGS_PATH => Text();
        public static string XAPI_LRS_LOGIN => Text();
        public static string XAPI_LRS_PASSWORD => Text();
        public static string XAPI_LRS_URI => Text();

        /// <summary>
        /// Seconds an API timestamp may differ from the current time (Utils.CheckTimeStamp).
        /// </summary>
        public static int API_TIMESTAMP_DELTA => Number();
        /// <summary>
        /// The key read is exactly this name, double underscore included, so the appSettings entry
        /// must be spelled the same way.
        /// </summary>
        public static int ARTICLE__SHORT_DESCRIPTION_MAX_LENGTH => Number();
        public static int ARTICLE_DESCRIPTION_MAX_LENGTH => Number();
        public static int ARTICLE_TITLE_MAX_LENGTH => Number();
        /// <summary>
        /// Integer switches such as this one, GUESTMODE_ISALLOWED or XAPI are read by Number, so
        /// "1" gives 1 but "true" gives 0, unlike the bool settings below.
        /// </summary>
        public static int AUTOJOIN_PRJ => Number();
        public static int AVATAR_MAX_WIDTH => Number();
        public static int BADGE_ILLUSTRATION_T1_HEIGHT => Number();
        public static int BADGE_ILLUSTRATION_T1_WIDTH => Number();
        public static int CAPTCHA_NUMBER_FAILEDCONNEXION => Number();
        public static int CATEGORY_ILLUSTRATION => Number();
        public static int COMMENT_DESCRIPTION_MAX_LENGTH => Number();
        public static int DASHBOARD_IDEATAGCOUNT => Number();
        public static int DURATION_DISABLEDCONNEXION => Number();
        public static int EMPTY_ROWS_EMARGEMENT => Number();
        public static int GUESTMODE_ISALLOWED => Number();
        public static int IDEA_ILLUSTRATION_T1_HEIGHT => Number();
        public static int IDEA_ILLUSTRATION_T1_WIDTH => Number();
        public static int IDEA_ILLUSTRATION_T2_HEIGHT => Number();
        public static int IDEA_ILLUSTRATION_T2_WIDTH => Number();
        public static int IDEA_SYSTAG => Number();
        public static int IDEA_TAG_PROPOSE_SORTBYWEIGHT => Number();
        public static int ILLUSTRATION_HEIGHT_BIG => Number();
        public static int ILLUSTRATION_HEIGHT_DETAILS => Number();
        public static int ILLUSTRATION_HEIGHT_SMALL => Number();
        public static int ILLUSTRATION_WIDTH_BIG => Number();
        public static int ILLUSTRATION_WIDTH_DETAILS => Number();
        public static int ILLUSTRATION_WIDTH_SMALL => Number();
        public static int MAX_NUMBER_FAILEDCONNEXION => Number();
        public static int NBRE_HOURS_EMARGEMENT_PER_DAY => Number();
        public static int PERSISTENTAUTH => Number();
        public static int PREVIEW_MAX_HEIGHT => Number();
        public static int PREVIEW_MAX_WIDTH => Number();
        public static int RESOURCE_DESCRIPTION_MAX_LENGTH => Number();
        public static int RESOURCE_SECTION_DESCRIPTION_MAX_LENGTH => Number();
        public static int RESOURCE_SHORT_DESCRIPTION_MAX_LENGTH => Number();
        public static int RESOURCE_TITLE_MAX_LENGTH => Number();
        public static int RESOURCE_URL_MAX_LENGTH => Number();
        /// <summary>
        /// The key read is this name exactly as written, in mixed case.
        /// </summary>
        public static int SendPointsToWBT => Number();
        public static int SPOC_KNOWLEDGE_ILLUSTRATION_T1_HEIGHT => Number();
        public static int SPOC_KNOWLEDGE_ILLUSTRATION_T1_WIDTH => Number();
        public static int SPOC_MAIN_ILLUSTRATION_T1_HEIGHT => Number();
        public static int SPOC_MAIN_ILLUSTRATION_T1_WIDTH => Number();
        public static int SYNDICATION_ITEM_COUNT => Number();
        public static int TAG_DESCRIPTION_LONG_MAX_LENGTH => Number();
        public static int TAG_DESCRIPTION_MAX_LENGTH => Number();
        public static int THUMBNAIL_MAX_HEIGHT => Number();
        public static int THUMBNAIL_MAX_WIDTH => Number();
        public static int USE_LNG_FILTERING => Number();
        public static int USE_LNG_FILTERING_NULL_ALLOWED => Number();
        public static int WBTPORTAL => Number();
        public static int XAPI => Number();

        /// <summary>
        /// Parsed with NumberStyles.Float and a dot as the decimal separator: "1.5" gives 1.5 and
        /// "2e1" gives 20, while "1,5" fails and gives 0.
        /// </summary>
        public static double NB_COEFF_MULTIPLICATOR_RATING => Decimal();

        /// <summary>
        /// Flags accept only "1" or "true" in any letter case, without trimming: "TRUE" is true,
        /// while "yes", "0" and " 1" are false.
        /// </summary>
        public static bool DISPLAY_ON_RESOURCE_MODALITY_IMAGE_BEFORE_THEME_IMAGE => Flag();
        public static bool EMAIL_SSL_ENABLED => Flag();
        public static bool ENABLE_SCORM_PLAYER_PAGE_RESTRICTION => Flag();
        public static bool HTTPS_ENABLED => Flag();
        public static bool LuceneResourceEnabled => Flag();
        public static bool SEND_EMAIL_JALTAREL_ONLY => Flag();
        public static bool TEXT_TUTOIEMENT => Flag();

        /// <summary>
        /// CallerMemberName fills key with the name of the calling property, so API_TIMESTAMP_DELTA
        /// reads the appSettings entry API_TIMESTAMP_DELTA. The indexer returns null for a key that
        /// is absent.
        /// </summary>
        private static string Text([CallerMemberName] string key = null)
        {
            return ConfigurationManager.AppSettings[key];
        }

        private static int Number([CallerMemberName] string key = null)
        {
            int value;
            // The key is passed on explicitly, because if the default were left in place Text
            // would read the key "Number". The TryParse result is ignored because a failed parse
            // leaves value at 0: " 42 " gives 42, while "4.5", null or an overflowing "3000000000"
            // give 0.
            int.TryParse(Text(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        private static double Decimal([CallerMemberName] string key = null)
        {
            double value;
            // As in Number, a missing or unparsable value falls back to 0 through the ignored
            // TryParse result, and the key is forwarded so that Text does not read "Decimal".
            double.TryParse(Text(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        private static bool Flag([CallerMemberName] string key = null)
        {
            string value = Text(key);
            // Only an exact "1" counts as a numeric true, so "01" and "2" are false, and a null
            // value from a missing key fails both tests.
            return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
