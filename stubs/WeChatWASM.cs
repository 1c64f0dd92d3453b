// Stand-in for the WeChat mini-game platform SDK (WeChatWASM): not the SDK. Storage is a real
// key-value store kept in a file under Application.persistentDataPath; cloud functions answer from a
// function registered by name (else fail is called); SetUserCloudStorage keeps what was set. The rest
// (login button, share, ads, album, open data, file system, system info) is plain: callbacks are
// called and nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace WeChatWASM
{
    public class WXBase
    {
        private static Dictionary<string, string> storage;

        public static WXCloud cloud { get; } = new WXCloud();

        public static WXEnv env { get; } = new WXEnv();

        private static string StoragePath => Path.Combine(Application.persistentDataPath, "wxstorage.json");

        private static Dictionary<string, string> Storage =>
            storage ??= File.Exists(StoragePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(StoragePath))
                : new Dictionary<string, string>();

        private static void SaveStorage() => File.WriteAllText(StoragePath, JsonSerializer.Serialize(Storage));

        public static void StorageSetStringSync(string key, string value)
        {
            Storage[key] = value ?? "";
            SaveStorage();
        }

        public static string StorageGetStringSync(string key, string defaultValue) =>
            Storage.TryGetValue(key, out var value) ? value : defaultValue;

        public static void StorageSetIntSync(string key, int value) => StorageSetStringSync(key, value.ToString());

        public static int StorageGetIntSync(string key, int defaultValue) =>
            Storage.TryGetValue(key, out var value) && int.TryParse(value, out var number) ? number : defaultValue;

        public static bool StorageHasKeySync(string key) => Storage.ContainsKey(key);

        public static void StorageDeleteAllSync()
        {
            Storage.Clear();
            SaveStorage();
        }

        public static void InitSDK(Action<int> callback) => callback?.Invoke(0);

        public static WXUserInfoButton CreateUserInfoButton(int x, int y, int width, int height, string lang, bool withCredentials) =>
            new WXUserInfoButton();

        public static void OnShareAppMessage(WXShareAppMessageParam param)
        {
        }

        public static WXRewardedVideoAd CreateRewardedVideoAd(WXCreateRewardedVideoAdParam param) => new WXRewardedVideoAd();

        public static WXFileSystemManager GetFileSystemManager() => new WXFileSystemManager();

        public static void ShowOpenData(Texture texture, int x, int y, int width, int height)
        {
        }

        public static void HideOpenData()
        {
        }
    }

    public class WX : WXBase
    {
        private static readonly Dictionary<string, string> userCloudStorage = new Dictionary<string, string>();

        /// <summary>What SetUserCloudStorage has kept, by key.</summary>
        public static IReadOnlyDictionary<string, string> UserCloudStorage => userCloudStorage;

        /// <summary>
        /// Fixed values whatever the device: 375 by 667 at pixelRatio 2, which is the 750 by 1334
        /// that Screen.width and Screen.height report.
        /// </summary>
        public static SystemInfo GetSystemInfoSync() => new SystemInfo
        {
            screenWidth = 375, screenHeight = 667, windowWidth = 375, windowHeight = 667, pixelRatio = 2
        };

        /// <summary>
        /// The callback is kept nowhere and never called, while the platform calls it when the game
        /// goes to the background.
        /// </summary>
        public static void OnHide(Action<GeneralCallbackResult> callback)
        {
        }

        public static void OnAudioInterruptionEnd(Action<GeneralCallbackResult> callback)
        {
        }

        public static void SetUserCloudStorage(SetUserCloudStorageOption option)
        {
            // Kept in memory only, and success and complete are always called with an ok message;
            // fail never is, whatever the keys or values.
            foreach (var data in option.KVDataList) userCloudStorage[data.key] = data.value;
            var result = new GeneralCallbackResult { errMsg = "setUserCloudStorage:ok" };
            option.success?.Invoke(result);
            option.complete?.Invoke(result);
        }

        public static void ShareAppMessage(ShareAppMessageOption option)
        {
        }

        public static void SaveImageToPhotosAlbum(SaveImageToPhotosAlbumOption option)
        {
            var result = new GeneralCallbackResult { errMsg = "saveImageToPhotosAlbum:ok" };
            // Reports success without reading filePath or saving anything; the platform asks for
            // album permission and can fail.
            option.success?.Invoke(result);
            option.complete?.Invoke(result);
        }
    }

    public class WXCloud
    {
        private readonly Dictionary<string, Func<string, string>> functions = new Dictionary<string, Func<string, string>>();

        /// <summary>Registers the cloud function that answers calls by this name: data in, result out.</summary>
        public void Register(string name, Func<string, string> function) => functions[name] = function;

        public void Init(CallFunctionInitParam param)
        {
        }

        public void CallFunction(CallFunctionParam param)
        {
            CallFunctionResult result;
            if (functions.TryGetValue(param.name, out var function))
            {
                result = new CallFunctionResult { result = function(param.data), errMsg = "cloud.callFunction:ok" };
                param.success?.Invoke(result);
            }
            else
            {
                result = new CallFunctionResult { errMsg = "cloud.callFunction:fail function not found: " + param.name };
                param.fail?.Invoke(result);
            }
            param.complete?.Invoke(result);
        }
    }

    public class WXEnv
    {
        public string USER_DATA_PATH => Application.persistentDataPath;
    }

    public class WXUserInfoButton
    {
        /// <summary>
        /// The callback is never called, so code waiting for the user's tap never gets user info.
        /// </summary>
        public void OnTap(Action<WXUserInfoResponse> callback)
        {
        }

        public void Destroy()
        {
        }
    }

    public class WXRewardedVideoAd
    {
        private Action<WXRewardedVideoAdOnCloseResponse> onClose;

        /// <summary>
        /// OnError keeps nothing, so no ad error ever reaches the caller.
        /// </summary>
        public void OnError(Action<WXADErrorResponse> callback)
        {
        }

        public void OnClose(Action<WXRewardedVideoAdOnCloseResponse> callback) => onClose = callback;

        /// <summary>Plain: the ad closes at once as watched to the end.</summary>
        public void Show() => onClose?.Invoke(new WXRewardedVideoAdOnCloseResponse { isEnded = true });

        public void ReportShareBehavior(RequestAdReportShareBehaviorParam param)
        {
        }
    }

    public class WXFileSystemManager
    {
        public void WriteFile(WriteFileParam param)
        {
            // Writes the bytes to any path, ignoring encoding, and never calls fail: a write error
            // throws out of WriteFile instead.
            File.WriteAllBytes(param.filePath, param.data);
            param.success?.Invoke(new GeneralCallbackResult { errMsg = "writeFile:ok" });
        }
    }

    public class GeneralCallbackResult
    {
        public string errMsg;

        public override string ToString() => errMsg;
    }

    public class CallFunctionResult : GeneralCallbackResult
    {
        public string result;
    }

    public class SystemInfo
    {
        public double screenWidth;
        public double screenHeight;
        public double windowWidth;
        public double windowHeight;
        public double pixelRatio;
    }

    public class WXUserInfo
    {
        public string nickName;
        public string avatarUrl;
    }

    public class WXUserInfoResponse
    {
        public WXUserInfo userInfo;
    }

    public class WXADErrorResponse : GeneralCallbackResult
    {
    }

    public class WXRewardedVideoAdOnCloseResponse
    {
        public bool isEnded;
    }

    public class WXCreateRewardedVideoAdParam
    {
        public string adUnitId;
    }

    public enum AdOperationState
    {
        LOAD_FILL = 2
    }

    public enum AdShowStrategy
    {
        SHOW_MODAL
    }

    public class RequestAdReportShareBehaviorParam
    {
        public int operation;
        public int currentShow;
        public int strategy;
        public int shareValue;
        public int rewardValue;
    }

    public class WXShareAppMessageParam
    {
        public string title;
        public string imageUrl;
    }

    public class ShareAppMessageOption
    {
        public string title;
        public string imageUrl;
    }

    public class SaveImageToPhotosAlbumOption
    {
        public string filePath;
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class KVData
    {
        public string key;
        public string value;
    }

    public class SetUserCloudStorageOption
    {
        public KVData[] KVDataList;
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
        public Action<GeneralCallbackResult> complete;
    }

    public class CallFunctionInitParam
    {
        public string env;
        public bool traceUser;
    }

    public class CallFunctionParam
    {
        public string name;
        public string data;
        public Action<CallFunctionResult> success;
        public Action<CallFunctionResult> fail;
        public Action<CallFunctionResult> complete;
    }

    public class WriteFileParam
    {
        public string filePath;
        public byte[] data;
        public string encoding;
        public Action<GeneralCallbackResult> success;
        public Action<GeneralCallbackResult> fail;
    }
}
