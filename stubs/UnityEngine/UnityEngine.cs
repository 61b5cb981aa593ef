// Stand-in for the Unity engine: one scene held as the list of live GameObjects, and only the
// members that the mod calls. The host's side sets Transform.parent and Time.unscaledDeltaTime.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public static void Destroy(Object obj)
        {
            GameObject.Live.Remove(obj as GameObject);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        private bool activeSelf = true;
        public string name;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
            Live.Add(this);
        }

        public Scene scene
        {
            get { return new Scene(Live.Contains(this)); }
        }

        // False while the object or any of its ancestors is deactivated.
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class Transform
    {
        public readonly GameObject gameObject;
        public Transform parent;

        internal Transform(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public string name
        {
            get { return gameObject.name; }
        }
    }

    public static class Time
    {
        public static float unscaledDeltaTime;
    }

    public static class Resources
    {
        // Inactive objects are returned too.
        public static T[] FindObjectsOfTypeAll<T>()
        {
            return GameObject.Live.OfType<T>().ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly bool valid;

        internal Scene(bool valid)
        {
            this.valid = valid;
        }

        public bool IsValid()
        {
            return valid;
        }
    }
}
