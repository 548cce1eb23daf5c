/*
 * Wraps the client's socket connection to request user data, questions, purchases, avatars,
 * rewards and game records from the server. Most request methods follow one pattern. If the socket
 * is not connected, they call the callback at once with an error and send nothing. Otherwise they
 * send a message under a message code with a payload, and the response handler hands the callback
 * either the deserialized packet or the server's error text. The Send methods that take no
 * callback skip the connection check and ignore the response. Methods share no state beyond the
 * inherited Connection, so calls can be made in any order.
 */
using UnityEngine;
using Barebones.MasterServer;
using Barebones.Networking;
using IxnoTec.Lib.Util;
using IxnoTec.Protocol;

namespace IxnoTec.Server.Modules
{
    /// <summary>
    /// Every method uses the Connection inherited from MsfBaseClient, and the constructor only
    /// forwards the socket to it.
    /// </summary>
    public class UserClientModule : MsfBaseClient
	{
        /// <summary>
        /// In callbacks that pair a packet with an error string, the packet is null whenever the
        /// error is set, and the error is null when a packet is delivered.
        /// </summary>
        public delegate void UserCallback(UserPacket packet, string error);
        public delegate void UserQuestionCallback(string error);
        public delegate void UserCountCallback(string args);
        public delegate void UserStatisticsCallback(UserStatisticsPacket statistics, string error);
        public delegate void UserInventoryCallback(UserInventoryPacket inventory, string error);
        /// <summary>
        /// Receives null both when the socket is disconnected and when the request fails, so a null
        /// array is the only failure signal this callback gets.
        /// </summary>
        public delegate void UserAvatarsCallback(int[] avatarIds);
        public delegate void ProposedQuestionCallback(string error);
        public delegate void SavePurchaseAndUpdateCurrenciesCallack(UserPacket response, string error);
        public delegate void QuestionCategoriesCallack(CategoriesPacket packet, string error);
        public delegate void GetRandomQuestionCallback(QuestionPacket packet, string error);
        public delegate void PurchaseBoosterCallback(string error);
        public delegate void PurchaseAvatarCallback(string error);
        public delegate void EquipAvatarCallback(UserPacket packet, string error);
        /// <summary>
        /// Receives the glove count the server returns as an int; it is not called at all when the
        /// socket is disconnected or the response fails.
        /// </summary>
        public delegate void UserWatchedAdvertisementsCallback(int gloves);
        public delegate void SendBaikohResultCallback(string error);
        public delegate void GetDailyRewardCallback(UserDailyRewardPacket packet, string error);
        /// <summary>
        /// True only when the response status was Success; there is no error text.
        /// </summary>
        public delegate void StartBaikohCallback(bool success);
        public delegate void SendGameCallback(string error);
        public delegate void UserLogOutCallback(string error);
        public delegate void SingleplayerCallback(SingleplayerInitPacket packet, string error);
        /// <summary>
        /// Receives null when the socket is disconnected or the request fails, and the response
        /// text otherwise.
        /// </summary>
        public delegate void GetNewsCallback(string text);
        /// <summary>
        /// The id is nullable so the failure path can pass null in place of a game id.
        /// </summary>
        public delegate void GameCallback(int? gameId, string error);
        public delegate void ErrorCallback(string error);

        public UserClientModule(IClientSocket connection) : base(connection)
        {

        }
        
