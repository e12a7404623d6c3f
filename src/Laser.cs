/*
 * Laser tower: triggers collect monsters in range, and every half second the nearest live one
 * becomes the target. Each frame with a target, it turns its head toward the target, draws the
 * beam, deals damage scaled by frame time, slows the target and keeps the sound going. With no
 * target, the beam hides and the sound stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class Laser : MonoBehaviour
{
    public List<GameObject> list= new List<GameObject>();
    public Transform firePos;
    public Transform headRot;

    private Transform target;
    
    public float damOverTime = 20f;//持续伤害
    public float slowFactor = 0.5f;
    public LineRenderer line;//射线

    public AudioSource player;
    public AudioClip clip;

    void Start()
    {
        InvokeRepeating("GetTarget", 0, 0.5f);
    }

        // Update is called once per frame
        void Update() {

        if (target == null)
        {
            line.enabled = false;


            player.Stop();

            return;
        }

        Vector3 p = target.position;
        // Matching the head's height keeps LookAt a turn about the vertical axis, so the head does
        // not tilt.
        p.y = headRot.position.y;

        line.enabled = true;
        player.enabled = true;

        headRot.LookAt(p);



        line.SetPositions(new Vector3[] { firePos.position, target.position });

        // damOverTime is per second: at 20 with a 0.02 s frame, this deals 0.4.
        target.GetComponent<Mon>().GetDam(damOverTime * Time.deltaTime);
        // Called every frame, so each frame starts a new restore coroutine; each one gives full
        // speed back 3 s after its own hit.
        target.GetComponent<Mon>().getSlow(slowFactor);
        if (!player.isPlaying)
        {
            player.PlayOneShot(clip);
        }
    }
    void GetTarget() {
        float shortestDist = float.PositiveInfinity;
        Transform tar = null;
        // Monsters destroyed while in range leave null entries, so those are dropped before the
        // distance search.
        list.RemoveAll(item => item == null);
        foreach (GameObject item in list)
        {
            float dist = Vector3.Distance(transform.position, item.transform.position);
            if (dist < shortestDist)
            {
                shortestDist = dist;
                tar = item.transform;
            }
        }
        target = tar;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "mon")
        {
            list.Add(other.gameObject);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "mon")
        {
            list.Remove(other.gameObject);
        }
    }
}
