/*
 * Holds compile-time settings for connecting to a notification hub.
 */
namespace FieldCustomer.Droid
{
    public static class Constants
    {
        /// <summary>
        /// Const values are copied into code that uses them, so rebuild callers after editing.
        /// </summary>
        public const string ListenConnectionString = "sb://notifications.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<LISTEN_SHARED_ACCESS_KEY>";

        public const string NotificationHubName = "<NOTIFICATION_HUB_NAME>";

    }
}
