/// <summary>
/// Shared result codes: eight aliases all equal OK (0), so a switch can hold only one case label
/// for them. Errors are negative, from -1 to -15, with -9 unused, and ERR_HANDLED is the only
/// positive value, 1.
/// </summary>
public enum Result
{
	OK,
	// Other names the callers use for OK.
	SUCCESS = OK,
	SUCCEED = OK,
	SUCCEEDED = OK,
	Success = OK,
	success = OK,
	Ok = OK,
	NONE = OK,
	NO_ERROR = OK,
	ERR_UNKNOWN = -1,
	ERR_NOT_FOUND = -2,
	ERR_TIMEOUT = -3,
	ERR_INVALID_SESSION = -4,
	ERR_INCORRECT_DATA = -5,
	ERR_DB_FAILED = -6,
	ERR_REQUEST_FAILED = -7,
	ERR_INVALID_TOKEN = -8,
	ERR_INVALID_RECEIPT = -10,
	ERR_RECEIPT_PAID = -11,
	ERR_TOKEN_DUPLICATED = -12,
	ERR_INVALID_REQUEST = -13,
	ERR_INVALID_VERSION = -14,
	ERR_MAINTENANCE = -15,
	ERR_HANDLED = 1
}
