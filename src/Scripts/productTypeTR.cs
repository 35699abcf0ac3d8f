/// <summary>
/// Names a product's kind: a character, an outfit, or empty.
/// </summary>
public enum productTypeTR
{
	empty,
	character,
	outfit
}
