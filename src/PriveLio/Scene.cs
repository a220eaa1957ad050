using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

namespace PriveLio
{
	/// <summary>
	/// Scenes and popups are root objects named after them, each with its IGameScene or IPopupWnd.
	/// One scene is current; open popups stack above it.
	/// </summary>
	public static class Scene
	{
		// The state lives on a behaviour made on first use, which also watches the back key.
		class State : MonoBehaviour
		{
			public string current;
			public readonly List<string> popups = new List<string>();
			public bool locked;
			public bool escapeEnabled;

			void Update()
			{
				if (escapeEnabled && !locked && Input.GetKeyDown(KeyCode.Escape))
				{
					var top = popups.Count > 0 ? popups[popups.Count - 1] : current;
					var root = Find(top);
					if (root != null)
						root.SendMessage("OnEscape", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		static State state;

		static State S
		{
			get
			{
				if (state == null)
					state = new GameObject("Scene").AddComponent<State>();
				return state;
			}
		}

		public static bool EnableAndroidEscapeEvent
		{
			get { return S.escapeEnabled; }
			set { S.escapeEnabled = value; }
		}

		public static void ChangeTo(string name, object param)
		{
			var s = S;
			var leaving = Find(s.current);
			if (leaving != null)
			{
				leaving.GetComponent<IGameScene>().OnLeaveScene();
				leaving.SetActive(false);
				Context.AdManager.OnZone(s.current, false);
			}

			var root = Find(name);
			Debugger.Assert(root != null, "Scene.ChangeTo unknown scene " + name);
			if (root == null)
				return;
			s.current = name;
			root.SetActive(true);
			root.GetComponent<IGameScene>().OnEnterScene(param);
			Context.AdManager.OnZone(name, true);
		}

		public static void OpenPopup(string name, object param)
		{
			var root = Find(name);
			Debugger.Assert(root != null, "Scene.OpenPopup unknown popup " + name);
			if (root == null)
				return;
			S.popups.Remove(name);
			S.popups.Add(name);
			root.SetActive(true);
			root.GetComponent<IPopupWnd>().OnEnterPopup(param);
		}

		public static void ClosePopup(string name)
		{
			var root = Find(name);
			if (root == null || !S.popups.Remove(name))
				return;
			root.GetComponent<IPopupWnd>().OnLeavePopup();
			root.SetActive(false);
		}

		// While locked, the back key is ignored.
		public static void Lock()
		{
			S.locked = true;
		}

		public static void Unlock()
		{
			S.locked = false;
		}

		static GameObject Find(string name)
		{
			if (name == null)
				return null;
			foreach (var go in Resources.FindObjectsOfTypeAll<GameObject>())
			{
				if (go.name == name && go.transform.parent == null)
					return go;
			}
			return null;
		}
	}
}
