/// <summary>
/// Texts shown before the game's text table (GlobalString) is loaded, or when it could not be.
/// </summary>
public static class StaticString
{
    /// <summary>
    /// Texts holding {0} or {1} are composite format strings to be filled with string.Format; the
    /// others are shown as they are.
    /// </summary>
    public const string ConnectionFailed = "Could not connect to the server.";
    public const string Retry = "Retry";
    public const string LoadingFailedMessage = "Loading failed. Please try again.";
    public const string InvalidSessionMessage = "Your session has expired. Please log in again.";
    public const string InvalidVersionMessage = "A new version is available. Please update the game.";
    /// <summary>
    /// {0} takes the maintenance details, which the \n puts on a line of their own.
    /// </summary>
    public const string InMaintainanceMessage = "The server is under maintenance.\n{0}";
    public const string ServerError = "The server could not do that (error {0}).";
    public const string Relogin = "Log in again";
    public const string Ok = "OK";
    public const string Cancel = "Cancel";

    /// <summary>
    /// {0} is the transfer code's exact length.
    /// </summary>
    public const string InheritCodeRule = "Transfer code ({0} characters)";
    /// <summary>
    /// {0} and {1} are the shortest and longest allowed password lengths, as in
    /// InheritPasswordInvalidMessage.
    /// </summary>
    public const string InheritPasswordRule = "Password ({0} to {1} characters)";
    /// <summary>
    /// {0} is the same length as in InheritCodeRule.
    /// </summary>
    public const string InheritInvalidMessage = "The transfer code must be {0} characters.";
    public const string InheritPasswordInvalidMessage = "The password must be {0} to {1} characters.";
    public const string InheritFailMessage = "The account could not be transferred.";
    public const string InheritPasswordErrorMessage = "The transfer code or password is wrong.";
    public const string InheritAccountSucceedMessage = "The account has been transferred.";
    public const string Static_InheritAccMsg = "Take over this account? The data now on this device will be replaced.";
}
