/// <summary>
/// Holds string keys; ProfileName is the PlayerPrefs key the player reads its display name from.
/// </summary>
public static class GameEnums
{
	public static string totalCoins = "totalCoins";
	public static string charactersBought = "vehicleBought";
	public static string skinsBought = "skinsBought";
	public static string ProfileName = "_ProfileName";
	public static string challangesCompleted  = "challangesDone";
	public static string InputFiledCount = "InputFiledCount";
	public static string levelsKey = "levelsUnlocked";
}
