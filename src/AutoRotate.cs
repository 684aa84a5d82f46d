/*
 * Spins this object about its local z axis, one full turn every deltaTime seconds; with deltaTime
 * 2, half a second in gives 90 degrees.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {
    Transform m_Transform;

    public float deltaTime = 2;
    Vector3 tmp = new Vector3();

    float curTime = 0;
	void Start () {
        m_Transform = transform;
	}
	
	void Update () {
        curTime += Time.deltaTime;
        if (curTime >= deltaTime)
        {
            curTime -= deltaTime;
        }
        tmp.x = 0;
        tmp.y = 0;
        tmp.z = curTime / deltaTime * 360;
        m_Transform.localRotation = Quaternion.Euler(tmp);
	}
}
