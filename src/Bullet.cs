/*
 * Homing projectile: each frame it moves forward and then turns toward its target, and it removes
 * itself once the target is gone. Hitting an object tagged "mon" destroys the bullet and passes
 * dam to that Mon.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public Rigidbody rb;
    public float dam;
    public float speed;
    private Transform target;

    // Update is called once per frame
    void Update() {
        if (target == null) {
            //子弹消失
            Destroy(gameObject);
            return;
        }
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
        transform.LookAt(target.position);

    }
    public void SetTarget(Transform tar)
    {
        target = tar;
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "mon")
        {
            //碰撞后自己消失
            Destroy(this.gameObject);
            collision.gameObject.GetComponent<Mon>().GetDam(dam);
        }
    }
}
