// Stand-in for the game engine's scene loading: not the engine. The scenes are not in the
// repository, so a host puts a script on stage the way a loaded scene would hand it over: every
// public field that holds an engine or widget object gets a blank one of its own, every field
// that holds a script gets that script's one object in the scene, and only then does Awake run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Scene
	{
		/// <summary>Adds T to go with its inspector fields filled, then runs Awake.</summary>
		public static T Add<T>(GameObject go) where T : Component
		{
			return (T)Add(go, typeof(T))[0];
		}

		/// <summary>Adds the scripts side by side to go, fills their fields, then runs their Awake.</summary>
		public static Component[] Add(GameObject go, params Type[] types)
		{
			List<Component> created = types.Select(go.Attach).ToList();
			foreach (Component c in created.ToList()) Fill(c, created);
			foreach (Component each in created) Engine.Awake(each);
			return created.Take(types.Length).ToArray();
		}

		static void Fill(Component target, List<Component> created)
		{
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.GetValue(target) != null) continue;
				if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
				{
					Array one = Array.CreateInstance(f.FieldType.GetElementType(), 1);
					one.SetValue(Blank(f.FieldType.GetElementType(), f.Name, created), 0);
					f.SetValue(target, one);
				}
				else if (typeof(Object).IsAssignableFrom(f.FieldType))
					f.SetValue(target, Blank(f.FieldType, f.Name, created));
			}
		}

		static object Blank(Type type, string name, List<Component> created)
		{
			if (type == typeof(GameObject)) return new GameObject(name);
			if (type == typeof(Transform)) return new GameObject(name).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				bool script = type.Assembly != typeof(Scene).Assembly;
				Component existing = created.FirstOrDefault(type.IsInstanceOfType) ?? Engine.AllComponents(type).FirstOrDefault();
				if (script && existing != null) return existing;
				Component c = new GameObject(name).Attach(type);
				created.Add(c);
				Fill(c, created);
				return c;
			}
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(128, 128);
			if (type == typeof(Material)) return new Material((Shader)null);
			if (type.IsAbstract) return null;
			return Activator.CreateInstance(type);
		}
	}
}
