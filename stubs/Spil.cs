// Stand-in for the Spil Games SDK (SpilGames.Unity): the ad and analytics service is not rebuilt.
// Each Send…Event logs its name and values; a requested reward video becomes available and plays
// at once; its end reaches the game on the next frame, paying the reward amount that the scene
// sets, or nothing when a test has the player close it early.
using System.Collections.Generic;
using System.Linq;
using SpilGames.Unity.Metrics;
using SpilGames.Unity.Utils;
using UnityEngine;

namespace SpilGames.Unity
{
    public class Spil
    {
        public delegate void AdAvailableEvent(enumAdType type);
        public delegate void AdStartedEvent();
        public delegate void AdFinishedEvent(SpilAdFinishedResponse response);

        public event AdAvailableEvent OnAdAvailable;
        public event AdStartedEvent OnAdStarted;
        public event AdFinishedEvent OnAdFinished;
        public event AdAvailableEvent OnAdNotAvailable;

        private static Spil instance;

        /// <summary>The gems a watched reward video pays; a setting of the scene.</summary>
        public int rewardVideoAmount;
        /// <summary>Set only by a test: the player closes each video before its end.</summary>
        public bool closeVideoEarly;
        private bool rewardVideoAvailable;
        private SpilAdFinishedResponse finished;
        private SpilSDK sdkObject;

        public static Spil Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Spil();
                }
                return instance;
            }
        }

        private static void Send(string name, params string[] values)
        {
            Debug.Log("Spil " + name + ": " + string.Join(", ", values));
        }

        public void SendrequestRewardVideoEvent(string location)
        {
            Send("requestRewardVideo", location);
            rewardVideoAvailable = true;
            if (OnAdAvailable != null) OnAdAvailable(enumAdType.RewardVideo);
        }

        public void PlayVideo()
        {
            if (!rewardVideoAvailable)
            {
                if (OnAdNotAvailable != null) OnAdNotAvailable(enumAdType.RewardVideo);
                return;
            }
            rewardVideoAvailable = false;
            if (OnAdStarted != null) OnAdStarted();
            finished = new SpilAdFinishedResponse { type = "rewardVideo", reward = closeVideoEarly ? null : new SpilRewardResponse { reward = rewardVideoAmount } };
            if (sdkObject == null)
            {
                sdkObject = new GameObject("SpilSDK").AddComponent<SpilSDK>();
            }
        }

        /// <summary>Reports the end of the video that played, once.</summary>
        internal void ReportFinished()
        {
            SpilAdFinishedResponse response = finished;
            finished = null;
            if (response != null && OnAdFinished != null) OnAdFinished(response);
        }

        public void RequestMoreApps()
        {
            Debug.Log("Spil more apps requested");
        }

        public void PlayMoreApps()
        {
            Debug.Log("Spil more apps shown");
        }

        public void SendCustomEvent(string eventName, Dictionary<string, string> parameters)
        {
            Send(eventName, parameters.Select(p => p.Key + "=" + p.Value).ToArray());
        }

        public void SendiapFailedEvent(string error, string skuId)
        {
            Send("iapFailed", error, skuId);
        }

        public void SendiapPurchasedEvent(string skuId, string transactionId, string purchaseDate)
        {
            Send("iapPurchased", skuId, transactionId, purchaseDate);
        }

        public void SendlevelCompleteEvent(string level)
        {
            Send("levelComplete", level);
        }

        public void SendlevelStartEvent(string level)
        {
            Send("levelStart", level);
        }

        public void SendmilestoneAchievedEvent(string name)
        {
            Send("milestoneAchieved", name);
        }

        public void SendplayerDiesEvent(string level)
        {
            Send("playerDies", level);
        }

        public void SendwalletUpdateEvent(string walletValue, string itemValue, string source, string item, string category)
        {
            Send("walletUpdate", walletValue, itemValue, source, item, category);
        }
    }

    /// <summary>The SDK's object in the scene, through which its answers reach the game's frames.</summary>
    public class SpilSDK : MonoBehaviour
    {
        void Update()
        {
            Spil.Instance.ReportFinished();
        }
    }
}

namespace SpilGames.Unity.Utils
{
    public enum enumAdType
    {
        RewardVideo,
        Interstitial
    }

    public class SpilAdFinishedResponse
    {
        public string type;
        public SpilRewardResponse reward;
    }
}

namespace SpilGames.Unity.Metrics
{
    public class SpilRewardResponse
    {
        public int reward;
    }
}
