// Stand-in for the rest of the Unity engine that the scripts call: PlayerPrefs, JsonUtility, Debug,
// Application, Animator, LineRenderer, materials, textures, sprites, GUI, audio and WWWForm. They keep
// what they are given; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
	// Kept for the life of the process.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key)
		{
			return values.TryGetValue(key, out object v) ? (int)v : 0;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static float GetFloat(string key)
		{
			return values.TryGetValue(key, out object v) ? (float)v : 0f;
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
		}
	}

	// Public fields by their exact names; unknown keys are skipped and missing ones keep their default.
	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Application
	{
		public static event Action quitting;

		public static void Quit()
		{
			// Only raises quitting; the process keeps running, whereas a Unity player exits.
			quitting?.Invoke();
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public int layerCount = 1;
		Dictionary<string, object> values;

		public void SetBool(string name, bool value)
		{
			Set(name, value);
		}

		public bool GetBool(string name)
		{
			return values != null && values.TryGetValue(name, out object v) && (bool)v;
		}

		public void SetFloat(string name, float value)
		{
			Set(name, value);
		}

		public float GetFloat(string name)
		{
			return values != null && values.TryGetValue(name, out object v) ? (float)v : 0f;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			Set("layer " + layerIndex, weight);
		}

		/// <summary>
		/// Any name is stored and read back, whereas Unity's Animator warns about and ignores
		/// parameters its controller lacks.
		/// </summary>
		void Set(string name, object value)
		{
			values ??= new Dictionary<string, object>();
			values[name] = value;
		}
	}

	public class LineRenderer : Component
	{
		public bool useWorldSpace = true;
		public float startWidth;
		public float endWidth;
		public Material material;
		public Color startColor;
		public Color endColor;
		Vector3[] positions = new Vector3[0];

		public int positionCount
		{
			get { return positions.Length; }
			set { Array.Resize(ref positions, value); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Always gives a named Shader, where Unity returns null for one it cannot find.
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public static class GUI
	{
		// The stand-in's own record of what was drawn in this frame.
		public static List<(Rect, Texture)> drawn = new List<(Rect, Texture)>();

		public static void DrawTexture(Rect position, Texture image)
		{
			drawn.Add((position, image));
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;

		public void Play()
		{
			// isPlaying stays true, whereas Unity clears it when the clip ends.
			isPlaying = true;
		}
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}
}
