/// <summary>
/// Window distances that views name when they close themselves; TopForce is the Top window's.
/// </summary>
public static class ViewLayer {
	public const int TopForce = 5;
}
