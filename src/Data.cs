using UnityEngine;

/// <summary>
/// One wave: which prefab, how many, and the delay between spawns.
/// </summary>
[System.Serializable]
public class Data
{
    public GameObject monPrefab;//怪物预制体
    public int monNum;//怪物数量
    public float monInter;//生成间隔
}
