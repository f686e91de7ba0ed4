/*
 * Places a warning marker at its enemy's height and removes it once the game returns to Stop or
 * the enemy has moved more than 30 units past its left.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyWarning : MonoBehaviour
{
    public GameObject enemy;
    void Start()
    {
        // A z of -20 keeps the marker in front.
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x,
            enemy.transform.localPosition.y,-20);
    }

    void Update()
    {
        if (FlyPlayerController.Instance.gameStates==GameStates.Stop)
        {
          Destroy(gameObject);
        }
        if (enemy.transform.localPosition.x<gameObject.transform.localPosition.x-30)
        {
            Destroy(gameObject);
        }
    }
}
