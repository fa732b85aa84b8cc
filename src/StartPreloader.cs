/*
 * Waits 0.3 seconds after Start, then loads the scene named Gameplay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartPreloader : MonoBehaviour
{

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.3f);
        SceneManager.LoadScene("Gameplay");
    }
}
