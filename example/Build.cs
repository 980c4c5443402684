// The host's scene-building helpers: the plainest objects, components and blank placeholders for art
// that the scene builders put together, as the engine's scene files would.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>A button held down and let go (bite, tail kick, sprint, dive), as the scene's event triggers call it.</summary>
    public class HeldButton : MonoBehaviour
    {
        /// <summary>
        /// Both events are created with the component, so Held can add listeners straight after
        /// AddComponent without a null check.
        /// </summary>
        public UnityEvent onDown = new UnityEvent();
        public UnityEvent onUp = new UnityEvent();
    }

    public static class Build
    {
        /// <summary>
        /// Cached holder that Prefabs() makes on first use. The overloaded Unity bool test also
        /// treats a destroyed holder as missing, for example after a scene load, so a new one is
        /// built.
        /// </summary>
        private static Transform prefabs;

        public static GameObject Obj(string name, Transform parent = null)
        {
            return Obj(name, parent, Vector3.zero);
        }

        public static GameObject Obj(string name, Transform parent, Vector3 position)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                // With worldPositionStays false, the next line's position is read in the parent's
                // space. With no parent, the local position is the world position.
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = position;
            return go;
        }

        /// <summary>Sets a field by name, private serialized ones too, as the scene file would.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            // GetField with DeclaredOnly sees only one class's own fields, private ones included,
            // so the loop climbs from the runtime type through each base type. The first match
            // wins, so a field in a derived class hides one of the same name further up. A static
            // field is set no matter which instance is passed. A value of the wrong type makes
            // SetValue throw instead of converting.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Reads a field by name, private ones too.</summary>
        public static object Get(object target, string field)
        {
            // Searches the same way as Set: most derived type first, then each base. The boxed
            // field value comes back, and an unknown name throws MissingFieldException.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
        {
            // The collider is returned so callers can move its centre, as Enemies.Root does to
            // stand a box on the ground.
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        public static Rigidbody Body(GameObject go, bool kinematic = false)
        {
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.isKinematic = kinematic;
            // Every body built here has gravity off. Only the kinematic flag is left to the
            // caller, and it defaults to false.
            body.useGravity = false;
            return body;
        }

        /// <summary>An Animation with blank clips of one second each ("Name" or "Name:seconds").</summary>
        public static Animation Anim(GameObject go, params string[] clips)
        {
            Animation anim = go.AddComponent<Animation>();
            foreach (string clip in clips)
            {
                // "Stay1:2.583" splits into "Stay1" and "2.583", giving a clip of 2.583 seconds.
                // "Run" has no second part and gets 1 second. The invariant culture makes the
                // decimal point parse the same on every machine, and a text that is not a number
                // throws FormatException.
                string[] parts = clip.Split(':');
                float length = parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f;
                anim.AddClip(new AnimationClip(parts[0], length), parts[0]);
            }
            return anim;
        }

        public static AudioClip Sound(string name)
        {
            // Every sound is a half-second clip carrying only its name.
            return new AudioClip(name, 0.5f);
        }

        public static AudioClip[] Sounds(string name, int count)
        {
            AudioClip[] clips = new AudioClip[count];
            for (int i = 0; i < count; i++)
            {
                // Sounds("Hit", 3) gives clips named Hit0, Hit1 and Hit2. A count of zero gives an
                // empty array, and a negative count throws when the array is created.
                clips[i] = Sound(name + i);
            }
            return clips;
        }

        public static Material Mat(string shader)
        {
            return new Material(Shader.Find(shader));
        }

        public static Texture Tex(string name)
        {
            return new Texture { name = name };
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite { name = name };
        }

        public static ParticleSystem Particles(string name, Transform parent)
        {
            return Obj(name, parent).AddComponent<ParticleSystem>();
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            // The Text sits on a new child object named after it, not on the parent.
            Text label = Obj(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>A button with its Image and a child label, wired as the scene's onClick would be.</summary>
        public static Button Button(string name, Transform parent, UnityAction onClick, string label = "")
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            // A null onClick is allowed and leaves the button without a listener. The label is
            // always added as a child named after the button plus "Text".
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            Text(name + "Text", go.transform, label);
            return button;
        }

        public static HeldButton Held(string name, Transform parent, UnityAction down, UnityAction up)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            HeldButton held = go.AddComponent<HeldButton>();
            // Unlike Button, both actions are added without a null check.
            held.onDown.AddListener(down);
            held.onUp.AddListener(up);
            return held;
        }

        public static Slider Slider(string name, Transform parent, float max = 100f)
        {
            Slider slider = Obj(name, parent).AddComponent<Slider>();
            slider.maxValue = max;
            // Value is set after maxValue so the slider starts full. With the default maximum that
            // means 100 of 100.
            slider.value = max;
            return slider;
        }

        /// <summary>The inactive holder of this scene's prefabs: they never run, their clones do.</summary>
        public static Transform Prefabs()
        {
            // The holder is inactive, so everything parented under it is inactive in the hierarchy
            // and its scripts stay idle. Instantiate copies a prefab's own active flag, which is
            // on, and gives the clone no parent, so the clones run.
            if (!prefabs)
            {
                GameObject holder = new GameObject("Prefabs");
                holder.SetActive(false);
                prefabs = holder.transform;
            }
            return prefabs;
        }

        public static GameObject Prefab(GameObject go)
        {
            // SetParent with worldPositionStays false keeps the object's local placement. The same
            // object is returned so calls can be chained.
            go.transform.SetParent(Prefabs(), false);
            return go;
        }
    }
}
