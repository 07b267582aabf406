/// <summary>
/// Groups the layers by game time.
/// </summary>
public static class DetailLevel {
	/// <summary>
	/// Values are layer numbers, the same as Layers: objects on Both take part in either time.
	/// </summary>
	public enum Mask {
		Both = Layers.DEFAULT,
		GamePast = Layers.PAST,
		GameFuture = Layers.FUTURE,
		SharedPast = Layers.MIRROR_PAST,
		SharedFuture = Layers.MIRROR_FUTURE,
	}
}
