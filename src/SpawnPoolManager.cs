/*
 * Gives one PathologicalGames SpawnPool a static Instance, set in Awake. The getters spawn effect
 * prefabs by pool name and return their GameObjects, and the Retrieve methods put them back right
 * away, after a delay or all at once.
 */
using UnityEngine;
using PathologicalGames;

public class SpawnPoolManager : MonoBehaviour
{
    public static SpawnPoolManager Instance;
    public SpawnPool spawnPool;

    private void Awake() {
        Instance = this;
    }

    public GameObject GetEffUICarGoldAdd() {
        return spawnPool.Spawn("EffUICarGoldAdd").gameObject;
    }

    public GameObject GetEffGoldBarGoldAdd() {
        return spawnPool.Spawn("EffGoldBarGoldAdd").gameObject;
    }

    public GameObject GetEffGoldFly() {
        return spawnPool.Spawn("EffGoldFly").gameObject;
    }

    public GameObject GetEffTip() {
        return spawnPool.Spawn("EffTip").gameObject;
    }

    /// <summary>
    /// The object must come from this pool.
    /// </summary>
    public void Retrieve(GameObject go) {
        spawnPool.Despawn(go.transform);
    }

    public void DelayRetrieve(GameObject go, float time) {
        spawnPool.Despawn(go.transform, time);
    }

    public void RetrieveAll() {
        spawnPool.DespawnAll();
    }
}
