/// <summary>
/// Holds one player option name as a constant, whose value equals its own identifier.
/// </summary>
public static class playerOptionString
{
	public const string wantsToSignIntoSocial = "wantsToSignIntoSocial";
}
