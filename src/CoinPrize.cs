/// <summary>
/// A coin amount a gacha can give, with its weight among the others.
/// </summary>
public class CoinPrize
{
	public int coins;
	public int weight;

	public CoinPrize(int coins, int weight)
	{
		this.coins = coins;
		this.weight = weight;
	}
}
