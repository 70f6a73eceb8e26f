/// <summary>What the play ground plays: the main levels or the daily puzzle.</summary>
public enum GameMode
{
    Main,
    Daily
}
