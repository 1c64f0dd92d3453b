// Stand-in for Unity's assets and asset loading (Resources, TextAsset, Sprite, Texture2D, Material,
// AudioClip, AudioSource, Canvas, CanvasGroup, renderers, JsonUtility). Not Unity: nothing is drawn
// or played. Resources.Load reads tables from Resources/<path>.json beside the program, gives a blank
// placeholder for art and sound, and builds a prefab for a GameObject from its view (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The texture, rect, pivot and scale are dropped and an empty sprite is returned; in Unity
        /// the sprite shows that part of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite();
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Copies nothing in this stub; Unity reads the screen's pixels into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Does nothing in this stub; Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>A blank (black) PNG of the texture's size.</summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (var y = 0; y < height; y++) zlib.Write(new byte[1 + width * 3]);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            WriteInt(png, data.Length);
            var body = type.Select(c => (byte)c).Concat(data).ToArray();
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(png, (int)~crc);
        }

        private static void WriteInt(Stream stream, int value)
        {
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// No sound plays, and once set, isPlaying stays true here, unlike Unity, where it turns
        /// false when a non-looping clip ends; with no clip, Play only clears it.
        /// </summary>
        public void Play() => isPlaying = clip != null;
    }

    public class Camera : Behaviour
    {
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Only subtracts the rect's summed position, ignoring camera, scale and pivot, and always
        /// returns true; Unity maps the point through the camera and returns false when it misses
        /// the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var origin = rect.position;
            localPoint = new Vector2(screenPoint.x - origin.x, screenPoint.y - origin.y);
            return true;
        }
    }

    /// <summary>Unity's JSON: public and [SerializeField] fields, no properties.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } }
        };

        private static void SerializedFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (var field in Cloner.SerializedFields(info.Type))
            {
                var property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                property.Get = field.GetValue;
                property.Set = field.SetValue;
                info.Properties.Add(property);
            }
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            var key = typeof(T).Name + ":" + path;
            if (loaded.TryGetValue(key, out var asset)) return (T)asset;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Only a missing table gives null here; a missing prefab is still built and missing
            // art or sound is made blank, whereas Unity's Resources.Load gives null for any path
            // with no asset.
            if (typeof(T) == typeof(TextAsset))
                asset = File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
            else if (typeof(T) == typeof(GameObject))
                asset = Views.Build(Path.GetFileName(path), File.Exists(file) ? File.ReadAllText(file) : null);
            else
                asset = Views.BlankAsset(typeof(T), path);
            if (asset != null) loaded[key] = asset;
            return (T)asset;
        }
    }

    /// <summary>
    /// Builds the plainest prefab for a panel: a GameObject with a CanvasGroup and the component named
    /// after the panel. Each null serialized object field of a component made here is filled: by the
    /// view where it names the field (a child path, a list of child paths, or a count of blank
    /// assets), else by a blank child named after the field, a blank asset or an empty list. A view key
    /// holding a '/' is a child path to make, mapped to the names of the components it carries. The
    /// view's "hidden" key lists the child paths that start inactive.
    /// </summary>
    internal static class Views
    {
        internal static GameObject Build(string name, string viewJson)
        {
            var root = new GameObject(name, true);
            root.AddComponent<CanvasGroup>();
            var view = viewJson == null ? default : JsonDocument.Parse(viewJson).RootElement;
            if (viewJson != null)
            {
                foreach (var entry in view.EnumerateObject().Where(e => e.Name.Contains('/')))
                {
                    var child = root.transform.Find(entry.Name);
                    foreach (var componentName in entry.Value.EnumerateArray())
                        Attach(child, FindType(componentName.GetString()));
                }
            }
            var type = FindType(name);
            if (type != null) Fill(root.AddComponent(type), view);
            if (viewJson != null && view.TryGetProperty("hidden", out var hidden))
                foreach (var path in hidden.EnumerateArray()) root.transform.Find(path.GetString()).gameObject.SetActive(false);
            return root;
        }

        internal static Object BlankAsset(Type type, string name)
        {
            var asset = type == typeof(GameObject) ? new GameObject(name, true) : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        private static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }

        private static IEnumerable<Type> Types(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static Component Attach(Transform target, Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return target;
            var found = target.gameObject.components.FirstOrDefault(type.IsInstanceOfType);
            if (found != null) return found;
            var added = target.gameObject.AddComponent(type);
            Fill(added, default);
            return added;
        }

        private static object Reference(Transform owner, string path, Type type)
        {
            var target = owner.Find(path);
            return type == typeof(GameObject) ? target.gameObject : (object)Attach(target, type);
        }

        private static void Fill(Component component, JsonElement view)
        {
            foreach (var field in Cloner.SerializedFields(component.GetType()))
            {
                var type = field.FieldType;
                if (field.GetValue(component) != null || type == typeof(string)) continue;
                var element = type.IsGenericType ? type.GetGenericArguments()[0] : type;
                var isObject = typeof(Object).IsAssignableFrom(element);
                var inScene = element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element);
                if (view.ValueKind == JsonValueKind.Object && view.TryGetProperty(field.Name, out var named))
                {
                    if (named.ValueKind == JsonValueKind.String)
                    {
                        field.SetValue(component, Reference(component.transform, named.GetString(), type));
                        continue;
                    }
                    var list = (IList)Activator.CreateInstance(type);
                    if (named.ValueKind == JsonValueKind.Array)
                        foreach (var path in named.EnumerateArray()) list.Add(Reference(component.transform, path.GetString(), element));
                    else
                        for (var i = 0; i < named.GetInt32(); i++)
                            list.Add(isObject ? BlankAsset(element, field.Name + i) : Activator.CreateInstance(element));
                    field.SetValue(component, list);
                }
                else if (type.IsGenericType && typeof(IList).IsAssignableFrom(type))
                    field.SetValue(component, Activator.CreateInstance(type));
                else if (inScene)
                    field.SetValue(component, Reference(component.transform, field.Name, type));
                else if (isObject)
                    field.SetValue(component, BlankAsset(type, field.Name));
            }
        }
    }
}
