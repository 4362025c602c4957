/*
 * Holds string keys shared across the app as constants; DataManager uses several of them as
 * PlayerPrefs keys for saved login details and a toast value.
 */
namespace App.Enums
{
    /// <summary>
    /// Since every member is const, the values are compile-time constants read as EnumFields.X
    /// without creating an instance.
    /// </summary>
    public struct EnumFields
    {
        public const string GRANT_TYPE = "grant_type";
        public const string USERNAME = "username";
        public const string PASSWORD = "password";
        /// <summary>
        /// DataManager stores 1 under this key when login details are saved and deletes the key
        /// when they are cleared.
        /// </summary>
        public const string REMEMBER_ME = "remember_me";
        /// <summary>
        /// SaveToastValue writes its int under this key.
        /// </summary>
        public const string CUR_TOAST_VALUE = "cur_toast_value";
        public const string MAX_TOAST_VALUE = "max_toast_value";
        public const string TOKEN_TYPE = "token_type";
        public const string ACCESS_TOKEN = "access_token";
        public const string REFRESH_TOKEN = "refresh_token";
        public const string UPLOAD = "upload";
        public const string REPLACE = "replace";
        public const string UUID = "uuid";
        public const string NAME = "name";
        public const string EVENT_DATE_TIMESTAMP = "event_date_timestamp";
        public const string PHOTOS_COUNT = "photos_count";
        public const string CREATED_AT = "created_at";
        public const string CREATED_AT_TIMESTAMP = "created_at_timestamp";
        public const string FILENAME_ORIGINAL = "filename_original";
        public const string PERMALINK = "permalink";
        /// <summary>
        /// The string has no underscore, unlike the constant's name, so go by the value when
        /// matching stored or exchanged keys.
        /// </summary>
        public const string FILE_SIZE = "filesize";
    }
}
