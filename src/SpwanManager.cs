/*
 * Spawns clay pigeons one at a time. Each cycle waits a second, clones the pigeon at a random
 * spawn point, and gives it an impulse and spin set by that point. The matching cube turns red.
 * The loop then waits until NextPigeon sets the shared static flag, turns the cube white again,
 * and clears the flag for the next cycle. Each spawn point needs a cube at the same index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpwanManager : MonoBehaviour
{
    public Transform[] spwanPointsArr;

    public GameObject[] spawnPointOnePigions;
    public GameObject[] spawnPointTwoPigions;
    public GameObject[] spawnPointThreePigions;
    public GameObject[] spawnPointFourPigions;

    public GameObject[] spawnCubes;
    /// <summary>
    /// Static, so all instances share it; NextPigeon sets it and the spawn loop clears it.
    /// </summary>
    public static bool wasTriggered =false;
    public Transform pigion;

    public MSPFps mSPFps;

    

    public virtual void Start()
    {
        StartCoroutine(SpawnPigions());
    }



    public virtual void Update()
    {
    }


    public virtual void NextPigeon()
    {
        print("was triggered vent");
        wasTriggered = true;
        // This extra coroutine ends almost at once because the flag is already set; the spawn
        // loop's own wait is what resumes.
        StartCoroutine(NextPigeonCoroutine());
    }

    public  virtual IEnumerator NextPigeonCoroutine()
    {
        // Polls once per frame until the flag is set, then waits one more frame.
        while (true) { 
            if (wasTriggered)
            break;

            yield return null;
        }
        yield return null;

    }

    public virtual  IEnumerator SpawnPigions()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // The integer Random.Range excludes its maximum, so indices run from 0 to Length - 1;
            // indices above 3 get no impulse or spin.
            int randomPoint = Random.Range(0, spwanPointsArr.Length);
            GameObject pigionClone = Instantiate(pigion.gameObject, spwanPointsArr[randomPoint].position, spwanPointsArr[randomPoint].rotation);

            switch (randomPoint)
            {
                case 0:
                    // Every point pushes 12 forward and 8 to 12 up. The sideways push is -10 to 9
                    // here, -4 to -2 at point 1, 0 to 4 at point 2 and 6 to 12 at point 3. Points
                    // 0 and 1 spin -2 to -5, and points 2 and 3 spin 2 to 5.
                    pigionClone.GetComponent<Rigidbody>().AddForce(Vector3.forward * 12 + new Vector3(Random.Range(-10, 10), Random.Range(8, 13), 0), ForceMode.Impulse);
                    pigionClone.GetComponent<Pigion>().spinForce = -Random.Range(2, 6);
                    spawnCubes[0].GetComponent<Renderer>().material.color = Color.red;
                    break;

                case 1:
                    pigionClone.GetComponent<Rigidbody>().AddForce(Vector3.forward * 12 + new Vector3(Random.Range(-4, -1), Random.Range(8, 13), 0), ForceMode.Impulse);
                    pigionClone.GetComponent<Pigion>().spinForce = -Random.Range(2, 6);
                    spawnCubes[1].GetComponent<Renderer>().material.color = Color.red;
                    break;
                case 2:
                    pigionClone.GetComponent<Rigidbody>().AddForce(Vector3.forward * 12 + new Vector3(Random.Range(0, 5), Random.Range(8, 13), 0), ForceMode.Impulse);
                    pigionClone.GetComponent<Pigion>().spinForce = Random.Range(2, 6);
                    spawnCubes[2].GetComponent<Renderer>().material.color = Color.red;
                    break;
                case 3:
                    pigionClone.GetComponent<Rigidbody>().AddForce(Vector3.forward * 12 + new Vector3(Random.Range(6, 13), Random.Range(8, 13), 0), ForceMode.Impulse);
                    pigionClone.GetComponent<Pigion>().spinForce = Random.Range(2, 6);
                    spawnCubes[3].GetComponent<Renderer>().material.color = Color.red;
                    break;


            }

            // Yielding on the coroutine stops this loop until NextPigeon sets the flag.
            yield return StartCoroutine(NextPigeonCoroutine());
            spawnCubes[randomPoint].GetComponent<Renderer>().material.color = Color.white;
            // Clearing the flag after the cube resets makes the next cycle wait for a fresh
            // trigger.
            wasTriggered = false;
            yield return null;

        }
    }
}
