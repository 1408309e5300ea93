// Stand-in for UnityEngine.Application (Unity 4.x API): levels, URLs (logged) and quitting.
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string loadedLevelName { get { return Engine.LoadedLevel; } }

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		/// <summary>
		/// Only logs the URL here, where Unity would open it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void Quit() { Debug.Log("Application.Quit"); Engine.Quit(); }
	}
}
