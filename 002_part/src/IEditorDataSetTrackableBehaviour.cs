/// <summary>
/// Gives an editor trackable a data set name and path, plus a path setter that returns a bool.
/// </summary>
public interface IEditorDataSetTrackableBehaviour : IEditorTrackableBehaviour
{
    string DataSetName { get; }
    string DataSetPath { get; }

    bool SetDataSetPath(string dataSetPath);
}
