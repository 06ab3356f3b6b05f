/*
 * Reports an exception logged by Unity to a remote log service over HTTP. When the exception
 * arrives, the handler unsubscribes itself and builds a form. The form holds the product name, the
 * player's PlayFab ID when a client exists, the system language, and device, graphics, CPU and
 * memory details. It also holds the exception message, the stack trace and the app version. A
 * coroutine then posts the form.
 */
using System.Collections;
using UnityEngine;

namespace Battle_Royale
{
    public class LogRouter : BaseObj
    {
        /// <summary>
        /// Subscribing in Awake catches exceptions from the moment the component exists.
        /// </summary>
        private void Awake()
        {
            Application.logMessageReceived += OnHandleException;
        }

        private void OnHandleException(string condition, string stackTrace, LogType type)
        {
            // Only LogType.Exception is reported; errors, asserts, warnings and plain logs are
            // ignored.
            if (type != LogType.Exception)
                return;

            // Unsubscribing first means only the first exception is sent. An exception raised
            // while the form is built or sent cannot run this handler again.
            Application.logMessageReceived -= OnHandleException;

            WWWForm form = new WWWForm();
            form.AddField("_productName", Application.productName);
            // The ID field is left out when Boot has no PlayFab client yet, for example after an
            // exception during startup.
            if (Boot.PlayFabClient != null) {
                form.AddField("_playFabId", Boot.PlayFabClient.PlayFabClientId);
            }
            form.AddField("_lang", Application.systemLanguage.ToString());
            form.AddField("platform", Application.platform.ToString());
            form.AddField("deviceModel", SystemInfo.deviceModel);
            form.AddField("deviceName", SystemInfo.deviceName);
            form.AddField("deviceType", SystemInfo.deviceType.ToString());
            // Numeric SystemInfo values use the int overload of AddField; enum and bool values are
            // turned into strings first.
            form.AddField("graphicsDeviceID", SystemInfo.graphicsDeviceID);
            form.AddField("graphicsDeviceName", SystemInfo.graphicsDeviceName);
            form.AddField("graphicsDeviceType", SystemInfo.graphicsDeviceType.ToString());
            form.AddField("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
            form.AddField("graphicsDeviceVendorID", SystemInfo.graphicsDeviceVendorID);
            form.AddField("graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion);
            form.AddField("graphicsMemorySize", SystemInfo.graphicsMemorySize);
            form.AddField("graphicsMultiThreaded", SystemInfo.graphicsMultiThreaded.ToString());
            form.AddField("graphicsShaderLevel", SystemInfo.graphicsShaderLevel);
            form.AddField("maxTextureSize", SystemInfo.maxTextureSize);
            form.AddField("npotSupport", SystemInfo.npotSupport.ToString());
            form.AddField("operatingSystem", SystemInfo.operatingSystem);
            form.AddField("processorCount", SystemInfo.processorCount);
            form.AddField("processorFrequency", SystemInfo.processorFrequency);
            form.AddField("processorType", SystemInfo.processorType);
            form.AddField("supportedRenderTargetCount", SystemInfo.supportedRenderTargetCount);
            form.AddField("supports2DArrayTextures", SystemInfo.supports2DArrayTextures.ToString());
            form.AddField("supports3DTextures", SystemInfo.supports3DTextures.ToString());
            form.AddField("supportsAccelerometer", SystemInfo.supportsAccelerometer.ToString());
            form.AddField("supportsAudio", SystemInfo.supportsAudio.ToString());
            form.AddField("supportsComputeShaders", SystemInfo.supportsComputeShaders.ToString());
            form.AddField("supportsGyroscope", SystemInfo.supportsGyroscope.ToString());
            form.AddField("supportsImageEffects", SystemInfo.supportsImageEffects.ToString());
            form.AddField("supportsInstancing", SystemInfo.supportsInstancing.ToString());
            form.AddField("supportsLocationService", SystemInfo.supportsLocationService.ToString());
            form.AddField("supportsMotionVectors", SystemInfo.supportsMotionVectors.ToString());
            form.AddField("supportsRawShadowDepthSampling", SystemInfo.supportsRawShadowDepthSampling.ToString());
            form.AddField("supportsRenderToCubemap", SystemInfo.supportsRenderToCubemap.ToString());
            form.AddField("supportsShadows", SystemInfo.supportsShadows.ToString());
            form.AddField("supportsSparseTextures", SystemInfo.supportsSparseTextures.ToString());
            form.AddField("supportsVibration", SystemInfo.supportsVibration.ToString());
            form.AddField("systemMemorySize", SystemInfo.systemMemorySize);
            form.AddField("_condition", condition);
            form.AddField("_stackTrace", stackTrace);
            form.AddField("_version", Application.version);
            form.AddField("isLive", "true");
            // The token and tag become path segments of the endpoint URL built in Send.
            StartCoroutine(Send(form, "YOUR_LOGGLY_TOKEN", "BattleRoyaleFPSShooter"));
        }

        /// <summary>
        /// Passing a form makes WWW send a POST with the fields as the body.
        /// </summary>
        IEnumerator Send(WWWForm form, string hash, string tag)
        {
            using (WWW www = new WWW("http://logs-01.loggly.com/bulk/" + hash + "/tag/" + tag + "/", form)) {
                // Yielding the WWW waits until the request completes, and the using block then
                // disposes it.
                yield return www;
            }
        }
    }
}
