/*
 * Teleports balls between portals: a ball entering this trigger moves to Tp_Exit and is launched
 * again at its old speed.
 */
using UnityEngine;

public class CannonShot_TpCol : MonoBehaviour
{
    [Header("传送出口对象")]
    public Transform Tp_Exit;

    private Vector3 direction;
    private float speed;//小球的速度
    private float angle;
    private float projection;

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag =="Ball")
        {
            direction = other.transform.GetComponent<Rigidbody>().velocity;
            speed = direction.magnitude;
            direction = direction.normalized;
            // The angle is unsigned, 0 to 180 degrees from this portal's right axis.
            angle = Vector3.Angle(transform.right, direction);
            // Velocity is cleared before the ball moves. Its offset along this portal's right axis
            // is then applied negated along the exit's right axis.
            other.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;

            //投影的值
            projection = Vector3.Dot(transform.right, other.transform.position - transform.position);
           
            //将小球位置放入右侧传送门
            other.transform.position = Tp_Exit.transform.position - Tp_Exit.transform.right * projection;
            //计算小球速度的方向   是另一个传送门挡板的方向的反方向
            Vector3 lineDir = Quaternion.AngleAxis(angle, -Tp_Exit.transform.forward) * -Tp_Exit.transform.right;
            // Example: a ball moving exactly along this portal's right gives angle 0 and leaves
            // along -Tp_Exit.right at its entry speed.
            other.transform.GetComponent<Rigidbody>().velocity = lineDir * speed;
        }
    }
}
