using UnityEngine;

/// <summary>
/// Unlike the layer-masked placement, this casts against every collider and checks the "base" tag
/// instead, with no UI check.
/// </summary>
public class Demo : MonoBehaviour
{
    public GameObject curTower;

    // Update is called once per frame
    void Update()
    {
        RaycastHit hitInfo;
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo))
        {
            GameObject tower = hitInfo.collider.gameObject;
            // Logs whatever was hit, whether or not a tower is placed.
            print(tower);

            if (tower.tag == "base" && tower.transform.childCount == 0)
            {
                GameObject instancetower = Instantiate(curTower, tower.transform.position, Quaternion.identity);
                instancetower.transform.parent = tower.transform;
            }
            else
            {
                print(tower);
            }
        }
    }
}
