using UnityEngine;

public class CannonShot_GunSkinCol : MonoBehaviour
{
    /// <summary>
    /// 控制炮筒旋转速度
    /// </summary>
    public float speed = 1.5f;



    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //飞机炮筒旋转
        transform.Rotate(Vector3.up * speed);
    }
}
