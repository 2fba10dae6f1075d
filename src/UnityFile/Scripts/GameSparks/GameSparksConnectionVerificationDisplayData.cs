// The connecting screen's data: it shows nothing passed in.
public partial class GameSparksConnectionVerificationDisplay
{
    public struct GameSparksConnectionVerificationDisplayData
    {
    }
}
