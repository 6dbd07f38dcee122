using System;
using TORDABEX.SPC.Common.Entities;

namespace TORDABEX.SPC.Common
{
    /// <summary>
    /// Panel reply codes, grouped in numbered ranges. Members without a value take the previous
    /// value plus one.
    /// </summary>
    public enum SpcRet
    {
        /// <summary>
        /// Values below 10 mean the command was accepted.
        /// </summary>
        RET_OK = 0,                      //         The command was accepted
        RET_OK_LIMITED,                  //         The command was accepted but result limited by panel configuration
        /// <summary>
        /// From 10 on, each value counts up from RET_ERROR. Inserting a member here shifts every
        /// later code up to RET_FAIL_CHECK.
        /// </summary>
        RET_ERROR = 10,                  //         Command was not accepted
        RET_ERROR_UNKNOWN,               //         Unknown error.  Extra information is contained in log file
        RET_ERROR_MISSING_ID,            //         The command to SPC panel contained no ID
        RET_ERROR_INVALID_ID,            //         The command to SPC panel contained an unrecognised ID
        RET_ERROR_UNKNOWN_TAG,           //         The command contained an unrecognised tag
        RET_ERROR_MEMORY_FULL,           //         There is no more space in the SPC panels buffer to accept new commands
        RET_ERROR_INVALID_DATA,          //         The command to SPC panel contained invalid data
        RET_ERROR_MISSING_DATA,          //         The command to SPC panel contained not enough data
        RET_ERROR_INVALID_CRC,           //         Message has been corrupted.  Re-send message.
        RET_ERROR_INVALID_LEN,
        RET_ERROR_NOT_READY,             //         SPC panel is not ready
        RET_ERROR_INVALID_SEQ_NO,        //         Message has been corrupted.  Re-send message.
        RET_ERROR_INVALID_DECRYPT,
        RET_ERROR_INVALID_CONNECTION_DETAILS,
        RET_ERROR_TIMEOUT,               //         Internal time-out
        RET_ERROR_ATP_BLOCKED,           //         The ATP is currently blocked
        RET_ERROR_EXCEPTION,             //         Something wrong happened in the panel. Contact support.
        /// <summary>
        /// Explicit values such as 40, 50, 100, 110 and 120 restart the count, so each group can
        /// change without affecting the others.
        /// </summary>
        RET_FAIL_CHECK = 40,
        RET_ERROR_ACTIVE = 50,           //         The status is already active
        RET_ERROR_INACTIVE,              //         The status is already inactive
        RET_ERROR_INVALID_USER,
        RET_ERROR_INVALID_NUMBER,
        RET_ERROR_AUTH_FAIL,
        RET_ERROR_ENGINEER_NOT_AUTHORIZED,
        RET_ERROR_INVALID_NAME,
        RET_ERROR_INVALID_PROFILE,
        RET_ERROR_INVALID_SITE_CODE,
        RET_ERROR_INVALID_PIN,
        RET_ERROR_DUPLICATE,
        RET_ERROR_INVALID_CARD_NUMBER,
        RET_ERROR_IN_USE,
        RET_ERROR_GID_IN_USE,
        RET_ERROR_GID_PROTECTED,
        RET_ERROR_NO_RIGHTS,
        RET_ERROR_SYSTEM_SET,
        RET_ERROR_CANNOT_DELETE,
        RET_ERROR_CANNOT_DELETE_LAST,
        RET_ERROR_DATE,
        RET_ERROR_CALENDAR,
        RET_ERROR_AREA,
        RET_ERROR_DOOR,
        RET_ERROR_WEBPASS_NOT_ENABLED,
        RET_ERROR_NULL_DATA,            //         The value cannot be NULL (i.e. undefined).
        RET_ERROR_BAD_COMMAND,
        RET_ERROR_PIN_EXPIRED,          //         ATP Pin code has expiered and must be reset by a LUI user
        RET_ERROR_BLOCKED,
        RET_ERROR_NOT_ALLOWED_IN_ENG_MODE,
        RET_ERROR_CANNOT_DELETE_DEFAULT_PROFILE, // The profiles with ID 1000 and 1001 (ATP default profiles) cannot be deleted.
        /// <summary>
        /// XML parsing errors, counted from 100.
        /// </summary>
        RET_ERROR_XML_BUFFER_FAIL = 100,
        RET_ERROR_XML_BADFORMAT,
        RET_ERROR_XML_BADDATA,
        RET_ERROR_XML_UNKNOWN_TAG,
        RET_ERROR_XML_PARAM_NOT_FOUND,
        RET_ERROR_HTTP_PARAM_NOT_FOUND = 110,
        RET_ERROR_FILE_FAIL = 120,
        RET_ERROR_FILE_NO_SPACE,
        RET_ERROR_FILE_NOT_FOUND,
        RET_ERROR_FILE_HEADER,
        RET_ERROR_FILE_FLASH,
        RET_ERROR_FILE_FLASH_VERIFY,
        RET_ERROR_FILE_FLASH_ERASE,
        RET_ERROR_SAM_WD_OUTPUT = 140,
        /// <summary>
        /// FlexC transport errors run from 160 to 176. Adding members must not reach the next
        /// explicit value of 250.
        /// </summary>
        RET_ERROR_FLEXC_BAD_DATA = 160,
        RET_ERROR_FLEXC_NO_RESOURCES,
        RET_ERROR_FLEXC_MSG_NOT_SUPPORTED,
        RET_ERROR_FLEXC_INVALID_SPT_ACC_CODE,
        RET_ERROR_FLEXC_INVALID_SESSION_ID,
        RET_ERROR_FLEXC_INVALID_SEQ_NO,
        RET_ERROR_FLEXC_INVALID_ATP_NO,
        RET_ERROR_FLEXC_INVALID_MESSAGE_ID,
        RET_ERROR_FLEXC_INVALID_RANDOM_DATA,
        RET_ERROR_FLEXC_ATP_NOT_FOUND,
        RET_ERROR_FLEXC_ATS_NOT_FOUND,
        RET_ERROR_FLEXC_EVENT_NOT_REPORTED,
        RET_ERROR_FLEXC_ATP_UID_IN_USE,
        RET_ERROR_FLEXC_INVALID_REGISTRATION_ID,
        RET_ERROR_FLEXC_INVALID_MESSAGE,
        RET_ERROR_FLEXC_INVALID_ENCRYPTION_KEY,
        RET_ERROR_FLEXC_TCP_SOCKET_ERROR,
        /// <summary>
        /// FleXML framing and compression errors, counted from 250.
        /// </summary>
        RET_ERROR_FLEXML_BAD_XML = 250,
        RET_ERROR_FLEXML_BAD_LEN,
        RET_ERROR_FLEXML_COMPRESSION_NOT_SUPPORTED,
        RET_ERROR_FLEXML_COMPRESSION_ERROR,
        /// <summary>
        /// Verification results, counted from 300.
        /// </summary>
        RET_ERROR_VERIFICATION_OK_INCOMPLETE = 300,
        RET_ERROR_VERIFICATION_OK_CHANGED_ENTRY_TO_ALARM,
        RET_ERROR_VERIFICATION_RESULT_NOT_POSSIBLE,
        RET_ERROR_VERIFICATION_RESULT_NOT_READY,
        RET_ERROR_VERIFICATION_RESULT_NOT_ALLOWED,
        RET_ERROR_VERIFICATION_RESULT_FAILED,
        RET_ERROR_VERIFICATION_RESULT_OK_WAITING,
        /// <summary>
        /// Modem errors: 400 is a fault and 401 is busy.
        /// </summary>
        RET_ERROR_MODEM_FAULT = 400,
        RET_ERROR_MODEM_BUSY,                           // Unable to send data - no modem, cell or GPRS connection

