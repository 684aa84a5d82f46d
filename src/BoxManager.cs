using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Score boxes floating on the sea while the rider looks for the next wave: reaching one adds the
/// mission's boxScore and counts toward the boxes' achievement.
/// </summary>
public class BoxManager : MonoBehaviour
{
    // The box that is copied; the scene keeps it inactive.
    public GameObject box;
    public PlayerController playerCtrl;
    public PointMananger pointManager;
    public float pickDistance = 5f;

    private List<GameObject> boxes = new List<GameObject>();

    void Update()
    {
        for (int i = boxes.Count - 1; i >= 0; i--)
        {
            Vector3 dis = boxes[i].transform.position - playerCtrl.PlayerPos;
            dis.y = 0;
            if (dis.magnitude < pickDistance)
            {
                pointManager.addScore(GameState.Instance.getGameData().boxScore);
                Settings.addAchieveValue(3);
                Destroy(boxes[i]);
                boxes.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Puts a box at (x, z) from the rider, moved at random by up to spread along each axis.
    /// </summary>
    public void randomBox(float x, float z, float spread)
    {
        GameObject go = Instantiate(box) as GameObject;
        go.transform.parent = transform;
        go.transform.position = playerCtrl.PlayerPos + new Vector3(x + Random.Range(-spread, spread), 0, z + Random.Range(-spread, spread));
        go.SetActive(true);
        boxes.Add(go);
    }
}
