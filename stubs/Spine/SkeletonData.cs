// Stand-in for Spine.SkeletonData (Spine runtime): bones, skins, events and animations read from a skeleton's JSON text (durations and events only; no poses).
using System.Collections.Generic;
using System.Text.Json;

namespace Spine
{
	public class SkeletonData
	{
		internal readonly List<BoneData> bones = new List<BoneData>();
		internal readonly List<Skin> skins = new List<Skin>();
		readonly List<Animation> animations = new List<Animation>();

		/// <summary>
		/// A null name gives null here, as in FindSkin, where Spine throws ArgumentNullException.
		/// </summary>
		public Animation FindAnimation(string animationName)
		{
			for (int i = 0; i < animations.Count; i++)
				if (animations[i].Name == animationName) return animations[i];
			return null;
		}

		public Skin FindSkin(string skinName)
		{
			for (int i = 0; i < skins.Count; i++)
				if (skins[i].Name == skinName) return skins[i];
			return null;
		}

		// Empty or unreadable text gives a skeleton with no bones, skins or animations.
		internal static SkeletonData ReadJson(string json)
		{
			SkeletonData data = new SkeletonData();
			if (string.IsNullOrEmpty(json)) return data;
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json); }
			catch (JsonException) { return data; }
			using (doc)
			{
				JsonElement root = doc.RootElement;
				if (root.ValueKind != JsonValueKind.Object) return data;
				JsonElement e;
				if (root.TryGetProperty("bones", out e) && e.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement b in e.EnumerateArray())
					{
						BoneData parent = null;
						string parentName = Str(b, "parent", null);
						// A parent name that is not found makes a root bone here, while Spine's
						// SkeletonJson throws for a missing parent bone.
						if (parentName != null) parent = data.bones.Find(x => x.name == parentName);
						data.bones.Add(new BoneData(Str(b, "name", ""), parent, Num(b, "x", 0), Num(b, "y", 0),
							Num(b, "rotation", 0), Num(b, "scaleX", 1), Num(b, "scaleY", 1)));
					}
				}
				if (root.TryGetProperty("skins", out e))
				{
					if (e.ValueKind == JsonValueKind.Object)
						foreach (JsonProperty s in e.EnumerateObject()) data.skins.Add(new Skin(s.Name));
					else if (e.ValueKind == JsonValueKind.Array)
						foreach (JsonElement s in e.EnumerateArray()) data.skins.Add(new Skin(Str(s, "name", "")));
				}
				Dictionary<string, JsonElement> eventDefaults = new Dictionary<string, JsonElement>();
				Dictionary<string, EventData> eventData = new Dictionary<string, EventData>();
				if (root.TryGetProperty("events", out e) && e.ValueKind == JsonValueKind.Object)
				{
					foreach (JsonProperty ev in e.EnumerateObject())
					{
						eventDefaults[ev.Name] = ev.Value;
						eventData[ev.Name] = new EventData(ev.Name);
					}
				}
				if (root.TryGetProperty("animations", out e) && e.ValueKind == JsonValueKind.Object)
				{
					foreach (JsonProperty a in e.EnumerateObject())
					{
						List<Event> events = new List<Event>();
						JsonElement timeline;
						if (a.Value.ValueKind == JsonValueKind.Object && a.Value.TryGetProperty("events", out timeline) && timeline.ValueKind == JsonValueKind.Array)
						{
							foreach (JsonElement key in timeline.EnumerateArray())
							{
								string name = Str(key, "name", "");
								EventData ed;
								// An event key naming an undefined event is skipped here; Spine's
								// SkeletonJson throws for it.
								if (!eventData.TryGetValue(name, out ed)) continue;
								JsonElement def = eventDefaults[name];
								events.Add(new Event(ed, Num(key, "time", 0),
									(int)Num(key, "int", Num(def, "int", 0)),
									Str(key, "string", Str(def, "string", null))));
							}
							events.Sort((x, y) => x.Time.CompareTo(y.Time));
						}
						data.animations.Add(new Animation(a.Name, MaxTime(a.Value), events));
					}
				}
			}
			return data;
		}

		// An animation lasts until its last key.
		static float MaxTime(JsonElement e)
		{
			float max = 0;
			if (e.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty p in e.EnumerateObject())
				{
					if (p.Name == "time" && p.Value.ValueKind == JsonValueKind.Number)
					{
						float t = p.Value.GetSingle();
						if (t > max) max = t;
					}
					else
					{
						float t = MaxTime(p.Value);
						if (t > max) max = t;
					}
				}
			}
			else if (e.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement item in e.EnumerateArray())
				{
					float t = MaxTime(item);
					if (t > max) max = t;
				}
			}
			return max;
		}

		static string Str(JsonElement e, string name, string defaultValue)
		{
			JsonElement v;
			if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String) return v.GetString();
			return defaultValue;
		}

		static float Num(JsonElement e, string name, float defaultValue)
		{
			JsonElement v;
			if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Number) return v.GetSingle();
			return defaultValue;
		}
	}
}
