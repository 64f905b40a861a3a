/*
 * Scatters random environment prefabs over the child points of a parent transform and keeps their
 * BushSet components so bush state can be cleared later. Start runs the steps in order: it gathers
 * the points, then places up to ten objects, each at a point that is then used up.
 * PlayerDeadResetBushSets works on the sets recorded during that placement.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentManager : MonoBehaviour
{
    public Transform environmentParent;
    public Transform environmentSpawningPointsParent;
    public GameObject[] environmentObjects;
    public List<Transform> spawningPointsList;
    private GameObject spawnedEnvironmentObject;
    private int environmentObjectCount;
    private Transform selectedRandomSpawningPoint;
    public List<BushSet> createdBushSets;

    // Use this for initialization
    void Start()
    {
        createdBushSets = new List<BushSet>();
        // Points must be gathered first, because the placement below clamps its count to this list
        // and draws from it.
        InitEnvironmentSpawningPoints();
        InitEnvironmentElements(10);
    }

    public void InitEnvironmentSpawningPoints()
    {
        for (int i = 0; i < environmentSpawningPointsParent.childCount; i++)
            spawningPointsList.Add(environmentSpawningPointsParent.GetChild(i));
    }

    public void InitEnvironmentElements(int environmentCount)
    {
        // The count is clamped to the free points. For example, asking for 10 with 6 points places
        // 6, and every point is used.
        environmentCount = Mathf.Min(environmentCount, spawningPointsList.Count);
        environmentObjectCount = environmentObjects.Length;

        for (int i = 0; i < environmentCount; i++)
        {
            selectedRandomSpawningPoint = spawningPointsList[Random.Range(0, spawningPointsList.Count)];
            // Each object sits a fifth of a unit below its point and is parented to this manager.
            spawnedEnvironmentObject = Instantiate(environmentObjects[Random.Range(0, environmentObjectCount)], selectedRandomSpawningPoint.position - Vector3.up / 5f, Quaternion.identity, transform);
            createdBushSets.Add(spawnedEnvironmentObject.GetComponent<BushSet>());
            // The used point is removed so no two objects share a spot, and the next random draw
            // covers fewer points.
            spawningPointsList.Remove(selectedRandomSpawningPoint);
        }
    }

    /// <summary>
    /// Clears isPlayerInside on every bush set placed by this manager.
    /// </summary>
    public void PlayerDeadResetBushSets()
    {
        for (int i = 0; i < createdBushSets.Count; i++)
            createdBushSets[i].isPlayerInside = false;
    }
}
