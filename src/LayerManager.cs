/// <summary>
/// Builds a bitmask with bit n set for each listed CustomLayers value n; values 0 and 3 give 9, and
/// no arguments give 0.
/// </summary>
public static class LayerManager {

	public static int GetLayerMask(params CustomLayers[] layersToIncludeInMask) {
		int mask = 0;
		for(int i = 0; i < layersToIncludeInMask.Length; i++) {
			mask = mask | (1 << (int)layersToIncludeInMask[i]);
		}
		return mask;
	}
}
