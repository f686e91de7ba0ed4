/*
 * A coroutine waits bornTime, spawns a random enemy prefab at x 1100 with a warning marker, and
 * Update moves every live enemy left while FlyPlayerController runs. ChangeSpeed raises the enemy
 * speed and shortens the interval, and EatAccelerate adds a temporary boost to both the enemies
 * and the maps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 穿越丛林的敌人生成：定时从右侧生成敌人并带出预警标记，敌人向左移动；难度提升时加速、缩短间隔
/// </summary>
public class EnemyBorn : MonoBehaviour
{
    public GameObject[] enemyPres;
    public FlyWarning warningPre;
    public MapMove[] maps;
    float enemySpeed = 5f;
    float addSpeed = 0.5f;//每次提升难度增加的速度
    float bornTime = 2f;
    float accelerateSpeed = 3f;//吃到加速道具增加的速度
    public float accelerateKeepTime = 5f;

    List<GameObject> enemys = new List<GameObject>();

    void Update()
    {
        // Destroyed enemies read as null, and they are pruned here before the loop, so a Destroy
        // from the previous frame is not revisited.
        enemys.RemoveAll(e => e == null);
        foreach (GameObject e in enemys)
        {
            if (FlyPlayerController.Instance.gameStates == GameStates.Stop || e.transform.localPosition.x < -1500)
            {
                Destroy(e);
            }
            else if (FlyPlayerController.Instance.gameStates == GameStates.Run)
            {
                e.transform.Translate(Vector3.left * enemySpeed * Time.deltaTime);
            }
        }
    }

    public void RunBegin()
    {
        AgainIEC();
    }

    //重新开始生成协程（间隔可能已改变）
    public void AgainIEC()
    {
        // Stopping by name before starting keeps two spawn loops from running at once; this works
        // because the coroutine is started with the same name string.
        StopCoroutine("BornIEC");
        StartCoroutine("BornIEC");
    }

    public void ChangeSpeed()
    {
        enemySpeed += addSpeed;
        // The interval drops by 0.1 per call while it is still above 0.8, so from the initial 2
        // seconds it bottoms out after about 12 calls.
        if (bornTime > 0.8f)
        {
            bornTime -= 0.1f;
        }
    }

    //加速道具：背景和敌人同时加速accelerateKeepTime秒
    public void EatAccelerate()
    {
        enemySpeed += accelerateSpeed;
        foreach (MapMove map in maps)
        {
            map.Accelerate(accelerateSpeed, accelerateKeepTime);
        }
        // Each pickup schedules its own AccelerateEnd, so overlapping pickups stack their speed
        // and then unwind one at a time.
        Invoke("AccelerateEnd", accelerateKeepTime);
    }

    void AccelerateEnd()
    {
        enemySpeed -= accelerateSpeed;
    }

    IEnumerator BornIEC()
    {
        // The loop ends once the state is Stop; while paused it keeps waiting but does not spawn.
        while (FlyPlayerController.Instance.gameStates != GameStates.Stop)
        {
            yield return new WaitForSeconds(bornTime);
            if (FlyPlayerController.Instance.gameStates == GameStates.Run)
            {
                Born();
            }
        }
    }

    void Born()
    {
        GameObject enemy = Instantiate(enemyPres[Random.Range(0, enemyPres.Length)]);
        enemy.transform.SetParent(transform, false);
        enemy.transform.localPosition = new Vector3(1100, Random.Range(-250f, 250f), 0);
        enemys.Add(enemy);
        FlyWarning warning = Instantiate(warningPre);
        warning.transform.SetParent(transform, false);
        warning.transform.localPosition = new Vector3(560, 0, 0);
        warning.enemy = enemy;
    }
}
