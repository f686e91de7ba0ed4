/*
 * Scrolls one of two background pieces left while the game runs, moving it behind the other piece
 * whenever it leaves the screen so the pair loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapMove : MonoBehaviour
{
    public GameObject otherMap;
    public float speed = 5f;
    public bool run = true;
    void Start()
    {
        StartCoroutine(RefreshPos());
    }

    void Update()
    {
        if (FlyPlayerController.Instance.gameStates == GameStates.Run)
        {
            transform.Translate(Vector3.left * speed * Time.deltaTime);
        }
        if (transform.localPosition.x <= -2092)
        {
            // At x -2092 the piece jumps to 2585 right of the other piece.
            transform.localPosition = new Vector3(otherMap.transform.localPosition.x + 2585, 0, 0);
        }
    }

    public void Accelerate(float AddSpeed,float KeepTime)
    {
        // Only 80% of AddSpeed is applied, and BackTime removes that same amount. For example,
        // AddSpeed 5 adds 4 and later subtracts 4.
        speed += AddSpeed*0.8f;
        if (transform.localPosition.x>otherMap.transform.localPosition.x)
        {
            transform.localPosition = new Vector3(otherMap.transform.localPosition.x + 2585, 0, 0);
        }
        StartCoroutine(BackTime(AddSpeed*0.8f,KeepTime));
    }

    IEnumerator BackTime(float addSpeed, float keepTime)
    {
        yield return new WaitForSeconds(keepTime);
        speed -= addSpeed;
    }
    IEnumerator RefreshPos()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // Every 0.5 seconds, a piece ahead of its partner is re-placed 2585 behind it to keep
            // the order.
            if (transform.localPosition.x>otherMap.transform.localPosition.x)
            {
                transform.localPosition = new Vector3(otherMap.transform.localPosition.x + 2585, 0, 0);
            }
        }
    }

}
