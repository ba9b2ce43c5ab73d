/// <summary>
/// The entry animation of a whole canvas. It is an AnimatedEntry, so GetComponent&lt;AnimatedEntry&gt;()
/// on a canvas finds it and reads its effectTime.
/// </summary>
public class AnimatedCanvas : AnimatedEntry
{
}
