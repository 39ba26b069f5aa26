/// <summary>
/// Product tests: the variant of each test comes from remote config under the test's name.
/// </summary>
public class ProductTester
{
	public static readonly ProductTester Instance = new ProductTester();

	public int Test(ProdTestType type)
	{
		return FirebaseHelper.GetInt(type.ToString(), 0);
	}
}
