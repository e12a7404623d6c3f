/*
 * Spawns waves in one coroutine: each Data entry releases monNum copies of its prefab, monInter
 * seconds apart. It then waits until alive reaches zero, plus a further waveInter, before the next
 * wave. isDone is set after the last wave for GameManager's win check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Spawn : MonoBehaviour
{
    public Data[] mons;
    public float waveInter;
    public static int alive;
    public static bool isDone =false;

    public Text numTxt;

    // Start is called before the first frame update
    void Start()
    {
        // Both statics keep their values across scene loads, so they are reset before spawning
        // starts.
        alive = 0;
        isDone = false;
        StartCoroutine(MonSpawn());
    }
    void Update()
    {
        numTxt.text = alive.ToString();
    }
    IEnumerator MonSpawn()
    {
        for (int i = 0; i < mons.Length; i++)
        {
            for (int j = 0; j < mons[i].monNum; j++)
            {
                alive++;
                Instantiate(mons[i].monPrefab, transform.position, Quaternion.identity);
                yield return new WaitForSeconds(mons[i].monInter);
            }
            while (alive > 0)
            {
                yield return null;
            }
            yield return new WaitForSeconds(waveInter);
        }
        isDone = true;
    }
}
