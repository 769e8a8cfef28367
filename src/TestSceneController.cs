/*
 * Raises a static flag once this scene starts, and can load the scene with the next build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestSceneController : MonoBehaviour
{
    public static bool HasTestScene { get; private set; }

    private void Start()
    {
        HasTestScene = true;
    }

    public void LoadNextScene()
    {
        var nextScene = SceneManager.GetActiveScene().buildIndex + 1;
        SceneManager.LoadScene(nextScene);
    }
}
