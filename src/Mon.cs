/*
 * Monster that drives its NavMesh agent toward the object tagged "endPos". Coming within 0.5 units
 * removes it and costs a life. Damage shrinks its health bar, and at zero it dies, leaving an
 * explosion that is removed after one second. Every destruction decrements Spawn.alive, which the
 * spawner waits on between waves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Mon : MonoBehaviour
{
    private Transform endPos;
    private NavMeshAgent agent;
    public float Hp;
    public Image hpBar;
    float curHp;
    public GameObject explosion;
    private float speed;

    // Start is called before the first frame update
    void Start()
    {
        curHp = Hp;
        endPos = GameObject.FindWithTag("endPos").transform;
        agent = GetComponent<NavMeshAgent>();
        speed = agent.speed;

    }

    // Update is called once per frame
    void Update()
    {
        agent.SetDestination(endPos.position);
        float dist = Vector3.Distance(transform.position, endPos.position);
        if (dist < 0.5)
        {
            Destroy(gameObject);
            GameManager.lives--;
        }
    }

    public void GetDam(float dam)
    {
        curHp -= dam;
        // Fill is the remaining fraction: with Hp 100, 25 damage gives 0.75.
        hpBar.fillAmount = curHp/Hp;
        if (curHp <= 0)
        {
            Destroy(gameObject);
            GameObject end = Instantiate(explosion, transform.position, Quaternion.identity);
            
            Destroy(end, 1);
        }
    }
    public void getSlow(float fac)
    {
        // Slows from the base speed read in Start, so repeated hits do not stack: speed 3.5 and
        // fac 0.5 give 1.75.
        agent.speed = speed * (1 - fac);
        StartCoroutine(clearSlow());
    }
    IEnumerator clearSlow()
    {
        yield return new WaitForSeconds(3);
        agent.speed = speed;
    }

    void OnDestroy()
    {
        Spawn.alive--;
    }
}
