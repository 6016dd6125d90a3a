/*
 * Checks email addresses against one case-insensitive regular expression, built once when the
 * class initialises and reused by every call.
 */
using System.Text.RegularExpressions;

public static class Validator
{
    static Regex ValidEmailRegex = CreateValidEmailRegex();

    private static Regex CreateValidEmailRegex()
    {
        string validEmailPattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
            + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
            + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

        return new Regex(validEmailPattern, RegexOptions.IgnoreCase);
    }

    internal static bool EmailIsValid(string emailAddress)
    {
        // A null address makes IsMatch throw ArgumentNullException rather than return false.
        return ValidEmailRegex.IsMatch(emailAddress);
    }

}
