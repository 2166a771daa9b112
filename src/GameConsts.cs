/// <summary>
/// Offsets that GameManager.Key adds to its texts, one per key character. The store key is not in
/// this source, so every offset is 0.
/// </summary>
public class GameConsts
{
	public class Level
	{
		public static readonly int[] data = new int[392];
	}
}
