/*
 * Gives the scene one shared instance that spawns copies of prefabs at a position and euler
 * rotation, under the serialized default parent or a given one, and destroys objects on request.
 */
using UnityEngine;

namespace GeneralSystems
{
    public class ObjectPlacer : MonoBehaviour
    {
        [SerializeField] private Transform defaultParent;

        public static ObjectPlacer Instance;

        private void Awake()
        {
            Instance = this;
        }

        public GameObject GetObject(GameObject gameObj, Vector3 position, Vector3 rotation)
        {
            var newObj = Instantiate(gameObj, position, Quaternion.Euler(rotation), defaultParent);

            // Instantiate adds "(Clone)" to the name; copying the source name keeps the two
            // identical.
            newObj.name = gameObj.name;

            return newObj;
        }

        public GameObject GetObject(GameObject gameObj, Vector3 position, Vector3 rotation, Transform parent)
        {
            var newObj = Instantiate(gameObj, position, Quaternion.Euler(rotation), parent);

            newObj.name = gameObj.name;

            return newObj;
        }

        public void DestroyGameObject(GameObject obj)
        {
            Destroy(obj);
        }
    }
}
