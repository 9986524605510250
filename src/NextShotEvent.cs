using System;
using UnityEngine;

/// <summary>
/// Trigger on the ground: a clay that lands here was missed, and the next throw is raised as a hit
/// would raise it.
/// </summary>
public class NextShotEvent : MonoBehaviour
{
    public static event Action OnShotTrigger;
    public static event Action OnShotTriggerDouble;

    public int totalMisses;

    void OnTriggerEnter(Collider other)
    {
        Destroy(other.gameObject);
        GameManager gameManager = GameManager.instance;

        if (gameManager.gameType == GameManager.GameType.Clay2 || gameManager.gameType == GameManager.GameType.Skeet2)
        {
            // Counted with the hits, so a pair ends on its second clay, hit or missed.
            gameManager.doubleClaycount++;
            if (gameManager.doubleClaycount % 2 == 0 && OnShotTriggerDouble != null)
            {
                OnShotTriggerDouble();
            }
        }
        else if (gameManager.gameType == GameManager.GameType.Survival)
        {
            UIManager ui = UIManager.instance;
            // Clays still in the air when the run is over change nothing.
            if (totalMisses >= ui.hits.Length)
            {
                return;
            }
            totalMisses++;
            ui.hits[totalMisses - 1].sprite = ui.fullHit;
            gameManager.shothsInARow = 0;
            if (totalMisses == ui.hits.Length)
            {
                // The throws run on GameManager, or on UIManager after a retry.
                gameManager.StopCourotines();
                ui.StopAllCoroutines();
                ui.StartCoroutine(ui.CallPanelSurvival());
            }
        }
        else if (OnShotTrigger != null)
        {
            OnShotTrigger();
        }
    }
}
