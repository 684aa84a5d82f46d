/// <summary>
/// The big wave with an inverse-proportion face: steep under the crest, flattening toward the foot.
/// </summary>
public class WaveShapeFBL : WaveShapeSource
{
    // The smaller, the steeper under the crest: the slope there is (1 + a) / a times the mean slope.
    private const float a = 0.25f;

    protected override float getFaceHeight(float t)
    {
        // y = a (1 + a) / (t + a) - a, the hyperbola through (0, 1) and (1, 0).
        return a * (1 - t) / (t + a);
    }
}
