// Stand-in for the Unity engine: Application, Screen, SystemInfo, Input (no input) and their enums; a desktop machine.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

		public static string persistentDataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static RuntimePlatform platform =>
			OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// Fixed, rather than taken from player settings as in Unity; productName and identifier
		/// below are fixed the same way.
		/// </summary>
		public static string version => "1.0";
		public static string productName => "Battle Royale";
		public static string identifier => "com.battleroyale.game";
		/// <summary>
		/// Always English, whatever the machine's language, unlike Unity, which reports the
		/// operating system's setting.
		/// </summary>
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;

		internal static void Clear() { logMessageReceived = null; targetFrameRate = -1; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static Resolution currentResolution => new Resolution { width = 1280, height = 720 };
		/// <summary>
		/// The fullscreen argument is ignored and currentResolution stays 1280x720 after a call,
		/// while Unity also switches the window mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
		internal static void Clear() { width = 1280; height = 720; sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public enum DeviceType { Desktop }
	public enum NPOTSupport { Full }

	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		public static string deviceName => "stand-in";
		public static DeviceType deviceType => DeviceType.Desktop;
		public static int graphicsDeviceID => 0;
		public static string graphicsDeviceName => "Null Device";
		public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
		public static string graphicsDeviceVendor => "";
		public static int graphicsDeviceVendorID => 0;
		public static string graphicsDeviceVersion => "NULL 1.0";
		public static int graphicsMemorySize => 1024;
		public static bool graphicsMultiThreaded => false;
		public static int graphicsShaderLevel => 50;
		public static int maxTextureSize => 8192;
		public static NPOTSupport npotSupport => NPOTSupport.Full;
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static int processorCount => Environment.ProcessorCount;
		public static int processorFrequency => 2000;
		public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
		public static int supportedRenderTargetCount => 8;
		public static bool supports2DArrayTextures => true;
		public static bool supports3DTextures => true;
		public static bool supportsAccelerometer => false;
		public static bool supportsAudio => true;
		public static bool supportsComputeShaders => true;
		public static bool supportsGyroscope => false;
		public static bool supportsImageEffects => true;
		public static bool supportsInstancing => true;
		public static bool supportsLocationService => false;
		public static bool supportsMotionVectors => true;
		public static bool supportsRawShadowDepthSampling => true;
		public static bool supportsRenderToCubemap => true;
		public static bool supportsShadows => true;
		public static bool supportsSparseTextures => false;
		public static bool supportsVibration => false;
		public static int systemMemorySize => 8192;
	}

	public enum KeyCode { Escape = 27, A = 97, D = 100, I = 105, O = 111, S = 115, T = 116, U = 117, W = 119 }

	public static class Input
	{
		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetKeyUp(KeyCode key) => false;
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType { Null = 4 }
}

namespace UnityEngine
{
	public enum TouchScreenKeyboardType { Default }

	// No touch-screen keyboard on a desktop: one opens and is never done.
	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool done => false;
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) => new TouchScreenKeyboard { text = text };
	}
}
