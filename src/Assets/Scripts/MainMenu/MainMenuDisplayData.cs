// The main menu's data: the profile panel reads the save data and StatsDisplay's player data itself.
public partial class MainMenuDisplay
{
    public struct MainMenuDisplayData
    {
    }
}
