/*
 * Static helpers that report tutorial progress to Unity Analytics as custom events, one method per
 * tutorial stage; each call sends a fixed event name and keeps no state, so callers only decide
 * when a stage counts as skipped or finished.
 */
using System.Collections.Generic;

namespace IxnoTec.Client.Analytics {
    public sealed class AnalyticsManager {
        /// <summary>
        /// These strings are the event names recorded in the analytics data; changing one makes
        /// later reports arrive under a different name.
        /// </summary>
        private static readonly string TutorialScipped = "Tutorial.TutorialScipped";
        private static readonly string LobbyTutorialEnded = "Tutorial.LobbyTutorialEnded";
        private static readonly string GameTutorialEnded = "Tutorial.GameTutorialEnded";
        private static readonly string AfterGameTutorialEnded = "Tutorial.AfterGameTutorialEnded";
        private static readonly string BaikohTutorialEnded = "Tutorial.BaikohTutorialEnded";
        private static readonly string ShopTutorialEnded = "Tutorial.ShopTutorialEnded";
        private static readonly string HomeTutorialEnded = "Tutorial.HomeTutorialEnded";
        private static readonly string AddingQuestionTutorialEnded = "Tutorial.AddingQuestionTutorialEnded";

        public static void SendTutorialSkippedEvent() {
            // The result returned by CustomEvent is discarded, so a rejected event goes unnoticed
            // here.
            UnityEngine.Analytics.Analytics.CustomEvent(TutorialScipped);
        }

        public static void SendLobbyTutorialEndedEvent() {
            UnityEngine.Analytics.Analytics.CustomEvent(LobbyTutorialEnded);
        }

        /// <summary>
        /// The only event with a parameter: the boolean goes out as the BoosterUsed property, so
        /// game tutorial completions can be split by whether a booster was used.
        /// </summary>
        public static void SendGameTutorialEndedEvent(bool boosterUsed) {
            var properties = new Dictionary<string, object>
                                 {
                                     {"BoosterUsed", boosterUsed}
                                 };
            UnityEngine.Analytics.Analytics.CustomEvent(GameTutorialEnded, properties);
        }

        public static void SendAfterGameTutorialEndedEvent() {
            UnityEngine.Analytics.Analytics.CustomEvent(AfterGameTutorialEnded);
        }

        public static void SendBaikohTutorialEndedEvent() {
            UnityEngine.Analytics.Analytics.CustomEvent(BaikohTutorialEnded);
        }

        public static void SendShopTutorialEndedEvent() {
            UnityEngine.Analytics.Analytics.CustomEvent(ShopTutorialEnded);
        }

        public static void SendHomeTutorialEndedEvent() {
            UnityEngine.Analytics.Analytics.CustomEvent(HomeTutorialEnded);
        }

        public static void SendAddingQuestionTutorialEndedEvent() {
            UnityEngine.Analytics.Analytics.CustomEvent(AddingQuestionTutorialEnded);
        }
    }
}
