using UnityEngine;

/// <summary>
/// The water that drops on the rider when he comes out from under the wave's head.
/// </summary>
public class UnderWaterCtrl : MonoBehaviour
{
    public ParticleSystem dropParticle;

    public void addDropAction()
    {
        dropParticle.Play();
    }
}
