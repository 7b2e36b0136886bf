/*
 * Applies the saved vertical-inversion setting to the free-look camera. On game over, it raises
 * the game-over camera's priority so that camera takes over. On a loss, it finds the object with
 * the configured tag nearest the player and adds it to the game-over camera's target group with
 * the set weight and radius.
 */
using Cinemachine;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public CinemachineFreeLook freeLookCam;
    public CinemachineVirtualCameraBase gameOverCam;

    private GameManager gameManager;
    private CinemachineTargetGroup targetGroup;
    public string tagToFind = "Enemy";
    public float weight = 0.5f;
    public float radius = 2.0f;

    // Start is called before the first frame update
    void Start()
    {
        targetGroup = gameOverCam.GetComponentInChildren<CinemachineTargetGroup>();
        gameManager = GameManager.Instance;
        gameManager.OnGameOver += onGameOver;

        // Inversion starts on, and only a stored value of 0 turns it off; any other stored value
        // keeps it on.
        freeLookCam.m_YAxis.m_InvertInput = true;
        if (PlayerPrefs.HasKey("invertY"))
        {
            // default is inverted == true
            if (PlayerPrefs.GetInt("invertY") == 0) freeLookCam.m_YAxis.m_InvertInput = false;
        }
    }

    private void OnDestroy()
    {
        gameManager.OnGameOver -= onGameOver;
    }

    public void onGameOver(bool result)
    {
        // boost camera priority to show the gameover stuff
        gameOverCam.Priority = 20;
        // enemy won, so we should circle around the one closest to the player
        if (!result)
        {
            // find closest enemy
            GameObject toFindClosestTo = gameManager.playerStats.transform.gameObject;
            GameObject close = findClosestWithTag(toFindClosestTo.transform.position, tagToFind);
            targetGroup.AddMember(close.transform, weight, radius);
        }
    }

    /// <summary>
    /// Finds the nearest object by checking each tagged object in turn. A strict comparison means
    /// that, among equally close objects, the first one found wins, and null comes back when no
    /// object carries the tag.
    /// </summary>
    public GameObject findClosestWithTag(Vector3 position, string tagToFind)
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag(tagToFind);
        GameObject closest = null;
        float distance = Mathf.Infinity;
        foreach (GameObject go in gos)
        {
            float new_distance = Vector3.Distance(position, go.transform.position);
            if (new_distance < distance)
            {
                distance = new_distance;
                closest = go;
            }
        }
        return closest;
    }
}
