namespace PELROBEXDotNetCore;

/// <summary>
/// Status of a command or transport call. The numeric values cross the wire: the native response's
/// m_CmdStatus and the status code of a reply envelope carry them. OK is the only success.
/// </summary>
public enum CmdStatus
{
    OK = 0,
    NONE,
    RPC_CMD_UNDEFINED,
    Failure,
    SERVERERROR,
    UNKNOWNERROR,
    FILENOTFOUND,
    INVALIDSESSION,
    DATABASEERROR,
    HttpsStatusCodeInternalServerError,
    kErrorDatabaseSignal,
    kTargetNotFound,
    kErrorUndefinedCondition,
    kInvalidPathFormat,
    kSessionExpired,
    INDEX,
    NO_DOC_OR_COL,
    ALMSVC,
    Timeout,
    API_FAIL,
    RPCDLL_FAIL,
    AuthUserCancelled,
    ERR_USE_RSA_ENCRYPTION,
    ERR_USE_BASE64_ENCODING
}
