/*
 * Returns a pooled effect object to the "TX" pool one second after each time it is enabled.
 */
using UnityEngine;
using PathologicalGames;
public class CannonShot_TXDesCol : MonoBehaviour
{
    private float delay = 1f;

    void Start () {
		
	}



    private void OnEnable()
    {
        Invoke("Des", delay);
    }

    private void Des()
    {
        PoolManager.Pools["TX"].Despawn(transform);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
