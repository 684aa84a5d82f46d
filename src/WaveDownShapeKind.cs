/// <summary>
/// Chooses between two wave-down shapes, with fanbiliFunction as the zero default.
/// </summary>
public enum WaveDownShapeKind {
	fanbiliFunction = 0,
	yiyuanerciFunction = 1
}
