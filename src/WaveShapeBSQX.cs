/// <summary>
/// The big wave with a quadratic face: twice the mean slope under the crest, meeting the sea flat.
/// </summary>
public class WaveShapeBSQX : WaveShapeSource
{
    protected override float getFaceHeight(float t)
    {
        // y = (1 - t)^2, the parabola through (0, 1) with its vertex at the foot (1, 0).
        return (1 - t) * (1 - t);
    }
}
