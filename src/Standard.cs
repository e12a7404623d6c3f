/*
 * Bullet tower: triggers keep a list of monsters in range, and every half second the nearest one
 * that still exists becomes the target. While a target exists, the head turns toward it
 * horizontally. Every fireInter seconds it fires a Bullet homing on that target and plays the shot
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class Standard : MonoBehaviour
{
    public GameObject bulletPre;
    public Transform head;
    public Transform firePos;
    public float fireInter;
    float timer;
    List<GameObject> list= new List<GameObject>();
    Transform target;

    public AudioSource player;
    public AudioClip clip;

    void Start()
    {
        InvokeRepeating("GetTarget",0, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (target == null)
        {
            return;
        }

        Vector3 p =target.position;
        p.y = head.position.y;

        head.LookAt(p);

        
        // The timer only runs while there is a target and resets to zero on firing, so leftover
        // time is dropped: with fireInter 1, a timer at 1.02 s fires and restarts at 0.
        timer += Time.deltaTime;
        if (timer >= fireInter)
        {
            GameObject bulletObj =  Instantiate(bulletPre, firePos.position, Quaternion.identity);
            Bullet bullet = bulletObj.GetComponent<Bullet>();
            bullet.SetTarget(target);
            timer = 0;

            player.PlayOneShot(clip);
        }
    }
    void GetTarget() {
        float shortestDist = float.PositiveInfinity;
        Transform tar = null;
        // Monsters destroyed while in range leave null entries, so those are dropped before the
        // distance search.
        list.RemoveAll(item => item == null);
        foreach (GameObject item in list) {
            float dist = Vector3.Distance(transform.position,item.transform.position);
            if (dist < shortestDist) {
                shortestDist = dist;
                tar= item.transform;
            }
        }
        target = tar;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "mon")
        {
            list.Add(other.gameObject);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "mon")
        {
            list.Remove(other.gameObject);
        }
    }
}
