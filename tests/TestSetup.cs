using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A clean start for each test, as a fresh app start would give, and short ways to reach the
/// game's inner state.
/// </summary>
public static class T {
	static readonly BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	static readonly List<(FieldInfo, object)> initial = new List<(FieldInfo, object)>();

	/// <summary>
	/// The game's statics as the app starts, taken before any test runs. (Re-running a type
	/// initializer through reflection does nothing on .NET once the type is initialized.)
	/// </summary>
	[ModuleInitializer]
	internal static void TakeInitialStatics() {
		foreach (Type type in typeof(Swing).Assembly.GetTypes()) {
			if (type.ContainsGenericParameters) continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsLiteral && !f.IsInitOnly) initial.Add((f, Copy(f.GetValue(null))));
			}
		}
	}

	// Lists and arrays are copied, so the kept values stay as they were.
	static object Copy(object v) {
		if (v is Array a) return a.Clone();
		if (v is IList && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), v);
		return v;
	}

	/// <summary>
	/// Fresh prefs file (unless kept, for a second app run), game statics back to their initial
	/// values, clean engine, host registered and the boot scene run into the main menu.
	/// </summary>
	public static void Start(bool keepPrefs = false) {
		if (!keepPrefs) {
			if (Engine.PrefsPath.StartsWith(Path.GetTempPath())) File.Delete(Engine.PrefsPath);
			Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "t1-" + Guid.NewGuid().ToString("N") + ".prefs");
		}
		foreach ((FieldInfo f, object v) in initial) f.SetValue(null, Copy(v));
		Screen.width = 1024;
		Screen.height = 768;
		GameHost.Start();
	}

	/// <summary>
	/// Runs the main menu until its intro is over and its input works (the first read of
	/// ChamInput starts it, a quarter second late).
	/// </summary>
	public static void IntroOver() {
		for (int i = 0; i < 900 && MainMenu.introShowing; i++) GameHost.Step();
		GameHost.Wait(0.5f);
	}

	/// <summary>
	/// Plays a level in the level scene, as a level button starts it, and runs until it is loaded
	/// and input works.
	/// </summary>
	public static LevelLoader Level(int theme, int level) {
		Start();
		SetStatic(typeof(LevelLoader), "currentTheme", theme);
		SetStatic(typeof(LevelLoader), "currentLevel", level);
		Engine.LoadLevel("level");
		LevelLoader loader = UnityEngine.Object.FindObjectOfType(typeof(LevelLoader)) as LevelLoader;
		for (int i = 0; i < 120 && !loader.doneLoading; i++) GameHost.Step();
		GameHost.Wait(0.5f);
		return loader;
	}

	public static TC Find<TC>() where TC : UnityEngine.Object {
		return UnityEngine.Object.FindObjectOfType(typeof(TC)) as TC;
	}

	public static object Get(object target, string name) {
		Type type = target as Type ?? target.GetType();
		object obj = target is Type ? null : target;
		for (; type != null; type = type.BaseType) {
			FieldInfo f = type.GetField(name, all | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(obj);
			PropertyInfo p = type.GetProperty(name, all | BindingFlags.DeclaredOnly);
			if (p != null) return p.GetValue(obj);
		}
		throw new MissingMemberException(name);
	}

	public static TV Get<TV>(object target, string name) { return (TV)Get(target, name); }

	public static void Set(object target, string name, object value) {
		for (Type type = target.GetType(); type != null; type = type.BaseType) {
			FieldInfo f = type.GetField(name, all | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingMemberException(name);
	}

	public static void SetStatic(Type type, string name, object value) { type.GetField(name, all).SetValue(null, value); }

	public static object Call(object target, string name, params object[] args) {
		Type type = target as Type ?? target.GetType();
		foreach (MethodInfo m in type.GetMethods(all)) {
			if (m.Name == name && m.GetParameters().Length == args.Length) {
				try { return m.Invoke(target is Type ? null : target, args); }
				catch (TargetInvocationException e) { throw e.InnerException; }
			}
		}
		throw new MissingMethodException(name);
	}

	/// <summary>
	/// Lines the engine logged as exceptions (Unity logs a script's exception and goes on).
	/// </summary>
	public static string Errors() {
		return string.Join("\n", Engine.Output.FindAll(l => l.Contains("Exception: ")));
	}
}