        /// <summary>
        /// Looks up a user by login type and identifier and returns the server's UserPacket.
        /// </summary>
        public void GetUser(LoginType type, string identifier, UserCallback callback)
        {
            // The connection check calls back synchronously, before any message is sent, so
            // callers must handle a callback that runs during this call.
            if (!Connection.IsConnected)
            {
                callback.Invoke(null,"Not connected to server");
                return;
            }

            // Enum concatenation uses the value's name, so the payload is that name, one space,
            // then the identifier.
            string load = type + " " + identifier;

            Connection.SendMessage((short)QuizMasterMessageCodes.UserGetDetails, load, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("GetUser error " + status);
                    // The failure path reads the response body as the error text, with "Unknown
                    // error" as the default.
                    callback.Invoke(null, response.AsString("Unknown error"));
                    return;
                }
                // Deserialize fills the fresh packet instance from the response data and returns
                // it.
                UserPacket packet = response.Deserialize(new UserPacket());

                callback.Invoke(packet, null);
            });
        }

        /// <summary>
        /// Same request and response handling as GetUser, keyed by the numeric user id and yielding
        /// statistics.
        /// </summary>
        public void GetUserStatistics(int userId, UserStatisticsCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null, "Not connected to server");
                return;
            }

            Connection.SendMessage((short)QuizMasterMessageCodes.UserGetStatistics, userId, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("GetUserStatistics error " + status);
                    callback.Invoke(null, response.AsString("Unknown error"));
                    return;
                }
                UserStatisticsPacket packet = response.Deserialize(new UserStatisticsPacket());

                callback.Invoke(packet, null);
            });
        }

        /// <summary>
        /// Same pattern as GetUserStatistics, yielding the user's inventory packet.
        /// </summary>
        public void GetUserInventory(int userId, UserInventoryCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null, "Not connected to server");
                return;
            }

            Connection.SendMessage((short)QuizMasterMessageCodes.UserGetInventory, userId, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("GetUserInventory error " + status);
                    callback.Invoke(null, response.AsString("Unknown error"));
                    return;
                }
                UserInventoryPacket packet = response.Deserialize(new UserInventoryPacket());

                callback.Invoke(packet, null);
            });
        }

        /// <summary>
        /// Unlike the packet requests, the avatar list comes back as JSON text holding an integer
        /// array.
        /// </summary>
        public void GetUserAvatars(int userId, UserAvatarsCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null);
                return;
            }

            Connection.SendMessage((short)QuizMasterMessageCodes.UserGetAvatars, userId, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("GetUserAvatars error " + status);
                    callback.Invoke(null);
                    return;
                }
                string jsonResult = response.AsString();
               
                // JsonHelper turns the JSON text into an int array of avatar ids.
                callback.Invoke(JsonHelper.GetJsonArray<int>(jsonResult));
            });
        }

        /// <summary>
        /// Submits a user-written question with its answers, category and correct answer index;
        /// success carries no data, only a null error.
        /// </summary>
        public void SendQuestionFromUser(int userId, string question, string[] answers, int categoryId, int rightAnswerIndex, ProposedQuestionCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke("Not connected to server");
                return;
            }

            ProposedQuestionPacket request = new ProposedQuestionPacket
            {
                UserId = userId,
                CategoryId = categoryId,
                Answers = answers,
                QuestionDescription = question,
                RightAnswerIndex = (byte)rightAnswerIndex
            };

            Connection.SendMessage((short)QuizMasterMessageCodes.UserSendQuestion, request, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("SendQuestionFromUser error " + status);
                    callback.Invoke(response.AsString("Unknown error"));
                    return;
                }
                callback.Invoke(null);
            });
        }

        /// <summary>
        /// Records a store purchase and returns the updated user. The counts and flags are optional
        /// and default to 0 and false, so a call that passes only the transaction details sends
        /// zeros for them.
        /// </summary>
        public void SavePurchaseAndUpdateCurrencies(int userId, string purchasedItemId, string store, 
            string transactionId, SavePurchaseAndUpdateCurrenciesCallack callback,
            int buyedRaccoons = 0, int buyedGloves = 0, bool isGoldGloveBuyed = false, bool isGoldCubeBuyed = false)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null, "Not connected to server");
                return;
            }

            PurchaseInfoPacket request = new PurchaseInfoPacket
            {
                UserId = userId,
                PurchasedItemId = purchasedItemId,
                Store = store,
                TransactionId = transactionId,
                BuyedGloves = buyedGloves,
                BuyedRaccoons = buyedRaccoons,
                IsGoldGloveBuyed = isGoldGloveBuyed,
                IsGoldCubeBuyed = isGoldCubeBuyed
            };

            Connection.SendMessage((short)QuizMasterMessageCodes.UserSavePurchase, request, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("SavePurchaseAndUpdateCurrencies error " + status);
                    callback.Invoke(null, response.AsString("Unknown error"));
                    return;
                }
                UserPacket packet = response.Deserialize(new UserPacket());

                callback.Invoke(packet, null);
            });
        }

        /// <summary>
        /// Takes no payload; the message is sent with only its code.
        /// </summary>
        public void GetQuestionCategories(QuestionCategoriesCallack callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null, "Not connected to server");
                return;
            }
            Connection.SendMessage((short)QuizMasterMessageCodes.UserGetCategories, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("GetQuestionCategories error " + status);
                    callback.Invoke(null, response.AsString("Unknown error"));
                    return;
                }
                CategoriesPacket packet = response.Deserialize(new CategoriesPacket());

                callback.Invoke(packet, null);
            });
        }

        /// <summary>
        /// Requests a question for one category id and delivers it as a QuestionPacket.
        /// </summary>
        public void GetNewQuestion(int categoriesId, GetRandomQuestionCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null, "Not connected to server");
                return;
            }
            Connection.SendMessage((short)QuizMasterMessageCodes.UserGetQuestion, categoriesId, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("GetNewQuestion error " + status);
                    callback.Invoke(null, response.AsString("Unknown error"));
                    return;
                }
                QuestionPacket packet = response.Deserialize(new QuestionPacket());

                callback.Invoke(packet, null);
            });
        }

        /// <summary>
        /// Uses the same response handling as GetNewQuestion but sends under the single-player
        /// message code.
        /// </summary>
        public void RequestSingleplayerQuestion(int categoryIdx, GetRandomQuestionCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null, "Not connected to server");
                return;
            }
            Connection.SendMessage((short)QuizMasterMessageCodes.UserRequestSingleplayerQuestion, categoryIdx, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("GetNewQuestion error " + status);
                    callback.Invoke(null, response.AsString("Unknown error"));
                    return;
                }
                QuestionPacket packet = response.Deserialize(new QuestionPacket());

                callback.Invoke(packet, null);
            });
        }

        /// <summary>
        /// Requests the starting data for a single-player session; like GetQuestionCategories, it
        /// sends no payload.
        /// </summary>
        public void RequestSingleplayerInit(SingleplayerCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null, "Not connected to server");
                return;
            }
            Connection.SendMessage((short)QuizMasterMessageCodes.UserSingleplayerInit, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("InitSingpleplayer error " + status);
                    callback.Invoke(null, response.AsString("Unknown error"));
                    return;
                }
                SingleplayerInitPacket packet = response.Deserialize(new SingleplayerInitPacket());

                callback.Invoke(packet, null);
            });
        }

        /// <summary>
        /// Fire-and-forget: there is no connection check and no response handler, so the caller
        /// never learns whether the send succeeded.
        /// </summary>
        public void SendUser(UserPacket packet)
        {
            Connection.SendMessage((short)QuizMasterMessageCodes.UserSendUser, packet);
        }

        /// <summary>
        /// Fire-and-forget like SendUser, carrying the statistics packet.
        /// </summary>
        public void SendUserStats(UserStatisticsPacket packet)
        {
            Connection.SendMessage((short)QuizMasterMessageCodes.UserSendUserStatistics, packet);
        }

        /// <summary>
        /// Fire-and-forget like SendUser, carrying the inventory packet.
        /// </summary>
        public void SendUserInventory(UserInventoryPacket packet)
        {
            Connection.SendMessage((short)QuizMasterMessageCodes.UserSendUserInventory, packet);
        }

        /// <summary>
        /// Asks the server for a game for the given players and receives its id.
        /// </summary>
        public void GetGame(int[] playerIds, GameCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null, "Not connected to server");
                return;
            }

            // Builds a space-separated id list; for example, {12, 7, 30} becomes "12 7 30".
            // Element 0 is read without a length check, so an empty array throws before anything
            // is sent.
            string load = playerIds[0].ToString();
            for (int i = 1; i < playerIds.Length; i++)
            {
                load += " " + playerIds[i].ToString();
            }

            Connection.SendMessage((short)QuizMasterMessageCodes.UserGetGame, load, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("GetGame error " + status);
                    callback.Invoke(null, response.AsString("Unknown error"));
                    return;
                }
                // On success the response body is read as the int game id.
                int id = response.AsInt();

                callback.Invoke(id, null);
            });
        }

        /// <summary>
        /// Fire-and-forget like SendUser, carrying a game result packet.
        /// </summary>
        public void SendGame(GameResultPacket packet)
        {
            Connection.SendMessage((short)QuizMasterMessageCodes.UserSendGame, packet);
        }

        /// <summary>
        /// Requests a booster purchase for the user; the callback's single string reports the
        /// outcome.
        /// </summary>
        public void PurchaseBooster(int userId, int boosterId, PurchaseBoosterCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke("Not connected to server");
                return;
            }

            PurchaseBoosterPacket request = new PurchaseBoosterPacket()
            {
                UserId = userId,
                BoosterId = boosterId,
            };

            Connection.SendMessage((short)QuizMasterMessageCodes.UserPurchaseBooster, request, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("PurchaseBooster error " + status);
                    callback.Invoke(response.AsString("Unknown error"));
                    return;
                }
                // Even a Success status can carry a message. The body is read with null as its
                // default and passed on as the error, so the caller sees null only when the server
                // sent no text.
                string errorMessage = response.AsString(null);

                callback.Invoke(errorMessage);
            });
        }

        /// <summary>
        /// Mirrors PurchaseBooster for avatars, including passing any text in a successful response
        /// on as the error.
        /// </summary>
        public void PurchaseAvatar(int userId, int avatarId,PurchaseAvatarCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke("Not connected to server");
                return;
            }

            PurchaseAvatarPacket request = new PurchaseAvatarPacket()
            {
                UserId = userId,
                AvatarId = avatarId,
            };

            Connection.SendMessage((short)QuizMasterMessageCodes.UserPurchaseAvatar, request, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("PurchaseAvatar error " + status);
                    callback.Invoke(response.AsString("Unknown error"));
                    return;
                }
                string errorMessage = response.AsString(null);

                callback.Invoke(errorMessage);
            });
        }

        /// <summary>
        /// Equips an owned avatar and returns the updated UserPacket.
        /// </summary>
        public void EquipAvatar(int userId, int avatarId, EquipAvatarCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null,"Not connected to server");
                return;
            }

            EquipAvatarPacket request = new EquipAvatarPacket()
            {
                UserId = userId,
                AvatarId = avatarId,
            };

            Connection.SendMessage((short)QuizMasterMessageCodes.UserEquipAvatar, request, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("EquipAvatar error " + status);
                    callback.Invoke(null,response.AsString("Unknown error"));
                    return;
                }
                UserPacket packet = response.Deserialize(new UserPacket());

                callback.Invoke(packet, null);
            });
        }

        /// <summary>
        /// Reports watched advertisements for a user and receives the number of gloves as an int.
        /// </summary>
        public void UserWatchedAdvertisements(int userId, UserWatchedAdvertisementsCallback callback)
        {
            // Returns without calling the callback when disconnected; the failure path below
            // likewise only logs.
            if(!Connection.IsConnected) return;

            Connection.SendMessage((short)QuizMasterMessageCodes.UserWatchedAd, userId, (status,response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("UserWatchedAdvertisements error " + status);
                    return;
                }
                int addedGloves = response.AsInt();

                callback.Invoke(addedGloves);
            });
        }

        /// <summary>
        /// Asks the server to log the current session out; the payload is empty.
        /// </summary>
        public void RequestLogOut(UserLogOutCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke("Not connected to server");
                return;
            }

            Connection.SendMessage((short)QuizMasterMessageCodes.UserLogOut, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("LogOut error " + status);
                    // The failure path reads the body with AsString() and no explicit default,
                    // unlike the "Unknown error" default used by most methods.
                    callback.Invoke(response.AsString());
                    return;
                }
                callback.Invoke(null);            
            });
        }

        /// <summary>
        /// Reports earned baikoh for the stored user.
        /// </summary>
        public void SendBaikohResult(int baikohEarned, SendBaikohResultCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke("Not connected to server");
                return;
            }

            BaikohResultPacket request = new BaikohResultPacket()
            {
                UserId = GamePrefs.UserId,
                BaikohEarned = baikohEarned,
            };

            Connection.SendMessage((short)QuizMasterMessageCodes.UserBaikohResult, request, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("EquipAvatar error " + status);
                    callback.Invoke(response.AsString("Unknown error"));
                    return;
                }
                callback.Invoke(null);
            });
        }

        /// <summary>
        /// Sends the stored GamePrefs.UserId without a connection check, and the callback reduces
        /// the outcome to whether the status was Success.
        /// </summary>
        public void SendBaikohTimer(StartBaikohCallback callback)
        {
            Connection.SendMessage((short)QuizMasterMessageCodes.UserBaikohTimer, GamePrefs.UserId, (status, response) =>
            {
                callback.Invoke(status == ResponseStatus.Success);
            });
        }

        /// <summary>
        /// Sends the room id under the make-private message code; success carries no data.
        /// </summary>
        public void SetGamePrivate(int roomId, ErrorCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke("Not connected");
                return;
            }

            Connection.SendMessage((short)QuizMasterMessageCodes.GameMakePrivate, roomId, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    // On failure the callback gets a fixed message rather than the response body.
                    callback.Invoke("Unknown error while requesting a list of games");
                    return;
                }
                
                callback.Invoke(null);
            });
        }

        /// <summary>
        /// Requests the user's daily reward; on failure the callback gets a fixed message rather
        /// than the response body.
        /// </summary>
        public void GetDailyReward(int userId, GetDailyRewardCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null, "Not connected");
                return;
            }

            Connection.SendMessage((short)QuizMasterMessageCodes.UserGetDailyReward, userId, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    callback.Invoke(null, "Unknown error while requesting a daily bonus");
                    return;
                }
                UserDailyRewardPacket packet = response.Deserialize(new UserDailyRewardPacket());
                callback.Invoke(packet, null);                
            });
        }

        /// <summary>
        /// Sends the key string as the payload and returns the raw response text, or null when
        /// disconnected or failed.
        /// </summary>
        public void GetUserCount(string key, UserCountCallback callback)
        {
            if (!Connection.IsConnected)
            {
                callback.Invoke(null);
                return;
            }

            Connection.SendMessage((short)QuizMasterMessageCodes.UserGetCount, key, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    Debug.LogError("GetUserCount error " + status);
                    callback.Invoke(null);
                    return;
                }
                callback.Invoke(response.AsString());
            });
        }

        /// <summary>
        /// Fetches the news text without a payload; a null text means either no connection or a
        /// failed request, with nothing logged.
        /// </summary>
        public void GetNews(GetNewsCallback callback)
        {
            if(!Connection.IsConnected)
            {
                callback.Invoke(null);
                return;
            }

            Connection.SendMessage((short)QuizMasterMessageCodes.UserGetNews, (status, response) =>
            {
                if (status != ResponseStatus.Success)
                {
                    callback.Invoke(null);
                    return;
                }
                string text = response.AsString();

                callback.Invoke(text);                
            });
        }
    }
}
