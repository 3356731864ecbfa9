/*
 * Handles a key pickup. The first ball that hits it adds a saved key and sends the key flying
 * toward the next empty key slot on the game panel. The key destroys itself when the flight ends
 * or after two seconds.
 */
using UnityEngine;
using DG.Tweening;

public class CannonShot_YaoShiCol : MonoBehaviour
{
    private CannonShot_GameData data;
    private Transform uiKey;
    private Vector3 targetPos;
    private Vector2 screenPos;
    void Start () {
        data = Singleton<CannonShot_DataManager>.Instance.data;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag =="Ball")
        {
            // With the collider disabled, later ball hits are ignored.
            gameObject.transform.GetComponent<Collider>().enabled = false;
            AudioManager.Instance.PlaySound(5, 1f);
            // The slot index is read before keyCount goes up, so it is the slot the new key fills;
            // keyCount must be below keyImg's length.
            targetPos = MonoSingleton<CannonShot_GamePanel>.Instance.keyImg[data.keyCount].transform.position;

         screenPos = MonoSingleton<CannonShot_GamePanel>.Instance.UICamera.WorldToScreenPoint(targetPos);
            // The slot's UI position goes through UICamera to screen space and back to the world
            // through the main camera, so the tween target lies in game space.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(MonoSingleton<CannonShot_GamePanel>.Instance.keyImg[data.keyCount].transform as RectTransform, screenPos, Camera.main, out targetPos);
            data.isNoKey[data.currentLv] = true;
            data.keyCount++;
            Singleton<CannonShot_DataManager>.Instance.SaveByJson();
            MonoSingleton<CannonShot_GamePanel>.Instance.UpdateKeyInfo();
            // Destroys the key after two seconds if it still exists.
            Invoke("DesKey", 2f);

            transform.DOMove(targetPos + new Vector3(0,0,-1.5f), 1).OnComplete(() =>
            {
                AudioManager.Instance.PlaySound(6, 1f);
                Destroy(this.gameObject);
            });
        }
    }

    private void DesKey()
    {
        if (gameObject)
        Destroy(this.gameObject);
    }
}
