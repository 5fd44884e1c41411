/// <summary>
/// The game mode numbers kept in PlayerPrefs "gameMode": 0 single player, 1 pass and play,
/// 2 online multiplayer, 3 horde.
/// </summary>
public class GameMode
{
	public const int Multiplayer = 2;
}
