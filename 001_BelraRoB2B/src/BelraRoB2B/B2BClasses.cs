/*
 * Plain data types for a two-step activation exchange, with a shared error enum. ActivationRequest
 * and ActivationResponse carry the activation code, while ActivateRequest repeats the same
 * identifiers plus that code and ActivateResponse returns only an error code and a message.
 */
namespace GarsaTo.B2BClasses
{
    public class ActivationRequest
    {
        public string azCode { get; set; }
        public string customerCode { get; set; }
        public string email { get; set; }
    }

    public class ActivationResponse
    {
        /// <summary>
        /// Empty strings keep both text fields non-null, while errorCode keeps its default of OK;
        /// ActivateResponse has no constructor, so its message starts null.
        /// </summary>
        public ActivationResponse()
        {
            activationCode = "";
            message = "";
        }
        public string activationCode { get; set; }
        public B2BErrorCodes errorCode { get; set; }
        public string message { get; set; }
    }

    public class ActivateRequest
    {
        public string azCode { get; set; }
        public string customerCode { get; set; }
        public string email { get; set; }
        public string activationCode { get; set; }
    }

    public class ActivateResponse
    {
        public B2BErrorCodes errorCode { get; set; }
        public string message { get; set; }
    }

    public enum B2BErrorCodes
    {
        /// <summary>
        /// OK is pinned to 0, the default of any unset errorCode; the rest count up from 1 in
        /// declaration order, so reordering them changes their numbers.
        /// </summary>
        OK = 0,
        B2BDatabaseConnection,
        B2BQueryExecution,
        B2BReadOperation,
        MailServiceNotPresent,
        MailDatabaseConnection,
        MailQueryExecution,
        NoAzCode,
        NoCustomerCode,
        NoMailAddress,
        NoActivationCode,
        CustomerDoesNotExist,
        CustomerAlreadyActivated,
        MailAlreadyExisting,
        OtpCodeNotValid,
        ActivationCompletedFound,
        ActivationNotFound,
        ActivationNotFoundCustomerActive,
        ActivationExpired,
        NoActivationToRenew
    }
}
