// Stand-in for Unity's UI, events and scene loading, with only the members that the game calls.
// UnityEngine.Analytics is only named by using-directives; one empty type makes the namespace.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }

        /// <summary>A copy whose listeners on copied objects call the copies instead.</summary>
        internal UnityEvent Remapped(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (UnityAction call in calls)
                copy.calls.Add(call.Target is Object o && map.TryGetValue(o, out Object target)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method)
                    : call);
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
    }
}