        //[SPC Trusted Response codes]
        // Info codes
        RET_ERROR_SAVING_DATA = 1000,                   // Accepted, but not yet saved
        /// <summary>
        /// This is 1001. The codes after RET_ERROR_SAVING_DATA run up to 1008. The client group
        /// starts again at 1009, so adding a member to this group would collide with
        /// RET_ERROR_INVALID_USERNAME.
        /// </summary>
        RET_ERROR_USER_DOES_NOT_HAVE_REMOTE_ACCESS,     // The request contains Object ID ( i.e. Area ID ), but is not associated with the current account.
        RET_ERROR_PANEL_ALREADY_ASSIGNED_TO_USER_ACCOUNT,
        RET_ERROR_PANEL_NOT_ASSIGNED_TO_USER_ACCOUNT,   // If the panel is not already assigned this code will be sent.
        RET_ERROR_CANNOT_REMOVE_ACCESS_FROM_PANEL_MANAGER, // The user with the role of Panel Manager cannot be removed by using this service.
        RET_ERROR_PANEL_OFFLINE,                        // The command/software trusted code cannot be delivered because the panel is not online.
        RET_ERROR_USER_EMAIL_NOT_VERIFIED,              // The user which master is being re-assigned to is not verified.
        RET_ERROR_USER_ACCOUNT_LOCKED_OUT,              // The user account is locked out.
        RET_ERROR_PANEL_MANAGER_RIGHTS_REQUIRED,        // When the user is not a panel manager.

        // Client error codes
        RET_ERROR_INVALID_USERNAME = 1009,              // Username contains invalid characters only: a-z A-Z 0-9 @ . - _
        RET_ERROR_USERNAME_ALREADY_EXISTS,
        RET_ERROR_INVALID_EMAIL,                        // When email is in a wrong format.
        RET_ERROR_EMAIL_ALREADY_EXISTS,                 // When email is already taken.
        RET_ERROR_INVALID_SECURITY_QUESTION,            // When security answer is left empty.
        RET_ERROR_INVALID_PASSWORD,                     // When password does not meet the password policy.
        RET_ERROR_PASSWORD_ILLEGAL_CHARACTER,           // When password contains illegal character.
        RET_ERROR_PASSWORD_TOO_WEAK,                    // When password does not meet the requirement of upper case and lower case characters and at least one number.
        RET_ERROR_PASSWORD_TOO_SHORT,                   // When password is shorter than 8 characters.
        RET_ERROR_PASSWORD_TOO_LONG,                    // When password is longer than 50 characters.
        RET_ERROR_INVALID_SESSION_ID,                   // When session id is missing or is not allowed.
        RET_ERROR_NOT_ALLOWED,
        RET_ERROR_NOT_FOUND,
        RET_ERROR_SECURE_LOGIN_ENABLED                  // The login is not direct as captcha or secure token are required
    }
}
