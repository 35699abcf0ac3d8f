/// <summary>
/// Two comparison directions, greater than and less than, with no equal case.
/// </summary>
public enum comparisonOperator
{
	greater_than,
	less_than
}
