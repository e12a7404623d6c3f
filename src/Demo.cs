/*
 * Simpler click-to-build: the first collider hit by the cursor ray is printed, and only one tagged
 * "base" with no children gets a curTower instance as its child. Unlike Buid, it uses no UI check,
 * range or layer mask.
 */
using UnityEngine;

public class Demo : MonoBehaviour
{
    public GameObject curTower;

    // Update is called once per frame
    void Update()
    {
        RaycastHit hitInfo;
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo))
        {
            GameObject hit = hitInfo.collider.gameObject;
            print(hit);

            if (hit.tag == "base" && hit.transform.childCount == 0)
            {
                GameObject instancetower = Instantiate(curTower, hit.transform.position, Quaternion.identity);
                instancetower.transform.parent = hit.transform;
            }
            else
            {
                print(hit);
            }
        }
    }
}
