/*
 * Runs the base enhancement, then has GameManager leave the game through ReturnToIxriTro.
 */
using UnityEngine;

public class GameOver_ConversationEnhancement : IXRITROConversationEnhancement
{
    public override void BeginEnhancement()
    {
        base.BeginEnhancement();
        GameManager.Instance.ReturnToIxriTro();
    }
}
