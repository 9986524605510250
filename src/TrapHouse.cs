/*
 * Launches clay targets from a trap. Each coroutine clones the pigeon prefab at spawnPoint with
 * the trap's rotation and takes its throw settings from an entry in clayTargets. It then applies
 * one impulse of trapHouse.forward times throwForce plus a random world-space offset, whose
 * horizontal part lands on world X or world Z depending on the method, game type or trap number.
 * Entries with a nonzero minSpinForce also set a random spin on the clone's Pigion component. Some
 * coroutines add each launch to GameManager.pigeonCount, and each yields after every clone for one
 * frame, a fixed 0.8 seconds, or delayBetweenThrows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrapHouse : MonoBehaviour
{

	public static int claysFired = 0;
	/// <summary>
	/// Seconds waited between clones by SpawnDoublePigeonsSkeet and SpawnDoublePigeons; the other
	/// coroutines do not read it.
	/// </summary>
	public float delayBetweenThrows;
	public Transform spawnPoint;
	public GameObject pigeon;
	/// <summary>
	/// Throw presets looked up by index in every spawn loop; with an empty list the first lookup in
	/// any loop throws.
	/// </summary>
	public List<ClayTarget> clayTargets = new List<ClayTarget>();
	public int[] accuracyArray;
	public int randomSphereMultiplier;
	public int shotgunPelletsNumber;
	/// <summary>
	/// Index shared by SpawnPigeonsSurvival and SpawnPigeons, while the two methods that declare a
	/// local of the same name shadow it. Each loop pass sets it before reading it and does not
	/// yield in between, so interleaved coroutines never swap values mid-throw.
	/// </summary>
	int randomTarget;
	public Transform trapHouse;
	/// <summary>
	/// Picks a uniformly random preset for each clay and waits a fixed 0.8 seconds between clones,
	/// regardless of delayBetweenThrows; launches are not counted in pigeonCount.
	/// </summary>
	public virtual IEnumerator SpawnDoublePigeonsSurvival(int numberPigeons, int trapNumber)
	{
		var i = 0;

		while (i < numberPigeons)

		{
			
			// Integer Random.Range excludes its upper bound, so this gives any valid index from 0
			// to Count-1.
			var randomTarget = Random.Range(0, clayTargets.Count);
			var pigionClone = Instantiate(pigeon.gameObject, spawnPoint.position, trapHouse.rotation);
			
			
			
			// The lower bound is the negated minXAngle, so minXAngle 4 and maxXAngle 6 spread
			// between -4 and 6, while the Y range uses minYAngle as given.
			var randomX = Random.Range(-clayTargets[randomTarget].minXAngle, clayTargets[randomTarget].maxXAngle);
			
			
			var randomY = Random.Range(clayTargets[randomTarget].minYAngle, clayTargets[randomTarget].maxYAngle);

			// With forward (0,0,1), throwForce 20, randomX 3 and randomY 2 the impulse is
			// (3,2,20); the offset is in world space, so it does not turn with the trap.
			pigionClone.GetComponent<Rigidbody>().AddForce(trapHouse.forward * clayTargets[randomTarget].throwForce + new Vector3(randomX, randomY, 0), ForceMode.Impulse);

			// Presets with a minSpinForce of zero leave the prefab's own spinForce unchanged.
			if (clayTargets[randomTarget].minSpinForce != 0)
			{
				pigionClone.GetComponent<Pigion>().spinForce = Random.Range(clayTargets[randomTarget].minSpinForce, clayTargets[randomTarget].maxSpinForce);
			}
			i++;
			yield return new WaitForSeconds(0.8f);
		}

	}
	/// <summary>
	/// Launches one clay per frame from a uniformly random preset, with trapNumber choosing the
	/// axis of the horizontal spread.
	/// </summary>
	public IEnumerator SpawnPigeonsSurvival(int numberPigeons, int trapNumber)
	{
		var i = 0;

		while (i < numberPigeons)

		{
			randomTarget = Random.Range(0, clayTargets.Count);
			var pigionClone = Instantiate(pigeon.gameObject, spawnPoint.position, trapHouse.rotation);
			var randomX = Random.Range(-clayTargets[randomTarget].minXAngle, clayTargets[randomTarget].maxXAngle);
			var randomY = Random.Range(clayTargets[randomTarget].minYAngle, clayTargets[randomTarget].maxYAngle);

			// Traps 0, 1, 2, 5 and 6 put randomX on world Z, and traps 3 and 4 put it on world X.
			// Any other trapNumber spawns a clone with no impulse, and it is still counted.
			if (trapNumber == 0 || trapNumber == 1 || trapNumber == 2 || trapNumber == 5 || trapNumber == 6)
			{
				pigionClone.GetComponent<Rigidbody>().AddForce(trapHouse.forward * clayTargets[randomTarget].throwForce + new Vector3(0, randomY, randomX), ForceMode.Impulse);

			}
			if (trapNumber == 3 || trapNumber == 4)
			{
				pigionClone.GetComponent<Rigidbody>().AddForce(trapHouse.forward * clayTargets[randomTarget].throwForce + new Vector3(randomX, randomY, 0), ForceMode.Impulse);


			}

			GameManager.pigeonCount++;
			if (clayTargets[randomTarget].minSpinForce != 0)
			{
				pigionClone.GetComponent<Pigion>().spinForce = Random.Range(clayTargets[randomTarget].minSpinForce, clayTargets[randomTarget].maxSpinForce);
			}
			i++;
			// Yielding null spaces the throws one frame apart.
			yield return null;
		}



	}

	/// <summary>
	/// Picks a preset by weight, then applies the impulse according to the current game type and,
	/// in Survival, the trap number.
	/// </summary>
	public IEnumerator SpawnPigeons(int numberPigeons, Vector3 dir, int trapNumber)
	{
		var i = 0;
		while (i < numberPigeons)
		{
			if (clayTargets.Count >= 6)
			{

				var roundTarget = Random.Range(0, 100);

				// Weighted pick over 0..99: index 0 takes 31 values (0-30), indices 1-3 take 15
				// each, index 4 takes 10 and index 5 takes 14 (86-99), so about 31/15/15/15/10/14
				// percent. A list of fewer than six entries always throws its first.
				if (roundTarget <= 30)
				{

					randomTarget = 0;
				}
				else if (roundTarget > 30 && roundTarget <= 45)
				{

					randomTarget = 1;
				}
				else if (roundTarget > 45 && roundTarget <= 60)
				{

					randomTarget = 2;
				}
				else if (roundTarget > 60 && roundTarget <= 75)
				{

					randomTarget = 3;
				}
				else if (roundTarget > 75 && roundTarget <= 85)
				{

					randomTarget = 4;
				}
				else if (roundTarget > 85 && roundTarget <= 100)
				{

					randomTarget = 5;
				}
			}
			else
			{
				randomTarget = 0;
			}

			var pigionClone = Instantiate(pigeon.gameObject, spawnPoint.position, trapHouse.rotation);

			var randomX = Random.Range(-clayTargets[randomTarget].minXAngle, clayTargets[randomTarget].maxXAngle);
			var randomY = Random.Range(clayTargets[randomTarget].minYAngle, clayTargets[randomTarget].maxYAngle);

			// This switch and the Survival check below are independent, so a game type other than
			// Clay, Rabbit or Survival spawns a clone that gets no impulse.
			switch (GameManager.instance.gameType)
			{
				case GameManager.GameType.Clay:
					pigionClone.GetComponent<Rigidbody>().AddForce(trapHouse.forward * clayTargets[randomTarget].throwForce + new Vector3(randomX, randomY, 0), ForceMode.Impulse);
					break;
				case GameManager.GameType.Rabbit:
					pigionClone.GetComponent<Rigidbody>().AddForce(trapHouse.forward * clayTargets[randomTarget].throwForce + new Vector3(0, randomY, randomX), ForceMode.Impulse);
					break;
			}


			if (GameManager.instance.gameType == GameManager.GameType.Survival)
			{
				// In Survival, every trap from 0 to 6 gets the same (0,y,x) offset, and other trap
				// numbers get no impulse.
				if (trapNumber == 0 || trapNumber == 3 || trapNumber == 4)
				{

					pigionClone.GetComponent<Rigidbody>().AddForce(trapHouse.forward * clayTargets[randomTarget].throwForce + new Vector3(0, randomY, randomX), ForceMode.Impulse);

				}
				if (trapNumber == 1 || trapNumber == 2 || trapNumber == 5 || trapNumber == 6)
				{

					pigionClone.GetComponent<Rigidbody>().AddForce(trapHouse.forward * clayTargets[randomTarget].throwForce + new Vector3(0, randomY, randomX), ForceMode.Impulse);



				}

			}

			// Counts the clone whether or not any force was applied.
			GameManager.pigeonCount++;
			if (clayTargets[randomTarget].minSpinForce != 0)
			{
				pigionClone.GetComponent<Pigion>().spinForce = Random.Range(clayTargets[randomTarget].minSpinForce, clayTargets[randomTarget].maxSpinForce);
			}
			i++;
			yield return null;
		}

	}

	/// <summary>
	/// Uses the caller's skeetTarget index instead of a random one, so it must lie within
	/// clayTargets. Clones go out one per frame with the spread on world Z and are not added to
	/// pigeonCount.
	/// </summary>
	public IEnumerator SpawnPigeonsSkeet(int numberPigeons, int skeetTarget)
	{
		var i = 0;

		while (i < numberPigeons)

		{
			var randomX = Random.Range(-clayTargets[skeetTarget].minXAngle, clayTargets[skeetTarget].maxXAngle);
			var randomY = Random.Range(clayTargets[skeetTarget].minYAngle, clayTargets[skeetTarget].maxYAngle);

			var pigionClone = Instantiate(pigeon.gameObject, spawnPoint.position, trapHouse.rotation);
			pigionClone.GetComponent<Rigidbody>().AddForce(trapHouse.forward * clayTargets[skeetTarget].throwForce + new Vector3(0, randomY, randomX), ForceMode.Impulse);

			if (clayTargets[skeetTarget].minSpinForce != 0)
			{
				pigionClone.GetComponent<Pigion>().spinForce = Random.Range(clayTargets[skeetTarget].minSpinForce, clayTargets[skeetTarget].maxSpinForce);
			}
			i++;
			yield return null;
		}
	}

	/// <summary>
	/// Throws the same way as SpawnPigeonsSkeet but waits delayBetweenThrows seconds after each
	/// clone instead of one frame.
	/// </summary>
	public IEnumerator SpawnDoublePigeonsSkeet(int numberPigeons, int skeetTarget)
	{
		var i = 0;

		while (i < numberPigeons) {
		
			var randomX = Random.Range (-clayTargets [skeetTarget].minXAngle, clayTargets [skeetTarget].maxXAngle);
			var randomY = Random.Range (clayTargets [skeetTarget].minYAngle, clayTargets [skeetTarget].maxYAngle);

			var pigionClone = Instantiate (pigeon.gameObject, spawnPoint.position, trapHouse.rotation);
				pigionClone.GetComponent<Rigidbody> ().AddForce (trapHouse.forward * clayTargets [skeetTarget].throwForce + new Vector3 (0, randomY, randomX), ForceMode.Impulse);

			if (clayTargets [skeetTarget].minSpinForce != 0) {
				pigionClone.GetComponent<Pigion> ().spinForce = Random.Range (clayTargets [skeetTarget].minSpinForce, clayTargets [skeetTarget].maxSpinForce);
			}

			i++;
		yield return new WaitForSeconds(delayBetweenThrows);
			}


	}

	/// <summary>
	/// Picks a uniformly random preset for each clay, spreads it on world X and paces throws by
	/// delayBetweenThrows; launches are not counted in pigeonCount.
	/// </summary>
	public virtual IEnumerator SpawnDoublePigeons(int numberPigeons)
	{
		var i = 0;

		while (i < numberPigeons)

		{
			var randomTarget = Random.Range(0, clayTargets.Count);
			var pigionClone = Instantiate(pigeon.gameObject, spawnPoint.position, trapHouse.rotation);
			
			
			
			var randomX = Random.Range(-clayTargets[randomTarget].minXAngle, clayTargets[randomTarget].maxXAngle);
			
			
			var randomY = Random.Range(clayTargets[randomTarget].minYAngle, clayTargets[randomTarget].maxYAngle);


			pigionClone.GetComponent<Rigidbody>().AddForce(trapHouse.forward * clayTargets[randomTarget].throwForce + new Vector3(randomX, randomY, 0), ForceMode.Impulse);

			if (clayTargets[randomTarget].minSpinForce != 0)
			{
				pigionClone.GetComponent<Pigion>().spinForce = Random.Range(clayTargets[randomTarget].minSpinForce, clayTargets[randomTarget].maxSpinForce);
			}
			i++;
			yield return new WaitForSeconds(delayBetweenThrows);
		}

	}


	/// <summary>
	/// Always uses the first preset and never sets spin. It launches one clay per frame with the
	/// spread on world X, and each one is counted in pigeonCount.
	/// </summary>
	public IEnumerator SpawnRabbits(int numberPigeons, int trapNumber)
	{
		var i = 0;

		while (i < numberPigeons)

		{
			var pigionClone = Instantiate(pigeon.gameObject, spawnPoint.position, trapHouse.rotation);
			var randomX = Random.Range(-clayTargets[0].minXAngle, clayTargets[0].maxXAngle);
			var randomY = Random.Range(clayTargets[0].minYAngle, clayTargets[0].maxYAngle);
			pigionClone.GetComponent<Rigidbody>().AddForce(trapHouse.forward * clayTargets[0].throwForce + new Vector3(randomX, randomY, 0), ForceMode.Impulse);

			GameManager.pigeonCount++;

			i++;
			yield return null;
		}

	}
}
