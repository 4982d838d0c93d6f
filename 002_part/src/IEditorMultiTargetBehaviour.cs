/// <summary>
/// Adds initialization from a MultiTarget to the editor data set trackable contract.
/// </summary>
public interface IEditorMultiTargetBehaviour : IEditorDataSetTrackableBehaviour, IEditorTrackableBehaviour
{
    void InitializeMultiTarget(MultiTarget multiTarget);
}
