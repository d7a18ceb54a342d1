// Stand-in only: does the engine player's part. It holds the scene builders a host registers, loads
// scenes, runs frames (60 a second of simulated time) and calls the scripts' messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame lasts exactly 1/60 s of simulated time, unlike Unity, whose frame time
		/// follows the real clock.
		/// </summary>
		public const float FrameTime = 1f / 60;

		// Scene name → the code that builds its objects.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		public static bool QuitRequested { get; internal set; }

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static HashSet<GameObject> kept = new HashSet<GameObject>();
		static List<Object> toDestroy = new List<Object>();
		internal static List<AsyncOperation> pendingAsync = new List<AsyncOperation>();
		static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int deferring;
		static float fixedTime;
		static string pendingLevel;
		internal static bool inFixedStep;
		internal static int frame;

		// Empties the world and the engine's own state, for a fresh start.
		public static void Reset(int seed)
		{
			roots.Clear();
			components.Clear();
			coroutines.Clear();
			invokes.Clear();
			kept.Clear();
			toDestroy.Clear();
			pendingAwake.Clear();
			pendingAsync.Clear();
			deferring = 0;
			fixedTime = 0;
			frame = 0;
			pendingLevel = null;
			QuitRequested = false;
			Random.InitState(seed);
			Time.Reset();
			Input.Reset();
			GL.lines.Clear();
			PlayerPrefs.DeleteAll();
			Screen.SetResolution(1024, 576, false);
			Application.loadedLevelName = null;
		}

		public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

		public static void LoadLevel(string name)
		{
			Action build;
			if (!Scenes.TryGetValue(name, out build)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject root in roots.ToArray()) {
				if (!kept.Contains(root)) {
					DestroyNow(root);
				}
			}
			Application.loadedLevelName = name;
			deferring++;
			build();
			EndDeferring();
		}

		internal static void RequestLoad(string name)
		{
			pendingLevel = name;
		}

		public static void Run(float seconds)
		{
			for (int i = Mathf.CeilToInt(seconds / FrameTime - 0.001f); i > 0 && !QuitRequested; i--) {
				Step();
			}
		}

		public static void Step()
		{
			frame++;
			Time.Advance(FrameTime);
			RunStarts();

			fixedTime += Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime - 1e-6f) {
				fixedTime -= Time.fixedDeltaTime;
				inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Resume(c => c.wait is WaitForFixedUpdate);
				inFixedStep = false;
			}

			Broadcast("Update");
			foreach (Invocation i in invokes.ToArray()) {
				i.done = i.done || i.owner.destroyed;
				if (!i.done && Time.time >= i.next) {
					i.next += i.rate;
					Call(i.owner, i.name, null);
				}
			}
			invokes.RemoveAll(i => i.done);
			Resume(Ready);

			GL.lines.Clear();
			foreach (Component c in components.ToArray()) {
				if (c is Camera && ((Camera)c).enabled && c.gameObject.activeInHierarchy) {
					foreach (MonoBehaviour b in c.GetComponents<MonoBehaviour>()) {
						if (b.enabled && b.started) {
							Call(b, "OnPostRender", null);
						}
					}
				}
			}
			Resume(c => c.wait is WaitForEndOfFrame);

			foreach (Object o in toDestroy.ToArray()) {
				DestroyNow(o);
			}
			toDestroy.Clear();
			coroutines.RemoveAll(c => c.done);
			Input.EndFrame();
			foreach (AsyncOperation operation in pendingAsync.ToArray()) {
				if (operation.allowSceneActivation) {
					pendingAsync.Remove(operation);
					operation.isDone = true;
					pendingLevel = operation.level;
				}
			}
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevel(level);
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForSeconds) {
				return Time.time >= c.until;
			}
			if (c.wait is WWW) {
				return ((WWW)c.wait).isDone;
			}
			if (c.wait is AsyncOperation) {
				return ((AsyncOperation)c.wait).isDone;
			}
			return !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame) && frame > c.frame;
		}

		static void RunStarts()
		{
			bool any = true;
			while (any) {
				any = false;
				foreach (Component c in components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.started && b.awoken && Runs(b)) {
						b.started = true;
						any = true;
						Call(b, "Start", null);
					}
				}
			}
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void Broadcast(string message)
		{
			foreach (Component c in components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.started && Runs(b)) {
					Call(b, message, null);
				}
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, Type returning)
		{
			string key = type.FullName + "." + name + "/" + returning;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found)) {
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length <= 1 && (returning == null || m.ReturnType == returning)) {
							found = m;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}

		// Calls a message on a behaviour if it has it; an exception is printed and the frame goes on.
		internal static bool Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name, null);
			if (m == null) {
				return false;
			}
			try {
				object result = m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { arg } : new object[0]);
				if (result is IEnumerator) {
					StartCoroutine(b, (IEnumerator)result, name);
				}
			} catch (Exception e) {
				Debug.LogError(b.GetType().Name + "." + name + ": " + (e.InnerException ?? e));
			}
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			try {
				if (!c.routine.MoveNext()) {
					c.done = true;
					return;
				}
			} catch (Exception e) {
				c.done = true;
				Debug.LogError(c.owner.GetType().Name + " coroutine " + c.name + ": " + e);
				return;
			}
			c.wait = c.routine.Current;
			c.frame = frame;
			if (c.wait is WaitForSeconds) {
				c.until = Time.time + ((WaitForSeconds)c.wait).seconds;
			}
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.done && c.owner.destroyed) {
					c.done = true;
				}
				if (!c.done && ready(c)) {
					Advance(c);
				}
			}
		}

		internal static void Added(Component c)
		{
			components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				pendingAwake.Add(b);
				if (deferring == 0) {
					EndDeferring();
				}
			}
		}

		static void EndDeferring()
		{
			if (deferring > 0 && --deferring > 0) {
				return;
			}
			MonoBehaviour[] waiting = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (MonoBehaviour b in waiting) {
				if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) {
					b.awoken = true;
					Call(b, "Awake", null);
				}
			}
		}

		// Activation wakes what slept; deactivation stops the coroutines beneath.
		internal static void Activated(GameObject go, bool active)
		{
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>()) {
				if (active && !b.awoken) {
					pendingAwake.Add(b);
				}
				if (!active) {
					foreach (Coroutine c in coroutines) {
						if (c.owner == b) {
							c.done = true;
						}
					}
				}
			}
			if (active && deferring == 0) {
				EndDeferring();
			}
		}

		internal static GameObject Find(string name)
		{
			foreach (GameObject root in roots.ToArray()) {
				GameObject found = Find(root, name);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		static GameObject Find(GameObject go, string name)
		{
			if (!go.activeSelf) {
				return null;
			}
			if (go.name == name) {
				return go;
			}
			foreach (Transform child in go.transform.children) {
				GameObject found = Find(child.gameObject, name);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		internal static void Destroy(Object obj)
		{
			if ((object)obj != null) {
				toDestroy.Add(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			// A component passed to Destroy is left in place in this stub, unlike Unity, which
			// removes that component.
			if (go == null || go.destroyed) {
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				DestroyNow(child.gameObject);
			}
			// No OnDestroy message is sent to the destroyed behaviours in this stub, unlike Unity.
			go.destroyed = true;
			foreach (Component c in go.components) {
				c.destroyed = true;
				components.Remove(c);
			}
			if (go.transform.parent != null) {
				go.transform.parent.children.Remove(go.transform);
			} else {
				roots.Remove(go);
			}
			kept.Remove(go);
		}

		internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Copy(original);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		// Copies the object with its children and components; fields that point inside the copied
		// tree are pointed at the copies.
		internal static GameObject Copy(GameObject original)
		{
			deferring++;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			// The copy is always active in this stub, unlike Unity, where instantiating an
			// inactive object gives an inactive copy; this is what lets prefabs kept under an
			// inactive root come to life.
			copy.active = true;
			copy.transform.position = original.transform.position;
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			EndDeferring();
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.transform.parent = parent;
			copy.active = original.active;
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components) {
				if (!(c is Transform)) {
					map[c] = copy.AddComponent(c.GetType());
				}
			}
			foreach (Transform child in original.transform.children) {
				CopyTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) {
				// Every field is copied, private ones included, in this stub, unlike Unity, which
				// copies only serialized fields.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object target;
			if (value is Object && map.TryGetValue((Object)value, out target)) {
				return target;
			}
			IList list = value as IList;
			if (list != null && list.GetType().IsGenericType || value is Object[]) {
				IList copy = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType(), list);
				for (int i = 0; i < copy.Count; i++) {
					copy[i] = Remap(copy[i], map);
				}
				return copy;
			}
			return value;
		}
	}
}
