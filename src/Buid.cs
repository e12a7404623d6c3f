/*
 * Places towers: a left click that is not over UI and whose ray hits a "base"-layer collider
 * within 500 units spawns the selected prefab there, parented to the spot. The sel methods switch
 * the selection only when their toggle turns on, so turning a toggle off keeps the previous
 * choice.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Buid : MonoBehaviour {

    public GameObject standardPre;
    public GameObject missilePre;
    public GameObject laserPre;

    GameObject curTower;

    void Start()
    {
        curTower = standardPre;
    }
    // Update is called once per frame
    void Update()
    {
        RaycastHit hitInfo;
        //指针在UI上时不触发摄像机射线
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject() && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, 500, LayerMask.GetMask("base")))
        {
            GameObject spot = hitInfo.collider.gameObject;
            // A parented tower counts as a child, so each spot takes one tower.
            if (spot.transform.childCount == 0)
            {
                GameObject instancetower = Instantiate(curTower, spot.transform.position, Quaternion.identity);
                instancetower.transform.parent = spot.transform;
            }
        }
    }
    public void selStandard(bool isOn)
    {
        if (isOn)
        {
            curTower = standardPre;
        }
    }
    public void selMissile(bool isOn)
    {
        if (isOn)
        {
            curTower = missilePre;
        }
    }
    public void selLaser(bool isOn)
    {
        if (isOn)
        {
            curTower = laserPre;
        }
    }
}
