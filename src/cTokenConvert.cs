/// <summary>
/// Describes a token conversion whose count, price and timer come from GameDatas constants: type 0
/// selects the bronze-to-silver values, and any other type gives the silver-to-gold ones.
/// </summary>
public class cTokenConvert
{
	public RewardType rtFrom;
	public RewardType rtTo;
	public int type;//0 - bronze 1 - silver
	public cTokenConvert ()
	{
		
	}
	public int convertCount
	{
		get { 
			if (type==0)
				return GameDatas.FORGE_TOKEN_BRONZE_TO_SILVER;
			return GameDatas.FORGE_TOKEN_SILVER_TO_GOLD;
		}
	}
	
	public int Price
	{
		get { 
			if (type==0)
				return GameDatas.FORGE_TOKEN_BRONZE_TO_SILVER_PRICE;
			return GameDatas.FORGE_TOKEN_SILVER_TO_GOLD_PRICE;
		}
	}
	
	public int timer
	{
		get { 
			if (type==0)
				return GameDatas.FORGE_TOKEN_BRONZE_TO_SILVER_TIMER;
			return GameDatas.FORGE_TOKEN_SILVER_TO_GOLD_TIMER;
		}
	}
}
