/*
 * Each method loads a game prefab from Resources by path, instantiates it under window at its
 * local origin, and shows the loading overlay. For the fly game, FlyPlayerController.Start closes
 * that overlay.
 */
using UnityEngine;

public class TestOpenSmallGame : MonoBehaviour
{
	public Transform window;
	public void ShowGame()
	{
        GameObject obj = Resources.Load ("Game/EatEnemy") as GameObject;
		GameObject en = (GameObject)GameObject.Instantiate (obj.gameObject); 
		// Passing false keeps the prefab's local transform under window instead of preserving its
		// world position.
		en.transform.SetParent (window, false);
		en.transform.localPosition = Vector3.zero;
        AppGlobal.UM.loding.showLoding();
	}

    public void ShowFlyGame()
    {
        GameObject obj = Resources.Load ("Game/FlyGame") as GameObject;
        GameObject en = (GameObject)GameObject.Instantiate (obj.gameObject); 
        en.transform.SetParent (window, false);
        en.transform.localPosition = Vector3.zero;
        AppGlobal.UM.loding.showLoding();
    }

		public void ShowTankeGame()
		{
		GameObject obj = Resources.Load ("Game/TankGame") as GameObject;
			GameObject en = (GameObject)GameObject.Instantiate (obj.gameObject); 
			en.transform.SetParent (window, false);
			en.transform.localPosition = Vector3.zero;
			AppGlobal.UM.loding.showLoding ();
		}
}
