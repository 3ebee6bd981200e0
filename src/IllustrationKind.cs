/// <summary>
/// Illustration status; Never is -1, so Meet is 0 and is the default value.
/// </summary>
public enum IllustrationKind
{
	Never = -1,
	Meet,
	Own
}
