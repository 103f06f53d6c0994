/// <summary>
/// Contract that reports whether a given string is valid.
/// </summary>
internal interface IStringValidator {
	bool IsValid(string value);
}
