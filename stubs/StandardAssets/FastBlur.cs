// Stand-in for the Standard Assets FastBlur camera image effect: holds its blur size; renders nothing.
using UnityEngine;

public class FastBlur : MonoBehaviour
{
    public float blurSize = 3.0f;
}
