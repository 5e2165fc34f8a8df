// Stand-in for the Unity engine: physics, animation, audio and UI components, pointer events and
// scene loading, with only the members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        /// <summary>
        /// A force over one physics step on a mass of 1.
        /// </summary>
        public void AddForce(Vector3 force) => velocity = velocity + force * Time.fixedDeltaTime;
    }

    public class Collider : Component
    {
    }

    public class Material : Object
    {
        public Color color;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);

        public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("Sound: " + clip.name);
    }

    public class Animator : Component
    {
        public float speed = 1;

        /// <summary>
        /// The state played, and the one entered whenever the object becomes active.
        /// </summary>
        public string state, entry;

        /// <summary>
        /// An animation event at the end of a state: the method called on the object's scripts, and
        /// the state's length in seconds.
        /// </summary>
        public Dictionary<string, (string method, float length)> events = new Dictionary<string, (string, float)>();

        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);

        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) => Play(stateName);

        /// <summary>
        /// A hash of 0 plays the current state again, as in Unity.
        /// </summary>
        public void CrossFade(int stateHashName, float transitionDuration) => Play(stateHashName == 0 ? state : stateHashName.ToString());

        internal void Play(string stateName)
        {
            state = stateName;
            if (stateName != null && events.TryGetValue(stateName, out var end))
            {
                Engine.After(this, end.length, () =>
                {
                    if (state == stateName && gameObject.activeInHierarchy)
                    {
                        foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
                        {
                            Engine.Send(behaviour, end.method);
                        }
                    }
                });
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Slider : Component
    {
        public float value;
        public float maxValue = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads the scene at the end of the current frame or command.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
