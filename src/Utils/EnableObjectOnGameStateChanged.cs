/*
 * Shows the target object only while GameManager's state equals the configured state and hides it
 * on every other state change; the subscription lasts from Awake to OnDestroy.
 */
using GeneralSystems;
using UnityEngine;

namespace Utils
{
    public class EnableObjectOnGameStateChanged : MonoBehaviour
    {
        [SerializeField] private GameState stateToEnable;
        [SerializeField] private GameObject objectToEnable;

        private void Awake()
        {
            GameManager.OnGameStateChanged += EnableObject;
        }

        private void EnableObject(GameState state)
        {
            objectToEnable.SetActive(state == stateToEnable);
        }

        private void OnDestroy()
        {
            GameManager.OnGameStateChanged -= EnableObject;
        }
    }
}
