using TMPro;
using UnityEngine;

/// <summary>
/// In-game overlay showing how many towers are destroyed out of all of them and the player's health.
/// </summary>
public class HUD : MonoBehaviour
{
    [SerializeField] private TMP_Text towersText;
    [SerializeField] private TMP_Text healthText;

    private GameManager gameManager;

    private void Start()
    {
        gameManager = GameManager.Instance;
        gameManager.OnTowerDestroyed += onTowerDestroyed;
        gameManager.playerStats.OnHealthChanged += onHealthChanged;
    }

    private void OnDestroy()
    {
        if (gameManager)
        {
            gameManager.OnTowerDestroyed -= onTowerDestroyed;
            gameManager.playerStats.OnHealthChanged -= onHealthChanged;
        }
    }

    /** Shows the HUD (GameManager calls it when the game starts) */
    public void show()
    {
        gameObject.SetActive(true);
    }

    /** A null tower comes with the starting tally, e.g. 0 of 2 */
    private void onTowerDestroyed(TowerBuilding tower, int destroyed, int max)
    {
        towersText.text = "Towers " + destroyed + "/" + max;
    }

    private void onHealthChanged((int current, int max) health, AudioSource source)
    {
        healthText.text = "Health " + health.current + "/" + health.max;
    }
}
