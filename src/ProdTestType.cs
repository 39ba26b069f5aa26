/// <summary>
/// Names the product tests; each name is also its remote-config key.
/// </summary>
public enum ProdTestType
{
	ShowYucky
}
