/// <summary>
/// A two-way choice: add a camera target or remove one.
/// </summary>
public enum PC2DAddOrRemoveCameraTarget
{
    Add,
    Remove
}
