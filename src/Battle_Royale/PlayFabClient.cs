using System;
using System.Collections;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

namespace Battle_Royale
{
    public class PlayFabClient : BaseObj
    {
        private string playFabClientId;
        private DateTime _playFabClientRegistrationDate;
        private bool loggined;
        private bool cloudSave = false;
        private string android_id;
        private string ios_id;
        public string pushToken = null;

        private bool saveProc = false;
        private Coroutine saveProcCoroutine = null;

        public string PlayFabClientId => playFabClientId;
        public DateTime PlayFabClientRegistrationDate { get { return _playFabClientRegistrationDate; } }
        public bool IsLoggined { get { return loggined; } }
        public bool IsCloudSave => cloudSave;

        protected override void OnSpawn() {
            LoginPlayFab();
        }

        public void LoginPlayFab()
        {
            PlayFabSettings.TitleId = "YOUR_TITLE_ID";
            GetDeviceId();

            var request = new LoginWithAndroidDeviceIDRequest {
                AndroidDeviceId = android_id,
                CreateAccount = true,
                InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
                {
                    GetUserAccountInfo = true
                }
            };
            PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginSuccess, OnLoginFailure);
        }

        void RegisterForPush()
        {
            if (string.IsNullOrEmpty(pushToken) || string.IsNullOrEmpty(playFabClientId))
                return;
            AndroidDevicePushNotificationRegistrationRequest request = new AndroidDevicePushNotificationRegistrationRequest {
                DeviceToken = pushToken,
                SendPushNotificationConfirmation = true,
                ConfirmationMessage = "Push notifications registered successfully"
            };

            PlayFabClientAPI.AndroidDevicePushNotificationRegistration(request, OnPfAndroidReg, OnPfFail);
        }

        void OnPfAndroidReg(AndroidDevicePushNotificationRegistrationResult result)
        {
            Debug.Log("PlayFab: Push Registration Successful");
        }

        void OnPfFail(PlayFabError error)
        {
            Debug.Log("PlayFab: api error: " + error.GenerateErrorReport());
        }

        public bool GetDeviceId(bool silent = false)
        {
            using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                var context = player.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getContentResolver");
                using (var secure = new AndroidJavaClass("android.provider.Settings$Secure")) {
                    android_id = secure.CallStatic<string>("getString", context, "android_id");
                }
            }

            return true;
        }

        private void OnLoginSuccess(LoginResult result)
        {
            Debug.Log("PlayFab connect");
            Debug.Log(string.Format("account was created: {0}", result.InfoResultPayload?.AccountInfo?.Created));
            playFabClientId = result.PlayFabId;
            _playFabClientRegistrationDate = result.InfoResultPayload?.AccountInfo?.Created ?? DateTime.Now;

            loggined = true;

            RegisterForPush();
            GetUserData();
            CheckVersion();
        }

        private void OnLoginFailure(PlayFabError error)
        {
            Boot.Get<UIMain>().SetLoad(false);
            Boot.Game.FailConnection();
            Debug.LogWarning("PlayFab not connect");

            Debug.LogError("Here's some debug information:");
            if (error != null) {
                Debug.LogError(error.GenerateErrorReport());
            }
        }

        public void SetNick(string nick, string beforeProfileNick = "")
        {
            if (!loggined)
                return;

            var request = new UpdateUserTitleDisplayNameRequest { DisplayName = nick };
            PlayFabClientAPI.UpdateUserTitleDisplayName(request, (result) => {
                Debug.Log("Successfully change name");
                Boot.Data.Profile.SaveRequest();
            }, (error) => {
                Debug.Log("Got error setting user data " + error);
                if (string.IsNullOrEmpty(beforeProfileNick))
                    Boot.Data.Profile.nick = "UNNAMED";
                else
                    Boot.Data.Profile.nick = beforeProfileNick;
                Boot.Get<UIMain>().NameNotAvalible();
            });
        }

        //versionKey : version_android / version_ios
        public void CheckVersion()
        {
            if (!loggined)
                return;

            string versionKey = "version";
#if PLATFORM_ANDROID
      versionKey = "version_android";
#else
      versionKey = "version_ios";
#endif
            PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result => {
                if (result.Data == null || !result.Data.ContainsKey(versionKey)) {
                    Boot.Game.StartGame();
                    Debug.Log("No version");
                } else {
                    if (IsVersionAllowed(result.Data[versionKey])) {
                        Boot.Game.StartGame();
                    } else {
                        Boot.Game.OldVersion();
                    }
                    Debug.Log("Min version : " + result.Data[versionKey] + " " + versionKey + " " + Application.version);
                    return;
                }
            }, error => {
                Boot.Game.StartGame();
                Debug.Log("Got error getting titleData:");
                Debug.Log(error.GenerateErrorReport());
            });
        }

        /// Return true if currentVersion is greater or equal to minAllowed
        public static bool IsVersionAllowed(string minAllowed)
        {
            var cVersion = new Version(Application.version);
            var mAllowed = new Version(minAllowed);
            var currentVersion = cVersion.Major * 1000000 + cVersion.Minor;
            var minAllowedVersion = mAllowed.Major * 1000000 + mAllowed.Minor;
            return currentVersion >= minAllowedVersion;
        }

        public void SetUserData(Profile Profile)
        {
            if (!loggined)
                return;

            var request = new UpdateUserDataRequest {
                Data = new System.Collections.Generic.Dictionary<string, string> { { "Profile", Boot.Data.Profile.ToJson() } }
            };
            PlayFabClientAPI.UpdateUserData(request, (result) => {
                saveProc = false;
            }, (error) => {
                Debug.LogError(error.ErrorMessage);
                if (saveProcCoroutine == null)
                    saveProcCoroutine = StartCoroutine(Save());
            });
        }

        public void GetUserData()
        {
            if (!loggined)
                return;

            Debug.Log("GetUserData");
            var request = new GetUserDataRequest();
            request.Keys = new System.Collections.Generic.List<string> { "Profile" };
            PlayFabClientAPI.GetUserData(request, (result) => {
                Debug.Log("Got user data:");
                if (result.Data == null || result.Data.Count == 0) {
                    GetOldStructureData();
                } else {
                    cloudSave = true;
                    Boot.Data.PlayFabGetDataCallBack(result.Data);
                }
                Boot.Get<UIMain>().SetLoad(false);
            }, (error) => {
                Debug.Log("Got error retrieving user data:");
                Debug.Log(error.ErrorMessage);
            });
        }

        private void GetOldStructureData()
        {
            var request = new GetUserDataRequest();
            request.Keys = new System.Collections.Generic.List<string> { "Nick", "Money", "Skins", "Emodjis", "Radios", "UpgradeSlots", "UpgradeSlotsVehicles", "AdsOff", "Achievements", "Daily" };
            PlayFabClientAPI.GetUserData(request, (result) => {
                Debug.Log("Got old structure data:");
                if (result.Data == null || result.Data.Count == 0) {
                    cloudSave = false;
                    Boot.Data.SavePlayFab();
                } else {
                    cloudSave = true;
                    Boot.Data.PlayFabGetDataOldCallBack(result.Data);
                }
                Boot.Get<UIMain>().SetLoad(false);
            }, (error) => {
                Debug.Log("Got error retrieving old user data:");
                Debug.Log(error.ErrorMessage);
            });
        }

        IEnumerator Save()
        {
            if (!saveProc)
                yield return null;
            saveProc = true;
            yield return new WaitForSeconds(1);
            saveProcCoroutine = null;
            Boot.Data.Profile.SaveRequest();
        }
    }
}
