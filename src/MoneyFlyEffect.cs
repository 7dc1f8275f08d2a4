/*
 * Spawns physics coins from a reused pool. Each request becomes a DropTask in a queue, and a
 * coroutine started in Start launches one random queued task per frame; each task places and
 * flings one coin. Drops come either as fixed bursts or as a continuous set that keeps queuing
 * until it is stopped. The dropItem template is the pool's first entry, and new copies are
 * parented under this object.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

internal class DropTask
{
    public float maxDelay;
    public float minX;
    public float maxX;
    public Vector3 dropPos;
}

public class MoneyFlyEffect : MonoBehaviour
{

    public GameObject dropItem;
    private List<DropTask> taskQueue = new List<DropTask>();
    private List<GameObject> pool = new List<GameObject>();
    private Vector3 dropPos = Vector3.zero;
    private bool isSetStarted = false;
    // Use this for initialization
    void Start ()
    {
        dropItem.SetActive(false);
        pool.Add(dropItem);

        StartCoroutine("processTaskQueue");
	}

    public void DropCoins(int num, float maxDelay = 0.1f, float minX = 0, float maxX = 0, Vector3 dropPos = default(Vector3))
    {
        for (var i=0;i<num;i++)
        {
            taskQueue.Add(new DropTask() {
                maxDelay = maxDelay, minX = minX, maxX = maxX, dropPos = dropPos
            });
        }
    }

    public void StartDropSet(float maxDelay = 0.1f, float minX = 0, float maxX = 0, Vector3 dropPos = default(Vector3))
    {
        isSetStarted = true;
        StartCoroutine(startDropSetProcessing(maxDelay, minX, maxX, dropPos));
    }

    public void StopDropSet()
    {
        isSetStarted = false;
    }


    IEnumerator startDropSetProcessing (float maxDelay, float minX, float maxX, Vector3 dropPos) {

        while (isSetStarted)
        {
            // The flag is checked only after each wait, so one more coin can be queued after
            // StopDropSet. These tasks carry zero delay because this wait already spaces them.
            yield return new WaitForSeconds(Random.Range(0.01f, maxDelay));
            taskQueue.Add(new DropTask()
            {
                maxDelay = 0, minX = minX, maxX = maxX, dropPos = dropPos
            });
        }
    }

    IEnumerator processTaskQueue()
    {
        while (true)
        {
            while (taskQueue.Count > 0)
            {
                // Picking a random index instead of the head mixes the order of a burst.
                int ind = Random.Range(0, taskQueue.Count);
                var task = taskQueue[ind];
                StartCoroutine(dropOneCoin(task));
                taskQueue.RemoveAt(ind);
                yield return null;
            }
            yield return null;
        }
    }

    IEnumerator dropOneCoin(DropTask task)
    {
        if (task.maxDelay > 0)
        {
            yield return new WaitForSeconds(Random.Range(0.01f, task.maxDelay));
        }

        var go = getOneCoin();
        // A zero vector, whether passed in or defaulted, means the coin drops from this object's
        // own position.
        task.dropPos = (task.dropPos == default(Vector3)) ? transform.position : task.dropPos;
        go.transform.position = task.dropPos + new Vector3(Random.Range(task.minX, task.maxX), 0);
        go.SetActive(true);
        // Each coin gets a random sideways speed between -150 and 150 and an upward speed of 100.
        go.GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-150f, 150f), 100f);
        yield return null;
    }

    GameObject getOneCoin()
    {
        GameObject result = null;
        foreach (var go in pool)
        {
            // A coin counts as free whenever it is inactive in the hierarchy; when no coin is
            // free, the pool grows by one.
            if (!go.activeInHierarchy)
            {
                result = go;
                break;
            }
        }

        if (result == null)
        {
            result = Instantiate(dropItem);
            result.transform.SetParent(transform, false);
            pool.Add(result);
        }

        return result;
    }
}
