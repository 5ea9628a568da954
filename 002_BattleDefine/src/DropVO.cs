/// <summary>
/// Holds one drop record: the box rarity plus drop token, chest, reward id and reward type strings,
/// all set once through Init by either constructor. Init also rewrites reward_id for coin and soul
/// reward types. IsGold and IsBronze split rarities by their numeric value, and every rarity is
/// exactly one of the two.
/// </summary>
public class DropVO
{
	public DropVO( BoxRarity a_rarity , string a_drop_token, string a_chest_id, string a_reward_id, string a_reward_type)
	{
		Init( a_rarity, a_drop_token, a_chest_id, a_reward_id, a_reward_type);
	
	}
	
	// ゲッターのみのコンバートで必要
	public DropVO( DropVO dropVo )
	{
		// Re-running Init on another drop's values repeats the reward_id rewrite, which gives the
		// same result a second time, so a copy matches its source.
		Init( dropVo.rarity, dropVo.drop_token, dropVo.chest_id, dropVo.reward_id, dropVo.reward_type);
	}
	
	public BoxRarity rarity{get; private set;}
	public string drop_token{get; private set;}	
	public string chest_id{get; private set;}	
	public string reward_id{get; private set;}	
	public string reward_type{get; private set;}	
	
	public bool IsGold
	{
		get 
		{
			// A rarity with an underlying value of 2 or more counts as gold, while 0 and 1 count
			// as bronze.
			return 1 < (int)rarity;
		}
	}	
	
	public bool IsBronze
	{
		get 
		{
			return !IsGold;
		}
	}	
	
	private void Init( BoxRarity a_rarity , string a_drop_token, string a_chest_id, string a_reward_id, string a_reward_type)
	{
		rarity = a_rarity;
		drop_token				= a_drop_token;				
		chest_id				= a_chest_id;				
		reward_id				= a_reward_id;	
		reward_type				= a_reward_type;
		
		//Goldとかは重要なので文字だけの対応
		if( reward_type == "gold_coin" )
		{
			// For example, reward_type "gold_coin" with reward_id "x" ends with reward_id
			// "gold_coin". Any other type keeps the id it was given.
			reward_id = "gold_coin";
		}
		else if( reward_type == "copper_coin" )
		{
			reward_id = "copper_coin";
		}
		else if( reward_type == "silver_coin" )
		{
			reward_id = "silver_coin";
		}
		else if( reward_type == "soul" )
		{
			reward_id = "soul";
		}
	}
}
