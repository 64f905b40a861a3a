/*
 * Keeps one persistent instance that, when first created, stops the screen from sleeping and caps
 * the frame rate at 30.
 */
using UnityEngine;

public class StaticsParent : MonoBehaviour
{
    public static StaticsParent Instance;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Initialize();
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    void Initialize()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 30;
    }
}
