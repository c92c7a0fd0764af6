/*
 * Waits secs_to_load seconds of frame time after the scene starts, then loads scene_to_load; zero
 * or less loads it at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class Loading_script : MonoBehaviour
{
    public float secs_to_load;
    public string scene_to_load;


    void Start()
    {
        StartCoroutine(Startdelay(secs_to_load));
    }

    IEnumerator Startdelay(float secs)
    {
        for (float i = 0f; i < secs; i += Time.deltaTime)
            yield return null;

        SceneManager.LoadScene(scene_to_load);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
