/// <summary>
/// Game-state flags, read and set all over the game.
/// </summary>
public class GlobalData 
{
	public static bool isInGamePlay;
	public static bool isInPause;
	public static bool isInTutorial;
	public static bool isInGameOver;
	public static bool isToStartMainGame;
}
