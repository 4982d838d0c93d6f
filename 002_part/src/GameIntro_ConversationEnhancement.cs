/// <summary>
/// Runs the base enhancement, then releases GameManager's intro so the game begins.
/// </summary>
public class GameIntro_ConversationEnhancement : IXRITROConversationEnhancement
{

    public override void BeginEnhancement()
    {
        base.BeginEnhancement();
        GameManager.Instance.ContinueToGame();
    }
}
