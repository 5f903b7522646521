using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager _instance;
    private bool _initialized;

    public static bool Initialized => _instance != null && _instance._initialized;

    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        _initialized = SteamAPI.Init();
        if (!_initialized) Debug.LogError("SteamAPI.Init() failed, is Steam running?");
    }

    private void Update()
    {
        if (_initialized) SteamAPI.RunCallbacks();
    }

    private void OnApplicationQuit()
    {
        if (!_initialized) return;

        _initialized = false;
        SteamAPI.Shutdown();
    }
}
