// Stand-in for the Unity engine, its renderer and the device (Unity itself is not rebuilt): only
// the members that the game's scripts call. Adding a component calls its Awake and destroying a
// GameObject calls its components' OnDestroy, as the engine does. The renderer draws no scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                foreach (Component component in gameObject.components)
                    component.SendMessage("OnDestroy");
        }

        // There are no scene loads here, so every object survives them already.
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        internal void SendMessage(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class MonoBehaviour : Component { }

    public class GameObject : Object
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) { this.name = name; }

        public Camera camera => GetComponent<Camera>();

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            component.SendMessage("Awake");
            return component;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    /// <summary>The device's settings: Wi-Fi, and the current folder for the app's files.</summary>
    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath = Directory.GetCurrentDirectory();
    }

    /// <summary>The device's screen, a phone's in portrait by default.</summary>
    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Loads text assets from the Resources folder copied beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt"))) as T;
        }
    }

    public struct Vector3 { public float x, y, z; }

    public struct Matrix4x4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum TextureFormat { ARGB32 }
    public enum RenderTextureFormat { ARGB32 }
    public enum CameraClearFlags { Color, Depth }

    /// <summary>A texture's pixels, four bytes each (red, green, blue, alpha), row by row.</summary>
    public class Texture2D : Object
    {
        public readonly int width, height;
        internal readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>Copies a block of the active render texture's pixels to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture2D from = RenderTexture.active.texture;
            for (int row = 0; row < (int)source.height; row++)
                Array.Copy(from.pixels, (((int)source.y + row) * from.width + (int)source.x) * 4,
                    pixels, ((destY + row) * width + destX) * 4, (int)source.width * 4);
        }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        internal readonly Texture2D texture;

        RenderTexture(int width, int height) { texture = new Texture2D(width, height, TextureFormat.ARGB32, false); }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height);
        }

        public static void ReleaseTemporary(RenderTexture temporary) { }

        public override string ToString() => texture.width + "x" + texture.height;
    }

    public class Camera : Component
    {
        /// <summary>The scene's main camera, set when the scene is built.</summary>
        public static Camera mainCamera;
        public RenderTexture targetTexture;
        public CameraClearFlags clearFlags;

        /// <summary>Draws no scene: it only says which camera draws into which texture.</summary>
        public void Render()
        {
            Debug.Log("Render: " + gameObject.name + " into " + (targetTexture?.ToString() ?? "the screen") + ", clear " + clearFlags);
        }
    }
}
