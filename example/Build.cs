/*
 * Creates game objects, components, assets and UI pieces the way a scene is laid out in the
 * editor. Fields are filled from alternating name and value arguments. Add, Asset and the Scenes
 * builders all pass their pairs through Set to EngineHost.Set. Nested and ListOf build values for
 * fields whose types are nested classes, public or not.
 */
using System;
using System.Collections;
using System.Reflection;
using NordeTix.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace NordeTix.Example
{
    /// <summary>
    /// What a designer does in the editor: makes objects, adds components, and sets their
    /// serialized fields by name. Art is blank.
    /// </summary>
    public static class Build
    {
        public static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, int layer = 0)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.layer = layer;
            if (parent != null)
            {
                // The layer is set before parenting. With worldPositionStays false, x and y are
                // local to the parent, or world coordinates when there is no parent.
                gameObject.transform.SetParent(parent.transform, false);
            }

            gameObject.transform.localPosition = new Vector3(x, y, 0);
            return gameObject;
        }

        public static GameObject Panel(string name, GameObject parent, float x = 0, float y = 0)
        {
            // Unlike Go, the object starts with a RectTransform, and parent is required because
            // parent.transform is read without a null check.
            GameObject gameObject = new GameObject(name, typeof(RectTransform));
            gameObject.transform.SetParent(parent.transform, false);
            gameObject.transform.localPosition = new Vector3(x, y, 0);
            return gameObject;
        }

        /// <summary>Adds a component and sets its fields: name, value, name, value...</summary>
        public static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
        {
            // The component is added first, and the pairs are applied to it afterwards, in order.
            return Set(gameObject.AddComponent<T>(), fields);
        }

        public static T Set<T>(T target, params object[] fields)
        {
            // Arguments are read in pairs, a string name and then its value. An odd count makes
            // fields[i + 1] throw IndexOutOfRangeException, and a name that isn't a string throws
            // InvalidCastException. A name given twice is applied twice, so the later value is
            // applied last.
            for (int i = 0; i < fields.Length; i += 2)
            {
                EngineHost.Set(target, (string)fields[i], fields[i + 1]);
            }

            return target;
        }

        public static T Asset<T>(string name, params object[] fields) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            // The name is assigned before any field is set.
            asset.name = name;
            return Set(asset, fields);
        }

        /// <summary>An instance of a serializable class nested in the owner, fields set.</summary>
        public static object Nested(Type owner, string type, params object[] fields)
        {
            // The nested type is looked up whether public or not. Passing true lets CreateInstance
            // use a non-public parameterless constructor. An unknown name makes GetNestedType
            // return null, which CreateInstance rejects.
            return Set(Activator.CreateInstance(owner.GetNestedType(type, BindingFlags.Public | BindingFlags.NonPublic), true), fields);
        }

        /// <summary>A list or array typed like the field it goes into.</summary>
        public static IList ListOf(Type owner, string type, bool array, params object[] items)
        {
            // With array set, the items are copied into a typed array, so Array.Copy throws on an
            // item of another type. Otherwise they go into a List of that type through IList.Add,
            // which also rejects other types.
            Type element = owner.GetNestedType(type, BindingFlags.Public | BindingFlags.NonPublic);
            if (array)
            {
                Array values = Array.CreateInstance(element, items.Length);
                Array.Copy(items, values, items.Length);
                return values;
            }

            IList list = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(element));
            foreach (object item in items)
            {
                list.Add(item);
            }

            return list;
        }

        /// <summary>The inspector's button: calls a method the asset or component declares.</summary>
        public static void Press(object target, string method)
        {
            // Finds an instance method by name, public or not, and calls it with no arguments. An
            // unknown name yields null and a NullReferenceException.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
        }

        public static Sprite Blank(int width = 64, int height = 64)
        {
            // The sprite covers the whole new texture, 64×64 by default, with its pivot at the
            // centre.
            return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        }

        public static Sprite[] Blanks(int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = Blank();
            }

            return sprites;
        }

        /// <summary>A clip and its events: time, function name, time, function name...</summary>
        public static AnimationClip Clip(string name, float length, params object[] events)
        {
            AnimationClip clip = new AnimationClip { name = name, length = length };
            // Events come in pairs. Convert.ToSingle takes a boxed int or float for the time, so 1
            // and 1f both work.
            for (int i = 0; i < events.Length; i += 2)
            {
                clip.AddEvent(new AnimationEvent { time = Convert.ToSingle(events[i]), functionName = (string)events[i + 1] });
            }

            return clip;
        }

        public static Animator Animator(GameObject gameObject, params AnimationClip[] clips)
        {
            Animator animator = gameObject.AddComponent<Animator>();
            animator.clips.AddRange(clips);
            return animator;
        }

        public static Animation Animation(GameObject gameObject, AnimationClip clip)
        {
            Animation animation = gameObject.AddComponent<Animation>();
            animation.clip = clip;
            return animation;
        }

        public static SpriteRenderer SpriteOn(GameObject gameObject)
        {
            SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = Blank();
            return spriteRenderer;
        }

        public static ParticleSystem Particles(GameObject gameObject, float duration = 0.5f, bool loop = false)
        {
            ParticleSystem particleSystem = gameObject.AddComponent<ParticleSystem>();
            particleSystem.duration = duration;
            particleSystem.loop = loop;
            // startLifetime is always 0.5 and simulation runs in world space; only duration and
            // loop come from the caller.
            particleSystem.startLifetime = 0.5f;
            particleSystem.simulationSpace = ParticleSystemSimulationSpace.World;
            return particleSystem;
        }

        public static Text Label(GameObject parent, string name, string text = "")
        {
            Text label = Panel(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Text Localized(GameObject parent, string name, LocalizationKey key, string injectText = "")
        {
            Text label = Label(parent, name);
            // The controller goes on the label's own object and gets the Text it drives, the key
            // and the inject text.
            Add<LocalizationController>(label.gameObject, "text", label, "localizationKey", key, "injectText", injectText);
            return label;
        }

        public static T Button<T>(GameObject parent, string name, LocalizationKey? key = null) where T : Button
        {
            T button = Panel(name, parent).AddComponent<T>();
            // The Image goes on the button's own object. A child named "Label" is added only when
            // a key is given, so a button without a key has no text.
            button.gameObject.AddComponent<Image>().sprite = Blank();
            if (key.HasValue)
            {
                Localized(button.gameObject, "Label", key.Value);
            }

            return button;
        }

        public static Image Image(GameObject parent, string name)
        {
            Image image = Panel(name, parent).AddComponent<Image>();
            image.sprite = Blank();
            return image;
        }
    }
}
